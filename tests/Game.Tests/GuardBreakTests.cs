using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// A broken guard drops its piece and staggers the enemy; the capsule's pickup particle goes when "Get" ends; A or B
// skips the credits. Stages are written and started by EnemiesTests' helpers.
public class GuardBreakTests
{
	static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
	static Player P => Find<Player>();

	[Theory]
	[InlineData("ENEMY_01", "Enemy01Piece00")]
	[InlineData("ENEMY_02", "Enemy02Piece00", true)]
	[InlineData("ENEMY_03", "Enemy03Piece00")]
	[InlineData("ENEMY_06", "Enemy06Piece00")]
	public void AGuardBreakDropsItsPieceAndStaggersTheEnemy(string item, string piece, bool walk = false)
	{
		var run = EnemiesMoreTests.PlayWithALargeStock("G" + item.Substring(7), EnemiesTests.Enemy(item, 4.7f));
		var en = Find<EnemyBase>();
		// As in EnemiesMoreTests.LargeStockHitBreaksTheGuard: the enemy comes up (the player walks up to 02), then the L stock hits.
		if (walk) EnemiesTests.Rel(run, "1 down D\n");
		run.StepUntil(() => en.transform.position.x - P.transform.position.x < 1.8f && en.transform.position.y < 1f, 300);
		EnemiesTests.Rel(run, "1 up D\n2 tap J\n");
		run.StepUntil(() => en.CurrentCharacterState is EnemyStateDamage, 30);
		float x = en.transform.position.x;
		var body = GameObject.Find(piece + "(Clone)").GetComponent<PhysicsObject>();
		run.StepUntil(() => body.IsPhysicsInitialized && body.transform.position.y < 0.6f && body.body.Body.GetLinearVelocity().Length() < 0.01f, 180);
		// Enemy 03 stays where its guard broke, knocked back a little, and goes to NoMove as its guard-break clip ends.
		if (item == "ENEMY_03")
		{
			run.StepUntil(() => en.CurrentCharacterState is EnemyStateNoMove, 30);
			Assert.True(Mathf.Abs(en.transform.position.x - x) < 3, "" + en.transform.position);
		}
		Assert.DoesNotContain("Exception", run.Log);
	}

	[Fact]
	public void TheCapsulesParticleCopyIsGoneOnceGetEnds()
	{
		var run = EnemiesTests.Keys(EnemiesTests.Play("Sk", "", EnemiesTests.Obj("StaticObject", 100, 5, 3f, "SKILLCHIP_CAPSULE", ",\"prefabName\":\"SkillChipCapsule_00\"")), "1 down D\n30 up D\n");
		run.StepUntil(() => run.Log.Contains("1 SkillChip Get"), 60);
		Assert.NotNull(GameObject.Find("Particle(Clone)"));
		run.StepUntil(() => GameObject.Find("Particle(Clone)") == null, 30);
		Assert.DoesNotContain("Exception", run.Log);
	}

	[Fact]
	public void AOrBSkipsTheCredits()
	{
		var run = new GameRun().Boot("Title", frames: 60);
		for (int i = 0; i < 20 && Selected != "Save"; i++) Key(run, "Space", 30);
		for (int i = 0; i < 4; i++) Key(run, "S", 10);
		Assert.Equal("Credit", Selected);
		Key(run, "Return", 1);
		run.StepUntil(() => GameSystem.ApplicationManager.CurrentApplication is CreditApplication);
		run.Step(60);
		// The roll lasts four seconds; skipped, the title menu comes back after the 60-frame wait and the fades.
		Assert.True(GameObject.Find("Credit(Clone)").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime < 1);
		Key(run, "Escape", 1);
		run.StepUntil(() => Selected == "Save", 150);
		Assert.DoesNotContain("Exception", run.Log);
	}

	static string Selected => EventSystem.current?.currentSelectedGameObject?.name;

	static void Key(GameRun run, string key, int wait)
	{
		UnityEngine.Input.LoadKeyScript((Time.frameCount + 1) + " tap " + key);
		run.Step(wait);
	}
}
