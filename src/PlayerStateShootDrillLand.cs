/// <summary>
/// Drill shot on the ground. Entry creates a drill bullet and its fire object, fires it, and plays
/// the shoot sound and control effect. Update applies nothing, and the stock-skill check chooses
/// the next state. Leaving runs the player's command without calling base.OutState.
/// </summary>
public class PlayerStateShootDrillLand : PlayerStateBase
{
    public PlayerStateShootDrillLand( Player player )
		: base( player )
    {
        this.stockSkillEventCheck = new StockSkillEventCheck( PLDef.defaultResrveTime, true, false );
    }

    #region implemented abstract members of PlayerEventCheckBase

    protected override void EventCheck()
    {
        var nextState = this.stockSkillEventCheck.GetNextState( this.Player );
        if ( null != nextState )
        {
            this.SetNextState( nextState );
        }
    }

    #endregion

    #region implemented abstract members of CharacterState

    public override void Update()
    {
    }

    public override void InState()
    {
        base.InState();
        DrillBullet bullet;
        StockDrillFire fire;

        this.Player.stockManager.CreateDrillBullet( out bullet, out fire );
        // The shot is fired during entry, right after the bullet and fire object are created.
        fire.Fire();
        SoundManager.PosEvent( AK.EVENTS.PLAY_SE_PLAYER_DRILL_SHOOT, this.Player.MainBody.gameObject );

        MainGamePersistData.GameControlEffect.SetEffect( GameControlEffectManager.EffectID.DrillShoot, false );
    }

    public override void OutState()
    {
        this.Player.command.ExecCommand();
    }

    #endregion
}
