using Box2D;

/// <summary>
/// Box2Dの世界: makes the b2World with the game's contact listener and steps it once a frame.
/// </summary>
class WorldB2D
{
    // Gravity 30 down: PlayerJumpManager.CalcJumpUpForce solves its jump for this value.
    static readonly b2Vec2 Gravity = new b2Vec2(0, -30.0f);
    const float TimeStep = 1.0f / 60.0f;
    const int VelocityIterations = 8;
    const int PositionIterations = 3;

    b2World world;

    // Kept here so its callbacks stay alive while the world calls them.
    ContactListenerB2D contactListener;

    public b2World World
    {
        get { return world; }
    }

    public void Initialize()
    {
        world = new b2World(Gravity);
        contactListener = new ContactListenerB2D();
        world.SetContactListener(contactListener);
    }

    public void Step()
    {
        world.Step(TimeStep, VelocityIterations, PositionIterations);
    }

    public void DestroyBody(BodyB2D body)
    {
        world.DestroyBody(body.Body);
        // BodyB2D.OnDisable sets its Body active when the component goes; a destroyed body must not be reached then.
        body.Body = null;
    }

    public void DestroyJoint(JointB2D joint)
    {
        world.DestroyJoint(joint.Joint);
    }
}
