/*
 * Drives the lottery panel, with a hero page and an item page. Every draw button sends a c2r_even
 * CSL_RAND_JIANG request whose kind byte is 0 for heroes and 1 for items, followed by the draw
 * type. The request is sent with the lottery wait type. When the server's result comes in,
 * ReadRandJiang or ReadRandItem closes that wait, shows the award child and passes it the packet.
 * The panel registers itself with IcCommonUIManager on Awake and unregisters on destroy, which is
 * how those results reach it.
 */
using UnityEngine;

/// <summary>
/// 抽奖界面（lotterypanel）：抽将、抽物品，结果由子界面 IcLotteryAwardUI 显示
/// </summary>
public class IcLotteryUI : MonoBehaviour
{
	[SerializeField]
	GameObject m_jiangPart;         //抽将页
	[SerializeField]
	GameObject m_itemPart;          //抽物品页
	[SerializeField]
	UILabel m_duiHuan;              //兑换状态
	[SerializeField]
	GameObject m_jiangOne;          //抽将页：抽一次
	[SerializeField]
	GameObject m_jiangTen;          //抽将页：抽十次
	[SerializeField]
	GameObject m_itemOne;           //抽物品页：抽一次
	[SerializeField]
	GameObject m_itemTen;           //抽物品页：抽十次
	[SerializeField]
	GameObject m_closeButton;       //关闭，回到城镇

	void Awake()
	{
		// Results are routed through this reference, so it must be set before any draw is sent.
		IcCommonUIManager.Instance.LotteryUIManage = this;
		//首次抽奖：各页的抽一次、抽十次，同结果页的再抽一次
		UIEventListener.Get(m_jiangOne).onClick = go => CheckRandJiang(eRandJiangType.ERandJiangType_One);
		UIEventListener.Get(m_jiangTen).onClick = go => CheckRandJiang(eRandJiangType.ERandJiangType_Ten);
		UIEventListener.Get(m_itemOne).onClick = go => CheckRandItem(eRandItemType.ERandItemType_One);
		UIEventListener.Get(m_itemTen).onClick = go => CheckRandItem(eRandItemType.ERandItemType_Ten);
		UIEventListener.Get(m_closeButton).onClick = OnTriggerCloseButton;
	}

	void OnTriggerCloseButton(GameObject go)
	{
		OnClose();
		// The window is deleted first, and then the shown-panel record for the lottery is closed.
		CGameWorld.GetUIDataManager().CloseShowPanel(IcUIDefine.LOTTERY_PANEL);
	}

	void OnDestroy()
	{
		// The reference is cleared only if it still points here, so a newer lottery panel is not
		// unregistered.
		if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.LotteryUIManage == this)
		{
			IcCommonUIManager.Instance.LotteryUIManage = null;
		}
	}

	IcLotteryAwardUI AwardUI
	{
		// Looked up on every use, and true includes the inactive award child that Show hides.
		get { return GetComponentInChildren<IcLotteryAwardUI>(true); }
	}

	public void ReadRandJiang(CG_CmdPacket pPacket)
	{
		// This closes the wait that SendNew opened with the same lottery wait type.
		CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLottery);
		IcLotteryAwardUI award = AwardUI;
		if (award != null)
		{
			award.gameObject.SetActive(true);
			// The child is activated before it reads, so it is visible while it fills itself from
			// the packet.
			award.ReadRandJiang(this, pPacket);
		}
	}

	public void ReadRandItem(CG_CmdPacket pPacket)
	{
		CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLottery);
		IcLotteryAwardUI award = AwardUI;
		if (award != null)
		{
			award.gameObject.SetActive(true);
			award.ReadRandItem(this, pPacket);
		}
	}

	//再抽一次：c2r_even, CSL_RAND_JIANG, 0 将 / 1 物品, 类型
	public void CheckRandJiang(eRandJiangType eType)
	{
		SendRand(0, (int)eType);
	}

	public void CheckRandItem(eRandItemType eType)
	{
		SendRand(1, (int)eType);
	}

	void SendRand(int kind, int type)
	{
		CNet net = CGameWorld.GetApp().MapNet;
		CG_CmdPacket pPacket = net.BeginWrite();
		pPacket.WriteShort(CmdDefine.c2r_even);
		pPacket.WriteByte(CmdDefine.CSL_RAND_JIANG);
		pPacket.WriteByte((sbyte)kind);
		pPacket.WriteByte((sbyte)type);
		// SendNew with the lottery wait type makes the app wait until a result arrives.
		net.SendNew(pPacket, EWaitType.EWaitTypeLottery);
	}

	public void ShowJiangUI()
	{
		Show(true);
	}

	public void ShowItemUI()
	{
		Show(false);
	}

	void Show(bool bJiang)
	{
		// The two pages are exclusive, and switching pages always hides any award result still
		// shown.
		if (m_jiangPart != null) m_jiangPart.SetActive(bJiang);
		if (m_itemPart != null) m_itemPart.SetActive(!bJiang);
		IcLotteryAwardUI award = AwardUI;
		if (award != null)
		{
			award.gameObject.SetActive(false);
		}
	}

	//活跃英雄：切到抽将页
	public void ShowHeroHuoYue()
	{
		ShowJiangUI();
	}

	public void UpdateDuiHuan(bool bShow, bool bFree)
	{
		if (m_duiHuan != null)
		{
			m_duiHuan.gameObject.SetActive(bShow);
			// The label shows the free text or nothing; bShow alone decides whether it is visible.
			m_duiHuan.text = bFree ? Language.Get("TextFree") : string.Empty;
		}
	}

	public void OnClose()
	{
		IcCommonUIManager.Instance.DeleteWindow(IcUIDefine.LOTTERY_PANEL);
	}
}
