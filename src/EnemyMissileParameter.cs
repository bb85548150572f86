/*
 * Inspector-tunable settings read by EnemyMissile; size is the level a player's stock must reach
 * to break the missile.
 */
using UnityEngine;

public class EnemyMissileParameter : MonoBehaviour
{
	public Stock.Size	size;
	public float		shootSpeed		= 8.0f;		//発射速度
	public int			homingWaitTime	= 30;		//誘導開始待機時間（誘導中の初速ベクトルが維持される時間）
	public int			homingWaitX		= 3;		//誘導開始待機時間_X速度
	public int			homingWaitY		= 8;		//誘導開始待機時間_Y速度
	/// <summary>
	/// This value divides the steering correction, so larger values turn slower.
	/// </summary>
	public float		homingRate		= 20.0f;	//誘導率（誘導開始待機中の初速ベクトルが維持される時間）
	public int			lifeTime		= 120;		//誘導開始後の残り時間
	public int			guardTime		= 3;		//ガードされた時の処理時間
	public float		guardSpeed		= 2.0f;		//跳ね返り速度

	public EnemyMissileParameter()
	{
		size		= Stock.Size.M;
	}
}
