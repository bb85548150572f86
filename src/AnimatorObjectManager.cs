using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// アニメーターオブジェクトマネージャー
/// </summary>
class AnimatorObjectManager : ProcessBase {

	bool isAutoCollect;


	/// <summary>
	/// アニメーターオブジェクトのリスト
	/// </summary>
	List<AnimatorObject> objectList = new List<AnimatorObject>();


	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="processName">プロセス名</param>
	/// <param name="isAutoCollect">自動収集するか</param>
	public AnimatorObjectManager(string processName, bool isAutoCollect) : base(processName) {
		this.isAutoCollect = isAutoCollect;
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <returns>コルーチンインターフェース</returns>
	protected override IEnumerator InitializeProcess() {

		if (isAutoCollect) {
			// Scans the scene once at initialization; objects created later must be passed to Add.
			foreach (GameObject obj in GameObject.FindObjectsOfType(typeof (GameObject))) {
				Add(obj);
			}
		}

		yield return null;
	}
	

	/// <summary>
	/// オブジェクトの追加
	/// </summary>
	/// <param name="obj">オブジェクト</param>
	/// <returns>アニメーターオブジェクト</returns>
	public AnimatorObject Add(GameObject obj) {
		Animator animator = obj.GetComponent<Animator>();
		// Returns null for objects without an Animator or tagged GameController.
		if (animator && obj.tag != "GameController") {
			AnimatorObject ao = obj.GetComponent<AnimatorObject>();
			if (ao == null) {
				ao = obj.AddComponent<AnimatorObject>();
			}
			ao.Initialize(animator);
			// Adding the same object twice lists it twice, so it is stepped twice per frame.
			objectList.Add(ao);
			return ao;
		}

		return null;
	}


	/// <summary>
	/// 更新処理
	/// </summary>
	/// <returns>コルーチンインターフェース</returns>
	protected override IEnumerator UpdateProcess() {

		while (true) {

			foreach (AnimatorObject obj in objectList) {
				obj.UpdateAnimation();
			}

			yield return null;
		}
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	/// <returns>コルーチンインターフェース</returns>
	protected override IEnumerator PauseUpdateProcess() {

		while (true) {

			foreach (AnimatorObject obj in objectList) {
				// During a pause only objects flagged isNoPause keep stepping.
				if (obj.isNoPause) {
					obj.UpdateAnimation();
				}
			}

			yield return null;
		}
	}

	protected override void StartPause () {
		// StartPause skips objects flagged isNoPause; EndPause resumes every listed object.
		foreach (AnimatorObject obj in objectList) {
			if (!obj.isNoPause) {
				obj.Pause();
			}
		}
	}
	
	protected override void EndPause() {
		foreach (AnimatorObject obj in objectList) {
			obj.Pause(false);
		}
	}
}
