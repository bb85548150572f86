/*
 * Tears down the main game in order and then returns to the title. It finalizes the current
 * application again and again until none remains, then the main game process and its debug menu.
 * It then clears map objects and finally calls the title application.
 */
using System.Collections;
using UnityEngine;

/// MainGameを完全終了するまで待つプロセス
public class MainGameFinalizeProcess : EnumlateProcessBase
{
  public MainGameFinalizeProcess(string processName) : base(processName)
  {
  }

  protected override IEnumerator Update()
  {
    // Loops because finishing one application can leave another as current. Each one is finalized
    // and awaited until CurrentApplication is null.
    while (GameSystem.ApplicationManager.CurrentApplication != null)
    {
      ApplicationBase app = GameSystem.ApplicationManager.CurrentApplication;
      app.SetFinalizeRequest();

      while (app.IsFinish == false)
      {
        yield return null;
      }
    }

    MainGameProcess process = MainGamePersistData.MainGameProcess;

    if (process != null)
    {
      process.SetFinalizeRequest();
      
      while (process.IsFinish == false)
      {
        yield return null;
      }
    
      DebugMenuManager debugMenu = MainGamePersistData.DebugMenuManager;

      if (debugMenu != null)
      {
        debugMenu.SetFinalizeRequest();

        while (debugMenu.IsFinish == false)
        {
          yield return null;
        }
      }

      // Runs only when a main game process existed, and only after it and the debug menu have
      // finished.
      MapChangeProcess.RemoveAllObject();
    }

    GameSystem.ApplicationManager.CallApplication<TitleInputModule>(new TitleApplication("Title", GameSystem.MainProces.ChildProcessManager, GameSystem.PlatformManager));
  }
}
