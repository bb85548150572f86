/*
 * Drives three play sessions with key scripts and frame stepping: a sword swing breaks a chip
 * container and then kills enemy 00, a closed stopper halts a walk and opens a system message, and
 * enemy 00's dropped piece survives a save, a door trip and a continue. Each test waits on
 * conditions within frame limits and ends by checking the run log for exceptions.
 */
using UnityEngine;
using Xunit;

// The sword hurts, a closed stopper stops the player, enemy 00's core is saved and built again. Stages are written and
// started by EnemiesTests' helpers.
public class SwordStopperCoreTests
{
	static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
	/// <summary>
	/// A property, so every use searches again; later checks guard it with "P &amp;&amp;" before
	/// reading it.
	/// </summary>
	static Player P => Find<Player>();

	[Fact]
	public void SwordSwingsBreakAChipContainerAndKillEnemy00()
	{
		// The container stands at x 2.6 and the enemy at 6, so the first tap hits only the box and
		// the second waits for the enemy to come within 2.8.
		var run = EnemiesMoreTests.PlayWithALargeStock("Sw", EnemiesTests.Obj("StaticObject", 101, 5, 2.6f, "CHIPCONTAINER_00", ",\"prefabName\":\"ChipContainer_00\""), EnemiesTests.Enemy("ENEMY_00", 6f));
		var box = Find<GimmickChipContainer>();
		var en = Find<Enemy00>();
		EnemiesTests.Rel(run, "1 tap K\n");
		run.StepUntil(() => box.IsBroken, 30);
		run.StepUntil(() => P.CurrentCharacterState is PlayerStateWait && en.transform.position.x < 2.8f, 300);
		EnemiesTests.Rel(run, "1 tap K\n");
		run.StepUntil(() => en.IsDead, 30);
		Assert.DoesNotContain("Exception", run.Log);
	}

	[Fact]
	public void ClosedStopperStopsThePlayerAndShowsItsMessage()
	{
		// D is held from frame 1 to 60 and W is tapped at 70, so at frame 65 the walk must already
		// have ended short of the stopper at 2.5.
		var run = EnemiesTests.Keys(EnemiesTests.Play("Sp", "", EnemiesTests.Obj("StaticObject", 100, 5, 2.5f, "STOPPER", ",\"prefabName\":\"Stopper\"")), "1 down D\n60 up D\n70 tap W\n");
		run.Step(65);
		Assert.InRange(P.transform.position.x, 1f, 2f);
		run.StepUntil(() => MainGamePersistData.MainGameProcess.MessageWindow.GetMessageWindow() != null, 60);
		Assert.Equal(MessageWindowProcess.WinType.System, MainGamePersistData.MainGameProcess.MessageWindow.GetMessageWindow().WinType);
		Assert.DoesNotContain("Exception", run.Log);
	}

	[Fact]
	public void Enemy00sCoreIsSavedGoesThroughADoorAndComesBackOnContinue()
	{
		// Named as the story stage, which a continued save loads: the saved area 0 is this one.
		var run = EnemiesTests.Keys(EnemiesTests.Play("EditorSave", "", EnemiesTests.Enemy("ENEMY_00", 4f),
			EnemiesTests.Obj("StaticObject", 101, 5, 6f, "SAVE_POINT", ",\"prefabName\":\"SavePoint\""),
			EnemiesTests.Obj("DoorObject", 102, 3, 8f, "DOOR", ",\"doorName\":\"D1\",\"exitDoorUniqID\":103,\"locked\":false"),
			EnemiesTests.Obj("DoorObject", 103, 3, 12f, "DOOR", ",\"doorName\":\"D2\",\"exitDoorUniqID\":102,\"locked\":false")), "");
		var en = Find<Enemy00>();
		run.StepUntil(() => en.transform.position.x < 2.6f, 120);
		EnemiesTests.Rel(run, "1 tap J\n");
		// The extra 60 frames let the piece settle before the save.
		run.StepUntil(() => en.IsDead && GameObject.Find("Enemy00Piece00(Clone)") != null, 30).Step(60);
		string saves = StageBuilder.stageSaveFolderPath;
		// The save point is at x 6, so the walk stops at 5.8 to use it.
		EnemiesTests.Walk(run, 5.8f, "25 tap W\n").StepUntil(() => System.IO.File.Exists(saves + "GameData_01.save") && !MainGamePersistData.Field.EventManager.IsInEvent, 300);
		Assert.Contains("Enemy00Piece00", System.IO.File.ReadAllText(saves + "StageData_01/EditorSaveArea0.level"));
		// D2 sits at 12, so x above 11 shows the player came out through D1's exit.
		EnemiesTests.Walk(run, 7.8f, "25 tap W\n").StepUntil(() => P && P.transform.position.x > 11f && MainGamePersistData.Field != null && !MainGamePersistData.Field.EventManager.IsInEvent, 500);
		Assert.NotNull(GameObject.Find("Enemy00Piece00(Clone)"));
		Assert.DoesNotContain("Exception", run.Log);

		// From the title: any key, Save, the first slot, Continue.
		run = new GameRun(keepData: true).Boot("Title");
		// Each key is tapped until the named item is selected; null waits for MainGameProcess to
		// run.
		foreach (var (key, next) in new[] { ("Space", "Save"), ("Return", "Save1"), ("Return", "Button0"), ("Return", null) })
			PlayerTests.TapUntil(run, key, () => next == null ? GameRun.Running<MainGameProcess>() : PlayerTests.Selected == next);
		run.StepUntil(() => P && GameObject.Find("Enemy00Piece00(Clone)") != null, 900);
		Assert.DoesNotContain("Exception", run.Log);
	}
}
