/*
 * Boots the game to its title with a key script, steps frames until the main process's Input is
 * ready, then reads button and direction state from that Input at chosen frames. Key script lines
 * name absolute frame numbers, so each check first steps the shared frame counter to the frame
 * where an event was scheduled.
 */
using UnityEngine;
using Xunit;

// Keys from the key script reach the game through its Input process and key tables.
public class InputTests
{
	static global::Input GameInput { get { return GameSystem.MainProces.InputManager; } }

	/// <summary>
	/// Waits at most 60 frames. The condition is checked left to right, so InputManager and
	/// IsInitialized are only read once the objects before them exist.
	/// </summary>
	static GameRun BootToInput(string keys)
	{
		var run = new GameRun().Boot("Title", keys);
		run.StepUntil(() => GameSystem.MainProces != null && GameSystem.MainProces.InputManager != null && GameInput.IsInitialized, 60);
		return run;
	}

	/// <summary>
	/// Steps by the gap to the target frame. For example, at frame 100, StepTo(run, 101) steps one
	/// frame.
	/// </summary>
	static void StepTo(GameRun run, int frame) { run.Step(frame - Time.frameCount); }

	[Fact]
	public void KeyScriptKeyIsTriggerHoldRepeatAndReleaseOfItsButton()
	{
		// Return is pressed at frame 100 and released at frame 140; the asserts show it drives
		// BUTTON.OK.
		var run = BootToInput("100 down Return\n140 up Return\n");
		StepTo(run, 100);
		Assert.True(GameInput.GetButtonTrigger(BUTTON.OK));
		Assert.True(GameInput.GetButtonRepeat(BUTTON.OK));
		Assert.False(GameInput.GetButtonTrigger(BUTTON.CANCEL));
		// On the frame after the press, the button is only held: trigger and repeat have both
		// dropped.
		StepTo(run, 101);
		Assert.True(GameInput.GetButton(BUTTON.OK));
		Assert.False(GameInput.GetButtonTrigger(BUTTON.OK));
		Assert.False(GameInput.GetButtonRepeat(BUTTON.OK));
		// Held past the repeat delay, the button repeats at an interval.
		int repeats = 0;
		// Covers 38 held frames (102 to 139). The range of 2 to 6 accepts any repeat delay and
		// interval that fit in that span.
		for (int f = 102; f < 140; f++) { StepTo(run, f); if (GameInput.GetButtonRepeat(BUTTON.OK)) repeats++; }
		Assert.InRange(repeats, 2, 6);
		StepTo(run, 140);
		Assert.True(GameInput.GetButtonRelease(BUTTON.OK));
		Assert.False(GameInput.GetButton(BUTTON.OK));
	}

	[Fact]
	public void PadAxisAndArrowKeysGiveTheDirection()
	{
		// At frame 100, the pad axis pushed right plus W gives RightUp. At frame 110, the axis
		// returns to 0 and W is released while LeftArrow goes down, which leaves Left.
		var run = BootToInput("100 axis Axis0 1\n100 down W\n110 axis Axis0 0\n110 up W\n110 down LeftArrow\n");
		StepTo(run, 100);
		Assert.Equal(InputDir.RightUp, GameInput.GetInputDir());
		StepTo(run, 110);
		Assert.Equal(InputDir.Left, GameInput.GetInputDir());
	}

	[Fact]
	public void TablesComeFromTheSystemSaveAndDefaultsCanBeRestored()
	{
		BootToInput("");
		var keyboard = GameInput.GetInputInfoTable(false);
		Assert.Equal(KeyCode.Return, keyboard[(int)BUTTON_IDX.OK].keyCode);
		// The pad table puts R_DOWN on JoystickButton0.
		Assert.Equal(KeyCode.JoystickButton0, GameInput.GetInputInfoTable(true)[(int)BUTTON_IDX.R_DOWN].keyCode);
		// A binding saved in the system save is what the input uses after SetSaveData.
		var table = GameInput.GetDefaultInputInfoTable(false);
		table[(int)BUTTON_IDX.OK].keyCode = KeyCode.B;
		MainProces.saveData.SetInputInfo(table, false);
		// The edited binding only shows in the input table once SetSaveData reads the system save
		// again.
		GameInput.SetSaveData();
		Assert.Equal(KeyCode.B, GameInput.GetInputInfoTable(false)[(int)BUTTON_IDX.OK].keyCode);
		// SetDefaultKey brings the keyboard OK binding back to Return.
		GameSystem.MainProces.SetDefaultKey();
		Assert.Equal(KeyCode.Return, GameInput.GetInputInfoTable(false)[(int)BUTTON_IDX.OK].keyCode);
	}
}
