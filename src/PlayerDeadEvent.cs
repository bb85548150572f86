/*
 * Plays the player death sequence and sends the game back to the last checkpoint. EventUpdate
 * halts the field, runs the area script's event_Dead function for one frame, and hides the HUD. It
 * takes the player layer off the main camera and adds an overlay camera that draws only that
 * layer. A sprite under that camera is faded in over one second, then after a further 45-frame
 * wait player data is reset and the main process returns to the last checkpoint.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// プレイヤーの死亡時のイベント
/// </summary>
public class PlayerDeadEvent : IEvent
{
	// 現在のフィールドを管理するプロセス
	FieldProcess field;

	public PlayerDeadEvent(FieldProcess field)
	{
		this.field = field;
	}

	/// <summary>
	/// イベントバーの表示のオンオフ。
	/// </summary>
	public bool DisablePause { get { return false; } }

	/// <summary>
	/// trueを返したイベントは解放されます。
	/// </summary>
	public bool IsFinish { get; set; }

	/// <summary>
	/// イベントマネージャにのせられたら、１度呼ばれます。
	/// 中身をIEnumeratorにしてください
	/// </summary>
	public IEnumerator EventUpdate()
	{
		// フィールド更新管理を中断
		field.StartEvent();

		// プレイヤー死亡シーンへの切り替え
		CallDeadScript();

		//========================================================
		// プレイヤー死亡時のUI予約処理
		//========================================================
		// HUDの無効化
		field.MainProcess.HudManager.SetVisible(false);

		// カメラ取得
		Camera cam = field.CameraManager.MainCamera;

		// ぶっ飛びレイヤーを無視する
		cam.cullingMask = cam.cullingMask & ~( 1 << (LayerMask.NameToLayer("Player") & 31));
		
		// エフェクト表示用のカメラ生成
		GameObject effectCamera = GameObject.Instantiate(Resources.Load("Prefabs/Event/DeadEffect")) as GameObject;
		// Parented at the main camera's origin so the effect follows the view.
		effectCamera.transform.parent = cam.transform;
		effectCamera.transform.localPosition = Vector3.zero;

		// プレイヤー死亡エフェクト再生
		MainGamePersistData.GameControlEffect.SetEffect (GameControlEffectManager.EffectID.PlayerDamage, false,
			MainGamePersistData.MainGameProcess.InputManager);

		// The first child of the prefab must carry the SpriteRenderer that is faded in.
		SpriteRenderer fadeSprite = effectCamera.transform.GetChild(0).GetComponent <SpriteRenderer>();
		
		// 生成したカメラに背景カメラの設定を反映して置換
		Camera backEffectCamera = effectCamera.AddComponent<Camera>();
		// Draws only the player layer that was removed from the main camera, so the player appears
		// on this camera alone.
		backEffectCamera.cullingMask = 1 << LayerMask.NameToLayer("Player");
		backEffectCamera.transform.position = cam.transform.position;
		backEffectCamera.cameraType = cam.cameraType;
		backEffectCamera.orthographic = cam.orthographic;
		backEffectCamera.orthographicSize = cam.orthographicSize;
		// Clears only depth, so what lower-depth cameras drew stays underneath, with this camera
		// drawing over it at depth 60.
		backEffectCamera.clearFlags = CameraClearFlags.Depth;
		backEffectCamera.depth = 60;

		//========================================================
		// 死亡シーンの開始
		//========================================================
		bool isFadeEnd = false;
		// Raises the sprite's alpha from 0 to 1 over one second; the oncomplete callback sets the
		// flag the loop below waits on.
		iTween.ValueTo(effectCamera, iTween.Hash(
			"from", 0f,
			"to", 1f,
			"time", 1.0f,
			"onupdate", new System.Action<object>((object newVal) => {
				Color color = fadeSprite.color;
				color.a = (float)newVal;
				fadeSprite.color = color;
			}),
			"oncomplete", new System.Action<object>((object value) => {
				isFadeEnd = true;
			})));
		
		while (!isFadeEnd)
		{
			yield return null;
		}

		Frame waitTime = new Frame(45);
		// Extra pause after the fade before the player is returned.
		while (0 < --waitTime)
		{
			yield return null;
		}

		//================================================================
		// プレイヤーデータをリセットしてチェックポイントへ戻る
		//================================================================
		MainGamePersistData.PlayerData.Reset();
		// Player data is reset first, so the player comes back at the checkpoint with fresh data.
		field.MainProcess.BackToLastCheckPoint(string.Empty);
	}

	// 死亡スクリプトの実行
	void CallDeadScript()
	{
		// Passes true for the event-bar option and runs one frame of the script right away.
		FieldScriptEvent scriptEvent = new FieldScriptEvent(field).LoadAreaScript("event_Dead", true);
		scriptEvent.Exec1F();
	}
}
