// Stand-in for the Unity engine: physics as plain holders of their state. Nothing is simulated: a ray or a cast
// hits the world boxes of the enabled colliders on the layers asked, a character controller moves as it is told.
using System;

namespace UnityEngine
{
	public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		// The world box of the collider's shape.
		public Bounds bounds { get { Vector3 s = transform.lossyScale; return new Bounds(transform.TransformPoint(Center), Vector3.Scale(Size, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)))); } }
		internal virtual Vector3 Center { get { return Vector3.zero; } }
		internal virtual Vector3 Size { get { return Vector3.zero; } }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override Vector3 Center { get { return center; } }
		internal override Vector3 Size { get { return size; } }
	}
	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override Vector3 Center { get { return center; } }
		internal override Vector3 Size { get { return Vector3.one * (radius * 2); } }
	}
	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		public int direction = 1;
		internal override Vector3 Center { get { return center; } }
		internal override Vector3 Size { get { Vector3 s = Vector3.one * (radius * 2); s[direction] = Math.Max(height, radius * 2); return s; } }
	}
	/// <summary>
	/// MeshCollider overrides neither Center nor Size, so its bounds has zero size whatever
	/// sharedMesh holds; in Unity it spans the mesh.
	/// </summary>
	public class MeshCollider : Collider { public Mesh sharedMesh; }

	// Moves without collisions: Move applies the motion as given.
	public class CharacterController : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2f, slopeLimit = 45f, stepOffset = 0.3f;
		internal override Vector3 Center { get { return center; } }
		internal override Vector3 Size { get { return new Vector3(radius * 2, Math.Max(height, radius * 2), radius * 2); } }
		public void Move(Vector3 motion) { transform.position += motion; }
	}

	public class ControllerColliderHit
	{
		public Vector3 point, normal, moveDirection;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true, isKinematic;
		public RigidbodyConstraints constraints;
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public struct LayerMask
	{
		int m_Mask;
		public int value { get { return m_Mask; } set { m_Mask = value; } }
		public static implicit operator int(LayerMask m) { return m.m_Mask; }
		public static implicit operator LayerMask(int i) { LayerMask m = new LayerMask(); m.m_Mask = i; return m; }
		/// <summary>
		/// Only the names in this table resolve. A layer named in the project's settings gives -1
		/// here, whereas Unity gives its index.
		/// </summary>
		static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public static int NameToLayer(string name) { return Array.IndexOf(s_names, name); }
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Cast(new Ray(origin, direction), 0f, out hitInfo, maxDistance, layerMask); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Cast(ray, 0f, out hitInfo, maxDistance, layerMask); }
		public static bool Raycast(Ray ray, float maxDistance, int layerMask) { RaycastHit hit; return Cast(ray, 0f, out hit, maxDistance, layerMask); }
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Cast(ray, radius, out hitInfo, maxDistance, layerMask); }
		public static bool SphereCast(Ray ray, float radius, float maxDistance, int layerMask) { RaycastHit hit; return Cast(ray, radius, out hit, maxDistance, layerMask); }

		// The nearest entry of the ray into a collider's box widened by radius, within maxDistance. A ray that starts
		// inside a box does not hit it, as in Unity.
		static bool Cast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			hitInfo.distance = maxDistance;
			Vector3 o = ray.origin, d = ray.direction;
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				b.Expand(radius * 2f);
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				int axis = -1;
				for (int i = 0; i < 3; i++)
				{
					if (Math.Abs(d[i]) < 1e-7f)
					{
						if (o[i] < b.min[i] || o[i] > b.max[i]) far = -1f;
						continue;
					}
					float t1 = (b.min[i] - o[i]) / d[i], t2 = (b.max[i] - o[i]) / d[i];
					if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
					if (t1 > near) { near = t1; axis = i; }
					far = Math.Min(far, t2);
				}
				if (axis < 0 || near < 0f || near > far || near > hitInfo.distance || hitInfo.collider != null && near == hitInfo.distance) continue;
				Vector3 normal = Vector3.zero;
				normal[axis] = d[axis] > 0 ? -1f : 1f;
				hitInfo.collider = c;
				hitInfo.distance = near;
				hitInfo.point = o + d * near;
				hitInfo.normal = normal;
			}
			return hitInfo.collider != null;
		}
	}
}
