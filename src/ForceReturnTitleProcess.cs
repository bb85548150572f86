/*
 * Runs as one coroutine that tears down the game and returns to the title screen. It asks each
 * current application to finalize until none remains, with application fade mode on only during
 * that loop. Then it waits until the main game can be exited and finalizes its process. After that
 * it stops sound, removes map objects, clears pause and calls a new title application.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 強制的にタイトルに戻る
/// </summary>
public class ForceReturnTitleProcess : EnumlateProcessBase
{
    public ForceReturnTitleProcess(string processName) : base(processName)
    {
    }

    protected override IEnumerator Update()
    {
        FadeManager.SetApplicationFadeMode(true);
        // The current application is read again after each one finishes, so the loop continues
        // until finishing one leaves none current.
        while (GameSystem.ApplicationManager.CurrentApplication != null)
        {
            var appBase = GameSystem.ApplicationManager.CurrentApplication;
            appBase.SetFinalizeRequest();
            while (appBase.IsFinish == false)
            {
                yield return null;
            }
        }
        FadeManager.SetApplicationFadeMode(false);

        // ゲームを抜けられるようになるのを待つ
        while (GameSystem.GameStatus.CanExitMainGame == false)
        {
            yield return null;
        }

        // MainGameの終了処理
        var cs = MainGamePersistData.MainGameProcess;
        // Without a main game process, the finalize wait is skipped and cleanup goes on directly.
        if (cs != null)
        {
            cs.SetFinalizeRequest();
            while (cs.IsFinish == false)
            {
                yield return null;
            }
        }

        GameSound.StopBGM();
        GameSound.StopSE();

        MapChangeProcess.RemoveAllObject();

        // ポーズ解除
        while (GameSystem.pauseRootProcess.IsPause)
        {
            // SetPause(false) is called again for as long as IsPause still reports true, so pause
            // is fully cleared before the title starts.
            GameSystem.pauseRootProcess.SetPause(false);
        }

        GameSystem.ApplicationManager.CallApplication<TitleInputModule>(new TitleApplication("Title",
            GameSystem.MainProces.ChildProcessManager,
            GameSystem.PlatformManager
         ));
    }
}
