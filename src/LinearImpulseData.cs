/// <summary>
/// An impulse and the world point it is applied at.
/// </summary>
public class LinearImpulseData
{
	public Box2D.b2Vec2 impulse = new Box2D.b2Vec2(0.0f, 0.0f);
	public Box2D.b2Vec2 point = new Box2D.b2Vec2(0.0f, 0.0f);
}
