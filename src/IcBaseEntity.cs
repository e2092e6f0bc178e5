using UnityEngine;

/// <summary>
/// Base of the game's logical entities: holds the entity's scene data (IcEntityData) and receives
/// messages.
/// </summary>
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
