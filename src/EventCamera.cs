using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Box2D;

/// <summary>
/// カメラタイプ
/// </summary>
public enum CameraType
{
    /// <summary>
    /// Player follows the player with an offset. Center centres on the zone's own position.
    /// </summary>
    Player,
    Center,
}

/// <summary>
/// イベントカメラ
/// </summary>
public class EventCamera : MonoBehaviour, IBeginContactB2D, IEndContactB2D, ICamera, IInitializableObject {
	/// <summary>
	/// カメラ視点タイプ
	/// </summary>
	public CameraType type;

	/// <summary>
	/// オフセット
	/// </summary>
	public Vector3 offset = new Vector3();

	/// <summary>
	/// 追いつく速さ
	/// </summary>
	public float smoothSpeed = 0.3f;	// public floatにしないと、設定しても反映されない

	/// <summary>
	/// カメラマネージャー
	/// </summary>
	internal CameraManager CameraManager { get; set; }

	/// <summary>
	/// パラメータ初期化処理
	/// </summary>
	/// <param name="manager">オブジェクト初期化マネージャー</param>
	public void InitializeParam(ObjectInitializeManager manager) {
		CameraManager = manager.FieldProcess.CameraManager;
	}

	/// <summary>
	/// プロセス初期化
	/// </summary>
	/// <returns>コルーチンインターフェース</returns>
	public IEnumerator InitializeProcess () {

		PhysicsObject po = GetComponent<PhysicsObject>();
		// Contact callbacks can only be registered once physics is set up.
		while(!po.IsPhysicsInitialized) {
			yield return null;
		}
		po.AddBeginContact(this);
		po.AddEndContact(this);
		yield return null;
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	public void Update() {
		GetComponent<BoxFixtureB2D>().SetDrawAreaBox();
	}

	/// <summary>
	/// コンタクト開始コールバック
	/// </summary>
	/// <param name="contact">コンタクト</param>
	public void BeginContact(b2Contact contact) {
		// Each contact begin pushes this zone. Several overlapping contacts push duplicates, and
		// each end removes only one.
		CameraManager.AddRequestList (this);
	}

	/// <summary>
	/// コンタクト終了コールバック
	/// </summary>
	/// <param name="contact">コンタクト</param>
	public void EndContact(b2Contact contact) {
		CameraManager.RemoveRequestList (this);
	}

	/// <summary>
	/// 移動先の計算
	/// </summary>
	/// <returns>移動先</returns>
	public Vector3 CalcDestPosition () {
		if (type == CameraType.Player) { // プレイヤ追従
			// offset.z adds to the base orthographic size.
			return CameraManager.GetPlayerPosition() + CameraManager.BasePosition + offset;
		} else { // 固定
			Vector3 o = offset;
			// Keeps the size offset at least 1: offset.z 0 becomes 1.
			o.z = Mathf.Max(1f, o.z);
			// The zone's own z is added too, so the resulting size is transform z plus the clamped
			// offset.
			return transform.position + o;
		}
	}

	/// <summary>
	/// スムーススピード
	/// </summary>
	public float SmoothSpeed { get { return smoothSpeed; } }

	/// <summary>
	/// 初期化フラグ
	/// </summary>
	public bool IsEndInitialize { get; set; }

	/// <summary>
	/// 最終初期化フラグ
	/// </summary>
	public bool IsEndInitializeLast { get; set; }

	/// <summary>
	/// シーケンスアップデーター
	/// </summary>
	public IEnumerator[] SequenceUpdater { get; set; }
}
