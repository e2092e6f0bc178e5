// Stand-in for the Unity engine: navigation without a baked mesh. An agent walks straight to its destination at its
// speed (moved by the frame loop after Update), every path is complete, nothing blocks a ray.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ObstacleAvoidanceType { NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance }
	public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

	public struct NavMeshHit
	{
		public Vector3 position;
	}

	public sealed class NavMeshPath
	{
		internal NavMeshPathStatus m_status = NavMeshPathStatus.PathInvalid;
		internal Vector3[] m_corners = new Vector3[0];
		public Vector3[] corners { get { return (Vector3[])m_corners.Clone(); } }
		public NavMeshPathStatus status { get { return m_status; } }
	}

	public static class NavMesh
	{
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition };
			return true;
		}
	}

	public class NavMeshAgent : Behaviour
	{
		static List<NavMeshAgent> s_agents = new List<NavMeshAgent>();
		Vector3 m_destination;
		bool m_hasPath;
		public float speed = 3.5f, angularSpeed = 120f, acceleration = 8f;
		public int walkableMask = -1;
		public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;

		public NavMeshAgent() { s_agents.Add(this); }
		public bool SetDestination(Vector3 target) { m_destination = target; m_hasPath = true; return true; }
		public bool pathPending { get { return false; } }
		public float remainingDistance { get { return m_hasPath ? Vector3.Distance(transform.position, m_destination) : 0f; } }
		// A straight path: from where the agent stands to the target.
		public bool CalculatePath(Vector3 target, NavMeshPath path)
		{
			path.m_corners = new Vector3[] { transform.position, target };
			path.m_status = NavMeshPathStatus.PathComplete;
			return true;
		}
		public bool Raycast(Vector3 target, out NavMeshHit hit) { hit = new NavMeshHit { position = target }; return false; }

		// Called by the frame loop after Update: a straight walk toward the destination, facing it.
		internal static void StepAll(float dt)
		{
			s_agents.RemoveAll(a => a.m_destroyed);
			foreach (NavMeshAgent a in s_agents.ToArray())
			{
				if (!a.m_hasPath || !a.isActiveAndEnabled) continue;
				Vector3 pos = a.transform.position, to = a.m_destination - pos;
				float d = to.magnitude;
				if (d < 1e-4f) { a.m_hasPath = false; continue; }
				a.transform.position = d <= a.speed * dt ? a.m_destination : pos + to / d * (a.speed * dt);
				if (new Vector3(to.x, 0, to.z).sqrMagnitude > 1e-8f) a.transform.rotation = Quaternion.LookRotation(new Vector3(to.x, 0, to.z));
			}
		}
		internal static void Clear() { s_agents.Clear(); }
	}

	public class NavMeshObstacle : Behaviour { }
}
