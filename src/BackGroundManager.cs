using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;


public class BackGroundManager : ProcessBase {

	/// <summary>
	/// メインプロセス
	/// </summary>
	public MainGameProcess MainProcess { get; private set; }	


	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="processName">プロセス名</param>
	public BackGroundManager(string processName, MainGameProcess mainProcess) : base(processName) {
		MainProcess = mainProcess;
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <returns>コルーチンインターフェース</returns>
	protected override IEnumerator InitializeProcess() {
		// Loads the area theme's bgPrefabPath under Resources/Prefabs. The instance is not kept,
		// so this manager has no handle to it afterwards.
		UnityEngine.Object bg = Resources.Load("Prefabs/" + MainProcess.StageBuilder.GetAreaThemeData(MainProcess.AreaId).bgPrefabPath);
		GameObject.Instantiate(bg);
		yield return null;
	}
}
