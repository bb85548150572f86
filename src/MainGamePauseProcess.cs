/// <summary>
/// Pause process for the main game. CallMenu opens the pause application in full Game mode only
/// when persistent data exists, the field has initialized, no event is running and the fade has
/// ended; otherwise it uses Limit mode. AddChildProcess installs a MainGamePauseWaitProcess and
/// hands it this process's CallApplication and IsFadeOut.
/// </summary>
public class MainGamePauseProcess : PauseProcess
{
  internal MainGamePauseProcess(string name, ApplicationManager appManager, ProcessManager parentProcessManager, PlatformManager platformManager, params ProcessBase[] pauseProcess) : base(name, appManager, parentProcessManager, platformManager, pauseProcess)
  {
  }

  protected override void CallMenu()
  {
    PauseApplication.PauseMode pauseMode = PauseApplication.PauseMode.Limit;

    if (MainGamePersistData.IsExist && MainGamePersistData.MainGameProcess != null && MainGamePersistData.MainGameProcess.FieldProcess != null && MainGamePersistData.MainGameProcess.FieldProcess.IsNowEvent() == false && MainGamePersistData.MainGameProcess.FieldProcess.IsInitialized && FadeManager.IsEnd)
    {
      pauseMode = PauseApplication.PauseMode.Game;
    }

    appManager.CallApplication<PauseInputModule>(new PauseApplication("PauseApplication", this, appManager.CurrentApplication, pauseMode));
  }

  protected override void AddChildProcess()
  {
    AddChildProcess(new MainGamePauseWaitProcess("mainGamePauseWait", appManager, parentProcessManager, platformManager, this, CallApplication, IsFadeOut), ushort.MaxValue);
  }
}
