/*
 * Runs a scripted demo whose prefab under Prefabs/Demo/ and Lua module under LuaModules/ are both
 * chosen by demoName. Initialization loads the prefab while a child EffectManager starts up, and
 * hides the field's HUD and event bar when a field exists. UpdateApplication instantiates the
 * prefab, runs the script as an event until it ends, then fades out. Finalization restores the HUD
 * and fades if the demo was cut short. It then shuts the effect manager down, destroys the demo
 * object, runs the base shutdown and raises OnFinish.
 */
using UnityEngine;
using System.Collections;
using MoonSharp.Interpreter;

/// <summary>
/// デモ
/// </summary>
public class DemoApplication : ApplicationBase
{
    /// <summary>
    /// 終了イベント
    /// </summary>
    public event System.Action OnFinish;

    /// <summary>
    /// デモ名
    /// </summary>
    private string demoName;

    /// <summary>
    /// デモで使うオブジェクト
    /// </summary>
    private GameObject demoAime;

    /// <summary>
    /// デモで使うオブジェクトのリソース
    /// </summary>
    private Object res;
    
    /// <summary>
    /// デモオブジェクトのアニメーションコンポーネント
    /// </summary>
    private AnimatorObject animatorObject;

    /// <summary>
    /// フェードスキップするか
    /// </summary>
    private bool skipFade;

    /// <summary>
    /// HUDを表示するかどうか
    /// </summary>
    private bool isHudVisibleDefault;

    /// <summary>
    /// Set only after the script event and the closing fade have finished; finalization reads it so
    /// it does not fade a second time.
    /// </summary>
    public bool IsEndDemo { get; private set; }

