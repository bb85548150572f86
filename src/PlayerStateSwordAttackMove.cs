/// <summary>
/// Sword attack while moving. It combines PlayerStateMoveBase's per-frame movement with a grounded
/// sword attack, and on entry it activates the sword object, starts the attack and plays
/// "SwordAttackMove". Its stock-skill check receives 0 as the first argument, where the land and
/// air states pass the default reserve time.
/// </summary>
public class PlayerStateSwordAttackMove : PlayerStateMoveBase
{
    private PlayerSwordAttack swordAttack;


    public PlayerStateSwordAttackMove( Player player )
		: base( player )
    {
        this.swordAttack = new PlayerSwordAttack( this.Player, false );
        this.stockSkillEventCheck = new StockSkillEventCheck( 0, true, true );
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
	#region implemented abstract members of PlayerStateMoveBase
    public override void Update()
    {
        // Movement runs before the sword's damage timer on each frame.
        base.Update();
        this.swordAttack.Update();
    }

	#endregion
	#region implemented abstract members of CharacterState
    public override void InState()
    {
        base.InState();
        this.Player.swordAnimator.gameObject.SetActive( true );
        this.swordAttack.Start();
        PostSowrdAnime();
    }

    public override void OutState()
    {
        // base.OutState here is PlayerStateMoveBase's, which switches high friction back on before
        // the attack ends.
        base.OutState();
        this.swordAttack.End();
        this.Player.swordAnimator.gameObject.SetActive( false );
    }

	#endregion

    protected virtual void PostSowrdAnime()
    {
        this.Player.swordAnimator.Play( "SwordAttackMove", 0, 0.0f );
    }
}
