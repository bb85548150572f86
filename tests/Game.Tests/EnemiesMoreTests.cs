using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The player's plain attack on enemies, a stock attack on the boss, and the gimmicks left. Stages are written and
// started by EnemiesTests' helpers.
public class EnemiesMoreTests
{
	static GameRun Play(string name, params string[] lists) => EnemiesTests.Keys(EnemiesTests.Play(name, "", lists), "");
	static string Enemy(string item, float x) => EnemiesTests.Enemy(item, x);
	static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
	static Player P => Find<Player>();
	static GameRun Keys(GameRun run, string keys) => EnemiesTests.Rel(run, keys);

	[Fact]
	public void PlainAttackKillsEnemy00AndItDrops()
	{
		var run = Play("A0", Enemy("ENEMY_00", 4f));
		var en = Find<Enemy00>();
		// Its layout names its main body: no stray child holds one.
		Assert.DoesNotContain(en.transform.Cast<Transform>(), t => t.name == "mainBody");
		var body = P.AttackerPhysicsObject.body.Body;
		run.StepUntil(() => en.transform.position.x < 2.6f, 120);
		Assert.False(en.IsDead);
		Assert.False(body.IsActive());
		Keys(run, "1 tap J\n");
		run.StepUntil(() => body.IsActive(), 5);
		run.StepUntil(() => en.IsDead, 5);
		run.StepUntil(() => !body.IsActive(), 30).Step(30);
		var core = GameObject.Find("Enemy00Piece00(Clone)").GetComponent<PhysicsObject>();
		Assert.True(core.IsPhysicsInitialized);
		// The core lands on the ground and is recalled into the stock.
		run.StepUntil(() => core.transform.position.y < 1f && core.body.Body.GetLinearVelocity().Length() < 0.01f, 180);
		EnemiesTests.Walk(run, 4f, "5 tap I\n");
		run.StepUntil(() => core.stockParam.IsInStock, 60);
		Assert.DoesNotContain("Exception", run.Log);
	}

	[Fact]
	public void Boss01TakesDamageFromALargeStockAndDies()
	{
		// Hits below GuardPowerSize are only guarded; an L stock attack puts the boss in Damage, which costs one hp (here the
		// last; the power-up thresholds are lowered so that it keeps its first moves).
		var run = PlayWithALargeStock("B2", Enemy("BOSS_01", 4f));
		var hp = typeof(Boss01).GetField("hp", BindingFlags.NonPublic | BindingFlags.Instance);
		var boss = Find<Boss01>();
		Assert.Equal(8, hp.GetValue(boss));
		boss.powerUpHp = boss.lastPowerUpHp = 0;
		hp.SetValue(boss, 1);
		// Its pillar slash carries it past the player: the player walks up to where it comes down and attacks as it lands.
		run.StepUntil(() => boss.CurrentCharacterState is Boss01StateFlying, 300);
		Keys(run, "1 down A\n");
		run.StepUntil(() => P.transform.position.x < boss.transform.position.x + 1.5f, 120);
		Keys(run, "1 up A\n");
		run.StepUntil(() => boss.transform.position.y < 3f, 120);
		Keys(run, "1 tap J\n");
		run.StepUntil(() => boss.CurrentCharacterState is Boss01StateDamage, 20);
		run.StepUntil(() => boss.CurrentCharacterState is Boss01StateDead, 300);
		Assert.True(boss.IsDead);
		Assert.DoesNotContain("Exception", run.Log);
	}

	[Theory]
	[InlineData("ENEMY_01")]
	[InlineData("ENEMY_02", true)]
	[InlineData("ENEMY_03")]
	[InlineData("ENEMY_05", true)]
	[InlineData("ENEMY_06")]
	public void LargeStockHitBreaksTheGuard(string item, bool walk = false)
	{
		var run = PlayWithALargeStock("G" + item.Substring(7), Enemy(item, 4.7f));
		var en = Find<EnemyBase>();
		// The enemy comes up to the player, on the ground (03 jumps); the player walks up to 02 and 05 (see EnemiesTests).
		if (walk) Keys(run, "1 down D\n");
		run.StepUntil(() => en.transform.position.x - P.transform.position.x < 1.8f && en.transform.position.y < 1f, 300);
		Keys(run, "1 up D\n2 tap J\n");
		run.StepUntil(() => en.GuardPartsBroken.Count > 0, 30);
		Assert.DoesNotContain("Exception", run.Log);
	}

