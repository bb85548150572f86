using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

/// <summary>
/// More stage editor jobs from a key-and-mouse script: select, move, rotate, delete and replace blocks, nanomachine
/// and skill-chip marks, TestPlay with a start and a goal, publish. Screen points: 1920x1080, origin bottom left; the
/// editing area maps about 105 pixels to a world unit, world (0, 0) near (965, 545).
/// </summary>
public class EditorMoreTests
{
	internal const string File = "575 1035", Ok = "795 240", Land00 = "1680 645", SelectTab = "1552 945";
	const string Field1 = "960 660", Field2 = "960 480", Field3 = "960 300";
	// Two one-tile ground groups: A at world (1, 1), B at world (3, 1) (put and clicked at (1.1, 1.1) and (3.1, 1.1)).
	internal const string A = "1080 660", B = "1290 660";

	internal static string Click(int f, string xy, int button = 0) => $"{f} mouse {xy}\n{f + 1} mousedown {button}\n{f + 2} mouseup {button}\n";
	static string Menu(int f, string menu, int n) => Click(f, menu) + Click(f + 4, menu.Split(' ')[0] + " " + (935 - 100 * n));
	static string Type(int f, string xy, string text) => Click(f, xy) + $"{f + 4} text {text}\n";
	internal static string NewStage(int f, string name) => Menu(f, File, 0) + Type(f + 10, Field1, name) + Type(f + 18, Field2, "Area1") + Type(f + 26, Field3, "Me") + Click(f + 34, Ok);
	internal static string Save(int f) => Menu(f, File, 1);
	// A left drag along y from x0 to x1, 40 pixels a frame (tiles grow under each point the mouse passes).
	internal static string Sweep(int f, int x0, int x1, int y) => $"{f} mouse {x0} {y}\n{f + 1} mousedown 0\n" + string.Concat(Enumerable.Range(1, (x1 - x0) / 40).Select(i => $"{f + 1 + i} mouse {x0 + 40 * i} {y}\n")) + $"{f + 3 + (x1 - x0) / 40} mouseup 0\n";
	internal static string Drag(int f, string from, string to, int button = 0) => $"{f} mouse {from}\n{f + 1} mousedown {button}\n{f + 3} mouse {to}\n{f + 5} mouse {to}\n{f + 7} mouseup {button}\n";
	// A new stage with the ground groups A and B, then select mode. 130 frames.
	static string TwoGroups() => NewStage(60, "Stage1") + Click(110, Land00) + Click(115, A) + Click(120, B) + Click(125, SelectTab);

	// No exception logged.
	internal static void NoException(GameRun run)
	{
		var lines = run.Log.Split('\n');
		int i = System.Array.FindIndex(lines, l => l.StartsWith("Exception"));
		Assert.True(i < 0, i < 0 ? "" : string.Join("\n", lines.Skip(i).Take(20)));
	}
	internal static JsonElement Area(GameRun run) => JsonDocument.Parse(System.IO.File.ReadAllText(Path.Combine(run.DataDir, "Levels", "Stage1", "Stage1_0.level"))).RootElement;

	// The saved area's ground groups: root position and angle, and the item IDs of their tiles.
	static List<(float x, float y, float rot, string[] items)> Grounds(GameRun run)
	{
		var list = Area(run).GetProperty("LandObject").GetProperty("AreaGameObjectList").EnumerateArray().ToList();
		int Id(JsonElement e, string n) => e.GetProperty("header").GetProperty(n).GetInt32();
		float HeaderFloat(JsonElement e, string n, string c) => e.GetProperty("header").GetProperty(n).GetProperty(c).GetSingle();
		return list.Where(e => Id(e, "parentID") == 0).Select(r => (HeaderFloat(r, "pos", "x"), HeaderFloat(r, "pos", "y"), HeaderFloat(r, "rot", "z"),
			list.Where(c => Id(c, "parentID") == Id(r, "uniqueID")).Select(c => c.GetProperty("ItemID").GetString()).ToArray())).ToList();
	}

