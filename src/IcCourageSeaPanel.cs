/*
 * Runs the stage map screen. On start it registers itself in the shared UI manager, wires its four
 * buttons by index and builds the map from the role's saved progress. It also opens the shop if
 * that was the requested target. Stage clicks show the detail popup, which can lead on to the
 * selection screen through ShowSelectUI. The restart button either sends a free restart or asks
 * for a paid one, and RestartCourateSeaOk rebuilds the map once a restart goes through. OnDestroy
 * removes the registration so other code no longer reaches a destroyed panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcCourageSeaPanel : MonoBehaviour
{
    public const int MAX_COURAGE_NUM = 20;			// 最大关数
    public const int MAX_POINT_NUM = 10;			// 点的数量
    const int MAX_BTN_NUM = 4;				// 客户端按钮数

	enum BtnType
	{
		Help = 0,
		Shop = 1,
		Restart = 2,
		Close = 3,
		Max = 4
	}
	
	[SerializeField]
	private UIDraggablePanel m_pDraggablePanel;
	[SerializeField]
	private GameObject m_allItems;
	[SerializeField]
	private GameObject m_templateItem;
	[SerializeField]
	private GameObject m_allDots;
	[SerializeField]
	private GameObject m_templateDot;
	[SerializeField]
	private UILabel m_lableNowGuan;
	[SerializeField]
	private UILabel m_lableRestartNum;
	[SerializeField]
	private IcCourageSeaGuanUI m_pGuanUI;
	[SerializeField]
	private IcCourageSelectUI m_pSelectUI;
	[SerializeField]
	private IcActivityYuanZhengShopUI m_pShopUI;
	
	[SerializeField]
	private GameObject[] m_buttons = new GameObject[MAX_BTN_NUM];

	// 初始化
	void Start ()
	{
		IcCommonUIManager.Instance.CourageSea = this;
		
		for (int i = 0; i < MAX_BTN_NUM; i++)
		{
			if (null != m_buttons[i])
			{
				// Each button passes its array index, and OnTriggerButton casts that index to
				// BtnType, so the array order must match the enum.
				UIEventListener.Get(m_buttons[i], i).onClickIndex = OnTriggerButton;
			}
		}
		
		UpdateInfo();
		
		InitTrigger();
	}

	void InitTrigger()
	{
		EMaterialDefault emdType = IcCommonUIManager.Instance.gotoTarget;
		if (emdType == EMaterialDefault.EMD_CourageSeaShop)
		{
			// Index 1 is BtnType.Shop.
			OnTriggerButton(null, 1);
		}
		
		// The target is cleared afterwards so the shop opens automatically only on the first open
		// after the request.
		IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
	}
	
	void OnDestroy()
	{
		IcCommonUIManager.Instance.CourageSea = null;
	}
	
	private void Clear()
	{
		CUtil.DeleteAllChildren(m_allItems);
		CUtil.DeleteAllChildren(m_allDots);
		
		m_pGuanUI.gameObject.SetActive(false);
		m_pSelectUI.gameObject.SetActive(false);
		m_pShopUI.gameObject.SetActive(false);
	}
	
	// 更新信息
	private void UpdateInfo()
	{
		Clear();
		
		// The saved value packs two numbers: the remainder by 1000 is the current stage index and
		// the quotient is the highest one. For example 5012 gives current 12 and highest 5.
		int iNowInfo = CGameWorld.MainRole().GetSaveAttr(36);
		
		int iNowGuan = iNowInfo % 1000;
		int iMaxGuan = iNowInfo / 1000;
		
		List<stCourageInfo> allCourage = CGameWorld.GetSceneManager().m_oAllCourages;
		// Stages 0 to iMaxGuan inclusive are built, limited by the stage list length.
		for (int i = 0; i < allCourage.Count && i <= iMaxGuan; i++)
		{
			GameObject pNowGuan = CUtil.AddChild(m_allItems, m_templateItem);
			if (null == pNowGuan)
			{
				continue;
			}
			
			pNowGuan.transform.localPosition = allCourage[i].m_iPosition;
			
			IcWorldLevelUI pWorld = pNowGuan.GetComponent<IcWorldLevelUI>();
			if (null == pWorld)
			{
				continue;
			}
			
			// The last argument marks stages beyond the current one.
			pWorld.UpdateCourageInfo(allCourage[i], iNowGuan, (i > iNowGuan));
			if (i == iNowGuan)
			{
				SetNowPosition((int)allCourage[i].m_iPosition.x); ////////////修改当前位置
			}
			
			// Dots link each stage up to the current one with the stage before it.
			if (i > 0 && i <= iNowGuan) 
			{
				Vector3 startPostion = allCourage[i].m_iPosition;
				Vector3 endPosition = allCourage[i - 1].m_iPosition;
				for (int k = 0; k < IcCourageSeaPanel.MAX_POINT_NUM; k++)
				{
					// Skipping k = 0 and 9 leaves eight dots at fractions (k+1)/10 from 0.2 to
					// 0.9. Odd and even stages use opposite 135-degree values, so the paths
					// alternate sides.
					if (k == 0 || k == 9)
					{
						continue;
					}
					
					pNowGuan = CUtil.AddChild(m_allDots, m_templateDot);
					if (pNowGuan != null)
					{
						pNowGuan.transform.localPosition = CUtil.GetRddionLerpPostion(endPosition, startPostion, (k + 1) / 10.0f, (i % 2 == 0) ? -135.0f : 135.0f);
						pNowGuan.transform.localScale = new Vector3(12.0f, 12.0f, 1.0f); 
					}
				}
			}
		}
		
		// The index is zero-based, so the label shows it plus one.
		m_lableNowGuan.text = string.Format(Language.Get("FormatNowGuanKa"), iNowGuan + 1);
		// With the save state set, the label shows the VIP daily limit minus today's uses;
		// otherwise it shows one free chance.
		if (CGameWorld.MainRole().IsSaveState(ESaveAttrStateType.ESaveAttrState_CourageSea))
		{
			int iNowNum = CGameWorld.MainRole().GetUseNumByDay(EUseNumType.RestartCourage);
			int iChance = CGameWorld.MainRole().GetMaxUseNumByVipLvl(EUseNumType.RestartCourage) - iNowNum;
			m_lableRestartNum.text = string.Format(Language.Get("TrialBuyChance"), iChance);
		}
		else
		{
			m_lableRestartNum.text = string.Format(Language.Get("TrialFreeChance"), 1);
		}
	}
	
	// 设置当前关的位置
	private void SetNowPosition(int iNowX)
	{
		// Scrolls toward the current stage, clamped to ±370. For example x = 200 gives 500,
		// clamped to 370, and x = 900 gives -200.
		int x = Mathf.Min(370, Mathf.Max(-370, 700 - iNowX));
		if (null != m_pDraggablePanel)
		{
			m_pDraggablePanel.MoveRelative(new Vector3(x, 0, 0));
		}
	}
	
	public void ClickSelect(stCourageInfo pInfo)
	{
		if (pInfo == null)
		{
			return;
		}
		
		int iNowInfo = CGameWorld.MainRole().GetSaveAttr(36);
		
		int iNowGuan = iNowInfo % 1000;

		// Only the stage whose id is the current index plus one opens its detail popup.
		if (pInfo.m_iId != (iNowGuan + 1))		// 考虑到这个可能设置不同位置的按钮可以点击打开关卡
		{
			return;
		}

		m_pGuanUI.gameObject.SetActive(true);
		m_pGuanUI.UpdateInfo(pInfo);
	}
	
	public void ShowSelectUI(stCourageInfo pInfo)
	{
		if (pInfo == null)
		{
			return;
		}
		
		m_pGuanUI.gameObject.SetActive(false);
		m_pSelectUI.gameObject.SetActive(true);
		m_pSelectUI.UpdateInfo(pInfo);
	}
	
	private void OnTriggerButton(GameObject go, int iIndex)
	{
		switch ((BtnType)iIndex)
		{
		case BtnType.Help:
		{
			IcRuleCheck pRuleCheck = IcRuleCheck.CreateInstance();
			if (pRuleCheck != null)
			{
				CGameWorld.GetUIDataManager().ruleType = ERule_Type.ERT_CourageSea;
			}
			
			break;
		}

		case BtnType.Shop:
		{
			if (CGameWorld.GetUIManager().IsHasWindow("heishipanel"))
			{
				IcCommonUIManager.Instance.DeleteWindow("heishipanel");
			}

			CGameWorld.GetUIDataManager().HeiShiType = EHeiShiType.EHS_HeiShi_Courage;
			
			if (null != m_pShopUI)
			{
				m_pShopUI.gameObject.SetActive(true);
			}

			break;
		}
			
		case BtnType.Restart:
		{
			// Restarting needs at least one passed stage, by the same remainder-by-1000 value.
			int iPassNum = CGameWorld.MainRole().GetSaveAttr(36) % 1000;
			if (iPassNum < 1)
			{
				Language.ShowToClientMsg(EToClientMsg.Msg_Err_NeverRestart);
				return;
			}
			
			// When the save state is set, the restart is paid and limited per day, and the price
			// depends on how many times it was used today; otherwise it is sent free.
			if (CGameWorld.MainRole().IsSaveState(ESaveAttrStateType.ESaveAttrState_CourageSea))
			{
				int iNowNum = CGameWorld.MainRole().GetUseNumByDay(EUseNumType.RestartCourage);
				int iMaxNum = CGameWorld.MainRole().GetMaxUseNumByVipLvl(EUseNumType.RestartCourage);
				if (iNowNum >= iMaxNum)
				{
					IcMessageQueue.PushMessage(Language.Get("Msg_TodayIsResutSea"));
					return;
				}
				
				int iNeedVip = CGameWorld.GetItemManager().GetUseNeedVipMoney(EUseNumType.RestartCourage, iNowNum);
				IcMessageBox.ShowMessage(string.Format(Language.Get("Msg_IsResutYongQiSea"), iNeedVip), AskResetart);
			}
			else
			{
				RestartCourageSea(false);
			}
			
			break;
		}
			
		case BtnType.Close:
		{
			// When an activity manager is present the panel destroys its own object; otherwise it
			// is closed as the named window.
			if (null != IcCommonUIManager.Instance.ActivityManage)
			{
				CUtil.Destroy(this.gameObject);
			}
			else
			{
				IcCommonUIManager.Instance.DeleteWindow("couragePanel");
				CGameWorld.GetUIDataManager().CloseShowPanel("couragePanel");
			}
			
			break;
		}
		};
	}
	
	/// <summary>
	/// Callback from the confirmation box, so confirming always sends the paid request.
	/// </summary>
	private void AskResetart(params object[] arg)
	{
		RestartCourageSea(true);
	}
	
	private void RestartCourageSea(bool bBuy)
	{
		// Gems are checked again at send time with the same price lookup as the prompt.
		if (bBuy)
		{
			int iNowNum = CGameWorld.MainRole().GetUseNumByDay(EUseNumType.RestartCourage);
			int iNeedVip = CGameWorld.GetItemManager().GetUseNeedVipMoney(EUseNumType.RestartCourage, iNowNum);
			if (CGameWorld.MainRole().GetVipMoney() < iNeedVip)
			{
				Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gem);
				return;
			}
		}
		
		CNet pMapNet = CGameWorld.GetApp().MapNet;
		if (pMapNet != null)
		{
			CG_CmdPacket pPacket = pMapNet.BeginWrite();
			if (pPacket != null)
			{
				pPacket.WriteShort(977);
				pPacket.WriteByte((sbyte)113);
				pPacket.WriteByte((sbyte)(bBuy ? 1 : 0));
				// The wait state starts only if the send succeeds.
				if (pMapNet.Send(pPacket))
				{
					CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeCourageSea);
				}
			}
		}
	}
	
	/// <summary>
	/// The scroll offset is reset before the rebuild, because SetNowPosition moves relative to the
	/// current offset.
	/// </summary>
	public void RestartCourateSeaOk()
	{
		IcMessageQueue.PushMessage(Language.Get("Msg_ResutSucces"));
		
		if (null != m_pDraggablePanel)
		{
			m_pDraggablePanel.ResetRelative();
		}
		
		UpdateInfo();
	}
	
	public void GetCourateSeaMecenaryOk(IcRole pRole)
	{
		m_pSelectUI.GetCourateSeaMecenaryOk(pRole);
	}
}
