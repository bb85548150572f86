/*
 * Turns raw input into fighting-game style command detection. Each Update call packs the frame's
 * pressed attack buttons and directions into one bitmask and pushes it into a fixed-size history.
 * Every row of the command table is then matched against a snapshot of that history by a fresh
 * CommandChecker. A matched row's flag in commandResult stays true across later Update calls until
 * ClearKeyBuffer resets the flags and fills the history with empty frames.
 */
using UnityEngine;
using System.Diagnostics;
using System.Collections.Generic;

public struct Command {
	[System.Flags]
	public enum Button {
		/// <summary>
		/// Each value is a bit position, not a mask; the code builds masks with 1 &lt;&lt; value,
		/// so FrontDown is bit 1 (value 2).
		/// </summary>
		Front = 0,
		FrontDown,
		FrontUp,
		Down,
		Up,
		SwordAttack,
		JavelinAttack,
		Count
	}
	public Button keyIndex;
	public int frame;

	public Command(Button keyIndex, int frame) {
		this.keyIndex = keyIndex;
		this.frame = frame;
	}
}

public class CommandBuffer {
	IInput input;
	CharacterBase character;
	static readonly int keyBufferSize = 30;

	/// <summary>
	/// Holds one bitmask per Update call, cast to Button.
	/// </summary>
	RingBuffer<Command.Button> keyBuffer = new RingBuffer<Command.Button>(keyBufferSize);

	/// <summary>
	/// Each row is one command: an ordered list of steps, each with the key required and a frame
	/// allowance.
	/// </summary>
	Command[][] commandTable;

	protected static Dictionary<Command.Button, BUTTON> ButtonCommandPear = new Dictionary<Command.Button, BUTTON>()
	{
	  {Command.Button.SwordAttack,BUTTON.R_LEFT},
	  {Command.Button.JavelinAttack, BUTTON.R_UP},
	};

	protected struct DirInputInfo {
		public InputDir dir;
		/// <summary>
		/// When true, the direction is judged relative to the way the character faces, through
		/// CheckFrontInput.
		/// </summary>
		public bool checkFront;

		public DirInputInfo(InputDir dir, bool checkFront) {
			this.dir = dir;
			this.checkFront = checkFront;
		}
	}

	protected static Dictionary<Command.Button, DirInputInfo> DirCommandPear = new Dictionary<Command.Button, DirInputInfo>()
	 {
		{ Command.Button.Front, new DirInputInfo( InputDir.None, true) },
		{ Command.Button.FrontDown, new DirInputInfo(InputDir.Down, true) },
		{ Command.Button.FrontUp, new DirInputInfo(InputDir.Up, true) },
		{ Command.Button.Down, new DirInputInfo(InputDir.Down, false) },
		{ Command.Button.Up, new DirInputInfo(InputDir.Up, false) },
	 };

	public CommandBuffer(CharacterBase characterBase, IInput input, Command[][] commandTable) {
		this.input = input;
		this.commandTable = commandTable;
		this.character = characterBase;
		// Index i of commandResult matches row i of commandTable.
		commandResult = new bool[commandTable.Length];
	}

	public bool[] commandResult {
		get;
		private set;
	}


	public void Update() {
		int keyFlags = EnqueueKeyBuffer();
		for (int i = 0; i < commandTable.Length; ++i) {
			if (CheckCommand(commandTable[i]) == true) {
				// Results are only ever set here; clearing happens in ClearKeyBuffer.
				commandResult[i] = true;
			}
		}
	}

	int EnqueueKeyBuffer() {
		int keyFlags = 0;

		foreach (Command.Button button in ButtonCommandPear.Keys) {
			keyFlags |= CheckFlag(button, ButtonCommandPear[button]);
		}
		foreach (Command.Button dir in DirCommandPear.Keys) {
			keyFlags |= CheckFlag(character, dir, DirCommandPear[dir].dir, DirCommandPear[dir].checkFront);
		}
		keyBuffer.Enqueue((Command.Button)keyFlags);

		return keyFlags;
	}

	public void ClearKeyBuffer() {
		for (int i = 0; i < keyBufferSize; ++i) {
			// Pushes as many empty frames as the buffer was created with, so older inputs can no
			// longer complete a command.
			keyBuffer.Enqueue(0);
		}
		for (int i = 0; i < commandResult.Length; ++i) {
			commandResult[i] = false;
		}
	}

