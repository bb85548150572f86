/*
 * A stock group fired out by a drill. Fire removes every gathered object, and each removal
 * launches that object against the drill's facing and upward, then sets its nanomachine to faint.
 */
using UnityEngine;

public class StockDrillFire : GeneratableMoldBase
{
    private DrillBullet drillBullet;

    private static readonly float ShootSpeed = -10;
    private static readonly float ShootUpForce = 2;


    public StockDrillFire( PhysicsObjectManager physicsObjectManager,DrillBullet drillBullet) :base(physicsObjectManager)
    {
        this.drillBullet = drillBullet;
    }
    public void Fire()
    {
        RemoveAll();
    }


    protected override void OnRemove(PhysicsObject stock)
    {
        base.OnRemove(stock);

        if (stock && drillBullet != null)
        {
            // For example, a FrontDir.x of 1 gives velocity (-10, 4).
            var linerV = new Vector2(drillBullet.FrontDir.x * ShootSpeed, ShootUpForce * 2f);
            stock.LinearVelocity = linerV.ToB2Vec2();
            stock.stockParam.nanomachine.SetFaint();
        }
    }
}
