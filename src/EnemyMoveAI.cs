/*
 * Default movement decision: the enemy moves toward the player's side while the player is in
 * search range, and requests no direction once within MoveDistance horizontally.
 */
using UnityEngine;

public class EnemyMoveAI : EnemyModuleBase
{
	public EnemyMoveAI( EnemyBase enemy, CheckPlayerInfo playerInfo ) : base( enemy )
	{
		this.playerInfo = playerInfo;
	}

	protected CheckPlayerInfo playerInfo;

	public override void UpdateModule()
	{
	}

	//移動範囲にいるか
	private bool IsMoveRange()
	{
		return playerInfo.InSearchRange() && playerInfo.GetPlayerDistanceX() > Enemy.MoveDistance;
	}

	public virtual bool IsMoveLeft()
	{
		return playerInfo.IsPlayerLeft() && IsMoveRange();
	}

	public virtual bool IsMoveRight()
	{
		return playerInfo.IsPlayerRight() && IsMoveRange();
	}
}
