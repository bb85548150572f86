/*
 * Recoil after a dash: the enemy is launched upward and away from the way it faces, then returns
 * to waiting when the impact animation ends or a crash is requested.
 */
using UnityEngine;
using Box2D;

public class EnemyStateImpact : EnemyStateBase
{
    public EnemyStateImpact(EnemyBase enemy) : base(enemy) { }

    protected override void EventCheck()
    {
        if(Enemy.anime.IsEndNowStateAnime(Enemy, 0) || Enemy.IsCrashRequest) {
            SetWaitState();
            Enemy.IsGuarded = false;
        }
    }

    public override void Update()
    {
    }

    public override void InState()
    {
        // Facing left gives x of +4, so the recoil always points opposite the facing.
        var velocity = new b2Vec2((Enemy.FrontDir == EnemyBase.Dir.Left ? 4f : -4f), 8f);
        Enemy.MainBody.body.Body.SetLinearVelocity(velocity);
        Enemy.ActionImpact();
    }
}
