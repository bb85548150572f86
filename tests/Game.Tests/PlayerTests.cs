using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The player's moves in the debug main game (stage "EditorSave"; area 0 holds eight loose nanomachine
// pieces left of the start, area 2 an enemy), driven by keys as a player would.
public class PlayerTests
{
	static Player P => Object.FindObjectOfType<Player>();

	static bool Stands()
	{
		var p = P;
		try { return p && p.CurrentCharacterState is PlayerStateWait && p.transform.position.y > 0.7f; } catch (System.NullReferenceException) { return false; }
	}

	/// <summary>Plays the key script from the running game, frames counted from now.</summary>
	static void Keys(GameRun run, string keys)
	{
		int f = Time.frameCount;
		UnityEngine.Input.LoadKeyScript(string.Join("\n", keys.Split('\n').Where(l => l.Trim() != "").Select(l => (int.Parse(l.Split(' ')[0]) + f) + l.Substring(l.IndexOf(' ')))));
	}

	static GameRun Play(string keys)
	{
		var run = new GameRun().Boot("Stage").StepUntil(Stands, 900);
		Keys(run, keys);
		return run;
	}

	/// <summary>Steps the frames and returns the player's states in the order entered.</summary>
	static List<string> States(GameRun run, int frames, System.Action<string> each = null)
	{
		var seen = new List<string>();
		for (int i = 0; i < frames; i++)
		{
			run.Step(1);
			string s = P.CurrentCharacterState.GetType().Name.Replace("PlayerState", "");
			if (seen.Count == 0 || seen[seen.Count - 1] != s) seen.Add(s);
			each?.Invoke(s);
		}
		return seen;
	}

	internal static string Selected => UnityEngine.EventSystems.EventSystem.current?.currentSelectedGameObject?.name;

	internal static void TapUntil(GameRun run, string key, System.Func<bool> done)
	{
		for (int i = 0; i < 20 && !done(); i++) { Keys(run, "1 tap " + key); run.Step(30); }
		Assert.True(done(), key + " did not get there; log:\n" + run.Tail(1500));
	}

	static StockMold Mold => P.stockManager.CurrentMold;

	[Fact]
	public void PlayerDucksAndLooksUp()
	{
		var run = Play("1 down S\n20 up S\n30 down W\n50 up W\n");
		var s = States(run, 60);
		Assert.Equal(new[] { "Wait", "Duck", "Wait", "LookUp", "Wait" }, s);
	}

	[Fact]
	public void PlayerPlainAttacksOnLandAndInTheAir()
	{
		// With an empty stock (the small SS ball) the plain attacks are used: front, up, down on land, then in three jumps.
		var run = Play("1 tap J\n10 down W\n12 tap J\n16 up W\n25 down S\n27 tap J\n31 up S\n"
			+ "45 tap Space\n52 tap J\n100 tap Space\n107 down W\n108 tap J\n110 up W\n160 tap Space\n167 down S\n168 tap J\n170 up S\n");
		Assert.Equal(Stock.Size.SS, Mold.StockSize);
		var s = States(run, 220);
		foreach (var a in new[] { "LandFront", "LandUp", "LandDown", "AirFront", "AirUp", "AirDown" })
			Assert.True(s.Contains("Attack" + a), a + " not in " + string.Join(",", s));
		Assert.Equal("Wait", s.Last());
		Assert.DoesNotContain("Exception", run.Log);
	}

	[Fact]
	public void RecallPullsTheNanomachinePiecesIntoTheStockForStockAttacks()
	{
		var run = Play("1 tap I\n20 tap J\n30 down W\n32 tap J\n36 up W\n");
		var s = States(run, 50);
		Assert.Equal(8, Mold.StockCount);
		Assert.Equal(Stock.Size.M, Mold.StockSize);
		Assert.Equal(new[] { "Wait", "RecallLand", "Wait", "AttackStockLandFront", "Wait", "AttackStockLandUp" }, s.Take(6));
	}

