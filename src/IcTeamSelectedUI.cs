using UnityEngine;

public class IcTeamSelectedUI : MonoBehaviour
{
	[SerializeField]
	UILabel m_bossName;
	[SerializeField]
	UILabel m_members;
	[SerializeField]
	UILabel m_coolDown;
	[SerializeField]
	GameObject m_inviteButton;
	[SerializeField]
	GameObject m_startButton;
	[SerializeField]
	IcTeamMemberUI m_memberUI;

	CBigBossBaseInfo m_pBossInfo;
	bool m_bQuick;

	void Awake()
	{
		IcCommonUIManager.Instance.TeamSelectedUIManage = this;
		if (m_inviteButton != null)
		{
			UIEventListener.Get(m_inviteButton).onClick = TriggerInviteButton;
		}
		if (m_startButton != null)
		{
			UIEventListener.Get(m_startButton).onClick = TriggerStartButton;
		}
	}

	// The team's maker starts the fight: the server locks the team and counts down.
	void TriggerStartButton(GameObject go)
	{
		CGameWorld.GetTeamManager().SendBeginLockBigBossFighting(m_bQuick);
	}

	// The friend picker lists the friends for the team's boss; its invite button sends the invites.
	void TriggerInviteButton(GameObject go)
	{
		if (m_memberUI != null && m_pBossInfo != null)
		{
			m_memberUI.gameObject.SetActive(true);
			m_memberUI.UpdateFriendList(CGameWorld.GetSocialityData().GetFriendList(true, false), m_pBossInfo.m_iId);
		}
	}

	void OnDestroy()
	{
		if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.TeamSelectedUIManage == this)
		{
			IcCommonUIManager.Instance.TeamSelectedUIManage = null;
		}
	}

	public void InitDate(bool bQuick, CBigBossBaseInfo pInfo, bool bActivity)
	{
		m_bQuick = bQuick;
		m_pBossInfo = pInfo;
		if (m_bossName != null && pInfo != null)
		{
			m_bossName.text = pInfo.m_name;
		}
		UpdateTeamPlayer();
	}

	public void UpdateTeamPlayer()
	{
		if (m_members == null)
		{
			return;
		}
		// The team while it stands; none once it ended (m_teamRole keeps the last fight's members).
		CBigBossBaoMing team = CGameWorld.GetTeamManager().GetNowBigBoss();
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		foreach (CBigBossPlayer player in team != null ? team.m_pPlayer : new CBigBossPlayer[0])
		{
			if (player != null)
			{
				sb.AppendLine(player.m_szName);
			}
		}
		m_members.text = sb.ToString();
	}

	public void UpdateCoolDown(int iSecond)
	{
		if (m_coolDown != null)
		{
			m_coolDown.text = CUtil.GetFromTimeNum(iSecond, false);
		}
	}
}
