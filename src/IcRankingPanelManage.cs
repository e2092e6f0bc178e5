/*
 * Drives the ranking window. Start hooks the button handlers, opens the board stored in the arena
 * manager's ShowRankIndex (or board 0), and stores itself on IcCommonUIManager, where IcRankItem
 * reaches it to show the look popup. Each tab click highlights its button and sends a request for
 * one board. Results arrive through UpdateRank, UpdateRankKuaGuoKuaFu or SetGuildInfo, which clear
 * the list, write the "my rank" line and rebuild IcRankItem rows under a UIGrid. Closing deletes
 * the window and reopens a window chosen by the board the panel was opened on. OnDestroy unhooks
 * the handlers and clears the stored reference.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * 这是一个排行榜界面管理器
 * 管理8个界面
 * 1、等级排行榜界面
 * 2、战力排行榜界面
 * 3、竞技场排行榜界面
 * 
*/

public class IcRankingPanelManage : MonoBehaviour 
{
	///=========最多查看10条排行
	public const int LOOK_PAIHANG_MAX = 10;
	///=========逻辑上最多10000条排行，为了显示10000+
	public const int LUOJI_PAIHANG_MAX = 10000;
	#region 按钮类型
	/// <summary>
	/// Values double as indices into m_allButtons, m_allButtonBgs and IcRankItem.m_oUIs, and into
	/// the FormatRankName_ keys. BT_Max sizes those arrays, so new boards go before it.
	/// </summary>
	public enum Button_Type
	{
		BT_LvlRank = 0,
		BT_ZhanLiRank = 1,
		BT_JingJiRank = 2,	//=========原来为HeroRank
		BT_ShiLianRank = 3,
		BT_GongHuiRank = 4,
		BT_ShengDianRank = 5,
		BT_GuoZhanRank = 6,
		BT_KuaFuRank = 7,
		//=========这个必须放在最后
		BT_Max = 8,
	};
	#endregion
	
	#region 排行类型
	/// <summary>
	/// Each PAIHANG value equals the matching Button_Type value, for example BT_JingJiRank 2 and
	/// PAIHANG_PVP 2.
	/// </summary>
	public const int PAIHANG_LVL = 0;
	public const int PAIHANG_ZHANLI = 1;
	public const int PAIHANG_PVP = 2;
	public const int PAIHANG_SHILIAN = 3;
	public const int PAIHANG_GUILD = 4;
	public const int PAIHANG_SHENGDIAN = 5;
	public const int PAIHANG_KUAGUO = 6;
	public const int PAIHANG_KUAFU = 7;
	public const int MAX_PAIHANG_ALL = 8;
	private const int MAX_RANK_NUM = 8;
	#endregion

	#region Attribute
	[SerializeField] private GameObject m_closeButton;		//=========关闭按钮
	[SerializeField] private GameObject m_duihuan;			//=========兑换按钮
	[SerializeField] private GameObject m_mingren;			//=========名人榜按钮

	[SerializeField] private GameObject m_KuaGuoKuaFuWindown;
	[SerializeField] private GameObject m_Hand;
	[SerializeField] private UILabel m_lableHand;


	[SerializeField] private UILabel m_myRank;					//=========我的排名文本
	[SerializeField] private UILabel m_myRankGuoJia;
	[SerializeField] private UnityEngine.GameObject m_allRanks;	//=========排名父节点
	[SerializeField] private GameObject m_TemplateItem;
	[SerializeField] private GameObject m_TemplateNewItem;
	[SerializeField] private IcLookFightListUI m_pLookUI;		//=========查看排行榜某人信息

	[SerializeField] private GameObject[] m_allButtons = new GameObject[(int)Button_Type.BT_Max];	//=========所有按钮
	[SerializeField] private UISprite[] m_allButtonBgs = new UISprite[(int)Button_Type.BT_Max];		//=========所有按钮背景
	private string m_selButtonBg = "icon_063";										//=========选择的背景图
	private string m_normalButtonBg = "icon_064";									//=========正常的背景图

