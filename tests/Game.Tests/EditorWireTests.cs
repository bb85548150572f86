using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

// A wire's B anchor (its editor marker) dragged in the stage editor onto a hard block and onto a block group.
public class EditorWireTests
{
	// Screen point of a world point in the editor as it opens (108 pixels a unit, world (0, 0) at (960, 540)).
	static string At(float x, float y) => (960 + 108 * x) + " " + (540 + 108 * y);

	[Fact]
	public void WiresBAnchorDraggedOntoAHardBlockAndABlockGroupHoldsThemInPlay()
	{
		// Ground with a start and a goal; a hard block at (1, 2.5), a one-piece block group at (3, 2.5), a wire above each
		// (its B anchor a unit below it) whose anchor is dragged onto the block; saved, loaded and test-played.
		var run = new GameRun().Boot("MapEditor", EditorParamsTests.NewStage(60) + EditorMoreTests.StartAndGoal(110) + EditorParamsTests.Click(185, "1680 860") + EditorParamsTests.Click(191, "1680 755"), 200);
		EditorParamsTests.Put(run, "Hard Blocks", "HardBlock 00", At(1, 2.5f));
		EditorParamsTests.Put(run, "Blocks", "Block", At(3, 2.5f));
		EditorParamsTests.Put(run, "Gimmicks", "Wire", At(1, 4.5f), At(3, 4.5f));
		foreach (var wire in Object.FindObjectsOfType<GimmickWire>())
		{
			var b = wire.AnchorDummyB.transform.position;
			EditorParamsTests.Keys(run, f => EditorMoreTests.Drag(f, At(b.x, b.y), At(b.x, 2.5f)), 10);
		}
		EditorParamsTests.Save(run);
		var area = EditorMoreTests.Area(run);
		int Id(string kind, System.Func<JsonElement, bool> which) => area.GetProperty(kind).GetProperty("AreaGameObjectList").EnumerateArray().Single(which).GetProperty("header").GetProperty("uniqueID").GetInt32();
		int hard = Id("StaticObject", e => e.GetProperty("ItemID").GetString() == "HARDBLOCK_00"), group = Id("BlockObject", e => e.GetProperty("header").GetProperty("parentID").GetInt32() == 0);
		var bodiesB = area.GetProperty("JointObject").GetProperty("AreaGameObjectList").EnumerateArray().Select(e => e.GetProperty("uniqIdB").GetInt32());
		Assert.Equal(new[] { group, hard }, bodiesB.OrderBy(id => id == hard));
		EditorParamsTests.Reload(run, At(1, 2.5f));
		EditorParamsTests.Click(run, "210 945");
		run.StepUntil(() => run.Log.Contains("Levels/Stage1/InitScript.txt"), 300).Step(60);
		// Each wire's joint is built (its length taken) to its block.
		var joints = Object.FindObjectsOfType<GimmickWire>().Select(w => w.Joint).OrderBy(j => j.transform.position.x).ToList();
		Assert.Equal("HardBlock_00", joints[0].JointBodyB.GetComponent<ObjResourceHeader>().prefabName);
		Assert.NotNull(joints[1].JointBodyB.GetComponent<PieceCombine>());
		Assert.All(joints, j => Assert.InRange(j.Distance, 1.5f, 2.5f));
		EditorMoreTests.NoException(run);
	}
}
