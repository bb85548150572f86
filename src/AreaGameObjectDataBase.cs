using UnityEngine;

/// <summary>
/// レベル内の一つのエリアデータ
/// レイアウトやプレハブの名前などGameObjectデータをシリアライズ化する際に引き継がれる
/// </summary>
[System.Serializable]
public class AreaGameObjectDataBase
{
	/// <summary>
	/// Carries the uniqueID, parentID, type and transform that AddGameObjectHeader applies.
	/// </summary>
	public AreaObjectDataHeader header;	//共通ヘッダー

	public string ItemID;
};
