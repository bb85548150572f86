// The Lua jobs: scripts in Resources/, run by the game's own classes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class LuaTests
{
	// What is logged while the action runs, in the run's frames and between them.
	static string Logged(GameRun run, Action action)
	{
		int at = run.Log.Length;
		var between = new StringWriter();
		var old = Console.Out;
		Console.SetOut(between);
		try { action(); }
		finally { Console.SetOut(old); }
		return run.Log.Substring(at) + between;
	}

	static string Taps(int from, int count)
	{
		var keys = new System.Text.StringBuilder();
		for (int i = 0; i < count; i++) keys.Append(from + i * 10 + " tap Return\n");
		return keys.ToString();
	}

	static bool Shows(MessageWindow window, string text)
	{
		foreach (var t in window.GetComponentsInChildren<UnityEngine.UI.Text>(true)) if (t.text == text) return true;
		return false;
	}

	// Runs a field script event as a field object does and steps until it ends (or the game it runs in has); OK is pressed every 10 frames.
	static string RunField(GameRun run, string funcName, Func<bool> shown = null)
	{
		var ev = new FieldScriptEvent(MainGamePersistData.Field).LoadAreaScript(funcName);
		UnityEngine.Input.LoadKeyScript(Taps(Time.frameCount + 5, 120));
		return Logged(run, () =>
		{
			MainGamePersistData.Field.EventManager.EventRequest(ev);
			bool seen = shown == null;
			for (int i = 0; i < 1200 && !ev.IsFinish && MainGamePersistData.IsExist; i++) { run.Step(1); seen |= shown != null && shown(); }
			Assert.True(ev.IsFinish || !MainGamePersistData.IsExist, funcName + " did not end");
			Assert.True(seen, funcName + ": text not shown");
		});
	}

	[Fact]
	public void EditorStageScriptIsReadFromDiskAndAnErrorIsReported()
	{
		var run = new GameRun().Boot("Title", "", 30);
		File.WriteAllText(Path.Combine(run.DataDir, "InitScript.txt"), "function scr_area_change_A() SetFactoryBGMLevel(3) end\nfunction scr_area_change_B() NoSuchCommand() end\n");
		var status = new ScriptStatus { folderPath = run.DataDir, isUseAsserts = false };
		LuaScriptManager.CallFunc(status, "/InitScript", "scr_area_change_A");
		Assert.Equal(2, GameData.saveGameData.factorySoundLevel);
		Assert.ThrowsAny<MoonSharp.Interpreter.ScriptRuntimeException>(() => LuaScriptManager.CallFunc(status, "/InitScript", "scr_area_change_B"));
	}

	// New game: the intro demo runs, the story stage loads with its flags, entering an area runs its
	// scr_area_change_<area>, and field events run the area scripts in the main game's windows.
	[Fact]
	public void StoryGameRunsAreaAndFieldScripts()
	{
		var run = new GameRun().Boot("Title", "", 30);
		var setup = (ProcessBase)Activator.CreateInstance(typeof(NewGameSetup), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null,
			new object[] { GameSystem.MainProces.ChildProcessManager }, null);
		string log = Logged(run, () =>
		{
			GameSystem.MainProces.ChildProcessManager.AddProcess(setup, 65535);
			run.StepUntil(() => MainGamePersistData.MainGameProcess != null && MainGamePersistData.MainGameProcess.IsInitialized, 3000);
		});
		Assert.Contains("PostEvent " + AK.EVENTS.PLAY_BGM_DEMO00, log);
		Assert.DoesNotContain("missing script", log);
		var game = MainGamePersistData.MainGameProcess;

		// talk, yes/no (OK = yes), flag set, Wwise event by name
		var talk = game.MessageWindow.GetMessageWindow(MessageWindowProcess.WinType.Talk);
		log = RunField(run, "event_00", () => Shows(talk, "Press the switch?"));
		Assert.Equal(1, MainGamePersistData.ScriptFlags.GetValue("EVENT_00"));
		Assert.Contains("PostEvent " + AK.EVENTS.PLAY_SE_SWITCH_PUSH, log);
		var sys = game.MessageWindow.GetMessageWindow(MessageWindowProcess.WinType.System);
		RunField(run, "sign_00", () => Shows(sys, "This way."));

		// area change runs scr_area_change_Area1
		var change = new AreaChangeEvent(game, 1, new Vector2(2, 1));
		game.EventManager.EventRequest(change);
		run.StepUntil(() => change.IsFinish);
		Assert.Equal(1, MainGamePersistData.Field.AreaID);
		Assert.Equal(1, GameData.saveGameData.factorySoundLevel);

		// the flag is read back in Lua: BGM by name
		log = RunField(run, "event_01");
		Assert.Contains("PostEvent " + AK.EVENTS.PLAY_BGM_BOSS01, log);

		// yes/no then ReturnTitle
		RunField(run, "event_title", () => Shows(sys, "Return to the title screen?"));
		run.StepUntil(() => GameSystem.ApplicationManager.FindApplication<TitleApplication>() != null, 1500);
		Assert.False(MainGamePersistData.IsExist);
	}
}
