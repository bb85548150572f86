/*
 * Stores a prefab's name and flags that tell loaders to keep its scale or rotation.
 */
using UnityEngine;

/// <summary>
/// それぞれのResourcesフォルダで使用する
/// プレハブをインスタンス化したときに
/// 必要なデータを保存しておくためのスクリプト
/// </summary>
public class ObjResourceHeader : MonoBehaviour
{
	public string prefabName;
	public bool isFixScale;
	public bool isFixRotation;
	public bool isParticleObject;
}
