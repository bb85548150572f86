/// <summary>
/// Recall state on the ground. Entry plays the recall sound, attaches the recall effect to the body
/// and triggers the recall control effect. Each frame it runs the recall module and, while the
/// current stock mold is a rubber ball, creates a ball from it. The stock-skill check decides when
/// to leave, and RecallAir inherits all of this.
/// </summary>
public class PlayerStateRecallLand : PlayerStateBase
{
    public PlayerStateRecallLand( Player player )
        : base( player )
    {
        this.stockSkillEventCheck = new StockSkillEventCheck( PLDef.recallResrveTime, true, false );
    }

    #region implemented abstract members of CharacterState

    public override void InState()
    {
        base.InState();
        SoundManager.PosEvent( AK.EVENTS.PLAY_SE_PLAYER_RECALL, this.Player.MainBody.gameObject );
        this.Player.effect.InstantiateInChildDir( "pl_recall_o", this.Player.MainBody.transform );
        MainGamePersistData.GameControlEffect.SetEffect( GameControlEffectManager.EffectID.Recall, false );
    }

    #endregion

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
        this.Player.recallModule.RecallObject();
        // The mold type is checked every frame, so the ball creation runs on each frame the
        // current mold is a rubber ball.
        if ( this.Player.stockManager.CurrentMold is StockRubberBall )
        {
            this.Player.stockManager.CreateBallFromRubberBall();
        }
    }

    #endregion
}
