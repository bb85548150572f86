/*
 * Time-warp state. Entering makes the player's physics body static and reserves a warp event from
 * the player's position to the last tachyon position. Because its event check is empty, the state
 * never picks a next state by itself.
 */
using Box2D;
using UnityEngine;

public class PlayerStateTimeWarp : PlayerStateWait
{
    public PlayerStateTimeWarp( Player player )
        : base( player )
    {
    }

    #region implemented abstract members of PlayerStateWait

    /// <summary>
    /// This is left empty so that no input, damage or fall causes a transition from this state.
    /// </summary>
    protected override void EventCheck()
    {
    }

    public override void InState()
    {
        base.InState();

        // A static body is not moved by the physics simulation, so the player stays in place.
        this.Player.MainBody.body.BodyType = b2BodyType.b2_staticBody;

        var warpProcess	= MainGamePersistData.MainGameProcess;
        var lastPosition= warpProcess.LastTachyonPosition;

        warpProcess.EventManager.ReserveEvent( new TimeWarpEvent( warpProcess, warpProcess.FieldProcess.CameraManager, this.Player.transform.position, ( Vector3 ) lastPosition ) );
    }

    #endregion
}