	[Fact]
	public void EditorSelectsMovesAndDeletesBlocks()
	{
		// Click A and drag it one unit up; Shift+click B and drag both one unit right (the drag starts on A);
		// a rectangle over both and Delete removes them.
		var keys = TwoGroups() + Drag(135, A, "1080 790") + Save(150)
			+ "170 down LeftShift\n" + Click(171, B) + "175 up LeftShift\n" + Drag(180, "1080 766", "1210 766") + Save(195)
			+ Drag(215, "997 577", "1430 800") + "225 tap Delete\n" + Save(230);
		var run = new GameRun().Boot("MapEditor", keys, 170);
		var g = Grounds(run).OrderBy(r => r.x).ToList();
		Assert.Equal(2, g.Count);
		Assert.True(g[0].y - g[1].y > 0.9f, run.Tail());
		run.Step(45);
		var h = Grounds(run).OrderBy(r => r.x).ToList();
		Assert.True(h[0].x - g[0].x > 0.9f && h[1].x - g[1].x > 0.9f, run.Tail());
		run.Step(40);
		Assert.Empty(Grounds(run));
		NoException(run);
	}

	[Fact]
	public void EditorRotatesAndReplacesBlock()
	{
		// Click A, the right button turns it a quarter round its centre; then its item drop-down of the
		// parameters tab swaps its tiles for Land 01.
		var keys = TwoGroups() + Click(135, A) + Drag(140, "1186 650", "1070 766", 1) + Save(155)
			+ Click(175, "1680 860") + Click(182, "1680 660") + Save(190);
		var run = new GameRun().Boot("MapEditor", keys, 175);
		var a = Grounds(run).OrderBy(r => r.x).First();
		Assert.True(Mathf.Abs(Mathf.DeltaAngle(a.rot, 90f)) < 20f, a.rot + "\n" + run.Tail());
		run.Step(30);
		var g = Grounds(run).OrderBy(r => r.x).ToList();
		Assert.Equal(new[] { "LAND_01" }, g[0].items);
		Assert.Equal(new[] { "LAND_00" }, g[1].items);
		NoException(run);
	}

	[Fact]
	public void EditorMarksNanomachinesAndSkillChips()
	{
		// Blocks category, Block; pieces at A and B. N held: a click marks A, and B, and the right button clears B again;
		// C held: a click marks B with a skill chip.
		string Held(int f, string key, string xy, int button = 0) => $"{f} down {key}\n" + Click(f + 1, xy, button) + $"{f + 5} up {key}\n";
		var keys = NewStage(60, "Stage1") + Click(110, "1680 860") + Click(116, "1680 655") + Click(122, "1680 675") + Click(127, A) + Click(132, B)
			+ Held(140, "N", A) + Held(150, "N", B) + Held(160, "N", B, 1) + Held(170, "C", B) + Save(180);
		var run = new GameRun().Boot("MapEditor", keys, 200);
		var pieces = Area(run).GetProperty("BlockObject").GetProperty("AreaGameObjectList").EnumerateArray()
			.Where(e => e.GetProperty("header").GetProperty("parentID").GetInt32() != 0).OrderBy(e => e.GetProperty("header").GetProperty("parentID").GetInt32()).ToList();
		Assert.Equal(2, pieces.Count);
		Assert.Equal("BLOCK_00", pieces[0].GetProperty("ItemID").GetString());
		Assert.True(pieces[0].GetProperty("isNanomachine").GetBoolean() && !pieces[0].GetProperty("isSkillChipOption").GetBoolean(), run.Tail());
		Assert.True(!pieces[1].GetProperty("isNanomachine").GetBoolean() && pieces[1].GetProperty("isSkillChipOption").GetBoolean());
		NoException(run);
	}

	internal static bool Shown(string text) => Object.FindObjectsOfType<UnityEngine.UI.Text>().Any(t => t.gameObject.activeInHierarchy && t.text.Contains(text));

	// Ground from world (-1.5, 0) to about (4, 0); Events: a start point at (-1, 1), a goal at (2.6, 1). 70 frames from f.
	internal static string StartAndGoal(int f) => Click(f, Land00) + Sweep(f + 5, 800, 1390, 555) + Click(f + 25, "1680 860") + Click(f + 31, "1680 155")
		+ Click(f + 37, "1680 135") + Click(f + 42, "860 650") + Click(f + 47, "1680 75") + Click(f + 52, "1240 650");

