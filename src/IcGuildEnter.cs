using UnityEngine;

/// <summary>
/// 加入公会界面（guildpanel）
/// </summary>
public class IcGuildEnter : MonoBehaviour
{
	[SerializeField]
	UILabel m_guildInfo;

	void Start()
	{
		SetGuildInfo();
	}

	public void SetGuildInfo()
	{
		if (m_guildInfo != null)
		{
			m_guildInfo.text = CGameWorld.MainRole().m_iGuildId > 0 ? CGameWorld.MainRole().m_iGuildId.ToString() : string.Empty;
		}
	}

	public void Close()
	{
		IcCommonUIManager.Instance.DeleteWindow(IcUIDefine.GUILD_PANEL);
	}
}
