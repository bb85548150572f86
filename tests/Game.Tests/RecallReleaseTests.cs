using System.Linq;
using UnityEngine;
using Xunit;

// Pieces let go by a stock touch the floor again; enemies 02, 03 and 06 keep a body after their guard breaks.
public class RecallReleaseTests
{
	static Player P => Object.FindObjectOfType<Player>();

	[Fact]
	public void PiecesThrownByADrillLandAndAreRecalledAgain()
	{
		var run = EnemiesTests.Keys(EnemiesTests.Play("Dr", "", Enumerable.Range(0, 8).Select(i => EnemiesMoreTests.Piece(200 + i, -1.2f + i * 0.3f)).ToArray()), "1 tap I\n");
		var pieces = Object.FindObjectsOfType<PhysicsObject>().Where(p => p.stockParam.nanomachine.IsSticking).ToList();
		run.StepUntil(() => P.stockManager.CurrentMold.StockCount == 8, 90);
		EnemiesTests.Rel(run, "1 down S\n3 tap K\n8 up S\n").Step(200);
		Assert.Equal(1, P.stockManager.CurrentMold.StockCount);
		Assert.All(pieces.Where(p => !p.stockParam.IsInStock), p => Assert.InRange(p.transform.position.y, 0f, 2f));
		EnemiesTests.Rel(run, "1 tap I\n").StepUntil(() => P.stockManager.CurrentMold.StockCount == 8, 120);
		Assert.DoesNotContain("Exception", run.Log);
	}

	[Theory]
	[InlineData("ENEMY_02", 2, true)]
	[InlineData("ENEMY_03", 1)]
	[InlineData("ENEMY_06", 1)]
	public void EnemyStaysAfterItsGuardBreaksAndTheNextHitsKillIt(string item, int guards, bool walk = false)
	{
		var run = EnemiesMoreTests.PlayWithALargeStock("K" + item.Substring(7), EnemiesTests.Enemy(item, 4.7f));
		var en = Object.FindObjectOfType<EnemyBase>();
		if (walk) EnemiesTests.Rel(run, "1 down D\n");
		run.StepUntil(() => en.transform.position.x - P.transform.position.x < 1.8f && en.transform.position.y < 1f, 300);
		EnemiesTests.Rel(run, "1 up D\n2 tap J\n").StepUntil(() => en.GuardPartsBroken.Count > 0, 30);
		// Each break staggers it: the player recalls the stock and throws it again until all its guards are broken.
		for (int i = 0; i < 600 && en.GuardPartsBroken.Count < guards; i++) { if (i % 60 == 0) EnemiesTests.Rel(run, "1 tap I\n40 tap J\n"); run.Step(1); }
		Assert.Equal(guards, en.GuardPartsBroken.Count);
		run.Step(30);
		float x = en.transform.position.x;
		// The player walks up to it and attacks until it dies; it has not slid away meanwhile.
		if (!en.IsDead) EnemiesTests.Walk(run, x - 1.7f);
		for (int i = 0; i < 300 && !en.IsDead; i++) { if (i % 30 == 0) EnemiesTests.Rel(run, "1 tap J\n"); run.Step(1); }
		Assert.True(en.IsDead);
		Assert.InRange(en.transform.position.x, x - 1.5f, x + 1.5f);
		run.Step(120);
		Assert.DoesNotContain("Exception", run.Log);
	}
}
