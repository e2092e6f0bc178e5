/*
 * Base for game entities: holds one optional extra data object, and HandleMessage returns false
 * (not handled) unless a subclass overrides it.
 */
using UnityEngine;

public class IcBaseEntity
{
	protected IcEntityData m_extraData = null;

	public IcEntityData GetExtraData()
	{
		return m_extraData;
	}

	public void SetExtraData(IcEntityData data)
	{
		m_extraData = data;
	}

	public virtual bool HandleMessage(IcTelegram msg)
	{
		return false;
	}
}
