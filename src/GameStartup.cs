/*
 * Runs once when the game loads: it sets up the static data tables, then creates the root object
 * that hosts ProcessRootObject and fixes the frame rate.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using LitJson;

public class GameStartup {
	[RuntimeInitializeOnLoadMethod]
	static void GameStart() {
		// デフォルトの値だと処理落ちが多いのでサイズを増やしておく
		Profiler.maxNumberOfSamplesPerFrame = 1024 * 1024 * 8;

		// フレーム数の読み込み
		VolatilityData.Initialize();

		Debug.Log( "game start" );

		// ゲームデータ管理のセットアップ
		GameData.Setup();
		Message.Setup();
		ItemData.Setup();

		BlockData.Setup();

		SkillDB.Setup();

		var go = new GameObject( "Game Main" );
		go.AddComponent<ProcessRootObject>();
		go.tag = ProcessRootObject.Tag;
		// Game time then advances exactly 1/60 s per rendered frame, regardless of real time.
		Time.captureFramerate = Frame.FPS;
	}
}