	[Fact]
	public void LockMakesABoxOfTheStock()
	{
		var run = Play("1 tap I\n20 tap U\n");
		var s = States(run, 40);
		Assert.Contains("LockLand", s);
		Assert.True(Mold is StockBall && Mold.IsEmpty);
		Assert.NotNull(GameObject.Find("StockBox"));
		// The field goes on: the player walks and jumps.
		float x = P.transform.position.x;
		Keys(run, "1 down D\n30 up D\n40 tap Space\n");
		s = States(run, 60);
		Assert.True(P.transform.position.x > x + 1f && s.Contains("JumpUp"), x + " " + P.transform.position.x + " " + string.Join(",", s));
		Assert.DoesNotContain("Exception", run.Log);
	}

	[Fact]
	public void SwordFormsFromTheStockAndTurnsBackIntoTheBall()
	{
		var run = Play("1 tap I\n20 tap K\n");
		var molds = new List<string>();
		var s = States(run, 40, st => molds.Add(Mold.GetType().Name));
		Assert.Contains("SwordAttackLand", s);
		Assert.Contains("StockSword", molds);
		Assert.True(Mold is StockBall && Mold.StockCount == 8);
	}

	[Fact]
	public void SwordSwungFacingLeftPlaysTheLeftClipWithItsHitBox()
	{
		var run = Play("1 tap I\n15 tap A\n20 tap K\n");
		var anim = P.transform.Find("Renderer").GetComponent<Animator>();
		var sword = P.transform.Find("AttackCollider/Sword").GetComponent<BodyB2D>();
		bool left = false, hits = false;
		States(run, 40, st => { left |= anim.GetCurrentAnimatorStateInfo(0).IsName("BladeLand_L"); hits |= left && sword.enabled; });
		Assert.True(left && hits, left + " " + hits);
		Assert.DoesNotContain("Exception", run.Log);
	}

	[Fact]
	public void JavelinUsesFiveAndDrillSevenOfTheStock()
	{
		var run = Play("1 tap I\n20 down W\n22 tap K\n26 up W\n");
		Assert.Contains("JavelinAttackLand", States(run, 40));
		Assert.Equal(3, Mold.StockCount);
		// Thrown right, it flies until it sticks in the wall at the right end of the area (x 7.5).
		Assert.InRange(GameObject.Find("Javelin").transform.position.x, P.transform.position.x + 3, 7.5f);

		run = Play("1 tap I\n20 down S\n22 tap K\n26 up S\n");
		Assert.Contains("ShootDrillLand", States(run, 40));
		Assert.Equal(1, Mold.StockCount);
		Assert.NotNull(GameObject.Find("DrillBullet"));
	}

	static int AreaId => MainGamePersistData.MainGameProcess.AreaId;

	/// <summary>Walks through the door of area 0 and waits until the new player stands in area 1 at its door (x 1).</summary>
	static GameRun ToArea1()
	{
		var run = Play("1 down D\n39 up D\n50 down W\n80 up W\n");
		return run.StepUntil(() => AreaId == 1 && Stands() && P.transform.position.x < 2, 600).Step(20);
	}

	[Fact]
	public void TimeWarpTakesThePlayerBackToTheLastCheckpoint()
	{
		var run = Play("1 down D\n10 up D\n20 down H\n30 up H\n");
		run.Step(15);
		Assert.True(P.transform.position.x > 1);
		Assert.Contains("TimeWarp", States(run, 20));
		run.StepUntil(() => Stands() && P.transform.position.x < 0.5f, 300);
		Assert.Equal(0, AreaId);
	}

