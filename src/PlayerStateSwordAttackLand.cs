/// <summary>
/// Ground sword attack. Entry starts the sword attack, shows the sword animator and plays its clip.
/// Each frame advances the attack's damage timer, and exit ends the attack and hides the sword
/// object. The clip comes from PostSowrdAnime so subclasses can change it.
/// </summary>
public class PlayerStateSwordAttackLand : PlayerStateBase
{
    /// <summary>
    /// This is protected so the air variant can replace it in its own constructor after this one
    /// has run.
    /// </summary>
    protected PlayerSwordAttack swordAttack;

    public PlayerStateSwordAttackLand( Player player )
        : base( player )
    {
        this.swordAttack = new PlayerSwordAttack( this.Player, false );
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
        this.swordAttack.Update();
    }

    public override void InState()
    {
        base.InState();
        this.swordAttack.Start();
        this.Player.swordAnimator.gameObject.SetActive( true );
        // The clip is played after the sword object is activated, because an Animator on an
        // inactive GameObject does not play.
        PostSowrdAnime();
    }

    public override void OutState()
    {
        base.OutState();
        // End runs on every exit, including exits before the damage frame is reached.
        this.swordAttack.End();
        this.Player.swordAnimator.gameObject.SetActive( false );
    }

    #endregion

    protected virtual void PostSowrdAnime()
    {
        this.Player.swordAnimator.Play( "SwordAttackLand", 0, 0.0f );
    }
}
