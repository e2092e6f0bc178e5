/*
 * Connects a collider to its owning trap. The inspector layer mask decides whether the collider
 * becomes a trigger or a solid ground or obstacle collider. Obstacle colliders can add or clear
 * rock cells in the map's grid graph. Trigger enter and exit events are passed to the trap only
 * when the other object belongs to a role. Start caches the collider, so AdjustLayer and the block
 * methods do nothing useful before Start runs, and events and blocks also need SetOwner to have
 * been called.
 */
using UnityEngine;

public class IcCollider : MonoBehaviour
{
	public LayerMask m_layer = CUtil.TrapLayer;

	private IcTrap m_owner;
	private Collider m_collider;

	public void SetOwner(IcTrap role)
	{
		m_owner = role;
	}

	public void AdjustLayer()
	{
		if (m_collider == null)
		{
			IcLog.LogWarning (string.Format ("{0} AdjustLayer failed.", name), gameObject);
			return;
		}

		// A mask matching none of the three constants leaves both the layer and the trigger flag
		// unchanged, and a trap mask keeps the object's own layer.
		if (m_layer.value == CUtil.TrapLayer)
		{
			m_collider.isTrigger = true;
		}
		else if (m_layer.value == CUtil.GroundLayer)
		{
			CUtil.SetLayerRecursively(gameObject, CUtil.GroundLayer_0_31);
			m_collider.isTrigger = false;
		}
		else if (m_layer.value == CUtil.ObstaclesLayer)
		{
			CUtil.SetLayerRecursively(gameObject, CUtil.ObstaclesLayer_0_31);
			m_collider.isTrigger = false;
		}
	}
	
	public void AddDynamicBlock()
	{
		if (m_layer.value != CUtil.ObstaclesLayer)
			return;
		if (m_owner == null || m_owner.GetMap() == null || m_owner.GetMap().GetGridGraph() == null || m_collider == null)
			return;
		// The block is added using the collider and its world-to-local matrix, but
		// ClearDynamicBlock removes it using only the collider's world bounds.
		Matrix4x4 matrix = transform.worldToLocalMatrix;
		m_owner.GetMap().GetGridGraph().AddDynamicBlock((int)GridNodeType.Rocks, m_collider, matrix);
    }

	public void ClearDynamicBlock()
	{
		if (m_layer.value != CUtil.ObstaclesLayer)
			return;
		if (m_owner == null || m_owner.GetMap() == null || m_owner.GetMap().GetGridGraph() == null || m_collider == null)
			return;
		m_owner.GetMap().GetGridGraph().ClearDynamicBlock((int)GridNodeType.Rocks, m_collider.bounds);
	}

	// Use this for initialization
	void Start () 
	{
		m_collider = GetComponent<Collider>();
		if (null == m_collider)
		{
			IcLog.LogError(string.Format ("{0}, collider not found for IcCollider.", name), gameObject);
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (m_owner == null || other == null)
			return;
		IcRole collisionRole = GetCollisionRole(other.gameObject);
		if (collisionRole != null)
		{
			m_owner.OnTriggerEnter (collisionRole);
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (m_owner == null || other == null)
			return;
		IcRole collisionRole = GetCollisionRole(other.gameObject);
		if (collisionRole != null)
		{
			m_owner.OnTriggerExit (collisionRole);
		}
	}

	/// <summary>
	/// Returns null unless the object has an IcEntity whose owner is an IcRole; the inner early
	/// return yields the same value as falling through.
	/// </summary>
	private IcRole GetCollisionRole(GameObject go)
	{
		IcRole role = null;
		if (null != go)
		{
			IcEntity entity = go.GetComponent<IcEntity> ();
			if (entity != null)
			{
				role = entity.GetOwner() as IcRole;
				if (role != null)
					return role;
			}
		}
		return role;
	}
}
