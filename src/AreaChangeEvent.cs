/*
 * Moves the player from one area to another as a coroutine event. The door constructor looks up
 * the exit door by name in the current stage's door table, stores it as the last checkpoint and
 * counts the pass in the save data. The position constructor writes an area id and position
 * straight into doorInfo and touches no doors. EventUpdate pauses the field, hides the old area,
 * runs an AreaChangeProcess and waits for its fade. It then resumes the field, snaps the player to
 * the stored position, closes the exit door, frees unused assets, starts any reserved script and
 * fades in. DisablePause is true from the initial wait until the asset cleanup is done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AreaChangeEvent : IEvent {

    /// <summary>
    /// Optional extra staging applied after the area change. A null instance means no extra
    /// staging.
    /// </summary>
    public class EntranceEffect {
        public bool portalEffect; //ポータルエフェクトを使用する
    }

    private SerializeDoorObject.DoorInfo doorInfo;
    private MainGameProcess mainGameProcess;
	private EntranceEffect entranceEffect;

	/// <summary>
	/// An unknown exitDoorName falls back to a newly constructed DoorInfo, so the checkpoint still
	/// gets set. The save counter is skipped whenever the resulting uniqId is 0.
	/// </summary>
	public AreaChangeEvent (MainGameProcess mainGameProcess, string exitDoorName,EntranceEffect entranceEffect=null) {
		this.entranceEffect = entranceEffect;
		this.mainGameProcess = mainGameProcess;
		IsEnterDoor = true;
		var doors = SerializeDoorObject.GetDoorsInfo(mainGameProcess.StageBuilder.CurrentStageData);
		doorInfo = doors.ContainsKey(exitDoorName) ? doors[exitDoorName] : new SerializeDoorObject.DoorInfo();
		//最後に通ったドアの情報として保存
		mainGameProcess.SetLastCheckPoint(doorInfo.areaId, doorInfo.pos);
        if ( doorInfo.uniqId != 0 ) {
            //出口のドアIDを通った回数としてセーブデータ内に加算保存
            mainGameProcess.SaveGameData.AddDoorThroughTimes(doorInfo.uniqId);
        }
    }

	/// <summary>
	/// Leaves IsEnterDoor false and entranceEffect null, so EventUpdate skips hiding the old area
	/// and skips the entrance staging.
	/// </summary>
	public AreaChangeEvent(MainGameProcess mainGameProcess, int areaId, Vector2 position)
	{
		this.mainGameProcess = mainGameProcess;
		doorInfo.areaId = areaId;
		doorInfo.pos = position;
	}

	#region インターフェイス実装

	public bool DisablePause {
		get;
		private set;
	}
	
	public bool IsFinish {
		get;
		set;
	}

	public bool IsEnterDoor
	{
		get;
		set;
	}

	#endregion

	/// <summary>
	/// イベントの更新
	/// </summary>
	public IEnumerator EventUpdate () {
		//エリア遷移の前処理
		Frame frame = new Frame(7);
		// With no FieldProcess there is no pause, no wait and no captured fade-out.
		if (mainGameProcess.FieldProcess != null) {
			mainGameProcess.FieldProcess.SetPause(true);
			while (frame.IsPositive) {
				frame--;
				yield return null;
			}
			FadeManager.CaptureFadeOut();
		}
		// Set even when FieldProcess is null, and cleared only after the asset unload below.
		DisablePause = true;

		// ドアにはいった時は前のエリアを非表示
		if (IsEnterDoor && mainGameProcess.StageBuilder.GameObjectManager.AreaID != -1)
		{
			mainGameProcess.StageBuilder.SetArea(mainGameProcess.StageBuilder.GameObjectManager.AreaID, Vector3.zero);
			while (mainGameProcess.StageBuilder.BuilderMoveNext()) {
				yield return null;
			}
		}

		//エリア遷移(このプロセス完了時、必要なエリア構築も完了)
		AreaChangeProcess areaChangeProcess = new AreaChangeProcess("AreaChange", mainGameProcess, mainGameProcess.FieldProcess, doorInfo.areaId);
		mainGameProcess.AddChildProcess(areaChangeProcess, 65535);
		// AreaChangeProcess builds the target area; nothing below runs until it reports IsFinish.
		while (!areaChangeProcess.IsFinish) {
			yield return null;
		}
		//終了時はフェードが掛かってる
		while (!FadeManager.IsEnd) {
			yield return null;
		}
		//終了時はデバイス操作化している
		MainGamePersistData.Field.SetPause(false);
		MainGamePersistData.Field.StartEvent();

		//変更後のエリアで扉の位置にスナップ
		mainGameProcess.FieldProcess.CharacterManager.Player.MainBody.body.SetTransform(doorInfo.pos);		
		yield return null;
		mainGameProcess.FieldProcess.CameraManager.ResetSmooth();

		// ドアの挙動
		if (doorInfo.uniqId > 0)
		{
			GameObject exit = mainGameProcess.FieldProcess.GameObjectManager.GetRegistObject(doorInfo.uniqId);
			if (exit)
			{
				// ドアが開いた時点でロック状態を取る
				bool isLocked = exit.GetComponent<DoorEvent>().Locked;
				// アニメーションが含まれている場合のみ
				Animator animator = exit.GetComponent<Animator>();
				if (animator)
				{
					exit.GetComponent<AnimatorObject>().isNoPause = true;
					exit.GetComponent<Animator>().Play(isLocked ? "Door_00_Lock_Close" : "Door_00_Normal_Close", 0, 0);
					SoundManager.PosEvent(isLocked ? AK.EVENTS.PLAY_SE_LOCKRDOOR : AK.EVENTS.PLAY_SE_CLOSEDOOR, exit);
				}
			}
		}
			
		// マップ遷移が完了したらアセットを開放する
		AsyncOperation op = Resources.UnloadUnusedAssets();
		while( !op.isDone ) {
			yield return null;
		}

		System.GC.Collect();

		DisablePause = false;

		// エリア遷移が終わり次第なんらかのイベントを再生させる
		FieldScriptEvent initEvent = CallReserveScript();
		// With a reserved script, FieldProcess.EndEvent waits for that script's OnFinish, and the
		// fade-in can be turned off by IsDisableMapChangeFadeIn. Without one, EndEvent runs at
		// once and the fade-in always plays.
		if (initEvent != null)
		{
			initEvent.OnFinish += InitEventOnFinish;
			if (!MainGamePersistData.IsDisableMapChangeFadeIn) FadeManager.FadeIn();
		}
		else
		{
			InitEventOnFinish();
			FadeManager.FadeIn();
		}

		// 出現エフェクト演出
		SetEntranceEffect (entranceEffect);
	}

	// マップ変更後の演出設定
	private void SetEntranceEffect(EntranceEffect entranceEffect) 
	{
		if (entranceEffect == null) 
		{
			return;
		}

		if (entranceEffect.portalEffect) {
			GameObject effect = MainGamePersistData.Field.FieldEffectManager.GetEffect("Prefabs/Effect/Gimmick/ge_portal_end_o");
			Player player = MainGamePersistData.Field.CharacterManager.Player;
			effect.transform.position = player.transform.position;
			foreach(var particle in effect.GetComponent<EffectObject>().particles) {
                particle.loop = true;
                particle.Simulate(1);
				particle.Play( true );
                particle.loop = false;
                SoundManager.PosEvent(AK.EVENTS.PLAY_SE_PORTAL_WARP_OUT, effect);
            }
		}
	}

	#region Private メソッド

	/// <summary>
	/// 予約されているイベントファンクション呼び出し
	/// </summary>
	private FieldScriptEvent CallReserveScript()
	{
		// Returns null when no script is reserved. Both reservation fields are cleared once the
		// event is requested, so a reservation fires on one area change only.
		FieldScriptEvent reserveEvent = null;
		if (!string.IsNullOrEmpty(MainGamePersistData.ReserveScriptFunc))
		{
			Debug.Log(MainGamePersistData.ReserveScriptFunc);
			//エリアへ遷移した後に特定のスクリプトを再生(ドアに依存するイベントは入口か出口イベントで)
			reserveEvent = new FieldScriptEvent(mainGameProcess.FieldProcess).LoadAreaScript(MainGamePersistData.ReserveScriptFunc, MainGamePersistData.IsReserveScriptDisableEventBar, null);
			mainGameProcess.FieldProcess.EventManager.EventRequest(reserveEvent);
			MainGamePersistData.ReserveScriptFunc = string.Empty;
			MainGamePersistData.IsReserveScriptDisableEventBar = false;
		}
		return reserveEvent;
	}

	/// <summary>
	/// Pairs with StartEvent in EventUpdate and ends the field's event state.
	/// </summary>
	private void InitEventOnFinish()
	{
		mainGameProcess.FieldProcess.EndEvent();
	}
	#endregion
}
