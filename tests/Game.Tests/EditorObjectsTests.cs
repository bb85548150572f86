using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The editor after a play, and the lift, the wire and the skill-chip capsule put in it (EditorParamsTests' helpers).
public class EditorObjectsTests
{
	const string TestPlay = "210 945", Execute = "405 1035";

	// Test Play or Execute, F5 back to the editor.
	static void PlayAndBack(GameRun run, string button, System.Action inPlay = null)
	{
		int plays = EditorParamsTests.Count(run, "Levels/Stage1/InitScript.txt");
		EditorParamsTests.Keys(run, f => Click(f, button), 5);
		run.StepUntil(() => EditorParamsTests.Count(run, "Levels/Stage1/InitScript.txt") > plays, 300).Step(60);
		inPlay?.Invoke();
		EditorParamsTests.Keys(run, f => $"{f} tap F5\n", 120);
	}

	static string Click(int f, string xy) => $"{f} mouse {xy}\n{f + 1} mousedown 0\n{f + 2} mouseup 0\n";
	static int Tiles(GameRun run) => Regex.Matches(EditorParamsTests.Save(run), "LAND_00").Count;
	// Objects: category Land, Land 00, a click on the map.
	static void Tile(GameRun run, string xy) => EditorParamsTests.Keys(run, f => Click(f, "1680 860") + Click(f + 6, "1680 755") + Click(f + 12, "1680 645") + Click(f + 17, xy), 25);

	[Fact]
	public void EditorPutsTilesAfterTestPlayAndExecute()
	{
		// Test Play to the goal, back in the editor a tile is put by a click; then Execute, F5, and another.
		var run = new GameRun().Boot("MapEditor", EditorMoreTests.NewStage(60, "Stage1") + EditorMoreTests.StartAndGoal(110) + Click(185, TestPlay), 185);
		EditorMoreTests.WalkToGoal(run);
		run.StepUntil(() => EditorMoreTests.Shown("Area1"), 900).Step(10);
		int n = Tiles(run);
		Tile(run, "700 300");
		Assert.Equal(n + 1, Tiles(run));
		PlayAndBack(run, Execute);
		Tile(run, "700 200");
		Assert.Equal(n + 2, Tiles(run));
	}

	[Fact]
	public void EditorSavesLoadsPlaysAndErasesLift()
	{
		// Ground under the player marker (the view's centre), the lift right of it.
		var run = EditorParamsTests.Put("Land", "Land 00", "860 430", "915 430", "965 430", "1020 430", "1070 430", "1120 430", "1170 430");
		EditorParamsTests.Put(run, "Gimmicks", "Lift", "1290 545");
		Assert.Contains("\"LIFT\"", EditorParamsTests.Save(run));
		EditorParamsTests.Reload(run, "1290 545");
		PlayAndBack(run, Execute, () =>
		{
			var up = Object.FindObjectOfType<GimmickLift>().transform.Find("Up");
			float y = up.position.y;
			EditorParamsTests.Keys(run, f => $"{f} tap I\n", 1);
			run.StepUntil(() => up.position.y > y + 3f, 180);
		});
		EditorParamsTests.Select(run, "1290 545");
		EditorParamsTests.Keys(run, f => $"{f} tap Delete\n", 5);
		Assert.DoesNotContain("\"LIFT\"", EditorParamsTests.Save(run));
	}

	[Fact]
	public void EditorSelectsCapsuleAndSavesAndErasesWire()
	{
		// A capsule selected shows its parameters; a wire put with its B anchor left alone is saved unlinked and erased.
		var run = EditorParamsTests.Put("Gimmicks", "SkillChipCapsule", "700 500");
		EditorParamsTests.Select(run, "700 500");
		Assert.Equal("SKILLCHIP_CAPSULE", GUIMapEditorPropertyManager.itemParameter.ItemID);
		Assert.NotNull(EditorParamsTests.Control<UnityEngine.UI.InputField>("X"));
		EditorParamsTests.Put(run, "Gimmicks", "Wire", "1300 500");
		Assert.Contains("\"uniqIdB\": 0", EditorParamsTests.Save(run));
		EditorParamsTests.Select(run, "1300 500");
		EditorParamsTests.Keys(run, f => $"{f} tap Delete\n", 5);
		var level = EditorParamsTests.Save(run);
		Assert.DoesNotContain("\"WIRE\"", level);
		Assert.Contains("SKILLCHIP_CAPSULE", level);
	}
}
