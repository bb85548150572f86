/*
 * Animator hooks for an enemy: while motion move is on, root-motion deltas are added to the Box2D
 * body position with rotation reset to zero, and animation events toggle IsNowMoveStop.
 */
using UnityEngine;

public class EnemyEventBase : MonoBehaviour
{
	protected EnemyBase				enemyBase;

	private void OnAnimatorMove()
	{
		if ( enemyBase && enemyBase.IsMotionMove ) {
			Animator anim	= GetComponent< Animator >();
			if ( anim && enemyBase.MainBody.body ) {
				Box2D.b2Vec2 pos	= enemyBase.MainBody.body.Body.GetPosition();
				pos.x	+= anim.deltaPosition.x;
				pos.y	+= anim.deltaPosition.y;
				enemyBase.MainBody.body.Body.SetTransform( pos, 0.0f );
			}
		}
	}

	private void Move_Start()
	{
		enemyBase.IsNowMoveStop	= false;
	}

	private void Move_Stop()
	{
		enemyBase.IsNowMoveStop	= true;
	}
}
