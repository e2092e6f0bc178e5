using UnityEngine;

/// <summary>
/// A touch gesture handed to the main role: its kind, the entity it touched and its point or
/// direction.
/// </summary>
public class GestureParam
{
	public GestureType m_type;
	public IcBaseEntity m_entity = null;
	public Vector3 m_vector3 = Vector3.zero;
}
