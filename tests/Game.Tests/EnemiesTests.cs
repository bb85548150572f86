/*
 * Play writes the level files, boots to the title, pumps a StageBuilder to the end and adds a
 * MainGameSetupProcess under GameSystem.MainProces. Keys waits for a standing player, Walk holds D
 * until a given x, and Rel shifts a key script so its frames start at the current frame, which
 * lets these helpers be chained. Tests then step the run until a condition holds and assert on
 * found components and MainGamePersistData.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Field events, gimmicks, enemies and the boss in the running game. Each test writes a one-area
// editor stage (Levels/<name>.level + Levels/<name>/<name>_0.level: a floor from x=-10 to 15 and the objects given)
// and starts it the way the editor's TestPlay does (MainGameSetupProcess, Mode.Edit, with a StageBuilder).
public class EnemiesTests
{
	/// <summary>
	/// Example: Header(100, 3, 6.5f, 1) gives uniqueID 100, type 3, position (6.5, 1, 0), zero
	/// rotation and unit scale in area 0, with parentID 0 unless given.
	/// </summary>
	internal static string Header(int id, int type, float x, float y, int parent = 0) =>
		"\"header\":{\"areaID\":0,\"uniqueID\":" + id + ",\"parentID\":" + parent + ",\"type\":" + type + ",\"pos\":{\"x\":" + x + ",\"y\":" + y + ",\"z\":0},\"rot\":{\"x\":0,\"y\":0,\"z\":0},\"scl\":{\"x\":1,\"y\":1,\"z\":1}}";

	/// <summary>Writes the stage; lists are "Field:{json},{json}" for AreaSave's lists (StaticObject, EnemyObject, ...) or "/file=text" for the stage's script files.</summary>
	internal static GameRun Play(string name, string keys, params string[] lists)
	{
		var run = new GameRun();
		string dir = Path.Combine(run.DataDir, "Levels");
		Directory.CreateDirectory(Path.Combine(dir, name));
		// The start point (1, 1) is the same position passed to the setup process below.
		File.WriteAllText(Path.Combine(dir, name + ".level"), "{\"stageName\":\"" + name + "\",\"lastUniqId\":900,\"startAreaID\":0,\"startPlayerX\":1,\"startPlayerY\":1,\"areaArray\":[{\"areaName\":\"Area0\",\"areaID\":0}]}");
		// Range(-20, 51) runs i from -20 to 30, so 51 LAND_00 pieces sit at x = i * 0.5 from -10
		// to 15. They take uniqueIDs 2 to 52 under root object 1, clear of the ids from 100 that
		// tests use.
		string land = "{" + Header(1, 0, 0, 0) + ",\"ItemID\":\"\",\"prefabName\":\"\"}" + string.Concat(Enumerable.Range(-20, 51).Select(i => ",{" + Header(22 + i, 0, i * 0.5f, 0, 1) + ",\"ItemID\":\"LAND_00\",\"prefabName\":\"Land_00\"}"));
		// Entries are grouped by the text before their first colon, so two StaticObject entries
		// share one StaticObject array. Entries starting with '/' are script files and are left
		// out here.
		string area = "{\"areaName\":\"Area0\",\"areaID\":0,\"lastUniqID\":900,\"LandObject\":{\"AreaGameObjectList\":[" + land + "]}"
			+ string.Concat(lists.Where(l => !l.StartsWith("/")).GroupBy(l => l.Substring(0, l.IndexOf(':')))
				.Select(g => ",\"" + g.Key + "\":{\"AreaGameObjectList\":[" + string.Join(",", g.Select(l => l.Substring(l.IndexOf(':') + 1))) + "]}")) + "}";
		File.WriteAllText(Path.Combine(dir, name, name + "_0.level"), area);
		// For "/ScriptFlags.txt=F_DATA..." the file name runs up to the first '=', and everything
		// after it, any further '=' included, is written as the content.
		foreach (var f in lists.Where(l => l.StartsWith("/"))) File.WriteAllText(Path.Combine(dir, name, f.Substring(1, f.IndexOf('=') - 1)), f.Substring(f.IndexOf('=') + 1));
		// The stage is built only after an application has become current, within 300 steps.
		run.Boot("Title", keys).StepUntil(() => GameSystem.ApplicationManager != null && GameSystem.ApplicationManager.CurrentApplication != null, 300);
		var builder = new StageBuilder(new GameObjectManager());
		builder.LoadStage(name);
		// BuilderMoveNext is pumped until it returns false, so the whole stage exists before the
		// setup process receives the builder.
		while (builder.BuilderMoveNext()) { }
		// The constructor is reached by reflection with NonPublic, so a change to its parameter
		// list fails only at run time, with a MissingMethodException from Activator.
		var setup = (ProcessBase)System.Activator.CreateInstance(typeof(MainGameSetupProcess), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null,
			new object[] { "MainGameSetupProcess", MainGameProcess.Mode.Edit, GameSystem.ApplicationManager, GameSystem.PlatformManager, 0, new Vector2(1, 1), builder }, null);
		GameSystem.MainProces.AddChildProcess(setup, ushort.MaxValue);
		return run;
	}

	static Player Standing()
	{
		var p = Object.FindObjectOfType<Player>();
		// A NullReferenceException while reading the state counts as not standing, and so does any
		// state other than PlayerStateWait.
		try { return p && p.CurrentCharacterState is PlayerStateWait ? p : null; } catch (System.NullReferenceException) { return null; }
	}

	/// <summary>Waits until the player stands, then plays the key script with frames counted from now.</summary>
	internal static GameRun Keys(GameRun run, string keys)
	{
		// The player must be waiting with y above 0.5 within 900 steps, and 10 more steps pass
		// before the script is loaded.
		run.StepUntil(() => Standing() != null && Standing().transform.position.y > 0.5f, 900).Step(10);
		return Rel(run, keys);
	}

	internal static GameRun Rel(GameRun run, string keys)
	{
		int f = Time.frameCount;
		// Each non-blank line is "frame action key", and its frame is offset by the current frame:
		// at frame 500, "25 tap W" becomes "525 tap W". A first word that is not a number, or a
		// line without a space, throws.
		UnityEngine.Input.LoadKeyScript(string.Join("\n", keys.Split('\n').Select(l => l.Trim() == "" ? l : (int.Parse(l.Split(' ')[0]) + f) + l.Substring(l.IndexOf(' ')))));
		return run;
	}

	/// <summary>Holds D until the player reaches x, then plays the key script with frames counted from then.</summary>
	internal static GameRun Walk(GameRun run, float x, string keys = "")
	{
		// These frames are absolute, releasing W and pressing D on the next frame. Once x is
		// reached within 120 steps, D is released on relative frame 1 and the caller's keys
		// follow.
		UnityEngine.Input.LoadKeyScript((Time.frameCount + 1) + " up W\n" + (Time.frameCount + 1) + " down D\n");
		run.StepUntil(() => Find<Player>().transform.position.x >= x, 120);
		return Rel(run, "1 up D\n" + keys);
	}

	static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }

	[Fact]
	public void DoorSwitchUnlocksItsDoorAndCountsDown()
	{
		// The player stops at x 2.3, short of the switch at 2.5, and taps W 25 frames later. The
		// switch lists door 100 and has one exec time, which the test expects to fall to 0.
		var run = Walk(Keys(Play("Sw", "", "DoorObject:{" + Header(100, 3, 6.5f, 1) + ",\"ItemID\":\"DOOR\",\"doorName\":\"D1\",\"exitDoorUniqID\":0,\"locked\":true}",
			"DoorSwitchObject:{" + Header(101, 11, 2.5f, 1) + ",\"ItemID\":\"DOOR_SWITCH\",\"execDoorCount\":1,\"execDoorInfo\":[{\"execDoorUniqID\":100,\"cameraFocus\":true}],\"execTimes\":1,\"beforeScript\":\"\",\"afterScript\":\"\"}"),
			""), 2.3f, "25 tap W\n");
		Assert.True(Find<DoorEvent>().Locked);
		run.StepUntil(() => !Find<DoorEvent>().Locked, 300);
		Assert.Equal(0, Find<DoorSwitchEvent>().execTimes);
	}

	internal static string Obj(string list, int id, int type, float x, string item, string more = "") => list + ":{" + Header(id, type, x, 1) + ",\"ItemID\":\"" + item + "\"" + more + "}";

	[Fact]
	public void SignBoardDataDeviceScriptEventAndTutorialDeviceRunTheirScripts()
	{
		var run = Walk(Keys(Play("Sc", "",
			Obj("SignBoardObject", 100, 12, 2.5f, "SIGNBOARD", ",\"scriptName\":\"Sign\""),
			Obj("DataDeviceObject", 101, 10, 4.5f, "DATA_DEVICE", ",\"scriptName\":\"Data\",\"ActiveScriptFlag\":\"F_DATA\""),
			Obj("ScriptEventObject", 102, 8, 6.5f, "SCRIPT_EVENT", ",\"scriptName\":\"Walk\",\"size\":{\"x\":1,\"y\":2},\"isDisableEventBar\":false,\"VanishFlagName\":\"\""),
			Obj("TutorialDataDeviceObject", 103, 13, 8.5f, "TUTORIAL_DEVICE", ",\"scriptName\":\"Tutorial\",\"size\":{\"x\":1,\"y\":2},\"VanishFlagName\":\"F_TUTORIAL\""),
			"/ScriptFlags.txt=F_DATA\nF_WALK\nF_TUTORIAL\n",
			"/AreaScriptArea0.txt=function Sign() Log('sign read') end\nfunction Data() SetFlag('F_DATA', 1) end\nfunction Walk() SetFlag('F_WALK', 1) end\n"
				+ "function Tutorial() ActivateDataDevice() SetFlag('F_TUTORIAL', 1) EndActivateDevice() end\n"),
			""), 2.0f, "25 tap W\n");
		// The steps run in order: read the sign from x 2.0, then walk to 3.7 and use the data
		// device at 4.5. Finally walk to 9 without pressing W, through the script event at 6.5 and
		// the tutorial device at 8.5, whose 1×2 areas must set their flags by walking alone.
		run.StepUntil(() => run.Log.Contains("sign read"), 120);
		Walk(run, 3.7f, "25 tap W\n").StepUntil(() => MainGamePersistData.ScriptFlags.GetValue("F_DATA") == 1, 120);
		Walk(run, 9f);
		run.StepUntil(() => MainGamePersistData.ScriptFlags.GetValue("F_WALK") == 1 && MainGamePersistData.ScriptFlags.GetValue("F_TUTORIAL") == 1, 200);
		Assert.False(Find<DataDeviceEvent>().IsWakeUp);
	}

	static bool InEvent() => MainGamePersistData.Field.EventManager.IsInEvent;

	[Fact]
	public void ResetPointWarpsTimeAndKeepsThePlayerThere()
	{
		var run = Walk(Keys(Play("Rp", "", Obj("StaticObject", 100, 5, 4f, "RESET_POINT", ",\"prefabName\":\"ResetPoint\"")), ""), 3.5f, "25 tap W\n");
		run.StepUntil(() => GameObject.Find("TimeWarp") != null, 120);
		float x = MainGamePersistData.MainGameProcess.LastTachyonPosition.x;
		// The recorded position must be within 0.7 of the reset point at 4, and after the event
		// the player must be within 0.2 of that position.
		Assert.InRange(x, 3.3f, 4.7f);
		run.StepUntil(() => !InEvent(), 400);
		Assert.InRange(Find<Player>().transform.position.x, x - 0.2f, x + 0.2f);
	}

	[Fact]
	public void PortalTakesThePlayerToItsExit()
	{
		// The two doors name each other through exitDoorUniqID, and the player must end up
		// standing past x 11, near the exit at 12.
		var run = Walk(Keys(Play("Po", "", Obj("DoorObject", 100, 3, 2.5f, "PORTAL_ENTRANCE", ",\"doorName\":\"P1\",\"exitDoorUniqID\":101,\"locked\":false"),
			Obj("DoorObject", 101, 3, 12f, "PORTAL_EXIT", ",\"doorName\":\"P2\",\"exitDoorUniqID\":100,\"locked\":false")), ""), 2.3f, "25 tap W\n");
		run.StepUntil(() => Standing() != null && Standing().transform.position.x > 11 && !InEvent(), 500);
	}

	[Fact]
	public void GoalRepairsTheGateAndEnds()
	{
		var run = Walk(Keys(Play("Go", "", Obj("StaticObject", 100, 5, 2.5f, "GOAL_POINT", ",\"prefabName\":\"GoalPoint\"")), ""), 2.3f, "25 tap W\n");
		run.StepUntil(InEvent, 60);
		run.StepUntil(() => Find<GoalEvent>().transform.Find("Fixed").gameObject.activeSelf && !InEvent(), 700);
		Assert.False(Find<GoalEvent>().transform.Find("Broken").gameObject.activeSelf);
	}

	/// <summary>
	/// Every enemy gets uniqueID 100 and type 2 at height 1, with no damage and no broken parts.
	/// </summary>
	internal static string Enemy(string item, float x) => Obj("EnemyObject", 100, 2, x, item, ",\"prefabName\":\"\",\"damaged\":\"\",\"guardPartsBroken\":[],\"optionPartsBroken\":[],\"extraPieceTimes\":0");

	[Fact]
	public void Enemy00WalksUpAttacksAndHurtsThePlayerByContact()
	{
		var run = Keys(Play("E0", "", Enemy("ENEMY_00", 5)), "");
		var en = Find<Enemy00>();
		int hp = MainGamePersistData.PlayerData.hpManager.Hp;
		// Waits until the enemy, placed at x 5, is below x 3 with a positive AttackInterval. It
		// then holds D from the next frame until 19 frames after that, so the player walks into
		// the enemy.
		run.StepUntil(() => en.transform.position.x < 3 && en.AttackInterval > 0, 200);
		UnityEngine.Input.LoadKeyScript((Time.frameCount + 1) + " down D\n" + (Time.frameCount + 20) + " up D\n");
		run.StepUntil(() => MainGamePersistData.PlayerData.hpManager.Hp < hp, 60);
	}

	static System.Collections.Generic.List<string> States(GameRun run, int frames)
	{
		var states = new System.Collections.Generic.List<string>();
		for (int i = 0; i < frames; i++)
		{
			run.Step(1);
			string st = Find<EnemyBase>().CurrentCharacterState.GetType().Name;
			// A state is added only when it differs from the last one recorded, so Move, Move,
			// Attack, Move gives [Move, Attack, Move]. Find takes the first EnemyBase, and each
			// stage has one enemy.
			if (states.Count == 0 || states[^1] != st) states.Add(st);
		}
		return states;
	}

	[Theory]
	[InlineData("ENEMY_01", "EnemyStateMove,EnemyStateAttack")]
	[InlineData("ENEMY_03", "EnemyStateJumping,EnemyStateLanding")]
	[InlineData("ENEMY_06", "EnemyStateMove,EnemyStateAttack")]
	[InlineData("ENEMY_09", "EnemyStateSpin,EnemyStateDash,EnemyStateImpact")]
	[InlineData("ENEMY_10", "EnemyStateFlying,EnemyStateAttackStart,EnemyStateAttackLoop,EnemyStateAttackSticks,EnemyStateAttackEnd")]
	// 02 and 05 walk only after their walk clips' Move_Start event (their layouts list it).
	[InlineData("ENEMY_02", "EnemyStateMove,EnemyStateAttack")]
	[InlineData("ENEMY_05", "EnemyStateMove,EnemyStateAttack2")]
	public void EnemyAiRunsItsStatesTowardThePlayer(string item, string expected)
	{
		var run = Keys(Play("En", "", Enemy(item, 5)), "");
		var states = States(run, 300);
		// Only whether each state appears within 300 steps is checked, not their order.
		foreach (var st in expected.Split(',')) Assert.Contains(st, states);
		Assert.DoesNotContain("Exception", run.Log);
	}

	[Fact]
	public void Enemy06ShootsAHomingMissile()
	{
		var run = Keys(Play("E6", "", Enemy("ENEMY_06", 5)), "");
		run.StepUntil(() => GameObject.Find("Enemy06Missile(Clone)") != null, 200); // the attack clip's event shoots it
		var missile = GameObject.Find("Enemy06Missile(Clone)");
		float x = missile.transform.position.x;
		run.Step(60);
		// The missile must move more than 0.5 to the left within 60 steps, then be gone within 300
		// more.
		Assert.True(missile.transform.position.x < x - 0.5f);
		run.StepUntil(() => missile == null, 300);
	}

	[Fact]
	public void BallBouncesThePlayerUp()
	{
		// D is held from relative frame 1 to 30 after the player stands.
		var run = Keys(Play("Ba", "", Obj("StaticObject", 100, 5, 3f, "BALL", ",\"prefabName\":\"Ball\"")), "1 down D\n30 up D\n");
		run.StepUntil(() => Find<Player>().transform.position.y > 2.5f, 60);
	}

	[Fact]
	public void GasHurtsThePlayer()
	{
		var run = Keys(Play("Ga", "", Obj("StaticObject", 100, 5, 3f, "GAS", ",\"prefabName\":\"Gas\"")), "1 down D\n30 up D\n");
		int hp = MainGamePersistData.PlayerData.hpManager.Hp;
		run.StepUntil(() => MainGamePersistData.PlayerData.hpManager.Hp < hp, 60);
	}

	[Fact]
	public void SkillChipCapsuleIsTakenOnTouch()
	{
		var run = Keys(Play("Sk", "", Obj("StaticObject", 100, 5, 3f, "SKILLCHIP_CAPSULE", ",\"prefabName\":\"SkillChipCapsule_00\"")), "1 down D\n30 up D\n");
		run.StepUntil(() => run.Log.Contains("1 SkillChip Get"), 60);
	}

	[Fact]
	public void Boss01FightsThroughItsStatesWithItsHpBarShown()
	{
		var run = Keys(Play("B1", "", Enemy("BOSS_01", 5)), "");
		// The boss bar must already be shown by the time the player stands.
		Assert.True(MainGamePersistData.MainGameProcess.HudManager.canvas.transform.Find("Root/BossHpBar").gameObject.activeSelf);
		int hp = MainGamePersistData.PlayerData.hpManager.Hp;
		var states = States(run, 700);
		foreach (var st in new[] { "Boss01StateJumpUp", "Boss01StatePillarSlash", "Boss01StateFlying", "Boss01StateSwordThrow", "Boss01StateSwordSwing", "Boss01StateDash", "Boss01StateLanding" })
			Assert.Contains(st, states);
		Assert.True(MainGamePersistData.PlayerData.hpManager.Hp < hp);
		Assert.DoesNotContain("Exception", run.Log);
	}

	[Fact]
	public void LaserCannonBeamHitsTheGround()
	{
		var run = Keys(Play("La", "", Obj("LazerCannonObject", 100, 15, 6f, "LAZER_CANNON", ",\"angle\":150")), "");
		run.Step(5);
		var hits = Object.FindObjectsOfType<Transform>().Where(t => t.name.StartsWith("ge_lazer_hit_o") && t.gameObject.activeInHierarchy).ToList();
		Assert.NotEmpty(hits);
		// With angle 150, the first active hit effect must lie at floor height (y 0 to 0.6) and to
		// the left of the cannon at x 6.
		Assert.InRange(hits[0].position.y, 0f, 0.6f);
		Assert.True(hits[0].position.x < 6f);
	}

	[Fact]
	public void BeamCannonFiresOnRecallAndHitsThePlayer()
	{
		var run = Keys(Play("Bc", "", Obj("BeamCannonObject", 100, 14, 5f, "BEAM_CANNON", ",\"isFix\":true,\"isLeftRotation\":false,\"angleIndex\":2")), "");
		var beam = Find<GimmickBeamCannon>().transform.Find("Cannon/Beam").GetComponent<BoxFixtureB2D>();
		int hp = MainGamePersistData.PlayerData.hpManager.Hp;
		run.Step(30);
		Assert.True(beam.Size.y < 3f);
		Rel(run, "1 tap I\n");
		run.StepUntil(() => beam.Size.y > 3f, 60);
		run.StepUntil(() => MainGamePersistData.PlayerData.hpManager.Hp < hp, 60);
	}
}
