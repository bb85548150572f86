/*
 * Builds each kind of stock with the player and physics manager it was set up with, transferring
 * objects from a source mold where one is given. Setup must run before any Create method, because
 * the constructor leaves both fields unset.
 */
using UnityEngine;

public class StockFactory
{
    private Player player;
    private PhysicsObjectManager physicsObjectManager;
    public StockFactory()
    {
    }
    /// <summary>
    /// Returns itself so construction and setup can be chained.
    /// </summary>
    public StockFactory Setup( Player player, PhysicsObjectManager physicsObjectManager)
    {
        this.player = player;
        this.physicsObjectManager = physicsObjectManager;   
        return this;
    }

    public StockBall CreateStockBall(StockMold src=null)
    {
        var stock = new StockBall(physicsObjectManager, player);
        // Without a source, the ball is returned without any TransStock call.
        if (src != null)
        {
            stock.TransStock(src, 0);
        }
        return stock;
    }
    public StockBox CreateStockBox(StockMold src)
    {
        var stock = new StockBox(physicsObjectManager, player);

        // TransStock runs before Setup because Setup sizes the box and picks its sprite from
        // StockSize.
        stock.TransStock( src, 0);
        stock.Setup(src.rootPos);

        return stock;
    }
    public StockSword CreateSword(StockMold src)
    {
        var stock = new StockSword(physicsObjectManager, player);
        stock.TransStock(src, 0);
        return stock;
    }

    internal StockJavelin CreateJavelin(StockMold src,int JavelinUseStockCount)
    {
        // The javelin starts at the source's root position with z at 0 and uses
        // JavelinUseStockCount as the transfer count.
        var stock = new StockJavelin(physicsObjectManager, player, new Vector3(src.rootPos.x, src.rootPos.y));
        stock.TransStock(src, JavelinUseStockCount);
        return stock;
    }


    internal StockRubberBall CreateStockRubberBall(StockMold src, bool isControlPlayer = true, bool isGeneratedPlayer = true)
    {
        var stock = new StockRubberBall(physicsObjectManager,player, isControlPlayer,isGeneratedPlayer);
        stock.TransStock(src,0);
        return stock;
    }

    internal DrillBullet CreateDrill()
    {
        // Position and facing are read from the player at the moment of the call.
        DrillBullet drill = new DrillBullet(player, physicsObjectManager, player.transform.position, player.FrontVector);
        return drill;
    }

    internal StockDrillFire CreateStockDrillFire(StockMold src, int DrillUseStockCount, DrillBullet drillBullet)
    {
        var stock = new StockDrillFire(physicsObjectManager, drillBullet);
        stock.TransStock(src, DrillUseStockCount);
        return stock;
    }
}