	// In the play: walks right (D) to the goal and presses up (W) there.
	internal static void WalkToGoal(GameRun run)
	{
		run.StepUntil(() => Object.FindObjectOfType<Player>() != null && Object.FindObjectOfType<GoalEvent>() != null, 300).Step(60);
		var goal = Object.FindObjectOfType<GoalEvent>().transform.position.x;
		UnityEngine.Input.LoadKeyScript($"{Time.frameCount + 1} down D\n");
		run.StepUntil(() => Object.FindObjectOfType<Player>().transform.position.x > goal - 0.2f, 400);
		UnityEngine.Input.LoadKeyScript($"{Time.frameCount + 1} up D\n{Time.frameCount + 20} tap W\n");
	}

	[Fact]
	public void EditorTestPlaysWithStartAndGoal()
	{
		// Start and goal on the ground, saved; Test Play: the checks pass, the player walks to the goal, which ends
		// the play; the editor comes back with the same area (saved again to compare). A second start point is refused.
		var run = new GameRun().Boot("MapEditor", NewStage(60, "Stage1") + StartAndGoal(110) + Click(166, "1680 135") + Click(171, "1030 650")
			+ Save(185) + Click(210, "210 945"), 210);
		string before = System.IO.File.ReadAllText(Path.Combine(run.DataDir, "Levels", "Stage1", "Stage1_0.level"));
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(before, "\"StartPoint\""));
		Assert.Contains("\"GoalPoint\"", before);
		WalkToGoal(run);
		Assert.False(Shown("There is no"), run.Tail());
		Assert.False(Shown("Area1"));
		run.StepUntil(() => Shown("Area1"), 900).Step(10);
		UnityEngine.Input.LoadKeyScript(Save(Time.frameCount + 1));
		run.Step(25);
		Assert.Equal(before, System.IO.File.ReadAllText(Path.Combine(run.DataDir, "Levels", "Stage1", "Stage1_0.level")));
		Assert.Null(GameObject.Find("HudCanvas(Clone)"));
		NoException(run);
	}

	[Fact]
	public void EditorPublishesStageToWorkshop()
	{
		// Publish: the window holds the stage's name and author, OK; yes to the test play; the player reaches the goal;
		// the upload window: second mode, a description, OK. The item lands in the Workshop folder.
		var run = new GameRun().Boot("MapEditor", NewStage(60, "Stage1") + StartAndGoal(110) + Save(185) + Click(210, "915 1035") + Click(225, Ok) + Click(260, "795 390"), 265);
		WalkToGoal(run);
		run.StepUntil(() => Shown("Description"), 900).Step(10);
		// Its drop-downs and field name what it sets: the mode, the category and the size.
		var texts = Object.FindObjectsOfType<UnityEngine.UI.Text>().Where(t => t.gameObject.activeInHierarchy).Select(t => t.text).ToList();
		Assert.True(texts.Contains("Mode") && texts.Contains("Category") && texts.Contains("Size"), string.Join("|", texts));
		var options = Object.FindObjectsOfType<GUICustumDropdown>().Select(d => string.Join(",", d.options.Select(o => o.text))).ToList();
		Assert.True(options.Contains("Easy,Normal,Hard") && options.Contains("Puzzle,Adventure,Battle"), string.Join("|", options));
		int f = Time.frameCount + 1;
		UnityEngine.Input.LoadKeyScript(Click(f, "960 740") + Click(f + 6, "960 540") + Type(f + 12, "960 200", "A short stage") + Click(f + 20, "795 90"));
		run.StepUntil(() => run.Log.Contains("update success"), 120).Step(5);
		string dir = Path.Combine(run.DataDir, "Workshop", "1");
		var item = JsonDocument.Parse(System.IO.File.ReadAllText(Path.Combine(dir, "item.json"))).RootElement;
		Assert.Equal("Stage1", item.GetProperty("title").GetString());
		Assert.Equal("A short stage", item.GetProperty("description").GetString());
		Assert.Equal(new[] { "Puzzle", "Normal", "Small" }, item.GetProperty("tags").EnumerateArray().Select(t => t.GetString()));
		Assert.Contains("\"author\":\"Me\"", item.GetProperty("metadata").GetString());
		Assert.True(System.IO.File.Exists(Path.Combine(dir, "preview.jpeg")));
		Assert.True(System.IO.File.Exists(Path.Combine(dir, "content", "Stage1.level")) && System.IO.File.Exists(Path.Combine(dir, "content", "Stage1", "Stage1_0.level")));
		NoException(run);
	}
}
