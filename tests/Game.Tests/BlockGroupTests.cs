using System.Linq;
using UnityEngine;
using Xunit;
using static EnemiesTests;
using static EditorMoreTests;

// Block groups (SaveType Block) in the editor's replace and in play.
public class BlockGroupTests
{
	// A block group (root id 50) of BLOCK_00 pieces at the given places (ids from 51).
	static string Group(params (float x, float y)[] at) => "BlockObject:{" + Header(50, 1, 0, 0) + ",\"ItemID\":\"\",\"prefabName\":\"\"}"
		+ string.Concat(at.Select((p, i) => ",{" + Header(51 + i, 1, p.x, p.y, 50) + ",\"ItemID\":\"BLOCK_00\",\"prefabName\":\"Block\",\"isAnchor\":" + (p.y < 0.6f ? "true" : "false") + "}"));

	[Fact]
	public void EditorReplacesABlockGroupsTilesAndTestPlaysThem()
	{
		// Start and goal on the ground; Blocks category, Block: a group of two tiles at A; select it, its item drop-down
		// of the parameters tab swaps the tiles for Block 01; saved, then Test Play.
		var keys = NewStage(60, "Stage1") + StartAndGoal(110) + Click(185, "1680 860") + Click(191, "1680 655") + Click(197, "1680 675")
			+ Sweep(203, 1080, 1140, 660) + Click(215, SelectTab) + Click(221, A) + Click(227, "1680 860") + Click(234, "1680 660") + Save(242) + Click(265, "210 945");
		var run = new GameRun().Boot("MapEditor", keys, 262);
		var pieces = Area(run).GetProperty("BlockObject").GetProperty("AreaGameObjectList").EnumerateArray().Where(e => e.GetProperty("header").GetProperty("parentID").GetInt32() != 0);
		Assert.Equal(new[] { "BLOCK_01/Block_01", "BLOCK_01/Block_01" }, pieces.Select(e => e.GetProperty("ItemID").GetString() + "/" + e.GetProperty("prefabName").GetString()));
		run.StepUntil(() => Object.FindObjectOfType<Player>() != null, 300).Step(30);
		Assert.Equal(2, Object.FindObjectsOfType<TileResourceHeader>().Count(t => t.prefabName == "Block_01" && t.transform.parent.GetComponent<PieceCombine>().PhysicsObject.IsPhysicsInitialized));
		NoException(run);
	}

	// The pieces of the block groups, by their uniqueID (destroyed or dropped pieces are left out).
	static int[] InGroups() => Object.FindObjectsOfType<GameObjectHeader>().Where(h => h.type == SaveType.Block && h.transform.parent && h.transform.parent.GetComponent<PieceCombine>()).Select(h => h.uniqueID).OrderBy(n => n).ToArray();

	[Fact]
	public void PlayerStopsAtABlockGroupAndAPlainAttackBreaksItWhereItHits()
	{
		// A wall two pieces high from x 2.75 to 4.75 (the bottom row anchored, as the editor marks pieces on the ground).
		var run = Keys(Play("Bg", "", Group(new[] { 3f, 3.5f, 4f, 4.5f }.SelectMany(x => new[] { (x, 0.5f), (x, 1f) }).ToArray())), "1 down D\n60 up D\n");
		run.Step(65);
		Assert.InRange(Object.FindObjectOfType<Player>().transform.position.x, 2f, 2.75f);
		Rel(run, "1 tap J\n").StepUntil(() => InGroups().Length < 8, 30);
		Assert.DoesNotContain(51, InGroups()); // the face's pieces break
		Assert.Contains(57, InGroups()); // the far end stands
		Assert.DoesNotContain("Exception", run.Log);
	}

	[Fact]
	public void WireHoldsTheLoosePartOfASplitBlockGroup()
	{
		// A "[" of pieces: the bottom arm (anchored), the face, the top arm; the wire holds the top arm's right end. A plain
		// attack breaks the face at the bottom, which joins the two arms: the top arm comes loose, as a new group.
		var at = new[] { (3.5f, 0.5f), (4f, 0.5f), (4.5f, 0.5f), (3f, 0.5f), (3f, 1f), (3f, 1.5f), (3.5f, 1.5f), (4f, 1.5f), (4.5f, 1.5f) };
		var run = Keys(Play("Bw", "", Group(at), "JointObject:{" + Header(100, 6, 4.25f, 4f) + ",\"ItemID\":\"WIRE\",\"prefabName\":\"Wire\",\"uniqIdB\":50,\"localAnchorA\":{\"x\":0,\"y\":0},\"localAnchorB\":{\"x\":0.5,\"y\":0.5}}"), "1 down D\n60 up D\n70 tap J\n");
		var group = Object.FindObjectOfType<GimmickWire>().Joint.JointBodyB;
		run.StepUntil(() => Object.FindObjectsOfType<PieceCombine>().Length == 2, 90).Step(5);
		var wire = Object.FindObjectsOfType<GimmickWire>().Single(w => !w.GetComponent<PhysicsObject>().DestroyReq);
		Assert.NotEqual(group, wire.Joint.JointBodyB);
		var top = wire.Joint.JointBodyB.GetComponentsInChildren<GameObjectHeader>().Single(h => h.uniqueID == 59).transform;
		Assert.NotNull(wire.Joint.Joint);
		run.Step(60);
		Assert.True(top.position.y > 1.3f, top.position.ToString()); // the loose top arm hangs, off the bottom arm
		Assert.DoesNotContain("Exception", run.Log);
	}
}
