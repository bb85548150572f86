/*
 * Pause wait process that hides the main game while paused and shows it again on resume. The
 * constructor sets the setupApplication and resumeApplication delegates. CallApplication forwards
 * to the delegate it was given, passing the app manager, the owning pause process and itself.
 */
using UnityEngine;
using System;

public class MainGamePauseWaitProcess : PauseWaitProcess
{
  internal MainGamePauseWaitProcess(string name, ApplicationManager appManager, ProcessManager parentProcessManager, PlatformManager platformManager, MainGamePauseProcess mainGamePauseProcess, Func<ApplicationManager, PauseProcess, PauseWaitProcess, bool> callApplication, bool isFadOut) : base(name, appManager, mainGamePauseProcess, callApplication, isFadOut)
  {
    // On pause, hides the cameras, HUD and message window. It does nothing when there is no main
    // game or its main camera is null.
    setupApplication = () =>
    {
      MainGameProcess process = MainGamePersistData.MainGameProcess;

      if (process == null)
      {
        return;
      }

      CameraManager cameraManager = process.FieldProcess.CameraManager;

      if (cameraManager.MainCamera == null)
      {
        return;
      }

      process.SetVisible(false);
    };

    // On resume, shows the game again, reapplies the player's skills and redraws the HUD. It is
    // skipped under the same conditions as the pause step.
    resumeApplication = () =>
    {
      MainGameProcess process = MainGamePersistData.MainGameProcess;

      if (process == null)
      {
        return;
      }

      CameraManager cameraManager = process.FieldProcess.CameraManager;
			Player player = process.FieldProcess.CharacterManager.Player;
      HudManager hudManager = process.HudManager;

      if (cameraManager.MainCamera == null)
      {
        return;
      }

      process.SetVisible(true);
			player.ApplySkill();
      hudManager.Refresh();
    };
  }

  protected override bool CallApplication()
  {
    return callApplication(appManager, pauseProcess, this);
  }
}