	/// <summary>
	/// This is the board shown when the panel opened. Within this class only Start sets it, so the
	/// close routing follows the entry board, not later tab clicks.
	/// </summary>
	public int m_iOldRankIndex = -1;												//=========当前已经存在的排行榜index
	/// <summary>
	/// A value of -1 means no tab is current, so the next click on any tab sends a request.
	/// </summary>
	private int m_currentIndex = -1;												//=========当前排行榜index

	///=========公会数据数组
	private List<stGuildData> m_guildList = new List<stGuildData>();

	#endregion

	#region Main

	///=========初始化二级菜单按钮
	private void InitButtons()
	{
		// Each tab registers with its own index so OnTriggerButton can tell the buttons apart.
		// OnDestroy removes the same handlers.
		for (int i=0; i<(int)Button_Type.BT_Max; ++i)
		{
			if (m_allButtons[i] != null)
				UIEventListener.Get(m_allButtons[i], i).onClickIndex += OnTriggerButton;
		}
		if (m_closeButton != null)
			UIEventListener.Get(m_closeButton, -1).onClick += OnTriggerCloseButton;
		if (m_mingren != null)
			UIEventListener.Get(m_mingren, -1).onClick += OnTriggerMingRenButton;
		if (m_duihuan != null)
			UIEventListener.Get(m_duihuan, -1).onClick += OnTriggerDuiHuanButton;
	}

	void OnDestroy()
	{
		for (int i = 0; i < (int)Button_Type.BT_Max; ++i)
		{
			if (m_allButtons[i] != null)
				UIEventListener.Get(m_allButtons[i], i).onClickIndex -= OnTriggerButton;
		}
		if (m_closeButton != null)
			UIEventListener.Get(m_closeButton, -1).onClick -= OnTriggerCloseButton;
		if (m_mingren != null)
			UIEventListener.Get(m_mingren, -1).onClick -= OnTriggerMingRenButton;
		if (m_duihuan != null)
			UIEventListener.Get(m_duihuan, -1).onClick -= OnTriggerDuiHuanButton;

		// The stored reference is cleared so nothing reaches this panel after it is destroyed.
		IcCommonUIManager.Instance.RankingPanelManage = null;
	}

	///=========点击按钮触发
	private void OnTriggerButton(GameObject go, int index)
	{
		// Clicking the tab that is already current does nothing, which avoids a duplicate request.
		if (m_currentIndex == index)
			return;
	
		m_currentIndex = index;
		// The title key is built from the index, so index 3 reads "FormatRankName_3".
		m_lableHand.text = Language.Get(string.Format("FormatRankName_{0}", (int)index));

		//=========更换所有按钮背景
		for (int i = 0; i < (int)Button_Type.BT_Max; ++i)
		{
			if (m_allButtonBgs[i] != null)
			{
				if (i == index)
					m_allButtonBgs[i].spriteName = m_selButtonBg;
				else
					m_allButtonBgs[i].spriteName = m_normalButtonBg;
				//=========保持完美PX
				m_allButtonBgs[i].MakePixelPerfect();
			}
		}

		//=========根据类型请求这种类型的排行榜
		switch ((Button_Type)index)
		{
			case Button_Type.BT_LvlRank:				//=========发送请求玩家等级排行榜
				CGameWorld.GetApp().LookPaiHang(PAIHANG_LVL);
				break;
			case Button_Type.BT_ZhanLiRank:				//=========发送请求玩家战力排行榜
				CGameWorld.GetApp().LookPaiHang(PAIHANG_ZHANLI);
				break;
			case Button_Type.BT_JingJiRank:				//=========发送请求玩家竞技场排行榜
				CGameWorld.GetApp().LookPaiHang(PAIHANG_PVP);
				break;
			case Button_Type.BT_ShiLianRank:			//=========发送请求锦标赛排行榜
				CGameWorld.GetApp().LookPaiHang(PAIHANG_SHILIAN);
				break;
			case Button_Type.BT_GongHuiRank:			//=========发送请求公会排行榜
				// The guild board is requested from the guild data manager, whose list
				// SetGuildInfo later reads.
				CGameWorld.GetGuildDataManage().LookAllGuilds(string.Empty, 0, LOOK_PAIHANG_MAX);
				break;
			case Button_Type.BT_ShengDianRank:			//=========发送请求圣殿排行榜
				CGameWorld.GetApp().LookPaiHang(PAIHANG_SHENGDIAN);
				break;
			case Button_Type.BT_GuoZhanRank:			//=========发送请求国战排行榜
				// Both cross-realm tabs send type -74 and differ only in the first argument.
				// IcRankItem routes -74 to UpdateKuaGuo.
				CGameWorld.GetPkDataManage().SendUpdateCanPKPlayer(1, -74);
				break;
			case Button_Type.BT_KuaFuRank:			//=========发送请求跨服排行榜
				CGameWorld.GetPkDataManage().SendUpdateCanPKPlayer(0, -74);
				break;
			// Every index from 0 to 7 has a case, so only an index outside that range reaches this
			// branch.
			default:
				ClearAllRank();
				IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
				break;
		}
	}

