/*
 * Aim before a dive: on entry the enemy stores the angle toward the player. Each frame, the body
 * angle closes 20% of the gap to it until the animation ends and the dive starts.
 */
using UnityEngine;

public class EnemyStateAttackStart : EnemyStateBase{
	
	float angle = 0;
	
	public EnemyStateAttackStart(EnemyBase enemy)
		:	base(enemy)
	{
		
	}
	
	protected override void EventCheck() {
		if(Enemy.IsCrashRequest)
		{
			SetWaitState();
			Enemy.IsGuarded = false;
			Enemy.SetAttackNumber(0);
		}
		else if(Enemy.anime.IsEndNowStateAnime(Enemy)){
			SetNextState<EnemyStateAttackLoop>();
		}
	}
	
	public override void Update(){
		SetKnockBack();
		UpdateKnockBack(Enemy.KnockBackDecRate, true);

		float pAngle = Enemy.GetComponent<PhysicsObject>().Angle;
		Enemy.GetComponent<PhysicsObject>().Angle +=(angle-pAngle)*0.2f;
	}

	private float GetAim(Vector2 p1 ,Vector2 p2)
	{
		float dx = p2.x - p1.x;
		float dy = p2.y - p1.y;
		float rad = Mathf.Atan2(dy,dx);
		// Atan2 measures the direction from +x; adding π/2 makes a downward dive line up, e.g. a
		// player straight below gives -π/2 + π/2 = 0.
		return rad + Mathf.PI/2;
	}

	public override void InState()
	{
		SetTurn();
		Enemy.AttackInterval = Enemy.AttackIntFrame;
		Enemy.ActionAttack01();
		Enemy.SetAttackNumber(1);

		angle = GetAim(Enemy.transform.position,Enemy.PlayerInfo.GetPlayerPosition());
	}
}
