/*
 * Boots the game to its title after clearing the save slots on disk, then walks the title menus
 * with key taps as a player would. It checks selected UI names, label texts, Unity screen and
 * quality settings, and the files written. Title prepares the slots, and SaveSelect and Options
 * build on it to reach their screens. Tap, TapUntil and Down step frames after every tap so each
 * check sees the UI after it reacted. SystemSave rereads the system save JSON on every access.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The screens reached from the title, driven by keys as a player would (OK = Return, CANCEL = Escape, UP/DOWN = W/S).
/// </summary>
public class ScreenTests
{
	// The game keeps its save folder in a static field, fixed by the first run in this process.
	static string Saves => StageBuilder.stageSaveFolderPath;

	/// <summary>Boots to the title with the given save slots used (GameData_0N.save and StageData_0N).</summary>
	static GameRun Title(params int[] usedSlots)
	{
		var run = new GameRun();
		Directory.CreateDirectory(Saves);
		// The pattern matches both the GameData_0N.save files and the StageData_0N folders;
		// folders are deleted with their contents.
		foreach (var f in Directory.GetFileSystemEntries(Saves, "*Data_0*"))
			if (Directory.Exists(f)) Directory.Delete(f, true); else File.Delete(f);
		foreach (int i in usedSlots)
		{
			// Each used slot gets its stage folder before its save data is written.
			Directory.CreateDirectory(Saves + SaveDataBase.GetSaveStageFolderName(i));
			var s = new SaveData { savePosName = "Lab" + i, currentStageName = "EditorSave" };
			s.Save(i);
			// The save runs step by step through MoveNext on the SaveData itself. Looping until it
			// reports done means the file exists before boot.
			while (s.MoveNext()) { }
		}
		return run.Boot("Title", frames: 60);
	}

	static void Tap(GameRun run, string key, int wait = 10)
	{
		UnityEngine.Input.LoadKeyScript((Time.frameCount + 1) + " tap " + key);
		run.Step(wait);
	}

	static void TapUntil(GameRun run, string key, System.Func<bool> done)
	{
		// Up to 60 taps, 30 frames apart. On failure, the message carries the tail of the run's
		// log.
		for (int i = 0; i < 60 && !done(); i++) Tap(run, key, 30);
		Assert.True(done(), run.Tail());
	}

	static string Selected => EventSystem.current?.currentSelectedGameObject?.name;

	static T Text<T>(string path) where T : Component => GameObject.Find(path).GetComponent<T>();

	static bool Running<T>() => GameRun.Running<T>();

	static SystemSaveData SystemSave => JsonUtility.FromJson<SystemSaveData>(File.ReadAllText(Saves + "SystemData.save"));

	/// <summary>Opens the save-slot screen: any key, then OK on the first menu entry.</summary>
	static GameRun SaveSelect(params int[] usedSlots)
	{
		var run = Title(usedSlots);
		// Space serves as "any key" to bring up the title menu.
		TapUntil(run, "Space", () => Selected == "Save");
		Tap(run, "Return");
		run.StepUntil(() => Selected == "Save1");
		return run;
	}

	[Fact]
	public void TitleAnyKeyShowsTheMenuAndExitQuits()
	{
		var run = Title();
		run.Step(60);
		Assert.Null(Selected);
		TapUntil(run, "Space", () => Selected == "Save");
		run.Step(30);
		// The title menu order below Save is MapEditor, Subscribe, Config, Credit and ExitGame.
		foreach (var name in new[] { "MapEditor", "Subscribe", "Config", "Credit", "ExitGame" })
		{
			Tap(run, "S");
			Assert.Equal(name, Selected);
		}
		Tap(run, "Return");
		// OK on ExitGame must set QuitRequested within 60 frames.
		run.StepUntil(() => PlayerLoopHost.QuitRequested, 60);
	}

	[Fact]
	public void SaveSlotsShowPreviewsAndContinueStartsTheGame()
	{
		// Slot index 1 used, so Save1 stays a new game and Save2 shows Data 1.
		var run = SaveSelect(1);
		Assert.Equal("New Game", Text<Text>("SaveCanvas(Clone)/Root/Slots/Save1/Text").text);
		Assert.Equal("Data 1", Text<Text>("SaveCanvas(Clone)/Root/Slots/Save2/Text").text);
		Tap(run, "S");
		Assert.Equal("Save2", Selected);
		Assert.Equal("Last save point: Lab1", Text<Text>("SaveCanvas(Clone)/Root/Info/Location").text);
		Tap(run, "Return");
		// OK on a used slot opens its menu with Button0 (continue) selected.
		run.StepUntil(() => Selected == "Button0");
		Tap(run, "Return");
		run.StepUntil(() => Running<MainGameProcess>());
		// The second slot on screen is save index 1.
		Assert.Equal(1, VolatilityData.SelectSaveIndex);
	}

	[Fact]
	public void DeleteASlotAfterYes()
	{
		// Slot index 0 is used, shown as Save1 and stored as GameData_01.save and StageData_01.
		var run = SaveSelect(0);
		Tap(run, "Return");
		run.StepUntil(() => Selected == "Button0");
		// The second button on the slot menu deletes it.
		Tap(run, "S");
		Tap(run, "Return");
		TapUntil(run, "Return", () => Selected == "Yes");
		Assert.True(File.Exists(Saves + "GameData_01.save"));
		Tap(run, "Return");
		TapUntil(run, "Return", () => Selected == "Save1");
		// Confirming with Yes removes both the save file and the stage folder.
		Assert.False(File.Exists(Saves + "GameData_01.save"));
		Assert.False(Directory.Exists(Saves + "StageData_01"));
		Assert.Equal("New Game", Text<Text>("SaveCanvas(Clone)/Root/Slots/Save1/Text").text);
	}

	[Fact]
	public void NewGamePlaysTheIntroDemoThenStartsTheGame()
	{
		// With no slots used, OK on Save1 starts a new game, which runs the demo first.
		var run = SaveSelect();
		Tap(run, "Return");
		run.StepUntil(() => GameSystem.ApplicationManager.CurrentApplication is DemoApplication);
		run.StepUntil(() => Running<MainGameProcess>());
		Assert.Contains("PostEvent " + AK.EVENTS.PLAY_BGM_DEMO00, run.Log);
		Assert.Equal(0, VolatilityData.SelectSaveIndex);
	}

	/// <summary>
	/// Three S taps from Save reach Config, which opens options with BGM selected.
	/// </summary>
	static GameRun Options()
	{
		var run = Title();
		TapUntil(run, "Space", () => Selected == "Save");
		for (int i = 0; i < 3; i++) Tap(run, "S");
		Tap(run, "Return");
		run.StepUntil(() => Selected == "BGM");
		run.Step(30);
		return run;
	}

	/// <summary>
	/// Row objects are numbered 0 to 7 after this prefix.
	/// </summary>
	const string KeyRow = "OptionCanvas(Clone)/KeyConfig/Body/Mask/View/Content/Root/Key";

	static void Down(GameRun run, string to)
	{
		// Fails as soon as a tap leaves the selection where it was.
		while (Selected != to) { var was = Selected; Tap(run, "S"); Assert.NotEqual(was, Selected); }
	}

	[Fact]
	public void OptionsCloseSavesTheSettings()
	{
		var run = Options();
		Tap(run, "Return");
		// Three right taps on the BGM value; the saved bgmVolume is checked later as 53.
		for (int i = 0; i < 3; i++) Tap(run, "D", 5);
		Tap(run, "Return");
		// Screen mode: window (row 1).
		Down(run, "Mode");
		Tap(run, "Return");
		Tap(run, "S");
		Tap(run, "Return");
		Assert.False(Screen.fullScreen);
		// Screen size 1776x1000 (row 3), confirmed with Yes in the system window.
		Down(run, "Size");
		Tap(run, "Return");
		// One W from the current entry reaches the 1776x1000 row.
		Tap(run, "W");
		Tap(run, "Return");
		Assert.Equal("No(Clone)", Selected);
		Tap(run, "W");
		Tap(run, "Return");
		run.StepUntil(() => Selected == "Size", 60);
		Assert.Equal(1776, Screen.width);
		// Quality: low (row 2, Unity level 0).
		Down(run, "Quality");
		Tap(run, "Return");
		Tap(run, "S");
		Tap(run, "S");
		Tap(run, "Return");
		Assert.Equal(0, QualitySettings.GetQualityLevel());
		// Vibration off (row 1).
		Down(run, "Vibration");
		Tap(run, "Return");
		Tap(run, "S");
		Tap(run, "Return");
		// Key config: keyboard Decide (row 14, shown on the last of 8 rows) from Enter to E, then OK is E.
		Down(run, "Keyboard");
		Tap(run, "Return");
		// Thirteen S taps go from the first key row down to the fourteenth.
		for (int i = 0; i < 13; i++) Tap(run, "S");
		Assert.Equal("Enter", Text<Text>(KeyRow + "7/Value/Text").text);
		Tap(run, "Return");
		Tap(run, "E");
		Assert.Equal("E", Text<Text>(KeyRow + "7/Value/Text").text);
		Tap(run, "S");
		Tap(run, "S");
		Tap(run, "E");
		Down(run, "Close");
		// E is now OK, so it confirms Close and saves the settings.
		Tap(run, "E");
		run.StepUntil(() => Selected == "Save");
		// The title that Close shows takes E as OK at once.
		Tap(run, "E");
		run.StepUntil(() => Selected == "Save1", 60);
		Assert.DoesNotContain("Exception", run.Log);
		var save = SystemSave;
		// Each saved field matches the choice made above.
		Assert.Equal(53, save.bgmVolume);
		Assert.Equal(1, save.screenMode);
		Assert.Equal(3, save.screenSize);
		Assert.Equal(2, save.graphicQuality);
		Assert.Equal(0, save.controllerMode);
		Assert.Equal((int)KeyCode.E, save.keyboardConfig[(int)BUTTON_IDX.OK].keyCode);
		// After the next boot E is still OK, and the new game's field does not vibrate.
		run = new GameRun(true).Boot("Title", frames: 60);
		TapUntil(run, "Space", () => Selected == "Save");
		Tap(run, "E");
		run.StepUntil(() => Selected == "Save1");
		Tap(run, "E");
		// Waits until the field's Input exists, which is where the vibration setting is read.
		run.StepUntil(() => MainGamePersistData.Field?.InputManager != null);
		Assert.False(MainGamePersistData.Field.InputManager.IsUseVibration);
		Assert.DoesNotContain("Exception", run.Log);
	}

	[Fact]
	public void OptionsLeftWithCancelRestoreTheOldValues()
	{
		var run = Options();
		// The system save is captured before any change, so it can be compared byte for byte at
		// the end.
		var before = File.ReadAllText(Saves + "SystemData.save");
		Tap(run, "Return");
		// Five left taps on BGM, which must not be saved because the options are left with cancel.
		for (int i = 0; i < 5; i++) Tap(run, "A", 5);
		Tap(run, "Return");
		Down(run, "Quality");
		Tap(run, "Return");
		Tap(run, "S");
		Tap(run, "Return");
		// One S on quality gives Unity level 1 while the options are still open.
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		// Keyboard RIGHT (first row) from D to L; Escape out of the list gives D back.
		Down(run, "Keyboard");
		Tap(run, "Return");
		Tap(run, "Return");
		Tap(run, "L");
		Assert.Equal("L", Text<Text>(KeyRow + "0/Value/Text").text);
		Tap(run, "Escape");
		// Leaving the key list with Escape puts RIGHT back on D in the current application's input
		// table.
		Assert.Equal(KeyCode.D, GameSystem.ApplicationManager.CurrentApplication.input.GetInputInfoTable(false)[(int)BUTTON_IDX.RIGHT].keyCode);
		Tap(run, "Escape");
		run.StepUntil(() => Selected == "Save");
		// Leaving the options with Escape restores quality level 2 and leaves SystemData.save
		// unchanged.
		Assert.Equal(2, QualitySettings.GetQualityLevel());
		Assert.Equal(before, File.ReadAllText(Saves + "SystemData.save"));
		Assert.DoesNotContain("Exception", run.Log);
	}

	[Fact]
	public void OptionsResetAppliesTheDefaultQualityAndVibration()
	{
		var run = Options();
		Down(run, "Quality");
		Tap(run, "Return");
		Tap(run, "S");
		Tap(run, "S");
		Tap(run, "Return");
		Down(run, "Vibration");
		Tap(run, "Return");
		Tap(run, "S");
		Tap(run, "Return");
		Assert.Equal(0, QualitySettings.GetQualityLevel());
		Assert.False(GameSystem.ApplicationManager.CurrentApplication.input.IsUseVibration);
		// Resume is the reset row here: OK on it brings back quality level 2 and turns vibration
		// back on.
		Down(run, "Resume");
		Tap(run, "Return");
		Assert.Equal(2, QualitySettings.GetQualityLevel());
		Assert.True(GameSystem.ApplicationManager.CurrentApplication.input.IsUseVibration);
		Assert.DoesNotContain("Exception", run.Log);
	}

	[Fact]
	public void CreditsPlayThenTheTitleMenuComesBack()
	{
		var run = Title();
		TapUntil(run, "Space", () => Selected == "Save");
		// Four S taps from Save reach Credit.
		for (int i = 0; i < 4; i++) Tap(run, "S");
		Assert.Equal("Credit", Selected);
		Tap(run, "Return");
		run.StepUntil(() => GameSystem.ApplicationManager.CurrentApplication is CreditApplication);
		// When the credits end, the title comes back with Save selected and TitleApplication
		// current.
		run.StepUntil(() => Selected == "Save");
		Assert.IsType<TitleApplication>(GameSystem.ApplicationManager.CurrentApplication);
	}
}
