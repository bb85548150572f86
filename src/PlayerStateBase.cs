/// <summary>
/// Base of the player's states: holds the player and the event checks a state uses. Entering a
/// state resets its special action check, so a recall repeats only after a delay.
/// </summary>
public abstract class PlayerStateBase : CharacterState
{
    protected AttackEventCheck attackEventCheck;
    protected SpecialActionEventCheck specialActionEventCheck;
    protected StockSkillEventCheck stockSkillEventCheck;

    public PlayerStateBase( Player player )
    {
        this.Player = player;
    }

    public Player Player { get; private set; }

    public override void InState()
    {
        if ( null != this.specialActionEventCheck )
        {
            this.specialActionEventCheck.Reset( this.LastState );
        }
    }
}