	///名人榜
	private void OnTriggerMingRenButton(GameObject go)
	{
		// Resetting the current index lets any tab re-request afterwards. Type -73 makes
		// IcRankItem use UpdateKuaGuoTop20 and show panel 1.
		m_currentIndex = -1;
		CGameWorld.GetPkDataManage().SendUpdateCanPKPlayer(1, -73);
	}
	///兑换
	private void OnTriggerDuiHuanButton(GameObject go)
	{
		IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ShopRongYu;
		IcCommonUIManager.Instance.DeleteWindow("rankingpanel");
		IcCommonUIManager.Instance.ShowWindow("shoppanel", EWindowOpenType.EWT_None, false);
	}

	///=========点击关闭
	private void OnTriggerCloseButton(GameObject go)
	{
		CGameWorld.MainRole().ClearLookPlayerInfo();
		IcCommonUIManager.Instance.DeleteWindow("rankingpanel");
		// The close routing uses the entry board, not the current tab.
		Button_Type btType = (Button_Type)m_iOldRankIndex;
		//============提前开启主城窗口
		IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
		switch (btType)
		{
			case Button_Type.BT_JingJiRank: //竞技场
                IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None, false);
				IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_JinjiChang;
				break;
			case Button_Type.BT_ShiLianRank://试炼
				IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ActivityShiLian;
                IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None, false);
				break;
			case Button_Type.BT_GongHuiRank://公会
				// If a guild window exists, it is reshown with the game background. Otherwise the
				// map window returns.
				if (CGameWorld.GetUIManager().IsHasWindow("myguildpanel"))
				{
					IcCommonUIManager.Instance.SetWindow("myguildpanel", true);
					IcCommonUIManager.Instance.SetGameBackground(1f, true);
				}
				else
				{
					IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
				}
				break;
			case Button_Type.BT_ShengDianRank://圣殿
				IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_Challenge;
				IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None, false);
				break;
			default:
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
				break;
		}
	}
	#endregion


	#region 子功能

	private void Start()
	{
		m_pLookUI.gameObject.SetActive(false);
		///=========初始化菜单按钮
		InitButtons();

		///=========获得打开时排名主菜单索引
		m_iOldRankIndex = CGameWorld.GetArenaDataManage().ShowRankIndex;
		if (m_iOldRankIndex >= 0 && m_iOldRankIndex < (int)Button_Type.BT_Max)
		{
			// A valid stored index is used once and reset to -1, so the next opening falls back to
			// board 0 unless something sets it again.
			CGameWorld.GetArenaDataManage().ShowRankIndex = -1;
			if (m_allButtons[m_iOldRankIndex] != null)
				OnTriggerButton(m_allButtons[m_iOldRankIndex], m_iOldRankIndex);
		}
		else
		{
			const int iIndex = 0;
			// The fallback board is recorded as well, so closing routes through the default case.
			m_iOldRankIndex = iIndex;
			if (m_allButtons[iIndex] != null)
				OnTriggerButton(m_allButtons[iIndex], iIndex);
		}
		
		// Registration happens after the first request has been sent.
		IcCommonUIManager.Instance.RankingPanelManage = this;
	}

	#region 普通排名榜
	/// <summary>
	/// 更新排名信息
	/// </summary>
	/// <param name="iIndex">排名种类</param>
	/// <param name="iMyRank">我的排名</param>
	/// <param name="pList">所有排名数据</param>
	public void UpdateRank(int iIndex, int iMyRank, List<CRankData> pList)
	{
		///=========先清空所有排名
		ClearAllRank();

		// Ranks above 10000 show the out-of-range text with "10000", so 12000 reads as out of
		// range while exactly 10000 still shows the number.
		if (iMyRank <= LUOJI_PAIHANG_MAX)
			m_myRank.text = string.Format(Language.Get("FormatMyRank"), iMyRank);
		else
			m_myRank.text = string.Format(Language.Get("FormatRankOut"), LUOJI_PAIHANG_MAX.ToString());

		int iLen = pList.Count;
		if (iLen < 1)
			return;
		// Only the first 10 entries are drawn. A null entry is skipped but still uses up its
		// position, so rank numbers follow the list index.
		if (iLen > LOOK_PAIHANG_MAX)
			iLen = LOOK_PAIHANG_MAX;
		CRankData pItem = null;

		for (int i = 0; i < iLen; ++i)
		{
			pItem = pList[i];
			if (pItem != null)
			{
				GameObject item = NGUITools.AddChild(m_allRanks, m_TemplateItem);
				IcRankItem temp = item.GetComponent<IcRankItem>();
				// A missing component stops the loop and also skips the grid Reposition.
				if (temp == null)
				{
					IcLog.LogError(string.Format("IcRankItem component can not be found in the template."));
					return;
				}
				temp.UpdateInfo(iIndex, pItem, i);
			}

		}
		//=========重新调整
		m_allRanks.GetComponent<UIGrid>().Reposition();
	}
	#endregion
	#region 国战排名榜 跨服排名榜
	/// <summary>
	/// 更新排名信息
	/// </summary>
	/// <param name="iIndex">排名种类</param>
	/// <param name="iMyRank">我的排名</param>
	/// <param name="allPkJiangs">所有排名数据</param>
	public void UpdateRankKuaGuoKuaFu(int iIndex,int type, int iMyRank, List<stPkData> allPkJiangs)
	{
		///=========先清空所有排名
		ClearKuaGuoKuaFu();
		// The out-of-range text uses a different x offset: -260 when the rank is shown and -170
		// when it is out of range.
		m_myRankGuoJia.gameObject.SetActive(true);
		if (iMyRank <= LUOJI_PAIHANG_MAX)
		{
			m_myRankGuoJia.text = string.Format(Language.Get("FormatMyRank"), iMyRank);
			m_myRankGuoJia.transform.localPosition = new Vector3(-260,235,m_myRankGuoJia.transform.localPosition.z);
		}
		else
		{
			m_myRankGuoJia.text = string.Format(Language.Get("FormatRankOut"), LUOJI_PAIHANG_MAX.ToString());
			m_myRankGuoJia.transform.localPosition = new Vector3(-170, 235, m_myRankGuoJia.transform.localPosition.z);
		}

		int iLen = allPkJiangs.Count;
		if (iLen < 1)
			return;
		if (iLen > LOOK_PAIHANG_MAX)
			iLen = LOOK_PAIHANG_MAX;
		stPkData pItem = null;

		for (int i = 0; i < iLen; ++i)
		{
			pItem = allPkJiangs[i];
			if (pItem != null)
			{
				GameObject item = NGUITools.AddChild(m_allRanks, m_TemplateItem);
				IcRankItem temp = item.GetComponent<IcRankItem>();
				if (temp == null)
				{
					IcLog.LogError(string.Format("IcRankItem component can not be found in the template."));
					return;
				}
				temp.UpdateInfoKuaGuoFu(iIndex,type, pItem, i);
			}

		}
		//=========重新调整
		m_allRanks.GetComponent<UIGrid>().Reposition();
	}
	#endregion
	#region 公会排名

	/// <summary>
	/// 设置公会排行信息
	/// </summary>
	public void SetGuildInfo()
	{
		///=========没创建prefab，不显示排行榜
		if (m_allRanks == null || m_TemplateItem == null)
			return;

		///=========先清空所有排名
		ClearAllRank();

		///=========获得公会列表数据
		m_guildList = CGameWorld.GetGuildDataManage().GetGuildList();
		///=========显示我的排名
		int iMyGuildIndex = GetMyGuildPaiHang();
		// The guild's list position is shown one-based, so index 0 reads as 1. When the guild is
		// absent, the out-of-range text is filled with 10.
		if (iMyGuildIndex > -1)
			m_myRank.text = string.Format("我的公会排名：[00ffff]{0}", iMyGuildIndex + 1);
		else
			m_myRank.text = string.Format(Language.Get("FormatRankOut"), LOOK_PAIHANG_MAX);

		// Unlike UpdateRank, this loop has no cap of 10. Every guild the manager returns becomes a
		// row.
		int iCount = m_guildList.Count;
		for (int i = 0; i < iCount; ++i)
		{
			//=========创建子节点一个作为排名index
			GameObject itemIndex = CUtil.AddChild(m_allRanks, m_TemplateItem);
			IcRankItem compRank = itemIndex.GetComponent<IcRankItem>();
			if (compRank != null)
			{
				compRank.UpdateGuildInfo(m_guildList[i], i, iMyGuildIndex);
			}
		}

		//=========重新刷新父节点，重新排序
		m_allRanks.GetComponent<UIGrid>().Reposition();
	}

	///=========获得我的公会排行榜列表位置
	private int GetMyGuildPaiHang()
	{
		// This is a linear search by data id, and the first match wins.
		int guildId = CGameWorld.MainRole().m_iGuildId;
		for (int i = 0; i < m_guildList.Count; i++)
		{
			if (guildId == m_guildList[i].m_iDataId)
				return i;
		}
		return -1;
	}

	#endregion

	/// <summary>
	/// This restores the normal board layout: the cross-realm window is hidden, the title and
	/// m_myRank are shown, and m_myRankGuoJia is disabled.
	/// </summary>
	private void ClearAllRank()
	{
		m_myRank.text = string.Empty;
		CUtil.DeleteAllChildren(m_allRanks);

		if (m_KuaGuoKuaFuWindown != null)
		{
			m_KuaGuoKuaFuWindown.SetActive(false);
		}
		if (m_Hand != null)
		{
			m_Hand.SetActive(true);
		}
		if (m_myRankGuoJia != null)
		{
			m_myRankGuoJia.enabled = false;
		}
		m_myRank.enabled = true;
	}
	/// <summary>
	/// This is the mirror of ClearAllRank, used for the cross-realm boards: the cross-realm window
	/// is shown, the title and m_myRank are hidden, and m_myRankGuoJia is enabled.
	/// </summary>
	private void ClearKuaGuoKuaFu()
	{
		m_myRank.text = string.Empty;
		CUtil.DeleteAllChildren(m_allRanks);
		if (m_KuaGuoKuaFuWindown != null)
		{
			m_KuaGuoKuaFuWindown.SetActive(true);
		}
		m_myRank.enabled = false;
		if (m_Hand != null)
		{
			m_Hand.SetActive(false);
		}
		m_myRankGuoJia.enabled = true;
	}

	///=========显示查看英雄列表信息
	public void ShowLookPlayerUI(stArenaLookData pData)
	{
		// The popup activates itself inside UpdateInfo when the data is non-null.
		m_pLookUI.UpdateInfo(pData);
	}
	#endregion
}
