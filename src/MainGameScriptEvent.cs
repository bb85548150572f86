/*
 * Runs one Lua function from a MoonSharp script as a frame-by-frame event. LoadScriptFromAssets
 * loads the script, and RegistCommand binds C# commands into it for fading, message windows,
 * yes/no prompts, returning to title and key input. It then stores the entry function name. The
 * caller steps EventUpdate, which runs StartEvent and waits for WaitSetup. It slides an event bar
 * in and steps the Lua coroutine to its end, then slides the bar out, runs EndEvent and raises
 * OnFinish. Subclasses extend it through the virtual hooks and an optional extra command
 * registrar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MoonSharp.Interpreter;

//メインイベント動作処理クラス
public class MainGameScriptEvent : IEvent
{
    /// <summary>デフォルトで実行する関数名</summary>
    string funcName;
    /// <summary>イベント操作可能になるまで実行を止める</summary>
    private bool isDisableEventBar;
    /// <summary>スクリプトクラス</summary>
    private Script script;
    /// <summary>イベントバー</summary>
    protected GameObject eventBar;
    /// <summary>イベントバー操作用アニメ</summary>
    Animator barAnime;
    /// <summary>コマンド拡張用フック</summary>
    protected System.Action<Script> commandRegistFunc;
    /// <summary>メッセージウィンド処理クラス</summary>
    MessageWindowProcess MsgWinProcess;
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public MainGameScriptEvent()
    {
        // Takes the message window from the persistent main process when one exists; otherwise
        // MsgWinProcess stays null until SetMessageWindow is called, and the message commands need
        // it set.
        MainGameProcess mainProcess = MainGamePersistData.MainGameProcess;
        if (mainProcess != null)
        {
            MsgWinProcess = mainProcess.MessageWindow;
        }
    }

    /// <summary>終了時に呼ぶ関数</summary>
    public event Action OnFinish;
    /// <summary>ポーズを無効にする</summary>
    public bool DisablePause
    {
        get { return false; }
    }
    /// <summary>処理が完了しているかどうか</summary>
    public bool IsFinish { get; set; }
    /// <summary>
    ///メッセージウインドウの上書き
    /// </summary>
    public void SetMessageWindow(MessageWindowProcess msgWin)
    {
        MsgWinProcess = msgWin;
        Debug.Log(MsgWinProcess);
    }
    public MainGameScriptEvent LoadScriptFromAssets(string path, string funcName, bool isDisableEventBar = false, System.Action<Script> commandRegistFunc = null)
    {
        //コマンド登録フック
        this.commandRegistFunc = commandRegistFunc;

        //スクリプトの読み込み
        Script script = LuaScriptManager.LoadScriptFromAsset(path, RegistCommand);
        // The loaded script is stored only here. Returns this so a call can be chained straight
        // after construction.
        SetupScript(script, funcName, isDisableEventBar);
        return this;
    }

    /// <summary>
    /// スクリプト動作用クラスを登録
    /// </summary>
    /// <param name="script">動作クラス</param>
    /// <param name="funcName">実行するエントリーポイント</param>
    protected void SetupScript(Script script, string funcName, bool isDisableEventBar)
    {
        this.script = script;
        this.funcName = funcName;
        this.isDisableEventBar = isDisableEventBar;
    }

    /// <summary>
    /// Enumlate処理が実行できるかどうか
    /// </summary>
    /// <returns></returns>
    protected virtual bool WaitSetup()
    {
        return true;
    }

    /// <summary>
    /// スクリプト実行前処理
    /// </summary>
    protected virtual void StartEvent()
    {
    }

    /// <summary>
    /// スクリプト実行後処理
    /// </summary>
    protected virtual void EndEvent()
    {
    }

    /// <summary>
    /// IEnumerateの受口
    /// </summary>
    /// <returns></returns>
    public IEnumerator EventUpdate()
    {
        //スクリプトが格納された場合のみ開始する
        if (script == null)
        {
            // With no script loaded, the event ends at once without StartEvent, EndEvent or
            // OnFinish.
            yield break;
        }

        StartEvent();
        // WaitSetup is polled once per frame after StartEvent, so a subclass can hold the script
        // back until it is ready.
        while (!WaitSetup())
        {
            yield return null;
        }

        //操作ロック命令が来ていればロック用オブジェクトを生成
        if (!isDisableEventBar)
        {
            UnityEngine.Object res = Resources.Load("Prefabs/Application/UI/EventBar");
            eventBar = UnityEngine.Object.Instantiate(res) as GameObject;
            barAnime = eventBar.GetComponent<Animator>();
            barAnime.Play("In");

            // Waits until the "In" clip on layer 0 has played through once, that is, until
            // normalizedTime reaches 1.
            while (barAnime.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
            {
                yield return null;
            }
        }

        //スクリプト実行処理
        IEnumerator exec = ExecScript();
        // Each step of the Lua coroutine takes one frame of this event.
        while (exec.MoveNext())
        {
            yield return null;
        }

        //ロック用オブジェクトに格納されている場合はロック用オブジェクトを削除
        if (!isDisableEventBar)
        {
            barAnime.Play("Out");
            // Gives the Animator a frame to switch to "Out"; without it, the loop below could read
            // the finished "In" state, already at 1 or more, and exit at once.
            yield return null;

            while (barAnime.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
            {
                yield return null;
            }
            UnityEngine.Object.Destroy(eventBar);
        }
        
        EndEvent();
        //登録された関数を呼び出し
        if (OnFinish != null)
        {
            // IsFinish is not set here; anything that needs completion must use OnFinish or the
            // end of the enumerator.
            OnFinish();
        }
        yield return null;
    }

    /// <summary>
    /// 読みこんだスクリプトのデフォルト関数を実行する
    /// </summary>
    /// <returns></returns>
    IEnumerator ExecScript()
    {
        //スクリプトクラスが格納されていれば実行
        if (script != null)
        {
            //デフォルト関数が存在するか
            DynValue func = script.Globals.Get(funcName);
            // A missing global comes back as a nil value, so an unknown function name ends the
            // event without running anything.
            if (func != null && !func.IsNilOrNan())
            {
                //コルーチンを生成し処理を実行する
                DynValue coroutine = script.CreateCoroutine(func);
                // Each MoveNext resumes the Lua coroutine until its next yield or its end, so
                // every Lua yield costs one frame.
                IEnumerator<DynValue> updater = coroutine.Coroutine.AsTypedEnumerable().GetEnumerator();
                while (updater.MoveNext())
                {
                    yield return null;
                }
                // Adds one frame after the coroutine finishes.
                yield return null;
            }
        }
        yield break;
    }

    void DummyCommand() { }
    protected virtual void RegistCommand(MoonSharp.Interpreter.Script scr)
    {
        scr.Globals["DummyCommand"] = (Action)DummyCommand;

        // Lua passes plain integers, which are cast straight to FadeSpeed values.
        scr.Globals["FadeOut"] = (Action<int>)FadeOut;
        scr.Globals["FadeIn"] = (Action<int>)FadeIn;
        scr.Globals["IsFadeEnd"] = (Func<bool>)IsFadeEnd;

        scr.Globals["TalkStartCore"] = (Action<string, string>)TalkStartCore;
        scr.Globals["SysMsgStartCore"] = (Action<string>)SysMsgStartCore;
        scr.Globals["TutorialMsgStartCore"] = (Action<string>)TutorialMsgStartCore;
        scr.Globals["IsTalkEnd"] = (Func<bool>)IsTalkEnd;
        scr.Globals["IsMsgWinOpenEnd"] = (Func<bool>)IsMsgWinOpenEnd;
        scr.Globals["CloseMessageWindowRequest"] = (Action)CloseMessageWindowRequest;
        scr.Globals["IsExitsMessageWindow"] = (Func<bool>)IsExitsMessageWindow;

        scr.Globals["CallYesNoWindow"] = (Action)CallYesNoWin;
        scr.Globals["IsEndYesno"] = (Func<bool>)IsEndYesno;
        scr.Globals["GetYesNoResult"] = (Func<bool>)GetYesNoResult;

        scr.Globals["ReturnTitle"] = (Action)ReturnTitle;

        scr.Globals["AnyKeyDown"] = (Func<bool>)AnyKeyDown;

        //追加のコマンドがあるなら追加する
        if (commandRegistFunc != null)
        {
            // The hook runs after the built-in bindings, so it can add commands or replace any of
            // these names.
            commandRegistFunc(scr);
        }
    }

    void FadeOut(int speed)
    {
        FadeManager.FadeOut((FadeSpeed)speed);
    }

    void FadeIn(int speed)
    {
        FadeManager.FadeIn((FadeSpeed)speed);
    }

    bool IsFadeEnd()
    {
        return FadeManager.IsEnd;
    }

    void TalkStartCore(string faceName, string msgLabel)
    {
        //今開いているウインドウがTalk以外であれば閉じる
        MessageWindow curWin = MsgWinProcess.GetMessageWindow();
        // A current window of any other type is closed first, and the Talk window is fetched
        // afterwards.
        if (curWin && curWin.WinType != MessageWindowProcess.WinType.Talk)
        {
            CloseMessageWindowRequest();
        }
        MessageWindow win = MsgWinProcess.GetMessageWindow(MessageWindowProcess.WinType.Talk);
        win.SetMessage(msgLabel);
        win.SetFace(faceName);
        win.Open();
    }

    void SysMsgStartCore(string msgLabel)
    {
        //今開いているウインドウがSystem以外であれば閉じる
        MessageWindow curWin = MsgWinProcess.GetMessageWindow();
        if (curWin && curWin.WinType != MessageWindowProcess.WinType.System)
        {
            CloseMessageWindowRequest();
        }
        MessageWindow win = MsgWinProcess.GetMessageWindow(MessageWindowProcess.WinType.System);
        win.SetMessage(msgLabel);
        win.Open();
    }

    void TutorialMsgStartCore(string msgLabel)
    {
        //今開いているウインドウがTutorial以外であれば閉じる
        MessageWindow curWin = MsgWinProcess.GetMessageWindow();
        if (curWin && curWin.WinType != MessageWindowProcess.WinType.Tutorial)
        {
            CloseMessageWindowRequest();
        }
        MessageWindow win = MsgWinProcess.GetMessageWindow(MessageWindowProcess.WinType.Tutorial);
        win.SetMessage(msgLabel);
        win.Open();
    }

    bool IsTalkEnd()
    {
        MessageWindow win = MsgWinProcess.GetMessageWindow();
        if (win)
        {
            // With no current window this reports true, so a Lua loop waiting on it cannot stall.
            return win.isEndMsg;
        }
        return true;
    }

    bool IsMsgWinOpenEnd()
    {
        MessageWindow win = MsgWinProcess.GetMessageWindow();
        // No window counts as open, so waits on this return at once.
        if (win) return win.IsOpen;
        return true;
    }

    void CloseMessageWindowRequest()
    {
        MessageWindow win = MsgWinProcess.GetMessageWindow();
        if (win)
        {
            win.Close();
        }
    }

    bool IsExitsMessageWindow()
    {
        MessageWindow win = MsgWinProcess.GetMessageWindow();
        // Returns true when no message window is current.
        return win == null;
    }

    /// <summary>
    /// Shared between CallYesNoWin's callback and the two query commands; None means no answer yet.
    /// </summary>
    YesNoWindow.Result YesNoResutl = YesNoWindow.Result.None;
    void CallYesNoWin()
    {
        // The result is reset before each prompt, so IsEndYesno reports false until this window's
        // callback runs.
        YesNoResutl = YesNoWindow.Result.None;
        YesNoWindow win = new YesNoWindow("YesNoWindow",delegate(YesNoWindow.Result ret)
        {
            YesNoResutl = ret;
        });
        // YesNoWindowは最前面
        MainGamePersistData.Field.AddChildProcess(win);
    }
    
    bool IsEndYesno()
    {
        return YesNoResutl != YesNoWindow.Result.None;
    }

    bool GetYesNoResult()
    {
        // Returns false both for No and for an unanswered prompt, so Lua should check IsEndYesno
        // first.
        return YesNoResutl == YesNoWindow.Result.Yes;
    }

    void ReturnTitle()
    {
        // Only queues the finalize process while the persistent main game data exists; otherwise
        // it does nothing.
        if (MainGamePersistData.IsExist)
        {
            MainGameFinalizeProcess finalizer = new MainGameFinalizeProcess("MainGameFinalizeProcess");
            GameSystem.MainProces.AddChildProcess(finalizer);
        }
    }

    /// <summary>
    /// 何かキークリックしたかどうか
    /// </summary>
    /// <returns></returns>
    bool AnyKeyDown()
    {
        return Input.anyKeyDown;
    }

    /// <summary>
    /// スクリプトファイルテスト用コード
    /// </summary>
    public void Exec1F()
    {
        // Runs only the first step of the entry function; the enumerator is dropped afterwards.
        IEnumerator exec = ExecScript();
        exec.MoveNext();
    }

    /// <summary>
    /// イベントバーのCanvasのActivate設定
    /// </summary>
    public void SetEventBarVisible(bool isVisible)
    {
        if (eventBar)
        {
            // Hides the bar by disabling its Canvas, without destroying it or stopping its
            // animation.
            eventBar.GetComponent<Canvas>().enabled = isVisible;
        }
    }

}
