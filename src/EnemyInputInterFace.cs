/*
 * Connects enemy AI to the shared character input system: the left and right move queries go to
 * MoveAI, and the Attack input, added on top of the base setup, asks AttackAI.
 */
using UnityEngine;

public class EnemyInputInterFace : CharacterInputInterfaceBase
{
	private EnemyBase				enemy;

	public EnemyInputInterFace( EnemyBase enemy )
	{
		this.enemy	= enemy;
	}

	protected override bool InputMoveLeft()
	{
		return enemy.MoveAI.IsMoveLeft();
	}

	protected override bool InputMoveRight()
	{
		return enemy.MoveAI.IsMoveRight();
	}

	private bool InputAttack()
	{
		return enemy.AttackAI.IsAttack();
	}

	public override void SetupInterface()
	{
		base.SetupInterface();
		AddInterface< EnemyBase.Input >( EnemyBase.Input.Attack, InputAttack );
	}
}
