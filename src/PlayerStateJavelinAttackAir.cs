/*
 * Javelin attack used in the air: it shoots the same way as the land state, but its stock-skill
 * check gets false as the second argument.
 */
using UnityEngine;

public class PlayerStateJavelinAttackAir : PlayerStateJavelinAttackLand
{
    public PlayerStateJavelinAttackAir( Player player )
        : base( player )
    {
        this.stockSkillEventCheck = new StockSkillEventCheck( PLDef.javelinResrveTime, false, false );
    }
}
