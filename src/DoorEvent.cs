/*
 * Handles a door the player can enter by pressing Up. Entering plays the open animation, counts
 * the pass and requests an AreaChangeEvent toward exitDoorName. Lock state is kept in step with
 * IsWakeUp through Locked, and ExecLockSwitch toggles it with matching animation, sound and a save
 * entry.
 */
using UnityEngine;

public class DoorEvent : EventBase
{
	public enum DoorType {
		None = -1,
		Normal = 0,
		PortalEntrance = 1,
		PortalExit = 2,
	}
	
	public	DoorType	doorType;
	[SerializeField]
	private bool locked;

	[SerializeField] private string			doorName = string.Empty;
	[SerializeField] protected string		exitDoorName = string.Empty;
	public string DoorName
	{
		get { return doorName; }
		set { doorName = value; }
	}
	public string ExitDoorName
	{
		get { return exitDoorName; }
		set { exitDoorName = value; }
	}

	/// <summary>
	/// The setter also recomputes IsWakeUp, so a door is usable only when it is unlocked and has a
	/// linked exit. Use the property, not the field, when the lock changes.
	/// </summary>
	public bool Locked
	{
		get { return locked; }
		set { 
			locked = value;
			IsWakeUp = !locked && !NoLinkExit;
		}
	}

	/// <summary>
	/// True for an empty exit name or the literal "NotFound".
	/// </summary>
	public bool NoLinkExit
	{
		get
		{
			return ExitDoorName == string.Empty || ExitDoorName == "NotFound";			
		}
	}

	/// <summary>
	/// Any item id other than the three listed maps to None.
	/// </summary>
	public static DoorEvent.DoorType GetDoorTypeFromItemID(string itemID) {
		if (itemID == "DOOR") {
			return DoorEvent.DoorType.Normal;
		}
		else if (itemID == "PORTAL_ENTRANCE") {
			return DoorEvent.DoorType.PortalEntrance;
		}
		else if (itemID == "PORTAL_EXIT") {
			return DoorEvent.DoorType.PortalExit;
		}
		return DoorEvent.DoorType.None;
	}

	/// <summary>
	/// Toggles through the Locked property so IsWakeUp follows the new state. The animation and
	/// sound are then picked from that new state.
	/// </summary>
	public virtual void ExecLockSwitch()
	{
		Locked = !Locked;
		PlayDoorOpenCloseAnime(locked);
		SoundManager.PosEvent (locked ? AK.EVENTS.PLAY_SE_LOCKRDOOR : AK.EVENTS.PLAY_SE_UNLOCKDOOR, gameObject);

		// セーブデータにロック回数を保存
		FieldProcess.MainProcess.SaveGameData.AddDoorLocked(this.gameObject);
	}

	// ロック状態のアニメーション再生
	protected virtual void PlayDoorOpenCloseAnime(bool isLock)
	{
		GetComponent<Animator> ().Play (isLock ? "Door_00_Lock_Close" : "Door_00_Lock_Open",0,0);
	}
	// アイドリング状態のアニメーション再生（初期化）
	protected virtual void InitializeAnime(bool isLock)
	{
		GetComponent<Animator> ().Play (isLock ? "Door_00_Lock_Close" : "Door_00_Normal_Close",0,0);
	}

	// ドアを開いている時のアニメーション再生
	protected virtual void PlayOpenAnime()
	{
		GetComponent<Animator> ().Play("Door_00_Normal_Open");
		SoundManager.PosEvent (AK.EVENTS.PLAY_SE_ENTERDOOR, gameObject);
	}

	#region Private メソッド

	protected FieldProcess FieldProcess { get; set; }

	public override void InitializeParam(ObjectInitializeManager manager)
	{
		base.InitializeParam(manager);
		FieldProcess = manager.FieldProcess;
		// Sets the idle pose from the serialized lock state.
		InitializeAnime (locked);
	}

	//Updateから呼び出される
	public override void EventBaseUpdate()
	{
		// The pass is counted on this entrance before GetEvent runs. The AreaChangeEvent
		// constructor then counts the exit door separately.
		if (IsCanCallEvent)
		{
			if (FieldProcess.MainProcess.InputManager.GetButtonTrigger(BUTTON.UP))
			{
				//ワイヤー情報などをコア内から消しておく
				FieldProcess.CharacterManager.Player.DestroyStock();
				//アニメ開始
				GetComponent<AnimatorObject>().isNoPause = true;
				PlayOpenAnime();
                // エリア遷移前にドアを通った回数をカウントしておく
                FieldProcess.MainProcess.SaveGameData.AddDoorThroughTimes( this.gameObject );
                MainGamePersistData.MainGameProcess.EventManager.EventRequest(GetEvent());
                SetRange(false);
			}
		}
	}

	/// <summary>
	/// No EntranceEffect is passed, so a door change plays no portal staging.
	/// </summary>
	protected override IEvent GetEvent()
	{
		return new AreaChangeEvent(FieldProcess.MainProcess,this.exitDoorName);
	}

	#endregion
}
