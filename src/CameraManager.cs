using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// カメラマネージャー
/// </summary>
public class CameraManager : ProcessBase {
	/// <summary>
	/// スムーススピードのデフォルト
	/// </summary>
	private const float smoothSpeedDefault = 0.3f;

	/// <summary>
	/// キャラクターマネージャ
	/// </summary>
	private ICharacterManager characterManager;

	/// <summary>
	/// イベントカメラ
	/// </summary>
	private CameraOffset eventCamera;

	/// <summary>
	/// リクエストのリスト
	/// </summary>
	private List<ICamera> RequestList = new List<ICamera> ();

	/// <summary>
	/// メインカメラオブジェクト
	/// </summary>
	public Camera MainCamera { get { return mainCamera; } set { mainCamera = value; } }
	private Camera mainCamera;

	/// <summary>
	/// エフェクトカメラオブジェクト
	/// </summary>
	public Camera EffectCamera { get; private set; }

	/// <summary>
	/// アニメーター
	/// </summary>
	private Animator animator;

	/// <summary>
	/// 基本位置
	/// </summary>
	public Vector3 BasePosition { get { return basePosition; } private set { basePosition = value; } }
	/// <summary>
	/// The z of this vector holds the orthographic size, not depth.
	/// </summary>
	private Vector3 basePosition;

	/// <summary>
	/// 平滑给出的速度
	/// </summary>
	private Vector3 smoothVelocity = Vector3.zero;

	/// <summary>
	/// シェイク位置オブジェクト
	/// </summary>
	private Transform shakePositionObject;




	/// <summary>
	/// Holds the smooth time of the last added request until UpdateProcess reverts it once the
	/// camera has nearly caught up.
	/// </summary>
	private float smoothSpeed = smoothSpeedDefault;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="processName">プロセス名</param>
	/// <param name="characterManager">キャラクターマネージャ</param>
	public CameraManager(string processName, ICharacterManager characterManager) : base(processName) {

		this.characterManager = characterManager;

	}

	/// <summary>
	/// リクエストリストに登録
	/// </summary>
	public void AddRequestList(ICamera camera) {
		RequestList.Add (camera);
		// A new zone's smooth time applies at once. Removal does not restore it here.
		smoothSpeed = camera.SmoothSpeed;
	}

	/// <summary>
	/// リクエストリストから削除
	/// </summary>
	public void RemoveRequestList(ICamera camera) {
		RequestList.Remove (camera);
	}

	/// <summary>
	/// リクエストリストの最新を取得
	/// </summary>
	public ICamera GetCurrentCamera() {
		// The list acts as a stack, and the most recently added request wins.
		return RequestList.Count > 0 ? RequestList [RequestList.Count - 1] : null;
	}

	public float GetCurrentsmoothSpeed() {
		return RequestList.Count > 0 ? RequestList [RequestList.Count - 1].SmoothSpeed : smoothSpeedDefault;
	}

	/// <summary>
	/// カメラ位置の取得
	/// </summary>
	public Vector3 GetCameraPosition() {
		// Packs x, y and the orthographic size in z. SetCameraPosition takes the same layout.
		return new Vector3 (MainCamera.transform.position.x, 
			MainCamera.transform.position.y, 
			MainCamera.orthographicSize);
	}

	/// <summary>
	/// カメラ位置の設定
	/// </summary>
	public void SetCameraPosition(Vector3 pos) {
		MainCamera.orthographicSize = pos.z;
		// The camera's own depth is kept.
		MainCamera.transform.position = new Vector3 (pos.x, pos.y, MainCamera.transform.position.z);
	}

