/*
 * Runs applications as a stack in applicationList, where the last entry has focus and each entry
 * pairs an application with an input module component added to one instantiated EventSystem
 * object. CallApplication pauses the top entry, disables its module and pushes the new pair.
 * SetChangeApplicationRequest builds a pair with a disabled module and holds it aside.
 * FinishApplication, reached from the finishing application's own finalization, removes that pair
 * and destroys its module, then resumes the entry below or pushes the held pair.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// アプリケーションを実行管理するクラス
/// </summary>
public class ApplicationManager : ProcessBase
{
    /// <summary>
    /// 管理用クラス
    /// </summary>
    private class AppManageData
    {
        public ApplicationBase app;
        public ApplicationInputModuleBase input;
    }

    /// <summary>
    /// アプリケーションとアプリケーション入力モジュールのペアのリスト
    /// </summary>
    private List<AppManageData> applicationList = new List<AppManageData>();

    /// <summary>
    /// イベントシステム
    /// </summary>
    private GameObject EventSystem { get; set; }

    /// <summary>
    /// イベントシステムの取得
    /// </summary>
    public UnityEngine.EventSystems.EventSystem CurrentEventSystem
    {
        get { return this.EventSystem.GetComponent<UnityEngine.EventSystems.EventSystem>(); }
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="processName">プロセスの名前</param>
    public ApplicationManager(string processName)
        : base(processName)
    {
        //イベントシステムのプレハブ読み込み
        var eventSystemPrehab = Resources.Load("Prefabs/Application/EventSystem");
        // The cast yields null if the loaded asset is not a GameObject.
        this.EventSystem = GameObject.Instantiate(eventSystemPrehab) as GameObject;
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <returns></returns>
    protected override IEnumerator InitializeProcess()
    {
        yield return null;
    }

    /// <summary>
    /// インデックスを検索
    /// </summary>
    /// <param name="baseData">アプリケーションベース</param>
    /// <returns>インデックスを返す</returns>
    private int FindManageDataIndex(ApplicationBase baseData)
    {
        // Compares by reference and returns -1 when the application is not in the list.
        for (int i = 0; i < applicationList.Count; i++)
        {
            if (this.applicationList[i].app == baseData)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// 現在管理しているマネージャーデータ
    /// </summary>
    private AppManageData CurrentManageData
    {
        get
        {
            if (0 < this.applicationList.Count)
            {
                // The last entry is the focused one; null when nothing is running.
                return this.applicationList[this.applicationList.Count - 1];
            }

            return null;
        }
    }

    /// <summary>
    /// 現在管理しているアプリケーション
    /// </summary>
    public ApplicationBase CurrentApplication
    {
        get
        {
            if (0 < this.applicationList.Count)
            {
                return this.applicationList[this.applicationList.Count - 1].app;
            }

            return null;
        }
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    /// <returns></returns>
    protected override IEnumerator UpdateProcess()
    {
        while (1 == 1)
        {
            yield return null;
        }
    }

    /// <summary>
    /// アプリケーションを注力にして、アプリケーションを呼び出す
    /// </summary>
    /// <typeparam name="InputModule">アプリケーション用の入力モジュール</typeparam>
    /// <param name="appBase">呼ばれるアプリケーション</param>
    public void CallApplication<InputModule>(ApplicationBase appBase) where InputModule : ApplicationInputModuleBase
    {
        // Set first so the application can report back through FinishApplication when it
        // finalizes.
        appBase.AppManger = this;

        //リストの一番後ろにいるアプリケーションにポーズをかける
        if (CurrentManageData is AppManageData == false)
        {
        }
        else
        {
            // Reached only when an application is already running: it is paused and its module
            // disabled, so the new module takes over input.
            var lastAppData = CurrentManageData;
            lastAppData.app.SetPause(true);
            lastAppData.input.enabled = false;
        }

        //アプリケーションを子に追加
        AddChildProcess(appBase);

        //入力モジュールをイベントシステムに追加
        var inputModule = EventSystem.AddComponent<InputModule>();

        //アプリケーション情報作成
        var appData = new AppManageData();

        appData.app = appBase;
        appData.input = inputModule;

        //各アプリ情報をバインド
        inputModule.SetInput(appBase.input);
        // SetInput must come first, because InitializeLastStatus is reached through the module's
        // input, which is the application's own Input.
        inputModule.input.InitializeLastStatus();

        // Read by ApplicationBase when it hooks and unhooks OnInputUpdate, then also handed to the
        // application's own SetInputModule.
        appBase.inputModule = inputModule;

        appBase.SetInputModule(inputModule);

        this.applicationList.Add(appData);
    }

    /// <summary>
    /// 注力を次のアプリケーションへ切り替えるリクエスト
    /// </summary>
    /// <typeparam name="InputModule">次のアプリケーションのモジュール</typeparam>
    /// <param name="appBase"></param>
    public void SetChangeApplicationRequest<InputModule>(ApplicationBase appBase) where InputModule : ApplicationInputModuleBase
    {
        appBase.AppManger = this;
        
        //入力モジュールをイベントシステムに追加
        var inputModule = EventSystem.AddComponent<InputModule>();
        // The module stays disabled, and the pair is neither added as a child nor listed;
        // FinishApplication does both. A second request before that replaces the held pair.
        inputModule.enabled = false;

        //アプリケーション情報作成
        this.nextApplicatioData = new AppManageData();

        nextApplicatioData.app = appBase;
        nextApplicatioData.input = inputModule;

        //各アプリ情報をバインド
        inputModule.SetInput(appBase.input);
        inputModule.input.InitializeLastStatus();

        appBase.inputModule = inputModule;

        appBase.SetInputModule(inputModule);
    }
    /// <summary>
    /// Pair held between SetChangeApplicationRequest and the next FinishApplication; null when no
    /// change is queued.
    /// </summary>
    private AppManageData nextApplicatioData = null;

    /// <summary>
    /// アプリケーション終了
    /// </summary>
    /// <param name="applicationBase">終了するアプリケーション</param>
    public void FinishApplication(ApplicationBase applicationBase)
    {
        if (applicationBase != this.CurrentApplication)
        {
            // Only logs; the application is still looked up and removed wherever it sits.
            Debug.LogWarning("applicationBase != CurrentApplication ");
        }

        //アプリケーションのインデックスを検索
        var applicationIndex = FindManageDataIndex(applicationBase);

        // Example: with [A, B, C] and C finishing, the index is 2, so B, at index 1 once C is
        // removed, is resumed. Finishing A at index 0 gives -1 and resumes nothing.
        var lastApplicationIndex = applicationIndex - 1;

        //対象のアプリケーションをリストから削除
        var manageData = this.applicationList[applicationIndex];
        this.applicationList.Remove(manageData);
        Object.Destroy(manageData.input);

        // A negative index means nothing sits below, and a held pair takes focus instead of the
        // entry below.
        if (0 <= lastApplicationIndex && this.nextApplicatioData == null)
        {
            var lastAppData = this.applicationList[lastApplicationIndex];

            lastAppData.app.SetPause(false);
            lastAppData.input.enabled = true;
        }

        // A queued change is pushed on top, and the application below it stays paused.
        if (this.nextApplicatioData != null)
        {
            // The held module was disabled at request time and is switched on only now; the
            // application also becomes a child only here.
            nextApplicatioData.input.enabled = true;
            AddChildProcess(this.nextApplicatioData.app);
            this.applicationList.Add(this.nextApplicatioData);

            this.nextApplicatioData = null;
        }
    }

    /// <summary>
    /// 指定の型のアプリケーションを検索し返す
    /// </summary>
    /// <typeparam name="T">探す型</typeparam>
    /// <returns>見つかったアプリケーション</returns>
    public T FindApplication<T>() where T : ApplicationBase
    {
        // Searches from the oldest entry, and "is T" also matches subclasses, so the lowest
        // matching application in the stack is returned; null if none matches.
        foreach (var applicationData in this.applicationList)
        {
            if (applicationData.app is T)
            {
                return applicationData.app as T;
            }
        }

        return null;
    }





}
