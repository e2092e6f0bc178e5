/*
 * Stores roles by id; a second role with the same id replaces the first, and null is ignored.
 */
using System.Collections.Generic;

public class IcEntityManager
{
	Dictionary<long, IcRole> m_oEntity = new Dictionary<long, IcRole>();

	public void RegisterEntity(IcRole role)
	{
		if (role != null)
		{
			m_oEntity[role.m_iId] = role;
		}
	}
}