    EffectManager fieldEffectManager = new EffectManager("EffectManager");

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="processName">プロセスにつける名前</param>
    /// <param name="demoName">デモファイルの名前</param>
    public DemoApplication(string processName, string demoName)
        : this(processName,demoName, false)
    {
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="processName">プロセスにつける名前</param>
    /// <param name="demoName">デモファイルの名前</param>
    /// <param name="skipFade">フェードスキップするか</param>
    public DemoApplication(string processName, string demoName, bool skipFade)
        : base(processName)
    {
        this.demoName = demoName;
        this.skipFade = skipFade;
    }

	public override void  SetInputModule (UnityEngine.EventSystems.BaseInputModule module)
	{
	}

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <returns></returns>
    protected override IEnumerator InitializeProcess()
    {
        //フェードマネージャをアプリケーションフェードモードに変更
        FadeManager.SetApplicationFadeMode(true);

        //デモオブジェクトのリソースを読み込み、取得
        var request = Resources.LoadAsync("Prefabs/Demo/" + this.demoName, typeof(GameObject));

        // The asset request is issued before this, so loading proceeds while the effect manager
        // initializes.
        AddChildProcess(fieldEffectManager);

        while (!this.fieldEffectManager.IsInitialized)
        {
            // Yields only when IsOverflowFrameTime is true; otherwise IsInitialized is polled
            // again within the same frame.
            if (GameSystem.FrameTimeManager.IsOverflowFrameTime)
            {
                yield return null;
            }
        }

        while (!request.isDone)
        {
            yield return null;
        }

        var field = MainGamePersistData.Field;

        // With no field, HUD and event bar handling is skipped and isHudVisibleDefault stays
        // false.
        if (field != null)
        {
            if (field.EventManager.CurrentEvent.ev is MainGameScriptEvent)
            {
                var ev = field.EventManager.CurrentEvent.ev as MainGameScriptEvent;
                ev.SetEventBarVisible(false);
            }

            //メニューボタンをフィールドから非表示にする
            var hud = field.MainProcess.HudManager;
            // Remembered so FinalizeProcess can put the HUD back as it was.
            isHudVisibleDefault = hud.GetVisible();
            field.MainProcess.HudManager.SetVisible(false);

            if (field.EventManager.CurrentEvent.ev is MainGameScriptEvent)
            {
                var ev = field.EventManager.CurrentEvent.ev as MainGameScriptEvent;
                ev.SetEventBarVisible(false);
            }
        }

        this.res = request.asset;
    }

    /// <summary>
    /// 更新処理 事象に
    /// フェードアウト、デモ用オブジェクト生成、イベント生成、イベントが終わるまで待機
    /// </summary>
    /// <returns></returns>
    public override IEnumerator UpdateApplication()
    {

        // Instantiated here rather than during initialization; until this runs animatorObject is
        // null, so the script commands depend on this step.
        this.demoAime = GameObject.Instantiate(this.res) as GameObject;
        fieldEffectManager.RegistEffectObject(this.demoAime);
        this.animatorObject = demoAime.GetComponent<AnimatorObject>();

        MainGameScriptEvent fieldScriptEvent = new MainGameScriptEvent()
            .LoadScriptFromAssets("LuaModules/" + this.demoName, "Demo", true, (Script scr) =>
            {
                // Virtual, so subclasses add their own globals to the same script.
                this.RegistCommand(scr);
            });
        fieldScriptEvent.SetMessageWindow(this.MessageWindow);

        this.EventManager.EventRequest(fieldScriptEvent);

        // One frame passes before IsInEvent is first checked.
        yield return null;

        while (this.EventManager.IsInEvent)
        {
            yield return null;
        }

        if (!this.skipFade)
        {
            FadeManager.FadeOut();

            while (!FadeManager.IsEnd)
            {
                yield return null;
            }
        }

        this.IsEndDemo = true;
    }

    /// <summary>
    /// 終了処理
    /// 念の為フェードアウトさせて、デモ用のオブジェクトを破棄
    /// </summary>
    /// <returns></returns>
    protected override IEnumerator FinalizeProcess()
    {

        var field = MainGamePersistData.Field;

        if (field != null)
        {
            //ほんとにここでフィールドの取得が可能なのか分からないので一応チェック
            var hud = field.MainProcess.HudManager;
            field.MainProcess.HudManager.SetVisible(this.isHudVisibleDefault);
        }

        // Example: finalized before the demo ended with skipFade false, it fades here; a completed
        // demo already faded in UpdateApplication and skips this.
        if (!this.IsEndDemo && !this.skipFade)
        {
            FadeManager.FadeOut();

            while (!FadeManager.IsEnd)
            {
                yield return null;
            }
        }

        // The effect manager, which holds the registered demo object, finishes before that object
        // is destroyed.
        this.fieldEffectManager.SetFinalizeRequest();
        while (!this.fieldEffectManager.IsFinish)
        {
            yield return null;
        }

        //作ったデモ用オブジェクトの削除
        Object.Destroy(this.demoAime);
        // Shuts down the input and message window and removes this application from the manager
        // before fade mode is reset and OnFinish fires.
        var finalize = base.FinalizeProcess();

        while (finalize.MoveNext())
        {
            yield return null;
        }

        //フェードマネージャをアプリケーションフェードモードを解除
        FadeManager.SetApplicationFadeMode(false);

        if (this.OnFinish != null)
        {
            this.OnFinish();
        }
    }

    /// <summary>
    /// コマンドの登録
    /// </summary>
    /// <param name="scr"></param>
    protected virtual void RegistCommand( Script scr)
    {
        scr.Globals["PlayDemoAnime"] = new System.Action<string>(PlayDemoAnime);
        scr.Globals["IsEndDemoAnime"] = new System.Func<bool>(IsEndDemoAnime);
    }

    /// <summary>
    /// アニメーション再生
    /// </summary>
    /// <param name="stateName">アニメーション名</param>
    void PlayDemoAnime(string stateName)
    {
        animatorObject.Play(stateName, 0, 0);
    }

    /// <summary>
    /// アニメーションの終了判定
    /// </summary>
    /// <returns></returns>
    bool IsEndDemoAnime()
    {
        return animatorObject.IsEndCurrentAnimatorState(0);
    }
}
