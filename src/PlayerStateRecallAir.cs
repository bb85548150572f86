/// <summary>
/// Airborne recall with the same behaviour as the land recall, except that false is passed as the
/// check's second argument.
/// </summary>
public class PlayerStateRecallAir : PlayerStateRecallLand
{
    public PlayerStateRecallAir( Player player )
        : base( player )
    {
        this.stockSkillEventCheck = new StockSkillEventCheck( PLDef.recallResrveTime, false, false );
    }
}
