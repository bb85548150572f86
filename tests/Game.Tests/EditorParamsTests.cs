using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The stage editor's parameter panels: objects are put and selected with the mouse over the editing area, panel fields
/// are filled through their UI controls, and the values are read back from the saved stage under Levels/.
/// </summary>
public class EditorParamsTests
{
	const string File = "575 1035", Ok = "795 240", Field1 = "960 660", Field2 = "960 480", Field3 = "960 300";

	internal static string Click(int f, string xy) => $"{f} mouse {xy}\n{f + 1} mousedown 0\n{f + 2} mouseup 0\n";
	internal static string Menu(int f, string menu, int n) => Click(f, menu) + Click(f + 4, menu.Split(' ')[0] + " " + (935 - 100 * n));
	static string Type(int f, string xy, string text) => Click(f, xy) + $"{f + 4} text {text}\n";
	internal static string NewStage(int f) => Menu(f, File, 0) + Type(f + 10, Field1, "Stage1") + Type(f + 18, Field2, "Area1") + Type(f + 26, Field3, "Me") + Click(f + 34, Ok);

	// A key-and-mouse script that starts with the next frame.
	internal static void Keys(GameRun run, System.Func<int, string> keys, int frames)
	{
		UnityEngine.Input.LoadKeyScript(keys(Time.frameCount + 1));
		run.Step(frames);
	}
	internal static void Click(GameRun run, string xy) => Keys(run, f => Click(f, xy), 5);

