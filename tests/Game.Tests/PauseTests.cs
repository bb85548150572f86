/*
 * Drives the booted game with single key taps through the key script. It checks which application
 * is current, which UI object the EventSystem has selected, and what labels and game data show.
 * Save boots to the save-slot screen, Field starts a new game on the first slot and waits for the
 * field, and FieldPause adds an open pause menu on top. After every Tap the UI has had some frames
 * to react before a test asserts. In the field, the pause rows run Map, skill tree, retry,
 * options, back to title, resume, which is why the tests tap S 0 to 5 times.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// Pause (START = Tab), skill tree, area map and HUD in the running game (OK = Return, CANCEL = Escape, UP/DOWN = W/S).
/// </summary>
public class PauseTests
{
	/// <summary>
	/// Schedules the tap for the next frame as an absolute frame number, then steps `wait` frames
	/// (10 by default) so the game has handled it before the caller checks state.
	/// </summary>
	internal static void Tap(GameRun run, string key, int wait = 10)
	{
		UnityEngine.Input.LoadKeyScript((Time.frameCount + 1) + " tap " + key);
		run.Step(wait);
	}

	/// <summary>
	/// Gives null when there is no EventSystem or nothing is selected.
	/// </summary>
	internal static string Selected => EventSystem.current?.currentSelectedGameObject?.name;
	internal static ApplicationBase Current => GameSystem.ApplicationManager.CurrentApplication;
	/// <summary>
	/// GameObject.Find returns null for a missing path, so a wrong path fails here with an
	/// exception rather than a wrong text.
	/// </summary>
	internal static string Label(string path) => GameObject.Find(path).GetComponent<UnityEngine.UI.Text>().text;

	static GameRun Save() => new GameRun().Boot("Save", frames: 60);

	[Fact]
	public void PauseOnTheSaveScreenOpensTheLimitMenuAndResumes()
	{
		var run = Save();
		Assert.Equal("Save1", Selected);
		Tap(run, "Tab");
		// On the save screen the limit pause menu selects Title first, and one S moves to Resume.
		run.StepUntil(() => Current is PauseApplication && Selected == "Title", 60);
		Tap(run, "S");
		Assert.Equal("Resume", Selected);
		Tap(run, "Return");
		run.StepUntil(() => Current is SaveApplication, 60);
		Assert.Equal("Save1", Selected);
		Assert.False(GameSystem.pauseRootProcess.IsPause);
	}

	[Fact]
	public void PauseBackToTitleAfterYes()
	{
		var run = Save();
		Tap(run, "Tab");
		run.StepUntil(() => Current is PauseApplication && Selected == "Title", 60);
		Tap(run, "Return");
		// The yes/no window always opens with No selected; W moves up to Yes.
		Assert.Equal("No(Clone)", Selected);
		Tap(run, "W");
		Assert.Equal("Yes(Clone)", Selected);
		Tap(run, "Return");
		// Waits until the title is current and the save application is gone.
		run.StepUntil(() => Current is TitleApplication && GameSystem.ApplicationManager.FindApplication<SaveApplication>() == null);
		Assert.False(GameSystem.pauseRootProcess.IsPause);
	}

	/// <summary>New game on the first slot, then the field of the story stage.</summary>
	internal static GameRun Field()
	{
		// The key script taps Return at frame 60 on Save1, the first slot. The wait then lasts
		// until the main game process is initialized and the fade has ended.
		var run = new GameRun().Boot("Save", "60 tap Return", 10);
		run.StepUntil(() => MainGamePersistData.MainGameProcess?.IsInitialized == true && FadeManager.IsEnd);
		return run;
	}

	[Fact]
	public void PauseWhileTheFieldIsBuiltOpensTheLimitMenuAndResumes()
	{
		var run = new GameRun().Boot("Save", "60 tap Return", 10);
		// Stops while the main game process exists but its FieldProcess is not yet made, so the
		// pause lands while the field is being built.
		run.StepUntil(() => MainGamePersistData.MainGameProcess != null && MainGamePersistData.MainGameProcess.FieldProcess == null);
		Tap(run, "Tab");
		run.StepUntil(() => Current is PauseApplication && Selected == "Title", 60);
		Tap(run, "S");
		Tap(run, "Return");
		// Resuming must let the build finish and clear the pause, and no exception may appear in
		// the log.
		run.StepUntil(() => MainGamePersistData.MainGameProcess.IsInitialized && !MainGamePersistData.MainGameProcess.IsPause);
		Assert.DoesNotContain("Exception", run.Log);
	}

	static GameRun FieldPause()
	{
		var run = Field();
		Tap(run, "Tab");
		// In the field the pause menu selects Map first, unlike the limit menu.
		run.StepUntil(() => Current is PauseApplication && Selected == "Map", 60);
		return run;
	}

	[Fact]
	public void PauseInTheFieldOpensTheGameMenuAndResumes()
	{
		var run = FieldPause();
		Assert.True(MainGamePersistData.MainGameProcess.IsPause);
		// Five S taps go from Map down to Resume.
		for (int i = 0; i < 5; i++) Tap(run, "S");
		Assert.Equal("Resume", Selected);
		Tap(run, "Return");
		run.StepUntil(() => !MainGamePersistData.MainGameProcess.IsPause, 60);
		// After resuming in the field, no application is current.
		Assert.Null(Current);
	}

	[Fact]
	public void PauseSkillTreeSpendsAPointAndSetsTheSkillFlag()
	{
		// New game: the data device by the start gives the weapon skills (UP, then OK); after a recall, the ten chip
		// containers further left give 20 chips each (one point) to stock attacks made on reaching each; the wall at the
		// left end stops the player.
		var run = Field();
		var p = Object.FindObjectOfType<Player>();
		var skill = p.skillManager;
		// Waits up to 300 frames for the player to stand in the wait state above y 0.7.
		run.StepUntil(() => p.CurrentCharacterState is PlayerStateWait && p.transform.position.y > 0.7f, 300);
		Assert.False(skill.IsEnableAttack || skill.IsEnableRecall);
		Tap(run, "W", 30);
		// Taps OK every 30 frames, at most ten times, until the last skill (time warp) is given.
		for (int i = 0; i < 10 && !skill.IsEnableTimeWarp; i++) Tap(run, "Return", 30);
		Assert.True(skill.IsEnableAttack && skill.IsEnableRecall && skill.IsEnableLock && skill.IsEnableSword && skill.IsEnableJavelin && skill.IsEnableDrill && skill.IsEnableTimeWarp);
		Tap(run, "I", 40);
		Assert.Equal(8, p.stockManager.CurrentMold.StockCount);
		// Containers are visited in order of falling x, the nearest first as the player walks
		// left.
		foreach (var box in Object.FindObjectsOfType<GimmickChipContainer>().OrderBy(c => -c.transform.position.x))
		{
			UnityEngine.Input.LoadKeyScript((Time.frameCount + 1) + " down A");
			// Holds A until the player is within 1.2 of the container's x, or 60 frames pass.
			for (int i = 0; i < 60 && p.transform.position.x > box.transform.position.x + 1.2f; i++) run.Step(1);
			// Releases A on the next frame, taps J five frames later, then steps 86 frames before
			// checking that the container broke.
			UnityEngine.Input.LoadKeyScript((Time.frameCount + 1) + " up A\n" + (Time.frameCount + 6) + " tap J");
			run.Step(86);
			Assert.True(box.IsBroken);
		}
		run.StepUntil(() => GameData.saveGameData.GetSkillPoint() == 1, 120);
		UnityEngine.Input.LoadKeyScript((Time.frameCount + 1) + " down A");
		// Walks left until x passes -12. The extra 60 frames let the player settle against the
		// wall, which must stop it between -12.75 and -12.
		run.StepUntil(() => p.transform.position.x < -12, 300);
		run.Step(60);
		Assert.InRange(p.transform.position.x, -12.75f, -12);
		Assert.True(p.transform.position.y > 0.7f);
		// At the wall: the sword, a javelin (UP), a drill (DOWN) that takes the rest of the stock, a lock with nothing to
		// make (no lock), a recall of the pieces, then a lock.
		int f0 = Time.frameCount;
		// Timeline from f0: release A (+1), K (+10), W held +40 to +46 with K at +42, S held +80
		// to +86 with K at +82, U (+100), I (+120), U (+160). The 200 frames recorded below cover
		// all of it.
		UnityEngine.Input.LoadKeyScript((f0 + 1) + " up A\n" + (f0 + 10) + " tap K\n" + (f0 + 40) + " down W\n" + (f0 + 42) + " tap K\n" + (f0 + 46) + " up W\n"
			+ (f0 + 80) + " down S\n" + (f0 + 82) + " tap K\n" + (f0 + 86) + " up S\n" + (f0 + 100) + " tap U\n" + (f0 + 120) + " tap I\n" + (f0 + 160) + " tap U");
		var states = new HashSet<string>();
		// Records every state name for 200 frames with the "PlayerState" prefix removed. The
		// superset check only needs each listed state to appear at some point.
		for (int i = 0; i < 200; i++, run.Step(1)) states.Add(p.CurrentCharacterState.GetType().Name.Replace("PlayerState", ""));
		Assert.Superset(new HashSet<string> { "SwordAttackLand", "JavelinAttackLand", "ShootDrillLand", "RecallLand", "LockLand" }, states);
		Assert.NotNull(GameObject.Find("StockBox"));
		Tap(run, "Tab");
		run.StepUntil(() => Current is PauseApplication && Selected == "Map", 60);
		Tap(run, "S");
		Tap(run, "Return");
		// One S from Map reaches the skill tree row.
		run.StepUntil(() => Current is SkillTreeApplication && Current.IsInitialized);
		// The HUD is hidden while the skill tree is open.
		Assert.False(MainGamePersistData.MainGameProcess.HudManager.GetVisible());
		Tap(run, "D", 20);
		Assert.Equal("Stock Range I", Label("SkillTreeCanvas(Clone)/SkillPanel/Label/Text"));
		Tap(run, "Return");
		Assert.Equal("No(Clone)", Selected);
		Tap(run, "W");
		Tap(run, "Return", 20);
		// Buying the skill sets flag S03 and spends the single point, so both the save data and
		// the panel show 0.
		Assert.True(MainGamePersistData.SkillFlags.IsAcquired("S03"));
		Assert.Equal(0, GameData.saveGameData.GetSkillPoint());
		Assert.Equal("0", Label("SkillTreeCanvas(Clone)/SkillPointPanel/Text/Text"));
		Tap(run, "Escape");
		// Escape from the skill tree returns to the pause menu with Map selected again.
		run.StepUntil(() => Current is PauseApplication && Selected == "Map", 120);
		Assert.DoesNotContain("Exception", run.Log);
	}

	[Fact]
	public void PauseAreaMapShowsTheAreaAndProgress()
	{
		var run = FieldPause();
		Tap(run, "Return");
		run.StepUntil(() => Current is NavigationSystemApplication && Current.IsInitialized);
		Assert.StartsWith("Area:", Label("NavigationSystemCanvas(Clone)/Title/Text"));
		Assert.Equal("0%", Label("NavigationSystemCanvas(Clone)/Information/Stage"));
		// The map is centred on the player.
		var cam = (Camera)typeof(NavigationSystemApplication).GetProperty("camera", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Current);
		Vector3 player = Object.FindObjectsOfType<Player>().Single().transform.position;
		// The x and y of the map camera must equal the player's position exactly.
		Assert.Equal((player.x, player.y), (cam.transform.position.x, cam.transform.position.y));
		Tap(run, "X");
		// X sets the blockRoot scale to 0.5 on x.
		Assert.Equal(0.5f, GameObject.Find("blockRoot").transform.localScale.x);
		Tap(run, "Escape");
		run.StepUntil(() => Current is PauseApplication && Selected == "Map");
		// blockRoot is gone once the map closes.
		Assert.Null(GameObject.Find("blockRoot"));
		Assert.DoesNotContain("Exception", run.Log);
	}

	/// <summary>Moves down to a pause entry and confirms it in the yes/no window.</summary>
	internal static void Confirm(GameRun run, int down)
	{
		// `down` S taps pick the row: 2 is retry and 4 is back to title.
		for (int i = 0; i < down; i++) Tap(run, "S");
		Tap(run, "Return");
		Assert.Equal("No(Clone)", Selected);
		Tap(run, "W");
		Tap(run, "Return");
	}

	[Fact]
	public void PauseRetryGoesBackToTheLastCheckpoint()
	{
		var run = Field();
		var player = Object.FindObjectOfType<Player>();
		// The points are added after the field starts. Retry must drop them, so the skill point
		// count is 0 again.
		GameData.saveGameData.AddSkillPoint(3);
		Tap(run, "Tab");
		run.StepUntil(() => Current is PauseApplication && Selected == "Map", 60);
		Confirm(run, 2);
		// The old player reference compares equal to null once Unity destroys it, and a new Player
		// must exist before the pause has cleared.
		run.StepUntil(() => player == null && Object.FindObjectOfType<Player>() != null && !MainGamePersistData.MainGameProcess.IsPause);
		Assert.Equal(0, GameData.saveGameData.GetSkillPoint());
		Assert.Null(Current);
	}

	[Fact]
	public void PauseBackToTitleFromTheField()
	{
		var run = FieldPause();
		Confirm(run, 4);
		run.StepUntil(() => Current is TitleApplication && MainGamePersistData.MainGameProcess == null);
		Assert.False(GameSystem.pauseRootProcess.IsPause);
	}

	[Fact]
	public void PauseOptionsOpenAndCloseBackToTheMenu()
	{
		var run = FieldPause();
		// Three S taps from Map reach Options.
		for (int i = 0; i < 3; i++) Tap(run, "S");
		Tap(run, "Return");
		run.StepUntil(() => Current is OptionApplication && Current.IsInitialized);
		Tap(run, "Escape");
		run.StepUntil(() => Current is PauseApplication && Selected == "Map");
	}

	[Fact]
	public void HudShowsHpSkillPointsAndBossHp()
	{
		var run = Field();
		var hp = MainGamePersistData.PlayerData.hpManager;
		// Sets 2 damage, 4 skill points, and a boss bar of 4 hp with one hit taken.
		hp.SetDamage(2);
		GameData.saveGameData.AddSkillPoint(4);
		var boss = MainGamePersistData.MainGameProcess.HudManager.BossHpBar;
		boss.SetHp(4);
		boss.SubHp();
		// Two frames let the HUD redraw before it is read.
		run.Step(2);
		var dots = GameObject.Find("HudCanvas(Clone)/Root/HpBarRoot").GetComponentsInChildren<HpBarDot>();
		// Counts the dots whose child with the given name is active.
		System.Func<string, int> on = n => dots.Count(d => d.transform.Find(n).gameObject.activeSelf);
		Assert.Equal(21, dots.Length);
		// Each of the 21 dots shows exactly one state: MaxHp minus 2 are full, and the 2 lost ones
		// are empty or in one of the heal states.
		Assert.Equal(hp.MaxHp - 2, on("full"));
		Assert.Equal(2, on("empty") + on("heal1") + on("heal2"));
		Assert.Equal("4", Label("HudCanvas(Clone)/Root/SkillNumBase/Text"));
		// After SetHp(4) and one SubHp, the mask's x scale is 0.25, one quarter.
		Assert.Equal(0.25f, GameObject.Find("HudCanvas(Clone)/Root/BossHpBar/GageRoot/Mask").transform.localScale.x);
	}
}