	/// <summary>
	/// プレイヤー位置の取得
	/// </summary>
	public Vector3 GetPlayerPosition() {
		return new Vector3 (characterManager.Player.transform.position.x, characterManager.Player.transform.position.y);
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <returns>コルーチンインターフェース</returns>
	protected override IEnumerator InitializeProcess() {

		// The follow target depends on the player, so setup waits until one exists.
		while (!characterManager.Player) {
            yield return null;
        }

		MainCamera = Camera.main;
		// Read before the camera is detached below, so this is the offset from its original
		// parent. z is replaced by the starting size.
		basePosition = MainCamera.transform.localPosition;
		basePosition.z = MainCamera.orthographicSize;
		MainCamera.transform.parent = null;

		// キャラクター用のカメラは表示しない
		MainCamera.cullingMask &= ~(1 << (LayerMask.NameToLayer("Demo") & 31));

		// エフェクトカメラ作成
		UnityEngine.Object effectCameraRes = Resources.Load("Prefabs/Effect/Field/EffectCamera");
		EffectCamera = (GameObject.Instantiate(effectCameraRes) as GameObject)
			.GetComponent<Camera>();

		// 画面エフェクト
		fieldScreenEffect1 = MainGamePersistData.Field.FieldEffectManager.GetEffect("Prefabs/Effect/Field/fe_00_firetips_1_o");
		fieldScreenEffect2 = MainGamePersistData.Field.FieldEffectManager.GetEffect("Prefabs/Effect/Field/fe_00_fog1_o");
		fieldScreenEffect1.transform.parent = EffectCamera.transform;
		fieldScreenEffect2.transform.parent = EffectCamera.transform;
		fieldScreenEffect1.transform.localPosition = new Vector3(0, 0, 5f);
		fieldScreenEffect2.transform.localPosition = new Vector3(0, -10f, 5f);

		// シェイク用
		UnityEngine.Object shakeRes = Resources.Load("Prefabs/Effect/Field/CameraShake");
		GameObject shake = (GameObject.Instantiate(shakeRes) as GameObject);
		shake.transform.parent = EffectCamera.transform;
		animator = shake.GetComponent<Animator>();
		// The world position of the shake's Position child is added to the camera every frame. Any
		// nonzero position shifts the view.
		shakePositionObject = shake.transform.FindChild("Position");

		yield break;
	}

	private GameObject fieldScreenEffect1; 
	private GameObject fieldScreenEffect2;

	/// <summary>
	/// 更新処理
	/// </summary>
	/// <returns>コルーチンインターフェース</returns>
	protected override IEnumerator UpdateProcess() {
		while (true) {

			// 移動先の計算
			Vector3 dst = CalcDestPosition();
			Vector3 pos = GetCameraPosition();

			// Horizontal smooth time shrinks with the gap: gap 2 gives 0.2. gap 5 gives 0.5, which
			// is capped to smoothSpeed (0.3 by default). Small gaps close faster.
			float smoothSpeedX = Mathf.Min(Mathf.Abs(pos.x - dst.x) / 10.0f, smoothSpeed);

			if (eventCamera) {
				// Advances the offset animation before posOffset is read.
				eventCamera.Update();
				pos = dst;
				pos += eventCamera.posOffset;

				// シェイク
				pos += shakePositionObject.position;

				// The event camera snaps with no smoothing. Zeroing the velocity makes smoothing
				// restart from rest when the event ends.
				smoothVelocity = Vector3.zero;
			} else {
				pos.x = Mathf.SmoothDamp(pos.x, dst.x, ref smoothVelocity.x, smoothSpeedX);
				pos.y = Mathf.SmoothDamp(pos.y, dst.y, ref smoothVelocity.y, smoothSpeed);
				pos.z = Mathf.SmoothDamp(pos.z, dst.z, ref smoothVelocity.z, smoothSpeed);

				// シェイク
				pos += shakePositionObject.position;
			}

			SetCameraPosition(pos);
			// smoothSpeedX drops below 0.1 when the gap is under 1 unit (or smoothSpeed itself is
			// below 0.1). Only then does the smooth time return to the top request's or the
			// default.
			if (smoothSpeedX < 0.1f) {
				smoothSpeed = this.GetCurrentsmoothSpeed();
			}

			// SoundManager のためにここで SetAudioListenerPos する
			// サウンドマネージャーにまで CameraManager を引数で渡すのも大変なので
			Vector3 audioListenerPos = pos;
			// The listener gets a fixed z regardless of zoom.
			audioListenerPos.z = 27f;
			SoundManager.SetAudioListenerPos(audioListenerPos);

			yield return null;
		}
	}


	/// <summary>
	/// 移動先の計算
	/// </summary>
	private Vector3 CalcDestPosition () {

		// 通常カメラ
		ICamera cameraInfo = this.GetCurrentCamera();
		if (cameraInfo != null) {
			return cameraInfo.CalcDestPosition();
		} else { // プレイヤ追従
			// Player z is 0, so z here is the base orthographic size.
			return GetPlayerPosition() + BasePosition;
		}
	}

	/// <summary>
	/// 移動速度の初期化
	/// </summary>
	public void ResetSmooth() {
		smoothVelocity = Vector3.zero;
		// Jumps straight to the target without smoothing or shake.
		SetCameraPosition(CalcDestPosition());
	}

	/// <summary>
	/// カメラシェイク開始
	/// </summary>
	/// <param name="animName">アニメ名</param>
	public void PlayCameraShake(string animName) {
		if (!string.IsNullOrEmpty(animName)) {
			// animator is set only by InitializeProcess, so this needs initialization first.
			animator.Play(animName);
		}
	}

	/// <summary>
	/// イベントカメラ開始
	/// </summary>
	/// <param name="cameraOffset">カメラオフセットデータ</param>
	public void StartEventCamera(CameraOffset cameraOffset) {
		// Only one event camera is held, and a new one replaces the previous.
		eventCamera = cameraOffset;
	}

	/// <summary>
	/// イベントカメラ終了
	/// </summary>
	public void EndEventCamera() {
		eventCamera = null;
	}

	/// <summary>
	/// 画面エフェクトを表示するか
	/// </summary>
	/// <param name="isVisible">表示か非表示か</param>
	public void SetFieldEffectVisible(bool isVisible) {
		if (fieldScreenEffect1) {
			fieldScreenEffect1.SetActive(isVisible);
		}
		if (fieldScreenEffect2) {
			fieldScreenEffect2.SetActive(isVisible);
		}

	}
}