	static Transform Label(string text) => Object.FindObjectsOfType<Text>().First(t => t.gameObject.activeInHierarchy && t.text == text).transform;
	static void Press(Component c) => ExecuteEvents.Execute(c.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
	// Opens a drop-down and clicks its n-th item.
	static void Choose(GUICustumDropdown d, int n)
	{
		Press(d);
		Press(d.transform.Find("Dropdown List").GetComponentsInChildren<Transform>().First(t => t.name.StartsWith("Item " + n + ":")));
	}
	static void Choose(string label, string item)
	{
		var d = Control<GUICustumDropdown>(label);
		Choose(d, d.options.FindIndex(o => o.text == item));
	}
	// Types into a field and leaves it.
	static void Enter(InputField f, string s) { f.ActivateInputField(); f.text = s; f.DeactivateInputField(); }
	// Clicks into a field, types and leaves it: the text typed replaces the field's old one.
	static void Typed(GameRun run, InputField f, string s) { Press(f); Keys(run, fr => $"{fr} text {s}\n", 2); f.DeactivateInputField(); }
	// The control of the panel row whose label reads label.
	internal static T Control<T>(string label) where T : Component => Label(label).parent.GetComponentsInChildren<T>().First();

	// A new stage with the item of the category put at each point (screen pixels over the editing area).
	internal static GameRun Put(string category, string item, params string[] at) => Put(new GameRun().Boot("MapEditor", NewStage(60), 110), category, item, at);

	// Objects tab: the item of the category is put at each point; then the Parameters tab.
	internal static GameRun Put(GameRun run, string category, string item, params string[] at)
	{
		Press(Label("Objects").parent);
		run.Step(2);
		var kinds = Object.FindObjectsOfType<GUICustumDropdown>().First(d => d.captionText.text == "Land");
		Choose(kinds, kinds.options.FindIndex(o => o.text == category));
		run.Step(2);
		Press(Label(item).parent);
		foreach (var xy in at) Click(run, xy);
		Press(Label("Parameters").parent);
		run.Step(2);
		return run;
	}

	// Selects the object under the point; its parameter panel opens.
	internal static void Select(GameRun run, string xy) { Click(run, xy); Assert.NotNull(GUIMapEditorPropertyManager.itemParameter); }

	internal static int Count(GameRun run, string s) => run.Log.Split(s).Length - 1;

	// File > Save, then the first area's level file.
	internal static string Save(GameRun run)
	{
		int saves = Count(run, "save stage end.");
		Keys(run, f => Menu(f, File, 1), 20);
		Assert.Equal(saves + 1, Count(run, "save stage end."));
		Assert.DoesNotContain("Exception", run.Log);
		return System.IO.File.ReadAllText(Path.Combine(run.DataDir, "Levels", "Stage1", "Stage1_0.level"));
	}

	// File > Load of the saved stage; then the object under the point is selected again.
	internal static void Reload(GameRun run, string xy)
	{
		int loads = Count(run, "load stage end.");
		Keys(run, f => Menu(f, File, 3) + Click(f + 10, "960 740") + Click(f + 15, "780 150"), 40);
		Assert.Equal(loads + 1, Count(run, "load stage end."));
		Press(Label("Parameters").parent);
		run.Step(2);
		Select(run, xy);
	}
	static string Text(string label) => Control<InputField>(label).text;
	static string Shown(string label) => Control<GUICustumDropdown>(label).captionText.text;

	[Fact]
	public void EditorParamsDoor()
	{
		var run = Put("Events", "Door", "700 500", "900 500");
		Select(run, "700 500");
		Enter(Control<InputField>("Door name"), "DoorA");
		Select(run, "900 500");
		Enter(Control<InputField>("Door name"), "DoorB");
		Choose("Exit door", "DoorA");
		Choose("Lock", "Locked");
		var level = Save(run);
		Assert.Contains("\"doorName\": \"DoorA\"", level);
		Assert.Contains("\"doorName\": \"DoorB\"", level);
		Assert.Contains("\"locked\": true", level);
		Assert.Matches("\"exitDoorUniqID\": [1-9]", level);
		Reload(run, "700 500");
		Assert.Equal("DoorA", Text("Door name"));
		Reload(run, "900 500");
		Assert.Equal("DoorB", Text("Door name"));
		Assert.Equal("DoorA", Shown("Exit door"));
		Assert.Equal("Locked", Shown("Lock"));
		// The common panel moves it.
		Enter(Control<InputField>("X"), "4.5");
		Assert.Matches("\"pos\": {\\s*\"x\": 4.5", Save(run));
	}

	[Fact]
	public void EditorParamsDoorSwitch()
	{
		var run = Put("Events", "Door", "700 500");
		Select(run, "700 500");
		Enter(Control<InputField>("Door name"), "DoorA");
		Put(run, "Events", "DoorSwitch", "900 500");
		Select(run, "900 500");
		Enter(Control<InputField>("Switch count"), "2");
		Enter(Control<InputField>("Script before"), "sw_before");
		Enter(Control<InputField>("Script after"), "sw_after");
		Choose("Target 1", "DoorA");
		Choose("Focus 1", "Focus on");
		var level = Save(run);
		Assert.Contains("\"execTimes\": 2", level);
		Assert.Contains("\"beforeScript\": \"sw_before\"", level);
		Assert.Contains("\"afterScript\": \"sw_after\"", level);
		Assert.Matches("\"execDoorUniqID\": [1-9]", level);
		Assert.Contains("\"cameraFocus\": true", level);
		Reload(run, "900 500");
		Assert.Equal("2", Text("Switch count"));
		Assert.Equal("sw_after", Text("Script after"));
		Assert.Equal("DoorA", Shown("Target 1"));
		Assert.Equal("Focus on", Shown("Focus 1"));
	}

	[Fact]
	public void EditorParamsScriptEvent()
	{
		var run = Put("Events", "ScriptEvent", "800 500");
		Select(run, "800 500");
		Enter(Control<InputField>("Width"), "3");
		Enter(Control<InputField>("Height"), "2");
		Enter(Control<InputField>("Script name"), "event_00");
		Enter(Control<InputField>("Event flag"), "EVENT_00");
		Choose("Event bar", "Off");
		var level = Save(run);
		Assert.Contains("\"scriptName\": \"event_00\"", level);
		Assert.Contains("\"VanishFlagName\": \"EVENT_00\"", level);
		Assert.Contains("\"isDisableEventBar\": true", level);
		Assert.Matches("\"size\": {\\s*\"x\": 3(.0)?,\\s*\"y\": 2", level);
		Reload(run, "800 500");
		Assert.Equal("3", Text("Width"));
		Assert.Equal("event_00", Text("Script name"));
		Assert.Equal("EVENT_00", Text("Event flag"));
		Assert.Equal("Off", Shown("Event bar"));
	}

	[Fact]
	public void EditorParamsCamera()
	{
		var run = Put("Events", "CameraArea", "800 500");
		Select(run, "800 500");
		Assert.NotEmpty(Text("Width"));
		Typed(run, Control<InputField>("Width"), "12");
		Enter(Control<InputField>("Height"), "8");
		Enter(Control<InputField>("Camera X"), "1.5");
		Enter(Control<InputField>("Camera Y"), "-2");
		Enter(Control<InputField>("Smooth speed"), "0.25");
		Choose("Type", "Fix camera");
		var level = Save(run);
		Assert.Matches("\"type\": 1", level);
		Assert.Matches("\"offset\": {\\s*\"x\": 1.5,\\s*\"y\": -2", level);
		Assert.Contains("\"smoothSpeed\": 0.25", level);
		Assert.Matches("\"size\": {\\s*\"x\": 12(.0)?,\\s*\"y\": 8", level);
		Reload(run, "800 500");
		Assert.Equal("12", Text("Width"));
		Assert.Equal("1.5", Text("Camera X"));
		Assert.Equal("Fix camera", Shown("Type"));
	}

	[Fact]
	public void EditorParamsSignBoardAndDataDevice()
	{
		var run = Put("Events", "SignBoard", "700 500");
		Put(run, "Events", "DataDevice", "900 500");
		Select(run, "700 500");
		Enter(Control<InputField>("Script name"), "sign_00");
		Select(run, "900 500");
		Enter(Control<InputField>("Script name"), "data_00");
		Enter(Control<InputField>("Event flag"), "DATA_FLAG");
		var level = Save(run);
		Assert.Contains("\"scriptName\": \"sign_00\"", level);
		Assert.Contains("\"scriptName\": \"data_00\"", level);
		Assert.Contains("\"ActiveScriptFlag\": \"DATA_FLAG\"", level);
		Reload(run, "700 500");
		Assert.Equal("sign_00", Text("Script name"));
		Reload(run, "900 500");
		Assert.Equal("DATA_FLAG", Text("Event flag"));
	}

	[Fact]
	public void EditorParamsCannons()
	{
		var run = Put("Gimmicks", "BeamCannon", "700 500");
		Put(run, "Gimmicks", "LazerCannon", "900 500");
		Select(run, "700 500");
		Choose("Beam angle", "90");
		Choose("Rotate", "Rotate left");
		Select(run, "900 500");
		Enter(Control<InputField>("Type"), "135");
		var level = Save(run);
		Assert.Contains("\"angleIndex\": 2", level);
		Assert.Contains("\"isLeftRotation\": true", level);
		Assert.Contains("\"angle\": 135", level);
		Reload(run, "700 500");
		Assert.Equal("90", Shown("Beam angle"));
		Assert.Equal("Rotate left", Shown("Rotate"));
		Reload(run, "900 500");
		Assert.Equal("135", Text("Type"));
	}

	[Fact]
	public void EditorSavesLoadsAndErasesEnemiesWhereTheyWerePut()
	{
		// Boss at (-2.4, 0), enemy 00 at (2.2, 0), rubber fall at (2, 3) (108 pixels a unit from the centre); saved
		// unturned, loaded back in place (the enemy is selected there), then the enemy is erased with Delete.
		var run = Put("Enemies", "Boss01", "700 540");
		Put(run, "Enemies", "Enemy00", "1200 540");
		Put(run, "Gimmicks", "RubberFall", "1176 864");
		var level = Save(run);
		Assert.Equal(3, Regex.Matches(level, "\"rot\": {\\s*\"x\": 0,\\s*\"y\": 0,\\s*\"z\": 0").Count);
		Assert.Matches("\"x\": 2,\\s*\"y\": 3,", level);
		Reload(run, "1200 540");
		Assert.Equal(level, Save(run));
		Keys(run, f => $"{f} tap Delete\n", 5);
		level = Save(run);
		Assert.DoesNotContain("ENEMY_00", level);
		Assert.Contains("BOSS_01", level);
		// Execute plays the area with them where they were put (the boss falls: the area has no ground).
		Keys(run, f => Click(f, "405 1035"), 5);
		run.StepUntil(() => run.Log.Contains("Levels/Stage1/InitScript.txt"), 200);
		run.Step(60);
		Assert.Equal(new Vector3(2, 3, 0), Object.FindObjectsOfType<GimmickRubberFall>().Single().transform.position);
		Assert.Equal(-2.41f, Object.FindObjectsOfType<Boss01>().Single().transform.position.x, 0.01f);
		Assert.DoesNotContain("Exception", run.Log);
	}
}
