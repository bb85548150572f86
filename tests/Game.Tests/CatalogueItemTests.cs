using System.Linq;
using UnityEngine;
using Xunit;

// The catalogue's hard block is a static object (a loose box that no attack breaks and a wire's B end can hold),
// its background scrolls with the camera and is saved where it was put.
public class CatalogueItemTests
{
	// Screen point of a world point in the editor as it opens (108 pixels a unit, world (0, 0) at (960, 540)).
	static string At(float x, float y) => (960 + 108 * x) + " " + (540 + 108 * y);
	static GameObject Hard() => Object.FindObjectsOfType<ObjResourceHeader>().SingleOrDefault(h => h.prefabName == "HardBlock_00")?.gameObject;

	[Fact]
	public void HardBlockPutInTheEditorFallsStopsThePlayerAndStaysWhole()
	{
		// Ground with a start and a goal (then the Land category again), a hard block put in the air on the way; saved, Test Play.
		var run = new GameRun().Boot("MapEditor", EditorParamsTests.NewStage(60) + EditorMoreTests.StartAndGoal(110) + EditorParamsTests.Click(185, "1680 860") + EditorParamsTests.Click(191, "1680 755"), 200);
		EditorParamsTests.Put(run, "Hard Blocks", "HardBlock 00", At(0.5f, 4));
		EditorParamsTests.Save(run);
		EditorParamsTests.Click(run, "210 945");
		run.StepUntil(() => Object.FindObjectOfType<Player>() != null && Hard() != null, 300);
		var block = Hard();
		run.StepUntil(() => block.transform.position.y < 0.8f, 120); // on the ground (its top at 0.25)
		// The player walks into it (and pushes it, a loose box), then hits it three times: it stays before the player, whole.
		EnemiesTests.Keys(run, "1 down D\n60 up D\n70 tap J\n90 tap J\n110 tap J\n");
		var player = Object.FindObjectOfType<Player>().transform;
		for (int i = 0; i < 140; i++) { run.Step(1); Assert.True(player.position.x < block.transform.position.x - 0.5f, player.position + " " + block.transform.position); }
		Assert.InRange(block.transform.position.x - player.position.x, 0.5f, 1.2f);
		Assert.Same(block, Hard());
		Assert.False(block.GetComponent<PhysicsObject>().DestroyReq);
		Assert.DoesNotContain("Exception", run.Log);
	}

	[Fact]
	public void WiresBEndHoldsOnToAHardBlock()
	{
		// A wire from (6, 5) whose B end is a hard block at (6, 3): its joint takes the block as body B and keeps it at that length.
		var run = EnemiesGimmickTests.Play("Hw", "StaticObject:{" + EnemiesTests.Header(200, 5, 6f, 3f) + ",\"ItemID\":\"HARDBLOCK_00\",\"prefabName\":\"HardBlock_00\"}",
			EnemiesGimmickTests.Joint(100, 6f, 5f, "WIRE", "Wire", 200));
		var wire = Object.FindObjectOfType<GimmickWire>();
		Assert.Same(Hard(), wire.Joint.JointBodyB);
		Assert.InRange(Vector2.Distance(wire.transform.position, Hard().transform.position), 1.8f, 2.2f); // the length put, the joint a spring
		run.Step(60);
		Assert.InRange(Hard().transform.position.y, 2.8f, 3.2f); // it hangs where it was put
		Assert.DoesNotContain("Exception", run.Log);
	}

	[Fact]
	public void BackgroundMovesWithTheCameraAndIsSavedWhereItWasPut()
	{
		// A background put at (6, 2): in play it follows the camera (at depth 1, half as fast); loaded in the editor it
		// moves with the editor's camera too and is saved at (6, 2).
		var run = EnemiesGimmickTests.Play("Stage1", "StaticObject:{" + EnemiesTests.Header(200, 5, 6f, 2f) + ",\"ItemID\":\"BG_00\",\"prefabName\":\"BG_00\"}");
		var bg = Object.FindObjectOfType<BGObjectScroll>().transform;
		float x = bg.position.x;
		EnemiesTests.Walk(run, 8f).Step(30);
		Assert.True(bg.position.x > x + 3, x + " " + bg.position);
		Assert.DoesNotContain("Exception", run.Log);
		run = new GameRun(true).Boot("MapEditor", EditorParamsTests.Menu(60, "575 1035", 1) + EditorParamsTests.Click(70, "960 740") + EditorParamsTests.Click(75, "780 150"), 120);
		bg = Object.FindObjectOfType<BGObjectScroll>().transform;
		x = bg.position.x;
		EditorParamsTests.Keys(run, f => $"{f} mouse 700 500\n{f + 1} down RightArrow\n{f + 30} up RightArrow\n", 40);
		Assert.True(bg.position.x > x + 0.5f, x + " " + bg.position);
		Assert.Matches("\"pos\": {\\s*\"x\": 6,\\s*\"y\": 2,", EditorParamsTests.Save(run));
	}
}
