using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine stand-in runs the game's MonoBehaviours: coroutines that wait over frames, and motion in the hierarchy.
// The engine is global state, so these tests share one collection and start from an empty scene.
[Collection("engine")]
public class EngineTests : IDisposable
{
	const float Step = 0.125f;

	public EngineTests() { EngineLoop.Reset(); }
	public void Dispose() { EngineLoop.Reset(); }

	static void AssertNear(Vector3 expected, Vector3 actual)
	{
		Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + " but was " + actual);
	}

	[Fact]
	public void RoleActionTranslateCoroutineMovesTheRoleOverFramesInWorldSpace()
	{
		GameObject parent = new GameObject("map");
		parent.transform.position = new Vector3(10, 0, 0);
		parent.transform.rotation = Quaternion.Euler(0, 90, 0);
		GameObject role = new GameObject("role");
		role.transform.parent = parent.transform;
		IcRoleAction action = role.AddComponent<IcRoleAction>();
		List<object> ended = new List<object>();

		Vector3 begin = new Vector3(0, 0, 0), end = new Vector3(4, 0, 8);
		action.Translate(begin, end, 4 * Step, ended.Add, "done");
		AssertNear(begin, role.transform.position);

		for (int frame = 1; frame < 4; frame++)
		{
			EngineLoop.Frame(Step);
			AssertNear(Vector3.Lerp(begin, end, frame * 0.25f), role.transform.position);
			Assert.Empty(ended);
		}
		EngineLoop.Frame(Step);
		AssertNear(end, role.transform.position);
		AssertNear(parent.transform.InverseTransformPoint(end), role.transform.localPosition);
		Assert.Equal(new object[] { "done" }, ended.ToArray());
		EngineLoop.Frame(Step);
		Assert.Single(ended);
	}

	[Fact]
	public void RoleActionJumpWaitsItsDurationThenRemovesTheParabolaAndCallsBack()
	{
		GameObject role = new GameObject("role");
		IcRoleAction action = role.AddComponent<IcRoleAction>();
		List<object> ended = new List<object>();

		Vector3 end = new Vector3(6, 0, 0);
		action.Jump(Vector3.zero, end, -0.1f, 4 * Step, ended.Add, 7);
		Assert.NotNull(role.GetComponent<IcMotionParabola>());

		EngineLoop.Frame(Step);
		EngineLoop.Frame(Step);
		// Halfway along, the parabola is above the straight line between the two ends.
		Assert.True(role.transform.position.y > 0);
		Assert.InRange(role.transform.position.x, 0.1f, 5.9f);
		EngineLoop.Frame(Step);
		Assert.Empty(ended);
		EngineLoop.Frame(Step);
		Assert.Equal(new object[] { 7 }, ended.ToArray());
		Assert.Null(role.GetComponent<IcMotionParabola>());
	}

	[Fact]
	public void MotionFollowsAMovingTargetInsideAHierarchyAndArrivesOnIt()
	{
		GameObject carrier = new GameObject("carrier");
		GameObject target = new GameObject("target");
		target.transform.parent = carrier.transform;
		target.transform.localPosition = new Vector3(0, 0, 2);
		carrier.transform.position = new Vector3(8, 0, 0);

		GameObject arrow = new GameObject("arrow");
		arrow.transform.position = new Vector3(0, 1, 0);
		IcMotion motion = arrow.AddComponent<IcMotion>();
		motion.target = target.transform;
		motion.constraint = IcMotion.eMotionConstraint.ConstraintTime;
		motion.time = 8 * Step;
		motion.traceForward = false;

		Vector3 source = arrow.transform.position;
		for (int frame = 1; frame <= 4; frame++)
		{
			// The carrier turns and moves each frame, carrying the target with it.
			carrier.transform.Rotate(0, 90f * Step, 0);
			carrier.transform.position += new Vector3(0, 0, 1);
			EngineLoop.Frame(Step);
			// Elapsed time counts from the frame after the one that ran Start.
			AssertNear(source + (frame - 1) / 8f * (target.transform.position - source), arrow.transform.position);
		}
		for (int frame = 0; frame < 6; frame++) EngineLoop.Frame(Step);
		AssertNear(target.transform.position, arrow.transform.position);
		AssertNear(carrier.transform.TransformPoint(new Vector3(0, 0, 2)), arrow.transform.position);
	}
}
