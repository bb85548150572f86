/*
 * Drill shot fired in the air. It reuses the land state's firing and exit and then pushes the
 * player backward horizontally.
 */
using UnityEngine;

public class PlayerStateShootDrillAir : PlayerStateShootDrillLand
{
    private const float nockBakcSpeed = 3f;

    public PlayerStateShootDrillAir( Player player )
        : base( player )
    {
        this.stockSkillEventCheck = new StockSkillEventCheck( PLDef.defaultResrveTime, false, false );
    }

    #region implemented abstract members of CharacterState

    public override void InState()
    {
        // The drill is fired by base.InState before the knockback velocity is set.
        base.InState();

        Box2D.b2Vec2 velocity = this.Player.MainBody.LinearVelocity;
        // Vertical velocity is kept, but X is set to 3 against the facing: -3 when facing right
        // and +3 when facing left.
        velocity.x = (	this.Player.FrontDir == CharacterBase.Dir.Right ? -nockBakcSpeed	: nockBakcSpeed );

        this.Player.MainBody.LinearVelocity = velocity;
    }

    #endregion
}
