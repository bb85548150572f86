using UnityEngine;
using Xunit;

// A lock throws the held rubber ball forward and leaves the player where he stood.
public class LockBallTests
{
	static Player P => Object.FindObjectOfType<Player>();

	[Fact]
	public void LockThrowsTheHeldRubberBallForwardAndARecallRightAfterRecalls()
	{
		// The largest rubber ball (radius 1): an L stock walked into a rubber fall.
		var run = EnemiesMoreTests.PlayWithALargeStock("Lb", "StaticObject:{" + EnemiesTests.Header(100, 5, 4f, 4f) + ",\"ItemID\":\"RUBBERFALL\",\"prefabName\":\"RubberFall\"}");
		EnemiesTests.Rel(run, "1 down D\n40 up D\n").StepUntil(() => P.stockManager.CurrentMold is StockRubberBall, 60);
		var ball = (StockRubberBall)P.stockManager.CurrentMold;
		int count = ball.StockCount;
		run.StepUntil(() => P.CurrentCharacterState is PlayerStateWait && P.MainBody.LinearVelocity.x == 0, 120);
		float x = P.transform.position.x;
		EnemiesTests.Rel(run, "1 tap U\n4 tap I\n").Step(3);
		Assert.False(ball.IsControlPlayer);
		Assert.True(ball.RootPhysicsObject.LinearVelocity.x > 0);
		run.StepUntil(() => P.stockManager.CurrentMold.StockCount == count, 90);
		Assert.True(ball.IsDestroyed);
		Assert.InRange(P.transform.position.x, x - 0.1f, x + 0.1f);
		Assert.DoesNotContain("Exception", run.Log);
	}
}
