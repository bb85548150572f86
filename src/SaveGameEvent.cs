/*
 * An event coroutine that saves the game while the field is paused. It sets the stage builder to
 * the current area, saves the main game to the selected slot, records this event's position as the
 * last checkpoint and the area name as the save location, then saves the tagged save data. After
 * each step it yields one frame at a time while that step's MoveNext reports work left. Nothing
 * happens when no field process exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


//================================================
// セーブゲームのためのイベント
//================================================
public class SaveGameEvent : IEvent
{
	//--------------------------------
	// パブリック
	//--------------------------------
	public bool	DisablePause {
		get { return true; }
	}
	public bool IsFinish { get; set; }

	//--------------------------------
	// プライベート
	//--------------------------------
	private MainGameProcess mainGameProcess;
	private Vector2			position;

	//コンストラクタ
	public SaveGameEvent(MainGameProcess mainGameProcess, Vector2 position)
	{
		this.mainGameProcess = mainGameProcess;
		this.position		 = position;
	}

//=========================================================
// セーブ中イベント
//=========================================================
	public IEnumerator EventUpdate()
	{
		//フィールドが存在しているなら（ボスゲーム中セーブでクラッシュ消去）
		if(mainGameProcess.FieldProcess != null)
		{
			/////////////////////////////////
			// 世界を一度カプセルデータ化する
			/////////////////////////////////
			GameSystem.GameStatus.status.SetFlag(GameStatusFlag.Save);
			// The pause and the Save status flag bracket the whole save and are both cleared at
			// the end.
			mainGameProcess.FieldProcess.SetPause(true);
			mainGameProcess.StageBuilder.SetArea(mainGameProcess.StageBuilder.GameObjectManager.AreaID, Vector2.zero);
			// Each builder step is advanced once per frame until BuilderMoveNext returns false, so
			// the next step starts only after it finishes.
			while(mainGameProcess.StageBuilder.BuilderMoveNext()){yield return null;}

			/////////////////////////////////////////////////////
			// このエリアをセーブするための処理
			/////////////////////////////////////////////////////
			mainGameProcess.StageBuilder.SaveMainGame(VolatilityData.SelectSaveIndex);
			while(mainGameProcess.StageBuilder.BuilderMoveNext()){yield return null;}

			////////////////////////////////////
			// セーブ位置を現在のオブジェクト位置にする
			////////////////////////////////////
			int areaID = mainGameProcess.StageBuilder.GameObjectManager.AreaID;
			// The checkpoint uses the position passed to the constructor, not the player's
			// position.
			mainGameProcess.SetLastCheckPoint(areaID, position);

			////////////////////////////////////
			// エリア名を取得
			////////////////////////////////////
			string areaName   = mainGameProcess.StageBuilder.GetAreaNameList()[areaID];
			// The area name is looked up in the builder's name list by the current area ID.
			mainGameProcess.SaveGameData.savePosName = areaName;//現在いる場所を更新

			/////////////////////////////////////////////
			// データをタグで振った項目ごとにセーブする処理
			/////////////////////////////////////////////
			mainGameProcess.SaveGameData.Save(mainGameProcess.SaveDataIndex);
			// Save only starts the write; MoveNext is polled per frame until it finishes, and only
			// then is the field unpaused.
			while(mainGameProcess.SaveGameData.MoveNext()){yield return null;}

			mainGameProcess.FieldProcess.SetPause(false);
			GameSystem.GameStatus.status.RemoveFlag(GameStatusFlag.Save);
		}
	}
}
