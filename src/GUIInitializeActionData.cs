using UnityEngine;

/// <summary>GUI初期化情報</summary>
public class GUIInitializeActionData
{
	/// <summary>
	/// Passed to initializeAction handlers when an entity is created.
	/// </summary>
	public GUIAsset asset;		// 内容設定情報
	public GameObject canvas;	// キャンバス
	public RectTransform item;	// 作成基準アイテム
	public Vector3 offset;		// 相対位置
	public GameObject parentGameObject;	// 親オブジェクト
	public IGUIEntity parentEntity;		// 親ウィンドウ
	public bool active;		// アクティブ
}
