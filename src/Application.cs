/*
 * Defines the base for stacked applications: each one owns an Input and a MessageWindowProcess
 * child, runs the coroutine returned by UpdateApplication, and lets SetNextUpdater swap in another
 * coroutine while it runs. The paired ApplicationInputModuleBase is hooked to the Input's OnUpdate
 * event when initialization ends and unhooked when finalization starts. Finalization shuts the two
 * children down one after the other and then reports to ApplicationManager, which removes the
 * application from its list.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// アプリケーションのベースクラス
/// </summary>
public abstract class ApplicationBase : ProcessBase
{
    /// <summary>
    /// 次の更新クラス格納
    /// </summary>
    EnumerateUpdate NextUpdater { get; set; }

    /// <summary>
    /// 入力モジュールへの参照
    /// </summary>
    public ApplicationInputModuleBase inputModule { get; set; }

    /// <summary>
    /// 入力情報
    /// </summary>
    public Input input { get; set; }

    /// <summary>
    /// マネージャへの参照
    /// </summary>
    public ApplicationManager AppManger { get; set; }

    /// <summary>
    /// メッセージウィンドウ
    /// </summary>
    private MessageWindowProcess messageWindow;
    protected MessageWindowProcess MessageWindow
    {
        get { return this.messageWindow; }
        set { this.messageWindow = value; }
    }


    /// <summary>
    /// アプリケーション親クラスのコンストラクタ
    /// </summary>
    /// <param name="processName">プロセスにつける名前</param>
    public ApplicationBase(string processName)
        :base(processName)
    {
        // Child names derive from processName, e.g. "Title" gives "TitleInput" and
        // "TitleMessageWindow".
        this.input = new Input(processName + "Input");
        this.MessageWindow = new MessageWindowProcess(processName + "MessageWindow");

        AddChildProcess(this.input);
        AddChildProcess(this.MessageWindow);
    }

    /// <summary>
    /// 次の更新処理開始呼び出し
    /// </summary>
    /// <param name="updter"></param>
    public void SetNextUpdater(IEnumerator updter)
    {
        this.NextUpdater = new EnumerateUpdate(updter);
    }

    /// <summary>
    /// アプリケーションの終了処理
    /// </summary>
    /// <returns></returns>
    protected override IEnumerator FinalizeProcess()
    {
        // The input finishes before the message window is asked to finish. AppManger must already
        // be set, which CallApplication and SetChangeApplicationRequest do, for the report at the
        // end to reach the manager.
        this.input.SetFinalizeRequest();
        while (!input.IsFinish)
        {
            yield return null;
        }

        this.MessageWindow.SetFinalizeRequest();
        while (!this.MessageWindow.IsFinish)
        {
            yield return null;
        }

        this.AppManger.FinishApplication(this);

        yield return null;
    }


    /// <summary>
    /// アプリケーションの更新処理
    /// </summary>
    protected override IEnumerator UpdateProcess()
    {
        var updater = new EnumerateUpdate(UpdateApplication());

        //アプリケーションの更新処理と次の更新処理が差し込まれた場合に処理
        while (updater.MoveNext() || this.NextUpdater != null)
        {
            // The loop condition calls MoveNext first, so an old updater advances one more step
            // before it is replaced here. The replacement takes its first step on the next pass,
            // and the loop ends only when the current updater is exhausted and nothing is pending.
            if (NextUpdater != null)
            {
                updater = this.NextUpdater;
                NextUpdater = null;
            }

            yield return null;
        }
    }

    /// <summary>
    /// 更新処理後の入力情報更新のイベントの追加
    /// </summary>
    protected override void OnEndInitializeProcess()
    {
        // Requires inputModule to be set beforehand; ApplicationManager assigns it when the
        // application is called or queued, and OnStartFinalizeProcess removes this same handler.
        this.inputModule.input.OnUpdate += this.inputModule.OnInputUpdate;
    }

    /// <summary>
    /// 終了処理中に更新のイベントを解除
    /// </summary>
    protected override void OnStartFinalizeProcess()
    {
        this.inputModule.input.OnUpdate -= this.inputModule.OnInputUpdate;
    }

    /// <summary>
    /// 入力モジュール格納
    /// </summary>
    /// <param name="module"></param>
    public abstract void SetInputModule(UnityEngine.EventSystems.BaseInputModule module);

    /// <summary>
    /// アプリケーションの更新処理(抽象クラス)
    /// </summary>
    /// <returns></returns>
    public abstract IEnumerator UpdateApplication();

}

/// <summary>
/// アプリケーション用入力モジュール抽象クラス
/// </summary>
public abstract class ApplicationInputModuleBase : UnityEngine.EventSystems.PointerInputModule
{
    /// <summary>
    /// 有効、無効
    /// </summary>
    private bool isEnable;
    public bool IsEnable
    {
        get { return this.isEnable; }
        set { this.isEnable = value; }
    }

    /// <summary>
    /// 入力情報
    /// </summary>
    public Input input { get; private set; }

    /// <summary>
    /// 入力情報格納
    /// </summary>
    /// <param name="i"></param>
    public void SetInput(Input i)
    {
        this.input = i;
    }

    /// <summary>
    /// Empty, so the EventSystem's per-frame Process call does nothing here; input reaches
    /// subclasses through OnInputUpdate instead.
    /// </summary>
    public override void Process()
    {
    }

    /// <summary>
    /// 入力のアップデート。各アプリケーションのモジュールでオーバーライドして使用。
    /// </summary>
    public virtual void OnInputUpdate()
    {
    }
}
