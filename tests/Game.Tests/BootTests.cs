/*
 * Boots the game through GameRun and checks the system save Saves/SystemData.save and the logo
 * sequence. The save test edits the JSON that one boot wrote, then boots again with keepData.
 * After each boot it reads the engine's static Screen and QualitySettings, which still hold what
 * that boot applied.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void FirstBootWritesSystemSaveWithTheDefaults()
	{
		var run = new GameRun().Boot("Title", frames: 30);
		string file = Path.Combine(run.DataDir, "Saves", "SystemData.save");
		Assert.True(File.Exists(file), run.Tail());
		Assert.Contains("game start", run.Log);
		// Defaults: 1920x1080 full screen, quality High (Unity level 2).
		Assert.Equal(1920, Screen.width);
		Assert.Equal(2, QualitySettings.GetQualityLevel());
	}

	[Fact]
	public void CompanyLogoPlaysTheLogoDemoThenTheTitle()
	{
		var run = new GameRun().Boot("CompanyLogo");
		DemoApplication logo = null;
		run.StepUntil(() => (logo = GameSystem.ApplicationManager?.FindApplication<DemoApplication>()) != null, 120);
		Assert.False(GameRun.Running<TitleApplication>());
		run.StepUntil(() => GameRun.Running<TitleApplication>() && !GameRun.Running<DemoApplication>(), 1800);
		Assert.True(logo.IsEndDemo); // its Lua ran to the end
	}
}

public class BootSaveVersionTests
{
	static string SaveFile(GameRun run) { return Path.Combine(run.DataDir, "Saves", "SystemData.save"); }

	[Fact]
	public void SettingsOfACurrentSaveAreAppliedAndAnOldSaveIsReset()
	{
		var run = new GameRun().Boot("Title", frames: 10);
		// Whitespace is stripped so that the exact key:value texts below can match. Replace leaves
		// the text as it was when a default differs, and only the assertions would then show it.
		string json = Regex.Replace(File.ReadAllText(SaveFile(run)), @"\s", "");
		// The test expects screenSize 0 to give width 1280 (the first boot's 4 gave 1920) and
		// screenMode 1 to give windowed. It expects graphicQuality 2 to give Unity level 0, where
		// the default 0 gave level 2.
		File.WriteAllText(SaveFile(run), json.Replace("\"screenMode\":0", "\"screenMode\":1").Replace("\"screenSize\":4", "\"screenSize\":0").Replace("\"graphicQuality\":0", "\"graphicQuality\":2"));
		new GameRun(keepData: true).Boot("Title", frames: 10);
		Assert.Equal(1280, Screen.width);
		Assert.False(Screen.fullScreen);
		Assert.Equal(0, QualitySettings.GetQualityLevel());

		// This starts from the unedited first-boot text, so only version and screenSize change.
		// Width 1920 then shows that the old save's screenSize 0 was not applied, and the file is
		// expected back at version 1235.
		File.WriteAllText(SaveFile(run), json.Replace("\"version\":1235", "\"version\":1000").Replace("\"screenSize\":4", "\"screenSize\":0"));
		var old = new GameRun(keepData: true).Boot("Title", frames: 10);
		Assert.Contains("System saveData version is old :1000", old.Log);
		Assert.Equal(1920, Screen.width);
		Assert.Contains("\"version\":1235", Regex.Replace(File.ReadAllText(SaveFile(run)), @"\s", ""));
	}
}
