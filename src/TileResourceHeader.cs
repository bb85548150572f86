using UnityEngine;


//８方向で番号決定
//0123.フィールドパターン(１パターンへり)
//S角４つ(４パターンへり)
//W下X左４４(８パターンへり)　(ＰＮ・・Ｙ＞Ｘの大きさでランダムチョイス)

/// <summary>
/// 各地形プレハブの上位に付けるとスクリプトを取得しやすくするため、１経由できるスクリプトにしてします
/// </summary>
public class TileResourceHeader : MonoBehaviour
{
	public string prefabName;									// プレハブの名前
	public string spriteName;									// 地形で使用するスプライトの名前
	/// <summary>
	/// Holds one count for each of 16 tile patterns. Each defaults to 1, which means one variant
	/// per pattern.
	/// </summary>
	public int[] PatternNum = { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };	// 地形タイル使用するパターン数
	public bool isThrough;										// "下から通過可能"のプロパティ
	public MaterialParam.MaterialType mainType;					// 地面プロパティ
	/// <summary>
	/// SameMain uses mainType for footstep sounds.
	/// </summary>
	public MaterialParam.MaterialType footStepType = MaterialParam.MaterialType.SameMain;	// 足音プロパティ
	public bool isGrowOneDirection;
}
