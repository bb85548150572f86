/*
 * Runs crouching, with the attack and special action checks available from it. While crouched,
 * holding jump on a footing with a pass-through fixture drops the player through it: the fixture's
 * contact is disabled, its collision group is refreshed, and the player's vertical velocity is
 * changed. isFall makes this happen at most once per entry.
 */
using UnityEngine;

/// <summary>
/// しゃがみアクションステート
/// </summary>
public class PlayerStateDuck : PlayerStateLookBase
{
    #region Variables
    bool isFall;
    #endregion



    public PlayerStateDuck(Player player) : base(player)
    {
        // Supplies the event checks used by the base class, so attacks can start from a crouch;
        // their state picks resolve to land variants, as Duck is neither an air nor a move state.
        attackEventCheck = new AttackEventCheck();
        specialActionEventCheck = new SpecialActionEventCheck();
    }

    public override void InState()
    {
        base.InState();
        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_PLAYER_DUCK, Player.MainBody.gameObject);
        // Reset on every entry so the drop-through can be used again after crouching anew.
        isFall = false;
    }

    protected override string GetAnimeBaseName()
    {
        return "Duck";
    }

    protected override Player.Input GetStateInput()
    {
        return Player.Input.Duck;
    }

    public override void Update()
    {
        base.Update();

        if (isFall) { return; }

        if (Player.input[Player.Input.JumpHold])
        {
            // Nothing happens when the player has no footing object.
            var ob = Player.footingManager.FootingObject;
            if (ob)
            {
                foreach (var fa in ob.fixtures)
                {
                    if (fa.IsThroughPlatform)
                    {
                        var vel = Player.MainBody.LinearVelocity;
                        // Adds 1 to the vertical velocity: a velocity y of 0 becomes 1.
                        vel.y += 1;
                        Player.MainBody.LinearVelocity = vel;

                        // Disables contact on this one fixture only; other fixtures of the same
                        // body keep colliding.
                        fa.IsContactDisable = true;
                        fa.IsContact = false;
                        ContactListenerB2D.SetCollisionGroupState(fa.Body, fa);

                        isFall = true;

                        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_PLAYER_DUCK_OFF, Player.MainBody.gameObject);
                        // Stops after the first pass-through fixture, so the velocity change is
                        // applied once.
                        break;
                    }
                }
            }

        }
    }

}
