using System.Linq;
using UnityEngine;
using Xunit;

// Stage scripts' effect and boss commands in an editor Test Play, and a story text paged over several windows.
public class StageScriptMessageTests
{
	// A one-area stage whose area script holds Go() with the given body; the player stands.
	static GameRun Play(string name, string body, params string[] more) =>
		EnemiesTests.Keys(EnemiesTests.Play(name, "", more.Append("/AreaScriptArea0.txt=function Go() " + body + " end\n").ToArray()), "");

	// Runs Go() as a script event does when the player walks into it.
	static void Go() => MainGamePersistData.Field.EventManager.EventRequest(new FieldScriptEvent(MainGamePersistData.Field).LoadAreaScript("Go"));

	[Fact]
	public void CreateEffectPutsTheEffectWhereTheScriptSaysAndDeleteEffectRemovesIt()
	{
		var run = Play("Ef", "local id = CreateEffect('Prefabs/Effect/ScriptTest', 3, 2, 0) Wait(30) DeleteEffect(id)");
		Go();
		run.StepUntil(() => GameObject.Find("ScriptTest(Clone)") != null, 10);
		Assert.Equal(new Vector3(3, 2, 0), GameObject.Find("ScriptTest(Clone)").transform.position);
		run.StepUntil(() => GameObject.Find("ScriptTest(Clone)") == null, 60);
		Assert.DoesNotContain("Exception", run.Log);
	}

	static string State()
	{
		try { return Object.FindObjectOfType<Boss01>().CurrentCharacterState.GetType().Name; } catch (System.NullReferenceException) { return null; }
	}

	// The event starts as the stage begins: the boss lands during it and waits there for Start.
	[Theory]
	[InlineData(20)]
	[InlineData(21)]
	public void FactoryBossStartDuringAnEventBringsTheBossOn(int wait)
	{
		var run = Play("Bs", "FactoryBoss_SetPos(4, 0.5) Wait(" + wait + ") FactoryBoss_Start()", EnemiesTests.Enemy("BOSS_01", 8));
		Go();
		run.StepUntil(() => State() == "Boss01StateAppear", 120);
		Assert.DoesNotContain("Exception", run.Log);
	}

	// The story's data device text: two lines at a time, OK scrolls on by one line, the last OK closes the window.
	[Fact]
	public void DataDeviceTextScrollsTwoLinesAtATimeAndClosesOnTheLastOk()
	{
		var run = new GameRun().Boot("Title", "", 30);
		GameSystem.MainProces.ChildProcessManager.AddProcess((ProcessBase)System.Activator.CreateInstance(typeof(NewGameSetup), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null,
			new object[] { GameSystem.MainProces.ChildProcessManager }, null), 65535);
		run.StepUntil(() => MainGamePersistData.MainGameProcess != null && MainGamePersistData.MainGameProcess.IsInitialized, 3000);
		var windows = MainGamePersistData.MainGameProcess.MessageWindow;
		var mark = windows.GetMessageWindow(MessageWindowProcess.WinType.System).transform.Find("KeyMark").gameObject;
		var ev = new FieldScriptEvent(MainGamePersistData.Field).LoadAreaScript("data_00");
		MainGamePersistData.Field.EventManager.EventRequest(ev);
		foreach (var lines in new[] { "Data recorded./New skills are written to your nanomachines:", "New skills are written to your nanomachines:/sword, javelin, drill, lock and time warp." })
		{
			run.StepUntil(() => mark.activeSelf, 300);
			Assert.Equal(lines, string.Join("/", mark.transform.parent.GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text).Where(t => t != "")));
			UnityEngine.Input.LoadKeyScript((Time.frameCount + 1) + " tap Return\n");
			run.StepUntil(() => !mark.activeSelf, 30);
		}
		run.StepUntil(() => ev.IsFinish, 120);
		Assert.Null(windows.GetMessageWindow());
		Assert.DoesNotContain("Exception", run.Log);
	}
}
