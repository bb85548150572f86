/// <summary>
/// Air sword attack: it builds its sword attack with the in-air flag so the air blade effects are
/// used, and it plays the "SwordAttackAir" clip in place of the land clip.
/// </summary>
public class PlayerStateSwordAttackAir : PlayerStateSwordAttackLand
{
    public PlayerStateSwordAttackAir( Player player )
        : base( player )
    {
        this.swordAttack = new PlayerSwordAttack( this.Player, true );
        this.stockSkillEventCheck = new StockSkillEventCheck( PLDef.defaultResrveTime, false, false );
    }

    protected override void PostSowrdAnime()
    {
        this.Player.swordAnimator.Play( "SwordAttackAir", 0, 0.0f );
    }
}
