/*
 * Plays the "Credit" demo with an extra ABKeyDown command in its Lua script, and calls up a new
 * title application once it has finalized.
 */
using UnityEngine;
using System.Collections;
using MoonSharp.Interpreter;

/// <summary>
/// クレジット表示
/// </summary>
public class CreditApplication : DemoApplication
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="processName">クレジットアプリケーションの名前</param>
    public CreditApplication(string processName)
        : base(processName, "Credit")
    {

    }

    public override void  SetInputModule(UnityEngine.EventSystems.BaseInputModule module)
    {
    }

    /// <summary>
    /// 終了処理
    /// </summary>
    /// <returns></returns>
    protected override IEnumerator FinalizeProcess()
    {
        // The base finalization runs to completion first, ending with the manager removing this
        // application, so the title application is pushed as the new top entry.
        var finalize = base.FinalizeProcess();

        while (finalize.MoveNext())
        {
            yield return null;
        }

        GameSystem.ApplicationManager.CallApplication<TitleInputModule>(new TitleApplication("Title", GameSystem.MainProces.ChildProcessManager, GameSystem.PlatformManager));
    }

    /// <summary>
    /// コマンドの登録
    /// </summary>
    /// <param name="scr"></param>
    protected override void RegistCommand(Script scr)
    {
        base.RegistCommand(scr);

        scr.Globals["ABKeyDown"] = new System.Func<bool>(ABKeyDown);
    }

    /// <summary>
    /// ABボタンのトリガー入力検知
    /// </summary>
    /// <returns></returns>
    bool ABKeyDown()
    {
        // True when either OK or CANCEL reports a trigger; the script reads it through the
        // ABKeyDown global.
        return this.input.GetButtonTrigger(BUTTON.OK) || this.input.GetButtonTrigger(BUTTON.CANCEL);
    }
}