	int CheckFlag(Command.Button index, BUTTON button) {
		int keyFlag = 0;
		if (input.GetButtonTrigger(button) == true) {
			keyFlag = 1 << (int)index;
		}
		return keyFlag;
	}

	int CheckFlag(CharacterBase cb, Command.Button index, InputDir dir, bool checkFront) {
		if (checkFront == true) {

			return CheckFrontInput(cb, index, dir);
		}
		return CheckInputDir(index, dir);
	}

	int CheckInputDir(Command.Button index, InputDir dir) {
		int ret = 0;

		if (input.GetInputDir() == dir) {
			ret = 1 << (int)index;
		}
		return ret;
	}

	int CheckFrontInput(CharacterBase cb, Command.Button index, InputDir dir) {
		InputDir vertical = InputDir.None;
		switch (dir) {
			case InputDir.Up:
			case InputDir.Down:
				vertical = dir;
				break;
		}
		// The expected InputDir is the vertical value offset by 1 when facing right and by 2 when
		// facing left. For example, FrontDown while facing Left expects InputDir.Down + 2. This
		// relies on the member order of InputDir.
		if (cb.FrontDir == CharacterBase.Dir.Right && input.GetInputDir() == vertical + 1
			|| cb.FrontDir == CharacterBase.Dir.Left && input.GetInputDir() == vertical + 2) {
			return 1 << (int)index;
		}
		return 0;
	}

	bool CheckCommand(Command[] command) {
		// Builds a new checker per row per Update, so no match progress carries between frames
		// except through the buffer itself.
		CommandChecker cc = new CommandChecker(command, keyBuffer.ToArray());
		return cc.Check();
	}
	[Conditional("INPUT_TRACE_ON")]
	static void DispKeyLog(int keyFlags) {
		string buf = string.Empty;
		foreach (Command.Button key in System.Enum.GetValues(typeof(Command.Button))) {
			if ((keyFlags & (1 << (int)key)) != 0) {
				if (buf != string.Empty) {
					buf += "/";
				}
				buf += key.ToString();

			}
		}
		OnScreenLog.Add(buf);
	}
}

class CommandChecker {
	Command.Button[] keyInputBuffer;
	Command[] commandList;
	public CommandChecker(Command[] commandList, Command.Button[] keyInputBuffer) {
		this.commandList = commandList;
		this.keyInputBuffer = keyInputBuffer;
		// Reads step 0, so commandList must have at least one step.
		ResetCommandIndex();
	}

	public int commandIndex {
		get;
		private set;
	}

	public int commandWaitFrame {
		get;
		private set;
	}

	public bool IsTooLateInput {
		get {
			return commandWaitFrame <= 0;
		}
	}

	public bool IsSuccess {
		get {
			return commandList.Length <= commandIndex;
		}
	}

	/// <summary>
	/// Walks the buffer from oldest to newest. Each frame that has the next needed key advances the
	/// step, and each frame without it uses up one frame of the step's allowance. If the allowance
	/// has run out, the sequence restarts at the first step before that key is counted.
	/// </summary>
	public bool Check() {
		for (int i = 0; i < keyInputBuffer.Length; ++i) {

			if (CheckCurrentKey(keyInputBuffer[i]) == false) {
				commandWaitFrame--;
				continue;
			}
			// Trace with steps Down(frame 10) then SwordAttack(frame 5): a Down frame advances to
			// step 1 with 5 frames to wait. After 5 frames without SwordAttack the wait is 0, so a
			// later SwordAttack resets to step 0, and Next then counts that press as step 0.
			if (IsTooLateInput) {
				ResetCommandIndex();
			}
			Next();
			if (IsSuccess) {
				return true;
			}
		}
		return false;
	}

	bool CheckCurrentKey(Command.Button key) {
		if (((int)key & (1 << (int)commandList[commandIndex].keyIndex)) == 0) {
			return false;
		}
		return true;
	}

	void Next() {
		commandIndex++;

		if (!IsSuccess) {
			commandWaitFrame = commandList[commandIndex].frame;
		}

	}

	void ResetCommandIndex() {
		commandIndex = 0;
		commandWaitFrame = commandList[commandIndex].frame;
	}
}
