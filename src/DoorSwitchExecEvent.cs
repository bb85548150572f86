/*
 * Toggles the lock on each named door found in the scene, one at a time, with a short pause after
 * each toggle. It also implements ICamera, aiming at the door currently being handled. The
 * constructor resolves names to DoorEvent instances through a name dictionary and drops unknown
 * names. If no names resolve, the event is marked finished at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DoorSwitchExecEvent : ICamera,IEvent
{
	private bool					cameraFocusExist = false; //カメラを動かすドアが一つでもあるか否か
	/// <summary>
	/// Index into doorInfo of the door being handled, read by CalcDestPosition.
	/// </summary>
	private int						execInfoNum = 0;
	private List<DoorEvent>			doorInfo = new List<DoorEvent>();
	private List<bool>				cameraFocus = new List<bool>();
	private Frame					waitTimer = new Frame(0);

	public bool DisablePause { get { return false; } }

	public bool IsFinish { get; set; }

	private FieldProcess FieldProcess { get; set; }

	internal CameraManager CameraManager { get; set; }

	#region ICameraインタフェイス

	public float SmoothSpeed { get { return 0.2f; } }

	public Vector3 CalcDestPosition ()
	{	
		Vector3 doorPos = doorInfo[execInfoNum].transform.position;
		// Aims above and along +z from the door; a door at (10, 0, -5) gives (10, 2, -2).
		return new Vector3(doorPos.x, doorPos.y + 2.0f, doorPos.z + 3.0f);
	}

	public DoorSwitchExecEvent(FieldProcess fieldProcess, List<DoorSwitchEvent.ExecDoorInfo> execDoorInfo)
	{
		FieldProcess	= fieldProcess;
		CameraManager	= fieldProcess.CameraManager;
		var doors		= GetDoors();
		foreach (var info in execDoorInfo)
		{
			// ドアを順に登録
			if (doors.ContainsKey(info.doorName))
			{
				doorInfo.Add(doors[info.doorName]);

				// ロックされているドアのみ、追跡状態フラグを追加
				bool putFlag = info.cameraFocus && doors[info.doorName].Locked;
				cameraFocus.Add(putFlag);
				if (putFlag) cameraFocusExist = true;
			}
		}

		// ドアをすべてロック解除しようとしてidをミスってた時はこのイベントをスキップ
		if (doorInfo.Count == 0) IsFinish = true;
	}

	#endregion

	/// <summary>
	/// When several doors share a DoorName, the first one returned by FindObjectsOfType wins.
	/// </summary>
	private Dictionary<string, DoorEvent> GetDoors()
	{
		var result = new Dictionary<string, DoorEvent>();
		var doors  = GameObject.FindObjectsOfType<DoorEvent>();
		foreach (var door in doors)
		{
			if (!result.ContainsKey(door.DoorName))
			{
				result.Add(door.DoorName, door);
			}
		}
		return result;
	}

	public IEnumerator EventUpdate()
	{
		// ドアの解除
		foreach (var door in doorInfo)
		{
			execInfoNum = doorInfo.IndexOf(door);
			// Only locked doors are toggled, so here the toggle unlocks them. Each toggle is
			// followed by a wait of 2/6 second converted to frames, while unlocked doors are
			// passed over without a wait.
			if(door.Locked)
			{
				door.ExecLockSwitch();
				yield return new WaitTime((int)Frame.TimeToFrame(2.0f/6.0f));
			}
		}
	}
}