	[Fact]
	public void DamageShowsOnTheHudAndDeathRetriesFromTheLastCheckpoint()
	{
		// Area 2 (door of area 1 at x 3.5) holds an Enemy00 between two walls; the door there is the checkpoint. The debug
		// game holds every skill: 5 HP and the ten life-ups.
		var run = ToArea1();
		Keys(run, "1 down D\n15 up D\n30 down W\n40 up W\n");
		run.StepUntil(() => AreaId == 2 && Stands() && P.transform.position.x < 2, 600).Step(20);
		var hp = MainGamePersistData.PlayerData.hpManager;
		Assert.Equal(15, hp.Hp);
		Keys(run, string.Concat(Enumerable.Range(0, 12).Select(i => (1 + i * 122) + " down D\n" + (61 + i * 122) + " up D\n" + (62 + i * 122) + " down A\n" + (122 + i * 122) + " up A\n")));
		run.StepUntil(() => hp.Hp == 14, 300).Step(2);
		var dots = GameObject.Find("HudCanvas(Clone)/Root/HpBarRoot").GetComponentsInChildren<HpBarDot>().Select(d => d.transform.Find("full").gameObject.activeSelf).ToArray();
		Assert.Equal(14, dots.Count(d => d));
		run.StepUntil(() => hp.IsDead, 1500);
		var dead = P;
		run.StepUntil(() => P != dead && Stands(), 600);
		Assert.Equal(15, hp.Hp);
		Assert.Equal(2, AreaId);
		Assert.InRange(P.transform.position.x, 0.5f, 1.5f);
	}

	[Fact]
	public void TheGoalOfArea1RepairsTheGate()
	{
		// The wall at the right end of the area stops the player, just past the goal.
		var run = ToArea1();
		Keys(run, "1 down D\n90 up D\n");
		run.Step(100);
		Assert.True(Stands() && P.transform.position.x > 6.5f && P.transform.position.x < 7.25f, P.transform.position.ToString());
		Keys(run, "1 tap W\n");
		var goal = Object.FindObjectOfType<GoalEvent>();
		run.StepUntil(() => goal.transform.Find("Fixed").gameObject.activeSelf, 900);
		Assert.False(goal.transform.Find("Broken").gameObject.activeSelf);
	}

	[Fact]
	public void ContinueFromTheTitleRestoresTheSave()
	{
		var run = Play("1 down D\n16 up D\n40 tap W\n90 tap Return\n150 tap Return\n");
		string saves = StageBuilder.stageSaveFolderPath;
		run.StepUntil(() => File.Exists(saves + "GameData_01.save") && File.Exists(saves + "StageData_01/EditorSaveArea0.level"), 900);
		float x = P.transform.position.x;
		Assert.InRange(x, 1.5f, 3.5f);

		// From the title: any key, Save, the first slot, Continue.
		run = new GameRun(keepData: true).Boot("Title");
		foreach (var (key, next) in new[] { ("Space", "Save"), ("Return", "Save1"), ("Return", "Button0"), ("Return", null) })
		{
			TapUntil(run, key, () => next == null ? GameRun.Running<MainGameProcess>() : Selected == next);
		}
		run.StepUntil(() => AreaId == 0 && Stands(), 900);
		Assert.InRange(P.transform.position.x, x - 0.5f, x + 0.5f);
	}

	[Fact]
	public void SkillsTakeEffectWhenThePauseMenuCloses()
	{
		// The debug game holds every skill; the flags are reset (the debug menu's skill reset), two are taken as the
		// skill tree does, and the player applies them when the pause menu (Tab) closes.
		var run = Play("");
		Assert.Equal(1.0f, P.skillManager.StockAttackRange);
		Assert.Equal(3, P.skillManager.JavelinCreateNum);
		SkillDB.DebugReset();
		MainGamePersistData.SkillFlags.SetAcquired("S03");
		MainGamePersistData.SkillFlags.SetAcquired("S11");
		TapUntil(run, "Tab", () => Selected == "Map");
		TapUntil(run, "S", () => Selected == "SkillTree");
		TapUntil(run, "Return", () => GameSystem.ApplicationManager.CurrentApplication is SkillTreeApplication);
		TapUntil(run, "Escape", () => P.skillManager.JavelinCreateNum != 3);
		Assert.Equal(0.75f, P.skillManager.StockAttackRange);
		Assert.Equal(2, P.skillManager.JavelinCreateNum);
		Assert.False(P.skillManager.IsEnableJavelin);
	}
}
