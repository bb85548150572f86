using UnityEngine;

/// <summary>
/// 次回アップデート情報（StreamingAssets/updateinfo のアセット）
/// </summary>
public class UpdateInfo : ScriptableObject {
	public string nextUpdateDate;
}
