using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The stage editor from the start program, driven by a key-and-mouse script. Points are screen pixels (1920x1080,
/// origin bottom left) where the editor's GUI assets lay their controls out.
/// </summary>
public class EditorTests
{
	const string File = "575 1035", Area = "745 1035", TestPlay = "210 945", Ok = "795 240", ListOk = "780 150", ListFirstOf2 = "960 690", ListSecondOf2 = "960 590";
	const string Field1 = "960 660", Field2 = "960 480", Field3 = "960 300", Land00 = "1680 645";

	static string Click(int f, string xy, int button = 0) => $"{f} mouse {xy}\n{f + 1} mousedown {button}\n{f + 2} mouseup {button}\n";
	// A menu of the bar, then its n-th item (the list opens below it, 100 pixels an item).
	static string Menu(int f, string menu, int n) => Click(f, menu) + Click(f + 4, menu.Split(' ')[0] + " " + (935 - 100 * n));
	static string Type(int f, string xy, string text) => Click(f, xy) + $"{f + 4} text {text}\n";
	// File > New Stage (first item in start and edit mode): stage name, first area name, author, OK. 40 frames.
	static string NewStage(int f, string name) => Menu(f, File, 0) + Type(f + 10, Field1, name) + Type(f + 18, Field2, "Area1") + Type(f + 26, Field3, "Me") + Click(f + 34, Ok);
	static string Save(int f) => Menu(f, File, 1);
	// Left drag over the editing area from x0 to x1 at height y, or the right button to erase.
	static string Drag(int f, int x0, int x1, int y, int button = 0) => $"{f} mouse {x0} {y}\n{f + 1} mousedown {button}\n{f + 3} mouse {(x0 + x1) / 2} {y}\n{f + 5} mouse {x1} {y}\n{f + 7} mouseup {button}\n";

	static string Level(GameRun run, string file) => System.IO.File.ReadAllText(Path.Combine(run.DataDir, "Levels", file));
	static int Objects(GameRun run, string file) => Regex.Matches(Level(run, file), "\"uniqueID\"").Count;
	static bool Shown(string text) => Object.FindObjectsOfType<UnityEngine.UI.Text>().Any(t => t.gameObject.activeInHierarchy && t.text.Contains(text));

	[Fact]
	public void EditorOpens()
	{
		var run = new GameRun().Boot("MapEditor", "", 60);
		Assert.NotNull(GameSystem.ApplicationManager.FindApplication<MapEditorApplication>());
		Assert.True(Shown("New Stage") || Object.FindObjectsOfType<GUIMenu>().Length == 2, run.Tail());
		Assert.DoesNotContain("Exception", run.Log.Replace("Warning", ""));
	}

	[Fact]
	public void EditorCreatesAndSavesStage()
	{
		// First New Stage with no stage name: refused, nothing written; the error's OK closes it.
		var empty = Menu(60, File, 0) + Type(70, Field2, "Area1") + Type(78, Field3, "Me") + Click(86, Ok);
		var run = new GameRun().Boot("MapEditor", empty + Click(100, "960 390") + NewStage(110, "Stage1") + Save(160), 98);
		Assert.True(Shown("The name is empty."), run.Tail());
		Assert.Empty(Directory.GetFiles(Path.Combine(run.DataDir, "Levels"), "*", SearchOption.AllDirectories));
		run.Step(102);
		Assert.Contains("save stage end.", run.Log);
		Assert.Contains("\"stageName\": \"Stage1\"", Level(run, "Stage1.level"));
		Assert.Contains("\"author\": \"Me\"", Level(run, "Stage1.level"));
		Assert.True(System.IO.File.Exists(Path.Combine(run.DataDir, "Levels", "Stage1", "Stage1_0.level")));
		Assert.True(Shown("Stage1") && Shown("Area1"));
		Assert.DoesNotContain("Exception", run.Log);
	}

	[Fact]
	public void EditorSavesStageAs()
	{
		// File > Save As: a new stage name and author, OK.
		var keys = NewStage(60, "Stage1") + Menu(110, File, 2) + Type(120, Field1, "Copy1") + Type(128, Field2, "You") + Click(136, Ok);
		var run = new GameRun().Boot("MapEditor", keys, 180);
		Assert.Contains("save stage end.", run.Log);
		Assert.Contains("\"author\": \"You\"", Level(run, "Copy1.level"));
	}

	[Fact]
	public void EditorLoadsStage()
	{
		// Stage1 with tiles is saved, a new empty Stage2 replaces it, then File > Load picks Stage1.
		var keys = NewStage(60, "Stage1") + Click(110, Land00) + Drag(115, 700, 820, 500) + Save(130) + NewStage(150, "Stage2")
			+ Menu(200, File, 3) + Click(210, ListSecondOf2) + Click(215, ListOk);
		var run = new GameRun().Boot("MapEditor", keys, 260);
		Assert.Contains("load stage end.", run.Log);
		Assert.True(Shown("Stage1") && !Shown("Stage2"), run.Tail());
	}

	[Fact]
	public void EditorPutsAndErasesTiles()
	{
		var run = new GameRun().Boot("MapEditor", NewStage(60, "Stage1") + Click(110, Land00) + Drag(115, 700, 820, 500) + Save(130)
			+ Drag(150, 680, 840, 500, 1) + Save(165), 145);
		int put = Objects(run, "Stage1/Stage1_0.level");
		Assert.True(put > 0, run.Tail());
		run.Step(40);
		Assert.True(Objects(run, "Stage1/Stage1_0.level") < put);
	}

	[Fact]
	public void EditorUndoesAndRedoes()
	{
		// One tile is put, undone and saved, then redone and saved.
		var keys = NewStage(60, "Stage1") + Click(110, Land00) + Click(115, "700 500")
			+ "130 down LeftControl\n131 tap Z\n133 up LeftControl\n" + Save(135)
			+ "155 down LeftControl\n156 tap Y\n158 up LeftControl\n" + Save(160);
		var run = new GameRun().Boot("MapEditor", keys, 150);
		int undone = Objects(run, "Stage1/Stage1_0.level");
		run.Step(30);
		Assert.True(Objects(run, "Stage1/Stage1_0.level") > undone, run.Tail());
	}

	[Fact]
	public void EditorCreatesAndSwitchesArea()
	{
		// Area > New Area "Area2" (the editor moves to it), then Area > Change Area back to the first.
		var keys = NewStage(60, "Stage1") + Menu(110, Area, 0) + Type(120, Field1, "Area2") + Click(128, Ok)
			+ Menu(160, Area, 2) + Click(170, ListFirstOf2) + Click(175, ListOk) + Save(200);
		var run = new GameRun().Boot("MapEditor", keys, 150);
		Assert.Contains("add area end.", run.Log);
		Assert.True(Shown("Area2"));
		run.Step(90);
		Assert.Contains("switch area end.", run.Log);
		Assert.True(Shown("Area1"));
		Assert.True(System.IO.File.Exists(Path.Combine(run.DataDir, "Levels", "Stage1", "Stage1_1.level")), run.Tail());
	}

	[Fact]
	public void EditorScrollsAndZooms()
	{
		// The right arrow scrolls the map; the wheel over the editing area zooms in.
		var keys = NewStage(60, "Stage1") + "110 mouse 700 500\n115 down RightArrow\n125 up RightArrow\n130 scroll 1\n";
		var run = new GameRun().Boot("MapEditor", keys, 110);
		var cam = GameObject.Find("EditorCamera(Clone)").GetComponent<Camera>();
		float x = cam.transform.position.x, size = cam.orthographicSize;
		run.Step(30);
		Assert.True(cam.transform.position.x > x, run.Tail());
		Assert.True(cam.orthographicSize < size);
	}

	[Fact]
	public void EditorDeletesStage()
	{
		// File > Delete Stage, the stage in the list, OK, then OK in the yes/no window: back to the start window.
		var keys = NewStage(60, "Stage1") + Save(110) + Menu(130, File, 4) + Click(140, "960 740") + Click(145, ListOk) + Click(150, "795 390");
		var run = new GameRun().Boot("MapEditor", keys, 130);
		Assert.True(System.IO.File.Exists(Path.Combine(run.DataDir, "Levels", "Stage1.level")));
		run.Step(40);
		Assert.False(System.IO.File.Exists(Path.Combine(run.DataDir, "Levels", "Stage1.level")), run.Tail());
		Assert.True(Shown("Unsaved changes will be lost."));
	}

	[Fact]
	public void EditorExecutesAndReturns()
	{
		// Execute plays the area being edited; F5 ends the play and the editor's windows come back.
		var run = new GameRun().Boot("MapEditor", NewStage(60, "Stage1") + Click(110, "405 1035") + "250 tap F5\n", 240);
		Assert.Contains("Levels/Stage1/InitScript.txt", run.Log);
		Assert.False(Shown("Area1"));
		run.Step(120);
		Assert.True(Shown("Area1"), run.Tail());
		Assert.Null(GameObject.Find("HudCanvas(Clone)"));
		Assert.DoesNotContain("Exception", run.Log);
	}

	[Fact]
	public void EditorDeletesArea()
	{
		// Area > New Area "Area2", then Area > Delete Area, Area2 in the list, OK, and OK in the yes/no window.
		var keys = NewStage(60, "Stage1") + Menu(110, Area, 0) + Type(120, Field1, "Area2") + Click(128, Ok)
			+ Menu(160, Area, 1) + Click(170, ListSecondOf2) + Click(175, ListOk) + Click(180, "795 390");
		var run = new GameRun().Boot("MapEditor", keys, 240);
		Assert.Contains("remove area end.", run.Log);
		Assert.True(Shown("Area1") && !Shown("Area2"), run.Tail());
	}

	[Fact]
	public void EditorTestPlayChecksStartAndGoal()
	{
		var run = new GameRun().Boot("MapEditor", NewStage(60, "Stage1") + Click(110, TestPlay) + Click(140, "960 390"), 130);
		Assert.True(Shown("There is no start point."), run.Tail());
		Assert.True(Shown("There is no goal."));
		// The error window's OK closes it; the editor stays.
		run.Step(20);
		Assert.False(Shown("There is no goal."));
		Assert.True(Shown("Area1"));
	}
}
