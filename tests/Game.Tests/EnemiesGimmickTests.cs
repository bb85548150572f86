/*
 * Play here passes no keys and then calls EnemiesTests.Keys with an empty script only to wait for
 * the player to stand. After that, Keys goes straight to Rel, so each test's key frames count from
 * the current frame without waiting again.
 */
using UnityEngine;
using Xunit;

// The lift raised by recall and the wire cut by an attack. Stages are written and started by EnemiesTests' helpers.
public class EnemiesGimmickTests
{
	internal static GameRun Play(string name, params string[] lists) => EnemiesTests.Keys(EnemiesTests.Play(name, "", lists), "");
	static GameRun Keys(GameRun run, string keys) => EnemiesTests.Rel(run, keys);
	/// <summary>
	/// Builds a JointObject entry of header type 6 whose uniqIdB holds the other object's uniqueID,
	/// with both anchors at zero. In the wire test, 200 ties it to the chip container.
	/// </summary>
	internal static string Joint(int id, float x, float y, string item, string prefab, int b) => "JointObject:{" + EnemiesTests.Header(id, 6, x, y) + ",\"ItemID\":\"" + item + "\",\"prefabName\":\"" + prefab + "\",\"uniqIdB\":" + b + ",\"localAnchorA\":{\"x\":0,\"y\":0},\"localAnchorB\":{\"x\":0,\"y\":0}}";

	[Fact]
	public void LiftRisesOnRecall()
	{
		var run = Play("Li", EnemiesTests.Obj("StaticObject", 100, 5, 4f, "LIFT", ",\"prefabName\":\"Lift\""));
		var up = Object.FindObjectOfType<GimmickLift>().transform.Find("Up");
		float y = up.position.y;
		run.Step(30);
		// With no input for 30 steps the lift's Up part must stay within 0.1 of its starting
		// height.
		Assert.InRange(up.position.y, y - 0.1f, y + 0.1f);
		Keys(run, "1 tap I\n");
		run.StepUntil(() => up.position.y > y + 3f, 180);
		run.StepUntil(() => up.position.y < y + 0.2f, 400); // down again after UpTime
		Assert.DoesNotContain("Exception", run.Log);
	}

	[Fact]
	public void WireIsCutByAPlainAttack()
	{
		var run = Play("Wi", "StaticObject:{" + EnemiesTests.Header(200, 5, 6f, 3f) + ",\"ItemID\":\"CHIPCONTAINER_00\",\"prefabName\":\"ChipContainer_00\"}", Joint(100, 2.2f, 1.2f, "WIRE", "Wire", 200));
		var wire = Object.FindObjectOfType<GimmickWire>();
		Assert.False(wire.GetComponent<PhysicsObject>().DestroyReq);
		Keys(run, "1 tap J\n");
		// The test passes once the wire is either destroyed or flagged for destruction, within 30
		// steps.
		run.StepUntil(() => !wire || wire.GetComponent<PhysicsObject>().DestroyReq, 30);
		Assert.DoesNotContain("Exception", run.Log);
	}

}
