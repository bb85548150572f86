/*
 * Runs the player's hit reaction. InState applies knockback, sound, an effect facing the attacker,
 * HP loss and, if the player survives, invincibility, all from Player.LastDamage. The state waits
 * for the animation to end, then clears the damage flag and returns to Wait.
 */
using UnityEngine;

/// <summary>
/// ダメージ受けアクションステート
/// </summary>
public class PlayerStateDamaged : PlayerStateBase
{

    public PlayerStateDamaged(Player player) : base(player) { }

    protected override void EventCheck()
    {
        if (Player.anime.IsEndNowStateAnime(Player, 0))
        {
            // The flag must be cleared here; attack states check it first and would otherwise send
            // the player straight back into this state.
            Player.statusFlag.RemoveFlag(Player.StatusFlag.IsDamaged);
            SetNextState<PlayerStateWait>();
        }
    }

    /// <summary>
    /// Left empty so that no per-frame logic runs while the hit animation plays.
    /// </summary>
    public override void Update()
    { }

    public override void InState()
    {
        base.InState();

        // The knockback argument is the horizontal gap from attacker to receiver: receiver at x 5
        // and attacker at x 3 gives +2, and an attacker on the right gives a negative value.
        Player.moveManager.AddKnockBack(Player.LastDamage.damageRecivePos.x - Player.LastDamage.attackPos.x);
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_PLAYER_DAMAGE, Player.MainBody.gameObject);

        // Rotation 0 when the attacker is to the right of the receiver, otherwise 180; equal x
        // positions give 180.
        var rot = Player.LastDamage.attackPos.x > Player.LastDamage.damageRecivePos.x ? 0 : 180;
        Player.effect.InstantiateInChild("pl_damage_o", Player.MainBody.transform, Quaternion.Euler(0, rot, 0));

        Player.HpManager.SetDamage(Player.LastDamage.damagePoint);

        if (!Player.HpManager.IsDead)
        {
            // Invincibility is granted only if the damage just applied did not kill the player.
            Player.damageState.SetInvincible(PlayerDamageState.InvinsibleTime.Normal);
        }

        Player.FieldProcess.GameControlEffectManager.SetEffect(GameControlEffectManager.EffectID.PlayerDamage, false);
    }

    public override void OutState()
    {
        base.OutState();
    }

    /// <summary>
    /// A dead player gets "Dead" plus the facing suffix; otherwise "Damage" is converted with the
    /// left/right naming.
    /// </summary>
    public string GetStateAnimeName()
    {
        PlayerAnimeManager playerAnimeManager = Player.anime as PlayerAnimeManager;

        if (Player.HpManager.IsDead)
        {
            return "Dead" + PlayerAnimeManager.GetDirSuffix(Player.FrontDir);
        }

        return playerAnimeManager.ConvertLRAnimeName("Damage");
    }

}
