using System.Linq;
using UnityEngine;
using Xunit;
using static EnemiesTests;

// An Animator is only where a layout puts it (none grown on placeholders, no phantom children), the boss's
// thrown sword holds its box, the editor's rubber fall keeps its physics on its child.
public class AnimatorPresenceTests
{
	[Fact]
	public void ABlockGroupBrokenByAnAttackLeavesOnlyItsOwnTilesAsBreakPieces()
	{
		// The wall of BlockGroupTests: four columns two high, the bottom row anchored; a plain attack breaks its face.
		var at = new[] { 3f, 3.5f, 4f, 4.5f }.SelectMany(x => new[] { (x: x, y: 0.5f), (x: x, y: 1f) }).ToArray();
		var run = Keys(Play("Bp", "", "BlockObject:{" + Header(50, 1, 0, 0) + ",\"ItemID\":\"\",\"prefabName\":\"\"}" + string.Concat(at.Select((p, i) =>
			",{" + Header(51 + i, 1, p.x, p.y, 50) + ",\"ItemID\":\"BLOCK_00\",\"prefabName\":\"Block\",\"isAnchor\":" + (p.y < 0.6f ? "true" : "false") + "}"))), "1 down D\n60 up D\n");
		run.Step(65);
		Rel(run, "1 tap J\n").StepUntil(() => Object.FindObjectsOfType<PieceCombine>().Single().GetComponentsInChildren<TileResourceHeader>().Length < 8, 30).Step(2);
		Assert.DoesNotContain(Object.FindObjectsOfType<GameObjectHeader>(), h => h.type == SaveType.BreakPiece);
		Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.name == "onTarget" || t.name == "moved");
		// Tiles, the player's attack boxes and the HUD carry no Animator (the boss's HP bar, which has one, is hidden here).
		Assert.DoesNotContain(Object.FindObjectsOfType<Animator>(), a => a.GetComponent<GameObjectHeader>() || Under(a.transform, "AttackCollider") || a.transform.root.name.StartsWith("HudCanvas"));
		Assert.DoesNotContain("Exception", run.Log);
	}

	static bool Under(Transform t, string name) { for (; t; t = t.parent) if (t.name == name) return true; return false; }

	[Fact]
	public void TheBossesThrownSwordListsItsBoxAmongItsFixturesFacingEitherWay()
	{
		var run = Keys(Play("Bs", "", Enemy("BOSS_01", 5)), "");
		var boss = Object.FindObjectOfType<Boss01>();
		foreach (var dir in new[] { CharacterBase.Dir.Left, CharacterBase.Dir.Right })
		{
			boss.SetFrontDir(dir);
			boss.SwordThrow();
			run.Step(2);
			var sword = Object.FindObjectsOfType<Boss01SwordDamageObject>().Last().GetComponent<PhysicsObject>();
			Assert.True(sword.IsPhysicsInitialized);
			Assert.Contains(sword.GetComponent<BoxFixtureB2D>(), sword.fixtures);
		}
		Assert.DoesNotContain("Exception", run.Log);
	}

	[Fact]
	public void AnEditorRubberFallIsPutSelectedAndSavedWithNoPhysicsOnItsRoot()
	{
		var run = EditorParamsTests.Put("Gimmicks", "RubberFall", "1176 864");
		EditorParamsTests.Select(run, "1176 864");
		Assert.Contains("RUBBERFALL", EditorParamsTests.Save(run));
		var fall = Object.FindObjectsOfType<GimmickRubberFall>().Single();
		Assert.Null(fall.GetComponent<PhysicsObject>());
		Assert.Null(fall.GetComponent<BodyB2D>());
		Assert.Null(fall.GetComponent<BoxFixtureB2D>());
	}
}
