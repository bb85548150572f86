/*
 * Answers questions about the player relative to one enemy: horizontal and vertical distance,
 * side, whether the player is in front, current stock size and position. Every answer is read
 * fresh from the transforms on each call, so UpdateModule has nothing to do. The attack and move
 * AIs share one instance and build their decisions from these queries.
 */
using UnityEngine;

public class CheckPlayerInfo : EnemyModuleBase
{

	public CheckPlayerInfo( EnemyBase enemy ) : base( enemy )
	{
	}

	public override void UpdateModule()
	{
	}

	// プレイヤーとの距離を取得する（X）
	public float GetPlayerDistanceX()
	{
		return Mathf.Abs( Enemy.transform.position.x - Enemy.characterManager.Player.transform.position.x );
	}

	//プレイヤーとの距離を取得する（Y）
	public float GetPlayerDistanceY()
	{
		return Mathf.Abs( Enemy.transform.position.y - Enemy.characterManager.Player.transform.position.y );
	}

	//プレイヤーが索敵範囲にいるか判定する（X,Y）
	public bool InSearchRange()
	{
		// Both distances must be strictly below SearchRange, and during a field event the result
		// is always false.
		return !IsPause() && ( GetPlayerDistanceX() < Enemy.SearchRange.x && GetPlayerDistanceY() < Enemy.SearchRange.y );
	}

	public bool IsPause()
	{
		return Enemy.FieldProcess.IsNowEvent();
	}

	public bool IsPlayerFront()
	{
		// Equal X positions count as neither left nor right, so the player is then not in front.
		return ( Enemy.FrontDir == CharacterBase.Dir.Left && IsPlayerLeft() ) || ( Enemy.FrontDir == CharacterBase.Dir.Right && IsPlayerRight() );
	}

	//自分の左にプレイヤーがいるか
	public bool IsPlayerLeft()
	{	
		// プレイヤーが左にいるかを確認する
		return  Enemy.transform.position.x > Enemy.characterManager.Player.transform.position.x;
	}

	//自分の右にプレイヤーがいるか
	public bool IsPlayerRight()
	{
		// プレイヤーが右にいるかを確認する
		return  Enemy.transform.position.x < Enemy.characterManager.Player.transform.position.x;
	}

	public Stock.Size GetPlayerStockSize()
	{
		return Enemy.characterManager.Player.stockManager.CurrentMold.StockSize;
	}

	public Vector2 GetPlayerPosition()
	{
		return Enemy.characterManager.Player.transform.position;
	}
}
