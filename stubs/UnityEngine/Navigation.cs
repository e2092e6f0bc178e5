// Stand-in for the Unity engine: navigation without a baked mesh: an agent walks straight to its destination at its
// speed, paths are straight lines, SamplePosition gives the position back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ObstacleAvoidanceType { NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance }
	public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

	public struct NavMeshHit
	{
		public Vector3 position, normal;
		public float distance;
		public int mask;
		public bool hit;
	}

	public sealed class NavMeshPath
	{
		internal Vector3[] m_corners = new Vector3[0];
		internal NavMeshPathStatus m_status = NavMeshPathStatus.PathInvalid;
		public Vector3[] corners { get { return (Vector3[])m_corners.Clone(); } }
		public NavMeshPathStatus status { get { return m_status; } }
		public void ClearCorners() { m_corners = new Vector3[0]; m_status = NavMeshPathStatus.PathInvalid; }
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition, hit = true, mask = areaMask };
			return true;
		}
		public static bool CalculatePath(Vector3 source, Vector3 target, int areaMask, NavMeshPath path)
		{
			path.m_corners = new Vector3[] { source, target };
			path.m_status = NavMeshPathStatus.PathComplete;
			return true;
		}
		public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
		{
			hit = new NavMeshHit { position = targetPosition, distance = Vector3.Distance(sourcePosition, targetPosition) };
			return false;
		}
	}

	public class NavMeshAgent : Behaviour
	{
		static List<NavMeshAgent> s_agents = new List<NavMeshAgent>();
		Vector3 m_destination;
		bool m_hasPath;
		public float speed = 3.5f, angularSpeed = 120f, acceleration = 8f, stoppingDistance, radius = 0.5f, height = 2f, baseOffset;
		public bool autoBraking = true, autoRepath = true, updatePosition = true, updateRotation = true, isStopped;
		public int walkableMask = -1, avoidancePriority = 50;
		public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
		public Vector3 velocity { get; set; }

		public NavMeshAgent() { s_agents.Add(this); }
		public Vector3 destination { get { return m_destination; } set { SetDestination(value); } }
		public bool SetDestination(Vector3 target) { m_destination = target; m_hasPath = true; isStopped = false; return true; }
		public bool hasPath { get { return m_hasPath; } }
		public bool pathPending { get { return false; } }
		public bool isOnNavMesh { get { return true; } }
		public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }
		public float remainingDistance { get { return m_hasPath ? Vector3.Distance(transform.position, m_destination) : 0f; } }
		public Vector3 nextPosition { get { return transform.position; } set { transform.position = value; } }
		public Vector3 steeringTarget { get { return m_hasPath ? m_destination : transform.position; } }
		public bool CalculatePath(Vector3 target, NavMeshPath path) { return NavMesh.CalculatePath(transform.position, target, walkableMask, path); }
		public bool Raycast(Vector3 target, out NavMeshHit hit) { return NavMesh.Raycast(transform.position, target, out hit, walkableMask); }
		public void ResetPath() { m_hasPath = false; velocity = Vector3.zero; }
		public void Stop() { isStopped = true; velocity = Vector3.zero; }
		public void Stop(bool stopUpdates) { Stop(); }
		public void Resume() { isStopped = false; }
		public bool Warp(Vector3 position) { transform.position = position; m_hasPath = false; return true; }
		public void Move(Vector3 offset) { transform.position += offset; }

		// Called by the frame loop after Update: a straight walk toward the destination.
		internal static void StepAll(float dt)
		{
			s_agents.RemoveAll(a => a.m_destroyed);
			foreach (NavMeshAgent a in s_agents.ToArray())
			{
				if (!a.m_hasPath || a.isStopped || !a.isActiveAndEnabled) continue;
				Vector3 pos = a.transform.position, to = a.m_destination - pos;
				float d = to.magnitude;
				if (d <= Math.Max(a.stoppingDistance, 1e-4f)) { a.velocity = Vector3.zero; if (d < 1e-4f) a.m_hasPath = false; continue; }
				Vector3 next = d <= a.speed * dt ? a.m_destination : pos + to / d * (a.speed * dt);
				a.velocity = dt > 0 ? (next - pos) / dt : Vector3.zero;
				if (a.updatePosition) a.transform.position = next;
				if (a.updateRotation && new Vector3(to.x, 0, to.z).sqrMagnitude > 1e-8f) a.transform.rotation = Quaternion.LookRotation(new Vector3(to.x, 0, to.z));
			}
		}
		internal static void Clear() { s_agents.Clear(); }
	}

	public class NavMeshObstacle : Behaviour
	{
		public bool carving;
		public float radius = 0.5f, height = 2f;
		public Vector3 center, size = Vector3.one, velocity;
	}
}
