using UnityEngine;

/// <summary>
/// A motion given to a physics object for some frames after an attack; Update returns false once
/// it is over, and the object drops it.
/// </summary>
public abstract class PhysicsEffect
{
	protected int frame;

	public abstract bool Update(PhysicsObject po);
}

/// <summary>
/// A cut part slides off along the swing, until the time is up or SetBreak ends it.
/// </summary>
public class SwordPhysicsEffect : PhysicsEffect
{
	const int SlideFrame = 20;
	const float SlideSpeed = 2.0f;
	Vector2 frontVector;
	bool isBreak;

	public SwordPhysicsEffect(Vector2 frontVector)
	{
		this.frontVector = frontVector;
	}

	public void SetBreak()
	{
		isBreak = true;
	}

	public override bool Update(PhysicsObject po)
	{
		if (isBreak || ++frame > SlideFrame) return false;
		po.LinearVelocity = new Box2D.b2Vec2(frontVector.x * SlideSpeed, po.LinearVelocity.y);
		return true;
	}
}

/// <summary>
/// The drilled block shakes for a few frames.
/// </summary>
public class DrillCombinePhysicsEffect : PhysicsEffect
{
	const int ShakeFrame = 10;

	public override bool Update(PhysicsObject po)
	{
		if (++frame > ShakeFrame) return false;
		po.LinearVelocity = new Box2D.b2Vec2((frame & 1) == 0 ? 1.0f : -1.0f, po.LinearVelocity.y);
		return true;
	}
}

/// <summary>
/// Pieces the drill knocks off fly on in the drill's direction.
/// </summary>
public class DrillPiecePhysicsEffect : PhysicsEffect
{
	const int PushFrame = 5;
	const float PushSpeed = 8.0f;
	Vector2 frontDir;

	public DrillPiecePhysicsEffect(Vector2 frontDir)
	{
		this.frontDir = frontDir;
	}

	public override bool Update(PhysicsObject po)
	{
		if (++frame > PushFrame) return false;
		po.LinearVelocity = new Box2D.b2Vec2(frontDir.x * PushSpeed, po.LinearVelocity.y);
		return true;
	}
}
