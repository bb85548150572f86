/*
 * Moves the game to another map and places the player there. MapChangeEvent pauses and fades out
 * the current field when one exists, then runs a MapChangeProcess and waits for it. Afterwards it
 * either moves the player to a given position or keeps where the new map put them, and records
 * that in a MapChangeData. The new field receives that record, and the camera is reset before the
 * fade-in.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Level name and player position handed to the field after a map change.
/// </summary>
public struct MapChangeData
{
	public string LevelName;
	public Vector3 PlayerPosition;

	public MapChangeData(string levelName, Vector3 playerPosition)
	{
		LevelName = levelName;
		PlayerPosition = playerPosition;
	}

	public override string ToString()
	{
		// Shows only x and y, as in "Stage2: (3/1)".
		return LevelName + ": (" + PlayerPosition.x + "/" + PlayerPosition.y + ")";
	}
}

public class MapChangeEvent : IEvent
{
	private MainGameProcess mainGameProcess;
	/// <summary>
	/// Set only by the constructor that takes a position; when false the player stays where the new
	/// map placed them.
	/// </summary>
	private bool IsSetPosition;
	private bool isUseSceneObject;

	private string nextLevelName = string.Empty;
	private Vector3 playerPosition = new Vector3(0.0f, 0.0f, 0.0f);


	//---------------------------------------------
	// コンストラクタ
	//---------------------------------------------
	public MapChangeEvent(
		MainGameProcess mainGameProcess,
		string nextLevelName,
		bool isUseSceneObject)
	{
		this.mainGameProcess = mainGameProcess;
		this.nextLevelName = nextLevelName;
		this.isUseSceneObject = isUseSceneObject;
	}

	public MapChangeEvent(
		MainGameProcess mainGameProcess,
		string nextLevelName,
		bool isUseSceneObject,
		Vector3 playerPosition) :
		this(
		mainGameProcess,
		nextLevelName,
		isUseSceneObject)
	{
		this.playerPosition = playerPosition;
		// Marks that playerPosition should be applied after the change.
		IsSetPosition = true;
	}

	//---------------------------------------------
	// プロパティ
	//---------------------------------------------
	public bool DisablePause { get { return false; } }
	public bool IsFinish { get; set; }


	//---------------------------------------------
	// 更新
	//---------------------------------------------
	public IEnumerator EventUpdate()
	{
		// Without a current field there is nothing to pause or fade, so the change starts at once.
		if (mainGameProcess.FieldProcess != null) {
			mainGameProcess.FieldProcess.SetPause(true);
			// フェード処理
			FadeManager.FadeOut(FadeSpeed.DefaultSpeed, false);
			while (!FadeManager.IsEnd) {
				yield return null;
			}
		}

		// 指定した名前で次のマップへ切り替え
		MapChangeProcess mapChangeProcess = new MapChangeProcess("MapChange", mainGameProcess, mainGameProcess.FieldProcess, isUseSceneObject, nextLevelName);
		mainGameProcess.AddChildProcess(mapChangeProcess);
		while (!mapChangeProcess.IsFinish)
		{
			yield return null;
		}

		MapChangeData mapChangeData = new MapChangeData(nextLevelName, playerPosition);
		mapChangeData.LevelName = nextLevelName;

		if(IsSetPosition) {
			// FieldProcess is read again here, so this acts on the field present after the change;
			// the body is placed with angle 0.
			mainGameProcess.FieldProcess.CharacterManager.Player.MainBody.body.SetTransform(Box2D.UtilB2D.ToB2Vec2(playerPosition), 0);
			mapChangeData.PlayerPosition = playerPosition;
		}
		else {
			// With no set position, the recorded position is wherever the player ended up in the
			// new map.
			mapChangeData.PlayerPosition = mainGameProcess.FieldProcess.CharacterManager.Player.transform.position;
		}


		// 1フレーム置かないと、カメラの位置がまだ間に合わず、
		// 「変わる前の位置→次のマップに変わった時の位置→Resetされた位置」
		// ってなるので、１フレーム飛ばす。
		yield return null;

		// Run after the extra frame so the camera jumps straight to the new position.
		mainGameProcess.FieldProcess.CameraManager.ResetSmooth ();

		// 切り替え後のフィールドにマップ切り替え情報を渡す
		mainGameProcess.FieldProcess.mapChangeData = mapChangeData;

		FadeManager.FadeIn (FadeSpeed.DefaultSpeed);
	}
}
