using System.Collections.Generic;

/// <summary>
/// 实体登记：按编号记录场景中创建过的角色
/// </summary>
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
