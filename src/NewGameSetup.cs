/*
 * Runs the switch from the title screen into a new story game. The constructor sets the
 * NewGameSetup status flag, and FinalizeProcess clears it one frame after finishing.
 * Initialization turns off the debug skill switch and resets the skill database. The update then
 * closes any open save or title application, stops BGM, fades out and plays a demo. A main game
 * setup process is queued on the parent manager only if the demo reports that it ended.
 */
using System.Collections;

public class NewGameSetup : ProcessBase
{
	private ProcessManager parentProcessManager;
	bool IsReturnTitle;  // trueでタイトルへ戻る

	internal NewGameSetup(ProcessManager parentProcessManager) : base("NewGameSetup")
	{
		GameSystem.GameStatus.status.SetFlag(GameStatusFlag.NewGameSetup);
		this.parentProcessManager = parentProcessManager;
	}

	protected override IEnumerator InitializeProcess()
	{
		GameData.param.debugSkillAll = false;
		SkillDB.Reset();
		yield return null;
	}

	protected override IEnumerator UpdateProcess()
	{
		EnumerateUpdate updater = new EnumerateUpdate(SetupMainGame());
		while (updater.MoveNext())
		{
			yield return null;
		}
	}

	IEnumerator SetupMainGame()
	{
		yield return new EnumerateUpdate(RemoveApplication());
		yield return new EnumerateUpdate(CreateProcess());
		// IsReturnTitle is set only at the end of CreateProcess, so this check depends on that
		// step having run first; when it is true, nothing is queued.
		if (!IsReturnTitle)
		{
            parentProcessManager.AddProcess(
                new MainGameSetupProcess("MainGameSetupProcess",
                    MainGameProcess.Mode.Story,
                    GameSystem.ApplicationManager,
                    GameSystem.PlatformManager,
                    VolatilityData.SelectSaveIndex),
                65535);
        }
	}

	IEnumerator RemoveApplication()
	{
		SaveApplication saveApp = GameSystem.ApplicationManager.FindApplication<SaveApplication>();
		if (saveApp != null)
		{
			saveApp.SetFinalizeRequest();
			// Waits for the save application to finish closing before the title application is
			// looked up and closed.
			yield return new WaitCondition(() => saveApp.IsFinish);
		}
		TitleApplication titleApp = GameSystem.ApplicationManager.FindApplication<TitleApplication>();
		if (titleApp != null)
		{
			titleApp.SetFinalizeRequest();
			yield return new WaitCondition(() => titleApp.IsFinish);
		}
	}

	IEnumerator CreateProcess()
	{
		// BGMを止める
		GameSound.StopBGM();
		FadeManager.FadeOut(FadeSpeed.DefaultSpeed, false);
		yield return new WaitCondition(() => FadeManager.IsEnd);

		DemoApplication demoApp = new DemoApplication("demo", "demo00");
		GameSystem.ApplicationManager.CallApplication<DemoInputModule>(demoApp);
		yield return new WaitCondition(() => demoApp.IsFinish);
		// Any IsEndDemo value other than true, such as a demo that did not reach its end, means
		// returning to the title.
		IsReturnTitle = demoApp.IsEndDemo != true;
	}

	protected override IEnumerator FinalizeProcess()
	{
		// 後処理
		yield return null;
		GameSystem.GameStatus.status.RemoveFlag(GameStatusFlag.NewGameSetup);
	}
}
