using UnityEngine;
using Xunit;

// The clips' events, listed per state in the enemies' and the boss's layouts, reach their *Event components on
// `Renderer` as the states play. Stages are written and started by EnemiesTests' helpers.
public class AnimationEventTests
{
	static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
	static int Hp => MainGamePersistData.PlayerData.hpManager.Hp;

	[Fact]
	public void Enemy06ShootsOneMissilePerAttackThatHurtsThePlayer()
	{
		// The player walks away from it; its attack clip's Attack01_Shoot fires one missile, which homes in on the player.
		var run = EnemiesTests.Keys(EnemiesTests.Play("Ev6", "", EnemiesTests.Enemy("ENEMY_06", 0)), "1 down D\n30 up D\n");
		var en = Find<Enemy06>();
		int hp = Hp;
		run.StepUntil(() => en.CurrentCharacterState is EnemyStateAttack, 60);
		run.StepUntil(() => !(en.CurrentCharacterState is EnemyStateAttack), 60);
		Assert.Single(Object.FindObjectsOfType<EnemyMissileParameter>());
		var missile = Find<EnemyMissileParameter>().gameObject;
		run.StepUntil(() => missile == null, 300);
		Assert.True(Hp < hp);
		Assert.True(Find<Player>().transform.position.x - en.transform.position.x > 1.5f); // its missile, not its touch
		Assert.DoesNotContain("Exception", run.Log);
	}

	[Fact]
	public void Boss01ThrowsItsSwordAndRevivesIt()
	{
		var run = EnemiesTests.Keys(EnemiesTests.Play("EvB", "", EnemiesTests.Enemy("BOSS_01", 5)), "");
		var boss = Find<Boss01>();
		run.StepUntil(() => boss.CurrentCharacterState is Boss01StateSwordThrow, 300);
		Assert.True(boss.HasSword);
		run.StepUntil(() => !boss.HasSword, 60);
		Assert.NotNull(GameObject.Find("Boss01FlyingSword(Clone)"));
		run.StepUntil(() => boss.CurrentCharacterState is Boss01StateSwordRevive, 120);
		Assert.True(boss.HasSword);
		Assert.DoesNotContain("Exception", run.Log);
	}

	[Fact]
	public void Boss01SwordBreaksOnAHitInItsSwingWindow()
	{
		// The player walks back to the middle, where the boss lands for its swing, and attacks once the swing clip has
		// opened the break window.
		var run = EnemiesTests.Keys(EnemiesTests.Play("EvS", "", EnemiesTests.Enemy("BOSS_01", 5)), "");
		var boss = Find<Boss01>();
		var p = Find<Player>();
		run.StepUntil(() => boss.NowAttackType == Boss01.AttackType.SwordSwing, 400);
		EnemiesTests.Rel(run, "1 down A\n");
		run.StepUntil(() => p.transform.position.x < 1.3f, 300);
		EnemiesTests.Rel(run, "1 up A\n");
		run.StepUntil(() => boss.CurrentCharacterState is Boss01StateSwordSwing, 120);
		// Its thrown sword stands stuck in the floor between them: the player steps round it to the boss's back and turns to it.
		p.GetComponent<PhysicsObject>().Position = new Box2D.b2Vec2(boss.transform.position.x - 1.4f, p.transform.position.y);
		run.StepUntil(() => boss.IsCanSwordBreak, 30);
		EnemiesTests.Rel(run, "1 down D\n2 up D\n3 tap J\n");
		run.StepUntil(() => boss.CurrentCharacterState is Boss01StateSwordBreak, 10);
		Assert.False(boss.HasSword);
		Assert.DoesNotContain("Exception", run.Log);
	}
}
