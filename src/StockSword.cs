/*
 * A sword-shaped stock that collects hits during a swing and applies them later. While it is
 * created, each contact from the player's sword attacker is recorded under its responder.
 * ApplyDamage then sends one damage per responder and pushes broken pieces along the player's
 * facing. It also wears down the sword's own objects according to each response.
 */
using System.Collections.Generic;
using Box2D;

public class StockSword : GeneratableMoldBase
{
    private Dictionary<IDamageResponder, SwordDamage> damageList = new Dictionary<IDamageResponder, SwordDamage>();
    private Player player;

    public StockSword(PhysicsObjectManager physicsObjectManager, Player player)
        : base(physicsObjectManager)
    {
        this.player = player;
    }

    void PlayerOnSwordAttackEvent(b2Contact contact, IDamageResponder responder)
    {
        // The first contact with a responder builds its damage, and later contacts only add to it,
        // so each target is hit once per ApplyDamage. The size is the stock size only when the
        // sword size attack skill is enabled; otherwise it is SS.
        if (damageList.ContainsKey(responder) == false)
        {
            var sD = new SwordDamage();
            sD.Contact = contact;
            sD.Attacker = player;
            if (player.skillManager.IsEnableSwordSizeAttack)
            {
                sD.Size = StockSize;
            }
            else
            {
                sD.Size = Stock.Size.SS;
            }
            sD.AttackType = Damage.Type.Sword;
            damageList[responder] = sD;
        }

        damageList[responder].Add(contact);
    }

    protected override void OnRemove(PhysicsObject stock)
    {
        base.OnRemove(stock);
    }
    public override void OnCreate()
    {
        player.SwordAttackObject.GetComponent<AttackerObject>().OnAttackEvent += PlayerOnSwordAttackEvent;
        base.OnCreate();
    }
    public override void OnBreak()
    {
        // Pairs with the subscription in OnCreate; without it, a broken sword would keep
        // collecting hits.
        player.SwordAttackObject.GetComponent<AttackerObject>().OnAttackEvent -= PlayerOnSwordAttackEvent;
        
        base.OnBreak();
    }

    public void ApplyDamage()
    {
        foreach (var responder in damageList.Keys)
        {
            Damage.Response response;
            responder.SetDamage(damageList[responder], out response);
            if (response.PieceBreakData != null)
            {
                ApplySwordEffect(damageList[responder],response.PieceBreakData);
            }

            // Objects worn out by the response are removed, thrown upward and have IsSticking
            // cleared.
            var removeList = AddDamage(response);

            foreach (var removeObj in removeList)
            {
                Remove(removeObj);
                SetRemoveForce(removeObj);
                removeObj.stockParam.nanomachine.IsSticking = false;
            }
        }
        // A new dictionary starts the next swing empty.
        damageList = new Dictionary<IDamageResponder, SwordDamage>();
    }
    static void ApplySwordEffect(Damage damage, PieceBreakData breakData)
    {
        foreach(var pieceCombine in breakData.pieceCombineList)
        {
            pieceCombine.PhysicsObject.AddEffect(new SwordPhysicsEffect(damage.Attacker.FrontVector));
        }
        foreach(var physicObject in breakData.dropObjectList)
        {
            physicObject.AddEffect(new SwordPhysicsEffect(damage.Attacker.FrontVector));
        }
    }
}
