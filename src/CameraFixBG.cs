using UnityEngine;
using System.Collections;

/// <summary>
/// カメラの向きの固定BG
/// </summary>
public class CameraFixBG : MonoBehaviour, IFieldObject, IInitializableObject {

	/// <summary>
	/// フィールドオブジェクトマネージャー
	/// </summary>
	private FieldObjectManager fieldObjectManager;

	/// <summary>
	/// カメラマネージャー
	/// </summary>
	internal CameraManager CameraManager { get; set; }

	/// <summary>
	/// アクション
	/// </summary>
	/// <returns>コルーチンインターフェース</returns>
	protected IEnumerator Action () {
		while (true) {

			// エフェクトの一番下が歪むと気になるので、BGを大きめにしてごまかす
			Vector3 pos = CameraManager.GetCameraPosition();
			// Scale follows the orthographic size: size 10 gives scale 2, so the backdrop covers
			// the same screen area at any zoom.
			this.transform.localScale = new Vector3( pos.z / 5.0f, pos.z / 5.0f, 1.0f);
			// x and y track the camera, and z is pinned to 3.
			pos.z = 3f;
			this.transform.position = pos;

			yield return null;
		}
	}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public CameraFixBG() {
		// The iterator body does not run until the first MoveNext, so CameraManager is read only
		// then. InitializeParam must come first.
		Updater = Action();
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <param name="manager">オブジェクト初期化マネージャー</param>
	public void InitializeParam(ObjectInitializeManager manager) {

		CameraManager = manager.FieldProcess.CameraManager;

		fieldObjectManager = manager.FieldObjectManager;
		fieldObjectManager.Add(this);
	}

	/// <summary>
	/// プロセス初期化
	/// </summary>
	/// <returns>コルーチンインターフェース</returns>
	public IEnumerator InitializeProcess() {
		yield return null;
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	/// <returns>MoveNext</returns>
	public bool MoveNext() {
		// Action loops forever, so this never returns false.
		return Updater.MoveNext();
	}

	/// <summary>
	/// アップデーター
	/// </summary>
	/// <returns>IEnumerator</returns>
	protected IEnumerator Updater { private get; set; }

	/// <summary>
	/// 初期化フラグ
	/// </summary>
	public bool IsEndInitialize { get; set; }

	/// <summary>
	/// シーケンスアップデーター
	/// </summary>
	public IEnumerator[] SequenceUpdater { get; set; }

}
