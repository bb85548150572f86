/// <summary>
/// Recall while moving. It has the same entry sound, effect and control effect as the land recall,
/// but it derives from PlayerStateMoveBase, so each frame it first applies movement and then runs
/// the recall module and the rubber-ball handling. Both boolean arguments of the stock-skill check
/// are true.
/// </summary>
public class PlayerStateRecallMove : PlayerStateMoveBase
{
    public PlayerStateRecallMove( Player player )
        : base( player )
    {
        this.stockSkillEventCheck = new StockSkillEventCheck( PLDef.recallResrveTime, true, true );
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
        // Move force or air side force is applied before recalling, so the player keeps moving
        // during the recall.
        base.Update();
        this.Player.recallModule.RecallObject();
        // This is the same per-frame rubber-ball handling as in the land recall state.
        if ( this.Player.stockManager.CurrentMold is StockRubberBall )
        {
            this.Player.stockManager.CreateBallFromRubberBall();
        }
    }

    #endregion
}
