/*
 * Moves the role that owns this object toward a target object. Start finds the owning role through
 * an IcEntity or an IcRide component, turns the fog off and halves the role's speed rate. Update
 * issues a new run order only when the target or its position has changed.
 */
using UnityEngine;

public class IcAITest : MonoBehaviour
{
	private GameObject m_prevTarget = null;
	public GameObject m_target;
	private Vector3 m_prePos;
	private IcRole m_owner = null;

	// Use this for initialization
	void Start() 
	{
		SetOwner ();
		if (m_owner == null)
		{
			// Disabling the component stops Update from running, since Update would otherwise call
			// RunTo on a null owner.
			enabled = false;
			return;
		}

        RenderSettings.fog = false;
        m_owner.m_roleSpeedRate = 0.5f;
	}
	
	// Update is called once per frame
	void Update() 
	{
		if (m_target != null)
		{
			Vector3 pos = m_target.transform.position;
			// The cached target and position mean RunTo is called once per change, not every frame
			// while nothing moves.
			if (m_target != m_prevTarget || pos != m_prePos)
			{
                m_owner.RunTo(pos, false, false);
				m_prevTarget = m_target;
				m_prePos = pos;
			}
		}
	}

	private void SetOwner()
	{
		GameObject obj = gameObject;
		if (null != obj)
		{
			IcEntity entity = obj.GetComponent<IcEntity> ();
			if (entity != null)
			{
				m_owner = entity.GetOwner () as IcRole;
			}
			else
			{
				IcRide ride = obj.GetComponent<IcRide> ();
				if (null != ride)
				{
					m_owner = ride.owner;
				}
			}
		}
	}
}
