/*
 * Drives the character attribute panel on top of the servant list of IcFightServantUI. Start fills
 * the main role's name and level and the fight role's skills, subscribes to slot selection and
 * selects the fight role; picking a partner then passes that role to the m_jinjie and m_zhuhun
 * views. The Return methods handle server replies: they close the hero wait opened by BeginWait,
 * report failures as client messages and refresh the panel. OnDestroy unsubscribes and clears only
 * its own registration.
 */
using UnityEngine;

/// <summary>
/// 人物属性界面（attributepanel）：主角信息、技能、进阶、升星、注魂；伙伴列表选显示的英雄
/// </summary>
public class IcAttributePanelManage : IcFightServantUI
{
	[SerializeField]
	UILabel m_name;
	[SerializeField]
	UILabel m_level;
	[SerializeField]
	UILabel m_skillTip;
	//进阶：显示的英雄
	[SerializeField]
	IcAttributeJinjieUI m_jinjie;
	//技能：出战英雄的技能升级
	[SerializeField]
	IcAttributeSkillUI m_skill;
	//返回装备界面
	[SerializeField]
	GameObject m_jumpButton;
	//注魂：显示的英雄
	[SerializeField]
	IcHeroZhuHunUi m_zhuhun;

	void Awake()
	{
		IcCommonUIManager.Instance.AttributePanelManage = this;
	}

	void Start()
	{
		RefreshPlayerInfo();
		// The handler is removed in OnDestroy; without that the manager's event would keep calling
		// a destroyed panel.
		IcCommonUIManager.Instance.OnSlotSelected += SetClickSlot;
		InitServant();
		SetClickEffect(CGameWorld.FightRole());
		if (m_jumpButton != null) UIEventListener.Get(m_jumpButton).onClick = TriggerBackButton;
	}

	//跳回装备界面，如装备界面跳来
	void TriggerBackButton(GameObject go)
	{
		IcCommonUIManager.Instance.DeleteWindow(WindName.attributepanel);
		IcCommonUIManager.Instance.ShowWindow(WindName.equippanel);
	}

	//伙伴列表的选择：进阶与注魂显示该英雄
	void SetClickSlot(GameObject go, object role)
	{
		// Selections carrying anything other than an IcRole are ignored.
		if (role is IcRole)
		{
			SetClickEffect(go, role as IcRole);
		}
	}

	public override void SetClickEffect(GameObject go, IcRole role)
	{
		base.SetClickEffect(go, role);
		if (m_jinjie != null) m_jinjie.SetRole(role);
		if (m_zhuhun != null) m_zhuhun.UpdateRole(role);
	}

	void OnDestroy()
	{
		if (IcCommonUIManager.Instance != null)
		{
			IcCommonUIManager.Instance.OnSlotSelected -= SetClickSlot;
		}
		if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.AttributePanelManage == this)
		{
			IcCommonUIManager.Instance.AttributePanelManage = null;
		}
	}

	public void RefreshPlayerInfo()
	{
		IcPlayer role = CGameWorld.MainRole();
		if (role == null)
		{
			return;
		}
		if (m_name != null) m_name.text = role.GetName();
		if (m_level != null) m_level.text = string.Format("Lv.{0}", role.GetLevel());
		if (m_skill != null) m_skill.SetSkillInfo(CGameWorld.FightRole());
	}

	public void BeginWait()
	{
		CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeHero);
	}

	public void CloseWait()
	{
		CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeHero);
	}

	//结果：结果码，成功时随后是伙伴编号
	void ReadResult(CG_CmdPacket pPacket)
	{
		CloseWait();
		// A result other than Msg_OK is shown as a message and returns before the partner number
		// is read.
		EToClientMsg msg = (EToClientMsg)pPacket.ReadSByte();
		if (msg != EToClientMsg.Msg_OK)
		{
			Language.ShowToClientMsg(msg);
			return;
		}
		pPacket.ReadInt();
		RefreshPlayerInfo();
	}

	public void JinjieReturn(CG_CmdPacket pPacket)
	{
		CloseWait();
		// Without an m_jinjie view the reply is parsed here; otherwise m_jinjie reads it.
		if (m_jinjie == null) ReadResult(pPacket); else m_jinjie.JinJieReturn(pPacket);
	}

	public void AddStarReturn(CG_CmdPacket pPacket)
	{
		ReadResult(pPacket);
	}

	public void ZhuHunReturn(bool bSucceed)
	{
		CloseWait();
		IcMessageQueue.PushMessage(Language.Get(bSucceed ? "ZhuHunSucceed" : "ZhuHunFail"));
		RefreshPlayerInfo();
		if (m_zhuhun != null)
		{
			m_zhuhun.UpdateRoleInfo(bSucceed);
			// The m_zhuhun view scrolls only after a success.
			if (bSucceed) m_zhuhun.ScrollDisplay();
		}
	}

	public void SetSkillDetail(bool isPress, CBaseSkill skill)
	{
		if (m_skillTip == null)
		{
			return;
		}
		m_skillTip.gameObject.SetActive(isPress && skill != null);
		if (isPress && skill != null)
		{
			m_skillTip.text = skill.GetName();
		}
	}
}
