/*
 * Javelin attack state for a grounded player. Entry creates a javelin, removes field javelins
 * according to the skill manager's javelin count, plays the shoot sound and triggers the javelin
 * control effect. Each event check asks the stock-skill check for a next state, and leaving runs
 * the player's command object after the base exit.
 */
using UnityEngine;

public class PlayerStateJavelinAttackLand : PlayerStateMoveBase
{
    public PlayerStateJavelinAttackLand( Player player )
        : base( player )
    {
        this.stockSkillEventCheck = new StockSkillEventCheck( PLDef.javelinResrveTime, true, false );
    }

    #region implemented abstract members of PlayerEventCheckBase

    protected override void EventCheck()
    {
        // The state stays put while the check returns null; any non-null type becomes the next
        // state.
        var nextState = this.stockSkillEventCheck.GetNextState( this.Player );
        if ( null != nextState )
        {
            this.SetNextState( nextState );
        }
    }

    #endregion

    #region implemented abstract members of CharacterState

    public override void InState()
    {
        base.InState();
        // The new javelin is created before field javelins are destroyed, so the count passed
        // below is applied after creation.
        this.Player.stockManager.CreateJavelin();
        this.Player.stockManager.DestroyFieldJavelin( this.Player.skillManager.JavelinCreateNum );
        SoundManager.PosEvent( AK.EVENTS.PLAY_SE_PLAYER_JAVELIN_SHOOT, this.Player.MainBody.gameObject );

        MainGamePersistData.GameControlEffect.SetEffect( GameControlEffectManager.EffectID.JavelinShoot, false );
    }

    public override void OutState()
    {
        base.OutState();
        this.Player.command.ExecCommand();
    }

    #endregion
}
