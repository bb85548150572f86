/*
 * Runs a switch that unlocks or relocks a list of doors by name. Pressing Up requests an optional
 * before-script, a DoorSwitchExecEvent and an optional after-script, in that order. It then
 * decrements the use count and records the press in the save data.
 */
using UnityEngine;
using System.Collections.Generic;

public class DoorSwitchEvent : EventBase
{	
	[System.Serializable]
	public struct ExecDoorInfo
	{
		public string doorName;
		public bool cameraFocus;
	}
	public List<ExecDoorInfo>	execDoorInfo = new List<ExecDoorInfo>();
	/// <summary>
	/// A positive value is the number of uses left, 0 leaves the switch off from initialization,
	/// and a negative value allows unlimited uses.
	/// </summary>
	public int					execTimes = 1;
	public string				beforeScript = string.Empty;
	public string				afterScript = string.Empty;

	/// <summary>
	/// 繰り返しを考慮したイベント実行回数の減算
	/// </summary>
	private void DecExecTimes ()
	{
		// execTimesに0以下の値がある場合は繰り返しを意味している
		if (execTimes > 0)
		{
			// For example, 1 becomes 0 after one press and sleeps the switch, while -1 is never
			// decremented.
			--execTimes;
			if (execTimes == 0) IsWakeUp = false;
		}
	}

	#region Private メソッド

	private FieldProcess FieldProcess { get; set; }

	public override void InitializeParam(ObjectInitializeManager manager)
	{
		base.InitializeParam(manager);
		FieldProcess = manager.FieldProcess;
		// The Off animation is used while the switch can still be pressed, and On once it is used
		// up.
		IsWakeUp   = execTimes != 0;
		GetComponent<Animator>().Play(IsWakeUp ? "Door_00_Switch_Off" : "Door_00_Switch_On", 0, 0);
	}

	//Updateから呼び出される
	public override void EventBaseUpdate()
	{
		if (IsCanCallEvent)
		{
			if (FieldProcess.MainProcess.InputManager.GetButtonTrigger(BUTTON.UP))
			{
				GetComponent<Animator>().Play("Door_00_Switch_Act");
				SoundManager.PosEvent (AK.EVENTS.PLAY_SE_SWITCH_PUSH, gameObject);
				if (beforeScript != string.Empty) EventManager.EventRequest(GetScriptEvent(beforeScript));
				EventManager.EventRequest(GetEvent());
				if (afterScript != string.Empty) EventManager.EventRequest(GetScriptEvent(afterScript));
				SetRange(false);
				DecExecTimes ();

				// セーブデータにスイッチ回数を保存
				FieldProcess.MainProcess.SaveGameData.AddDoorSwitchRemainingNumber(this.gameObject);
			}
		}
	}

	protected override IEvent GetEvent()
	{
		return new DoorSwitchExecEvent(FieldProcess,execDoorInfo);
	}
	
	protected IEvent GetScriptEvent(string scriptName)
	{
		// The second argument is passed as true for both the before-script and the after-script.
		return new FieldScriptEvent(FieldProcess).LoadAreaScript(scriptName, true);
	}

	#endregion
}
