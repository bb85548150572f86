using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// An enemy's death ends once (its Animator plays no state once its renderer is hidden).
public class EnemyDeathTests
{
	[Theory]
	[InlineData("ENEMY_10")]
	[InlineData("ENEMY_00")]
	public void AKilledEnemyExplodesOnceAndThePlayerWalksOn(string item)
	{
		var run = EnemiesTests.Keys(EnemiesTests.Play("Ed", "", EnemiesTests.Enemy(item, 4f)), "");
		var en = Object.FindObjectOfType<EnemyBase>();
		run.StepUntil(() => en.transform.position.x < 2.6f, 120);
		EnemiesTests.Rel(run, "1 tap J\n");
		run.StepUntil(() => en.IsDead, 30).Step(120);
		EnemiesTests.Walk(run, 4f);
		Assert.DoesNotContain("Exception", run.Log);
		Assert.Single(Regex.Matches(run.Log, "PostEvent " + AK.EVENTS.PLAY_SE_ENEMY00_DEAD_EXPLODE + "\\b"));
	}
}