	static string Obj(string list, int id, int type, float x, string item, string more = "") => EnemiesTests.Obj(list, id, type, x, item, more);
	/// <summary>The stage with twenty nanomachine pieces around the player, recalled into an L stock.</summary>
	internal static GameRun PlayWithALargeStock(string name, params string[] objs)
	{
		var run = Play(name, Enumerable.Range(0, 20).Select(i => Piece(200 + i, -2.4f + i * 0.12f)).Concat(objs).ToArray());
		Keys(run, "1 tap I\n");
		return run.StepUntil(() => P.stockManager.CurrentMold.StockSize == Stock.Size.L, 90);
	}
	internal static string Piece(int id, float x) => Obj("BreakPieceObject", id, 7, x, "", ",\"size\":{\"x\":0.25,\"y\":0.25},\"isNanomachine\":true,\"spriteName\":\"ExtraPiece_00\"");

	[Fact]
	public void RubberFallTurnsTheStockIntoARubberBall()
	{
		var run = Play("Rf", Piece(200, -0.5f), Piece(201, -0.2f), Piece(202, 0.1f), "StaticObject:{" + EnemiesTests.Header(100, 5, 4f, 4f) + ",\"ItemID\":\"RUBBERFALL\",\"prefabName\":\"RubberFall\"}");
		Keys(run, "1 tap I\n");
		run.StepUntil(() => P.stockManager.CurrentMold.StockCount == 3, 60);
		Keys(run, "10 down D\n28 tap Space\n50 up D\n");
		run.StepUntil(() => P.stockManager.CurrentMold is StockRubberBall, 60);
		Assert.Equal(3, P.stockManager.CurrentMold.StockCount);
		run.StepUntil(() => P.CurrentCharacterState is PlayerStateWait, 120);
		Keys(run, "1 tap J\n");
		run.StepUntil(() => P.CurrentCharacterState is PlayerStateAttackStockLandFront && ((AttackableStock)P.stockManager.CurrentMold).IsAttackEnable, 10);
		// The player has become no javelin or enemy part.
		Assert.Empty(P.GetComponents<JavelinRespons>());
		Assert.Empty(P.GetComponents<EnemyDamageObject>());
		Assert.DoesNotContain("Exception", run.Log);
	}

	[Fact]
	public void MaterialBankOpensForALargeLock()
	{
		var run = PlayWithALargeStock("Mb", Obj("StaticObject", 100, 5, 6f, "MBANK_OBJ", ",\"prefabName\":\"MaterialBank\""));
		var bank = Find<MaterialBankEvent>();
		EnemiesTests.Walk(run, 4.5f, "5 tap U\n");
		run.StepUntil(() => !bank.IsWakeUp && bank.transform.Find("Base").gameObject.activeSelf, 400);
		Assert.False(bank.transform.Find("Bank").gameObject.activeSelf);
		Assert.Null(GameObject.Find("StockBox"));
		Assert.DoesNotContain("Exception", run.Log);
	}

	[Fact]
	public void ChipContainerBreaksOnAPlainHit()
	{
		var run = Play("Cc", Obj("StaticObject", 100, 5, 2.4f, "CHIPCONTAINER_00", ",\"prefabName\":\"ChipContainer_00\""));
		var box = Find<GimmickChipContainer>();
		run.Step(10);
		Assert.True(box.gameObject.activeSelf);
		Keys(run, "1 tap J\n");
		run.StepUntil(() => !box.gameObject.activeSelf && box.IsBroken, 20);
		Assert.DoesNotContain("Exception", run.Log);
	}
}
