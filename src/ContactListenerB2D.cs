/*
 * Finds the managed FixtureB2D objects behind each Box2D contact and decides whether a player
 * touching a pass-through platform should collide. It then forwards each contact event to any body
 * that implements the matching callback interface. BeginContact, PreSolve and PostSolve rerun the
 * disable check, and EndContact clears the per-fixture flags. State carries between callbacks
 * through the fixture flags IsContactDisable and IsContact and through each body's CollisionGroup.
 */
using UnityEngine;
using Box2D;
using System.Runtime.InteropServices;

public class ContactListenerB2D : b2ContactListener
{
    internal ContactListenerB2D() { }
    internal ContactListenerB2D(System.IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }

    /// <summary>
    /// Returns fixture A at index 0 and fixture B at index 1. Each native fixture's user data must
    /// hold a GCHandle pointer whose target is a FixtureB2D, or the cast fails.
    /// </summary>
    public static FixtureB2D[] GetContactFixtureAB(b2Contact contact)
    {
        FixtureB2D[] contactFixtures = new FixtureB2D[2];
        for (int i = 0; i < 2; i++)
        {
            var fixture = ((i == 0) ? contact.GetFixtureA() : contact.GetFixtureB());
            System.IntPtr pObject = fixture.GetUserData();
            contactFixtures[i] = (FixtureB2D)GCHandle.FromIntPtr(pObject).Target;
        }
        return contactFixtures;
    }

    /// <summary>
    /// Returns true when the contact should be disabled. Only a pair where one side's category is
    /// PLAYER and the other is a through platform is tested, and the method returns after the first
    /// such pair.
    /// </summary>
    bool CheckIsDisableContact(b2Contact contact, FixtureB2D[] fixtures)
    {
        b2WorldManifold worldManifold = new b2WorldManifold();//法線ベクトル計算用ワーク
        contact.GetWorldManifold(worldManifold);

        b2Vec2 vec0 = new b2Vec2(0, 1);

        for (int i = 0; i < 2; i++)
        {
            // Selects the other fixture of the pair: 0 gives 1, and 1 gives 0.
            int j = (i + 1) & 1;

            //床すり抜け
            if (fixtures[i].PhysicsObject.CategoryBits == PhysicsObject.CollisionFilterType.PLAYER && fixtures[j].IsThroughPlatform)
            {
                var player = fixtures[i].PhysicsObject.GetComponent<Player>();
                // If the platform is already flagged disabled and the player is not ducking, the
                // angle test is skipped.
                if (!fixtures[j].IsContactDisable || player.IsDuck)
                {
                    // The manifold normal points from A to B, so flipping it when the player is A
                    // makes it always point from the platform toward the player.
                    var normal = worldManifold.normal;
                    if(i==0)
                    {
                        normal.x *= -1;
                        normal.y *= -1;
                    }
                    //ベクトルの内積を求める
                    float vec1 = vec0.x * normal.x + vec0.y * normal.y;
                    //内積をアークコサインで角度を求める (単位をラジアンから度に変換)
                    float rot = Mathf.Acos(vec1) * Mathf.Rad2Deg;

                    // For example, a normal of (0,1) gives a dot product of 1, which is 0°, so the
                    // player lands on the platform. A normal of (1,0) gives 90°, so the contact is
                    // disabled. Ducking always disables it, which lets the player drop through.
                    if (rot >= 50 || player.IsDuck)
                    {
                        fixtures[j].IsContactDisable = true;
                        fixtures[j].IsContact = false;
                    }
                    else fixtures[j].IsContact = true;
                }
                else fixtures[j].IsContact = true;

                // The result comes from the body's collision-group state, not directly from the
                // angle.
                return SetCollisionGroupState(fixtures[j].Body, fixtures[j]);
            }
        }

        return false;
    }

    //コリジョンコールバック

    public override void BeginContact(b2ContactListener context, b2Contact contact)
    {
        FixtureB2D[] fixtures = GetContactFixtureAB(contact);

        contact.SetEnabled(!CheckIsDisableContact(contact, fixtures));

        foreach (var fixture in fixtures)
        {
            var bodyBeginContact = fixture.Body as IBeginContactB2D;
            if (bodyBeginContact != null) bodyBeginContact.BeginContact(contact);
        }
    }
    /// <summary>
    /// A CollisionGroup of 0 is treated as unset and is filled in from the fixture flag. The method
    /// returns true for both Disable and DisableReq.
    /// </summary>
    public static bool SetCollisionGroupState(BodyB2D body, FixtureB2D fixture)
    {
        if (body.CollisionGroup == 0)
        {
            //衝突の影響を受けなくする (_IS_CONTACT_Eで指定して無効ならフリー)
            body.CollisionGroup = fixture.IsContactDisable ? BodyB2D.CollisionGroupState.Disable : BodyB2D.CollisionGroupState.Enable;
        }
        else if (body.CollisionGroup == BodyB2D.CollisionGroupState.DisableReq && !fixture.IsContactDisable)
        {
            //同一フレームで衝突要求と無効要求があったら無効なので取り消し
            body.CollisionGroup = BodyB2D.CollisionGroupState.Enable;
        }
        return body.CollisionGroup == BodyB2D.CollisionGroupState.Disable || body.CollisionGroup == BodyB2D.CollisionGroupState.DisableReq;
    }
    public override void EndContact(b2ContactListener context, b2Contact contact)
    {
        foreach (var fixture in GetContactFixtureAB(contact))
        {
            // Clearing the flags here makes the next contact with this fixture run the angle test
            // again.
            fixture.IsContactDisable = false;
            fixture.IsContact = false;

            var bodyEndContact = fixture.Body as IEndContactB2D;
            if (bodyEndContact != null) bodyEndContact.EndContact(contact);
        }
    }
    public override void PreSolve(b2ContactListener context, b2Contact contact, b2Manifold oldManifold)
    {
        FixtureB2D[] fixtures = GetContactFixtureAB(contact);

        // Friction is the product of the two values, so 0.5 and 0.4 give 0.2.
        contact.SetFriction(fixtures[0].Friction * fixtures[1].Friction);

        // A contact that is already disabled is not checked again here.
        if (contact.IsEnabled()) contact.SetEnabled(!CheckIsDisableContact(contact, fixtures));

        foreach (var fixture in fixtures)
        {
            var bodyPreSolve = fixture.Body as IPreSolveB2D;
            if (bodyPreSolve != null) bodyPreSolve.PreSolve(contact, oldManifold);
        }
    }
    public override void PostSolve(b2ContactListener context, b2Contact contact, b2ContactImpulse impulse)
    {
        FixtureB2D[] fixtures = GetContactFixtureAB(contact);

        if (contact.IsEnabled()) contact.SetEnabled(!CheckIsDisableContact(contact, fixtures));

        foreach (var fixture in fixtures)
        {
            var bodyPostSolve = fixture.Body as IPostSolveB2D;
            if (bodyPostSolve != null) bodyPostSolve.PostSolve(contact, impulse);
        }
    }
}
