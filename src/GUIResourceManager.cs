/*
 * Loads GUI prefabs asynchronously and creates window entities from them. InitializeCanvas drives
 * Initialize, which lists the root assets and queues a Resources.LoadAsync request for each asset
 * path (children and elements included) whose object is not already in the scene. It waits until
 * every request is done, then initializes each asset tree with the scene object or the loaded
 * prefab. Instantiate searches the assets array built there, so it can only succeed after loading
 * has finished.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// GUIリソースを読み込むためのクラス
/// </summary>
public class GUIResourceManager {
	private GUIAsset[] assets = null;
	
	private Dictionary<string, ResourceRequest> requests = null;
	
	public IEnumerator InitializeCanvas()
	{
		EnumerateUpdate updater = new EnumerateUpdate(Initialize());
		while (updater.MoveNext()) {
			yield return null;
		}
	}

	private IEnumerator Initialize()
	{
		assets = new GUIAsset[]{
			new GUIAsset("Prefabs/Application/UI/mask"){
				className = "GUIMaskPanel",
				color = new Color(0.0f, 0.0f, 0.0f, 0.5f),
			},
			//初期参照するべきアセット
			GUIStageNameWindow.GetDefaultPresetAsset(),
			GUIMenubar.GetDefaultPresetAsset(),
			GUIInputWindow.GetDefaultPresetAsset(),
			GUIErrorWindow.GetDefaultPresetAsset(),
			GUIComboBoxWindow.GetDefaultPresetAsset(),
			GUIYesNoWindow.GetDefaultPresetAsset(),
			GUITabWindow.GetDefaultPresetAsset(),
			GUIWarningWindow.GetDefaultPresetAsset(),
			GUIUploadWindow.GetDefaultPresetAsset(),
		};
		//リクエスト情報を作る
		requests = new Dictionary<string, ResourceRequest>();
			for (int i = 0;i < assets.Length; i++) {
				LoadRequest(assets[i]);
			}
		//全てのアセット情報が読み込み終わるまで待つ
		yield return new WaitCondition(() => LoadAsync());
		WaitCondition wait = new WaitCondition(LoadAsync);
		while (wait.MoveNext()) {
			yield return null;
		}
			for (int i = 0; i < assets.Length; i++) {
				Initialize(assets[i]);
		}
	}
	private  void LoadRequest(GUIAsset asset)
	{
		string path = asset.path;

		//もし規定のオブジェクトがなかったら用意する。
		string name = Regex.Replace(path, ".*/", string.Empty);
		GameObject obj = GameObject.Find(name);
		// Requests are keyed by path, so an asset met more than once is requested only once.
		if (obj == null && !requests.ContainsKey(path)) {
			requests[path] = Resources.LoadAsync(path, typeof(GameObject));
		}
		if (asset.child != null) {
			foreach (GUIAsset child in asset.child) {
				LoadRequest(child);
			}
		}
		if (asset.element != null) {
			foreach (GUIAsset element in asset.element) {
				LoadRequest(element);
			}
		}
	}
	
	private  bool LoadAsync()
	{
		// True only when every request is done; an empty dictionary counts as done.
		foreach (ResourceRequest request in requests.Values) {
			if (!request.isDone)
				return false;
		}
		return true;
	}
	
	private void Initialize(GUIAsset asset)
	{
		string path = asset.path;

		//もし規定のオブジェクトがなかったら用意する。
		string name = Regex.Replace(path, ".*/", string.Empty);
		GameObject obj = GameObject.Find(name);
		if (obj == null) {
			// Falls back to the loaded prefab only when no scene object exists, the same case in
			// which LoadRequest queued a request.
			obj = requests[path].asset as GameObject;
		}
		asset.Initialize(obj, false);
		if (asset.child != null) {
			foreach (GUIAsset child in asset.child) {
				Initialize(child);
			}
		}
		if (asset.element != null) {
			foreach (GUIAsset element in asset.element) {
				Initialize(element);
			}
		}
	}
	/// <summary>
	/// 指定されたインスタンスを作成する
	/// </summary>
	/// <param name="isMask">選択不可にするマスクを作るかどうか</param>
	/// <param name="isActive">表示状況</param>
	/// <returns>作られたエンティティ</returns>
	public Entity Instantiate<Entity>(bool isMask = false, bool isActive = false) where Entity : IGUIEntity, new()
	{
		for (int i = 0;i < assets.Length; i++) {
			// Matches the requested entity type against the type named by each asset's className;
			// if no asset matches, default(Entity) is returned.
			if (Type.GetType(assets[i].className) != typeof(Entity))
				continue;
			//見つけた
			GUIAsset asset = assets[i];
			GameObject obj = asset.InstantiateRootObject();
			Entity entity = (Entity)asset.InstantiateEntity(null);
			if (isMask) {
				//マスクを作成して登録
				for (int j = 0; j < assets.Length; j++) {
					if (Type.GetType(assets[j].className) != typeof(GUIMaskPanel))
						continue;
					GUIAsset mask = assets[j];
					IGUIEntity maskEntity = mask.InstantiateEntity(null);
					maskEntity.Initialize(new GUIInitializeActionData(){
						item = mask.InstantiateItem(),
						parentGameObject = obj,
						asset = mask
					});
					maskEntity.selfItem.SetActive(isActive);
					break;
				}
			}
			//作成したエンティティを初期化する
			entity.Initialize(new GUIInitializeActionData(){
				canvas = obj,
				item = asset.InstantiateItem(),
				parentGameObject = obj,
				asset = asset,
				active = true
			});
			return entity;
		}
		return default(Entity);
	}

	public static RectTransform GetItemTransform(RectTransform parent)
	{
		// Returns the first child that is a RectTransform, or null when none is.
		for (int i = 0; i < parent.childCount; i ++) {
			RectTransform obj = parent.GetChild(i) as RectTransform;
			if (obj)
				return obj;
		}
		return null;
	}
}

/// <summary>
/// GUIEntityのコマンドの引数を入力管理用クラスに渡すためのクラス
/// </summary>
public class GUICommandParameter<Action> : IGUIListenerParameter {
	/// <summary>
	/// Action is this class's type parameter, not System.Action; actionType records it and commands
	/// holds the delegates given.
	/// </summary>
	public GUICommandParameter(params Action[] parameter)
	{
		actionType = typeof(Action);
		commands = parameter;
	}

	public Type actionType { get; set; }

	public IEnumerable commands { get; set; }
}
