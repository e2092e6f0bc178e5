/*
 * Drives a four-tab charge panel. Start wires the click handlers and opens the tab chosen by
 * IcCommonUIManager.gotoTarget, falling back to tab 0, then clears that target. It also registers
 * this panel with IcCommonUIManager. Each tab handler stores its index, calls
 * OnTriggerClassifyButton to move the highlight and swap the visible sub-panel, then rebuilds that
 * tab's content from CGameWorld data. Three tabs, the extra first-charge button and the month-card
 * click first require IcOpActivityManager.IsOpenUI(EOpenChongZhi). Update refreshes the month-card
 * red dot and the gem label whenever m_tipRegulator reports ready.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcChargePanelManager : MonoBehaviour
{
	// 分类按钮
	[SerializeField]
	GameObject[] m_classifyButtons = new GameObject[4];
	// 分类
	public const int SOUCHONG_INDEX = 0;
	public const int VIP_LIBAO_INDEX = 1;
	public const int CHONGZHI_FULI_INDEX = 2;
	public const int CHAOZHI_TUEKA_INDEX = 3;
	// 分类个数
	public const int MAX_CLASSIFY_NUM = 4;
	/// <summary>
	/// Tab most recently requested, or -1 before any tab is chosen; IsTrigger reports false while
	/// it is negative.
	/// </summary>
	int m_classifyIndex = -1;
	/// <summary>
	/// Tab whose highlight and panel were last applied. A repeat click on the same tab skips
	/// re-layout, but the caller still rebuilds that tab's content.
	/// </summary>
	int m_comPareIndex = -1;
	// 各分类对应的面板
	[SerializeField]
	GameObject[] m_classifyPanel = new GameObject[4];
	
	[SerializeField]
	GameObject m_chargeItemParent;
	[SerializeField]
	GameObject m_chargeItemPrefab;
	UIGrid m_chargeGrid;
	
	[SerializeField]
	GameObject m_closeButton;
	[SerializeField]
	GameObject m_shouChongButton;
	
	[SerializeField]
	UISprite m_effect;
	/// <summary>
	/// Local offset of the effect sprite once it is reparented under the selected tab button.
	/// </summary>
	Vector3 m_effectPos = new Vector3(0,5,0);
	
	[SerializeField]
	UISprite m_selBg;
	
	#region 充值
	[SerializeField]
	UILabel m_myVip_fillRate;
	[SerializeField]
	UISlider m_vip_progress;
	
	[SerializeField]
	GameObject m_myVip_root;
	[SerializeField]
	UISprite m_myVip_num0;
	[SerializeField]
	UISprite m_myVip_num1;
	
	[SerializeField]
	UILabel m_toVip_text;
	[SerializeField]
	Transform m_toVip_root;
	[SerializeField]
	UISprite m_toVip_num0;
	[SerializeField]
	UISprite m_toVip_num1;
	
	[SerializeField]
	GameObject m_charge_items;
	[SerializeField]
	GameObject m_chargeTemplate;
	#endregion

	#region VIP礼包
	[SerializeField]
	IcVipConfigUI m_vipConfigUI;

	[SerializeField]
	GameObject m_vipItems;
	[SerializeField]
	GameObject m_vipItemTemplate;

	/// <summary>
	/// Allocated on the first UpdateVipLvlPkg call. Slot i holds the entry built with
	/// UpdateData(i), which lets UpdateVipItem refresh one package by index.
	/// </summary>
	IcVipLibaoItem [] m_vipItemsList;
	#endregion
	
	#region 月卡
	[SerializeField]
	public GameObject m_MonthCard;

	[SerializeField]
	public UIButton m_MonthCardButton;

	[SerializeField]
	UILabel m_monthCardLabel;
	#endregion

	[SerializeField]
	UILabel m_gemNum;
	/// <summary>
	/// Last gem count written to m_gemNum. The -1 start makes the first poll write the label unless
	/// GetVipMoney itself returns -1.
	/// </summary>
	int gemNum=-1;

	#region 各分类 - 红点
	[SerializeField]
	UISprite[] m_chargetTips = new UISprite[MAX_CLASSIFY_NUM];
	IcRegulator m_tipRegulator;
	#endregion

	// Use this for initialization
	void Start () 
	{
		InitButtons();
		InitTrigger();
		
		// Update only refreshes tips and gems when this regulator's IsReady returns true.
		m_tipRegulator = new IcRegulator( 0.6f );

		// Both registrations are undone in OnDestroy, so a destroyed panel is neither called back
		// nor reachable through ChargeManage.
		IcCommonUIManager.Instance.OnSlotSelected += OnSelectedSlot;
		IcCommonUIManager.Instance.ChargeManage = this;

        // The month-card object has its own handler, separate from the tab buttons, that claims
        // the month-card award.
        UIEventListener.Get(m_MonthCard).onClick = ChongZhiYueka;
	}
	
	void OnDestroy()
	{
		IcCommonUIManager.Instance.OnSlotSelected -= OnSelectedSlot;
		IcCommonUIManager.Instance.ChargeManage = null;
	}
	
	void OnTriggerCloseButton(GameObject go)
	{
		// Closing deletes this window and shows the window for the current map type again.
		IcCommonUIManager.Instance.DeleteWindow("chargepanel");
		IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
	}
	
	void InitTrigger()
	{
		// gotoTarget picks the opening tab. EMD_ShouChong and every unlisted value fall through to
		// tab 0.
		EMaterialDefault mat = IcCommonUIManager.Instance.gotoTarget;
		switch (mat)
		{
		case EMaterialDefault.EMD_VipLiBao:
			{
				OnTriggerVipPkgButton(m_classifyButtons[1]);
			}
			break;
			
		case EMaterialDefault.EMD_FuLi:
			{
				OnTriggerFuLiButton(m_classifyButtons[2]);
			}
			break;
			
		case EMaterialDefault.EMD_YueKa:
			{
				OnTriggerYueKaButton(m_classifyButtons[3]);
			}
			break;
			
		case EMaterialDefault.EMD_ShouChong:
		default:
			{
				OnTriggerSouChongButton(m_classifyButtons[0]);
			}
			break;
		}
		
		// Reset after use, so the next InitTrigger opens tab 0 unless a caller sets a target
		// again.
		IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
	}
	
	// 更新首充
	void UpdateFirstCharge()  
	{
		if (null == m_chargeItemParent || null == m_chargeItemPrefab) {
			return;	
		}
		
		// Old slots are removed before rebuilding, so repeated calls do not stack duplicates.
		CUtil.DeleteAllChildren(m_chargeItemParent);
		
		int m_firCharge = CGameWorld.MainRole().GetAttr(26);
		
		List<int> m_listItem = CGameWorld.GetItemManager().GetChargeItems(m_firCharge);
		
		for (int i = 0, count = m_listItem.Count; i < count; i++) {
			// Entries may be negative. The lookup uses the absolute value, and the sign is kept
			// only to turn off the info popup below. For example, an entry of -n looks up item n
			// and sets IsOnInfo to false.
			CIsItem pItem = CGameWorld.GetItemManager().Search(Mathf.Abs(m_listItem[i]));
			// IDs with no matching item are skipped without a slot.
			if (null == pItem) {
				continue;
			}
			
			IcSlot item = CUtil.AddChild(m_chargeItemParent, m_chargeItemPrefab).GetComponent<IcSlot>();
			if (null != item) {
				item.ServedObj = pItem;
				item.Name = pItem.TrimQualityName;
				item.ShowEffect = true;
				item.IsSuiPian = false;
				item.IsEnable = true;
				
				// 魂魄武器(暂不处理)
				if (m_listItem[i] < 0) {
					item.IsOnInfo = false;
				}
			}
		}
		
		// 重新排序
		if (null == m_chargeGrid) {
			// The grid is fetched once and cached. Reposition lays out the slots added above.
			m_chargeGrid = m_chargeItemParent.GetComponent<UIGrid>();	
		}
		
		if (null != m_chargeGrid) {
			m_chargeGrid.Reposition();	
		}
	}
	
	void OnSelectedSlot(GameObject go, object pObj)
	{	
		CIsItem pItem = pObj as CIsItem;
		// Only servant-debris items react. Every other selection, or a null payload, is ignored.
		if (null == pItem || pItem.m_eType != EIsType.EIS_SEVANT_DEBRIS) {
			return;	
		}
		
		// Builds a creature from the item's template id and publishes it as the selected creature
		// for the attribute panel.
		IcRoleInfo pCreature = CGameWorld.GetRoleManager().FindCreatureTP(pItem.m_iVNum0);
		CBaseCreature pBaseCreature = new CBaseCreature();
		pBaseCreature.Init(pCreature);
		CGameWorld.GetUIDataManager().SelectCreature = pBaseCreature;
		
		// MatStruct tells the attribute panel which window it came from. The charge panel is
		// hidden rather than deleted, so it can be shown again.
		stMaterialStruct pMat = stMaterialStruct.Default;
		pMat.strClosePanel = "chargepanel";
		pMat.strDesPanel = "attributepanel";
		CGameWorld.GetUIDataManager().MatStruct = pMat;
		IcCommonUIManager.Instance.ShowWindow("attributepanel");
		IcCommonUIManager.Instance.SetWindow("chargepanel", false);
	}
	
	/// <summary>
	/// Each binding is skipped when its object is unassigned, so a missing button is simply inert.
	/// </summary>
	void InitButtons()
	{
		// SouChong
		if (null != m_classifyButtons[0])
		{
			UIEventListener.Get(m_classifyButtons[0]).onClick = OnTriggerSouChongButton;
		}
		// VipPkg
		if (null != m_classifyButtons[1])
		{
			UIEventListener.Get(m_classifyButtons[1]).onClick = OnTriggerVipPkgButton;
		}
		// FuLi
		if (null != m_classifyButtons[2])
		{
			UIEventListener.Get(m_classifyButtons[2]).onClick = OnTriggerFuLiButton;
		}
		// YueKa
		if (null != m_classifyButtons[3])
		{
			UIEventListener.Get(m_classifyButtons[3]).onClick = OnTriggerYueKaButton;
		}
		// Close 按钮
		if (null != m_closeButton)
		{
			UIEventListener.Get(m_closeButton).onClick = OnTriggerCloseButton;
		}
		
		// ShouChongButton
		if (null != m_shouChongButton)
		{
			UIEventListener.Get(m_shouChongButton).onClick = OnTriggerShouChongButton;
		}
	}
	
	void OnTriggerShouChongButton(GameObject go)
	{
		// 是否开启充值
		// 开启了十五日充值 就认为充值开启
		if( !IcOpActivityManager.IsOpenUI( EActivityUIType.EOpenChongZhi ) )
		{
			IcMessageQueue.PushMessage( Language.Get( "TextPleaseWaitOpen" ) );
			return;
		}
		
		// Reroutes through InitTrigger with EMD_FuLi, which opens tab 2 via OnTriggerFuLiButton
		// (which checks the gate again) and then clears gotoTarget.
		IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_FuLi;
		InitTrigger();
	}
	
	void OnTriggerSouChongButton(GameObject go)
	{
		// Tabs 0 and 1 have no open-activity gate, unlike tabs 2 and 3.
		m_classifyIndex = SOUCHONG_INDEX;
		OnTriggerClassifyButton(go);
		UpdateFirstCharge();
	}
	
	void OnTriggerVipPkgButton(GameObject go)
	{
		m_classifyIndex = VIP_LIBAO_INDEX;
		OnTriggerClassifyButton(go);
		UpdateVipLvlPkg();
	}
	
	void OnTriggerFuLiButton(GameObject go)
	{
		// 是否开启充值
		// 开启了十五日充值 就认为充值开启
		if( !IcOpActivityManager.IsOpenUI( EActivityUIType.EOpenChongZhi ) )
		{
			IcMessageQueue.PushMessage( Language.Get( "TextPleaseWaitOpen" ) );
			return;
		}
		
		m_classifyIndex = CHONGZHI_FULI_INDEX;
		OnTriggerClassifyButton(go);
		UpdateCharge();
	}
	
	void OnTriggerYueKaButton(GameObject go)
	{
		// 是否开启充值
		// 开启了十五日充值 就认为充值开启
		if( !IcOpActivityManager.IsOpenUI( EActivityUIType.EOpenChongZhi ) )
		{
			IcMessageQueue.PushMessage( Language.Get( "TextPleaseWaitOpen" ) );
			return;
		}
		
		m_classifyIndex = CHAOZHI_TUEKA_INDEX;
		OnTriggerClassifyButton(go);
		UpdateMonthCardButton();
	}
	
	public bool IsTrigger( int classifyIndex )
	{
		return ( m_classifyIndex >= 0 && m_classifyIndex == classifyIndex );
	}
	
	void OnTriggerClassifyButton( GameObject go )
	{
		// Out-of-range indices, including the initial -1, change nothing.
		if (m_classifyIndex < 0 || m_classifyIndex >= MAX_CLASSIFY_NUM) 
		{
			return;	
		}
			
		// Selecting the already active tab skips moving the highlight and toggling panels.
		if (m_comPareIndex == m_classifyIndex) 
		{
			return;	
		}
		m_comPareIndex = m_classifyIndex;
			
		Transform parent = go.transform;
		
		// 移动特效
		if (null != m_effect) 
		{
			// The effect and background are reparented into the clicked button so they move with
			// it; their local transforms are then set relative to that button.
			m_effect.cachedTransform.parent = parent;
			m_effect.cachedTransform.localPosition = m_effectPos;
		}
		
		// 显示背景框
		if (null != m_selBg) 
		{
			m_selBg.cachedTransform.parent = go.transform;
			m_selBg.cachedTransform.localPosition = new Vector3(0, -39, -1);
			m_selBg.cachedTransform.localScale = new Vector3(100, 32, 1);
		}
		
		// 播放功能
		for (int i = 0; i < MAX_CLASSIFY_NUM; ++i)
		{
			if (i == m_classifyIndex)
			{ // 显示下面的功能栏
				if ( null != m_classifyPanel[i] && !m_classifyPanel[i].activeSelf ) 
				{
					m_classifyPanel[i].SetActive(true);
				}	
			}
			else
			{ // 隐藏所有其他的功能栏
				if ( null != m_classifyPanel[i] && m_classifyPanel[i].activeSelf ) 
				{
					m_classifyPanel[i].SetActive(false);
				}	
			}
		}	
	}
	
	/// <summary>
	/// Refreshes the header (current VIP digits, progress bar, next-level text) before rebuilding
	/// the list. If the template lacks IcChongZhiItem, it logs and stops, leaving a partial list
	/// that is never repositioned.
	/// </summary>
	public void UpdateCharge()
	{
		IcPlayer role = CGameWorld.MainRole();
		if ( null != role ) 
		{
			int iCurVipLvl = role.GetVipLv();
			SetCurVipLvl( iCurVipLvl );
		}
		UpdateNextLevel();

		ClearCharge();

		if ( null == m_charge_items || null == m_chargeTemplate ) {
			return;	
		}

		CItemManager pItemManager = CGameWorld.GetItemManager();
		foreach( stVipChargeData pData in pItemManager.m_pVipChargeDict.Values )
		{
			if ( pData == null )
				continue;
			
			// Only charge types 1, 9 and 5 are listed. IcChongZhiItem treats type 5 as the growth
			// plan when clicked.
			if( pData.m_iType == 1 || pData.m_iType == 9 ||pData.m_iType ==5 )
			{
				GameObject go = NGUITools.AddChild( m_charge_items, m_chargeTemplate );
				IcChongZhiItem scrollitem =  go.GetComponent<IcChongZhiItem>();
				if ( null == scrollitem ) 
				{
					IcLog.LogError( "IcChongZhiItem component can not be found in the template." );
					return;	
				}
				
				scrollitem.UpdateInfo( pData );
			}
		}
		
		UIGrid grid = m_charge_items.GetComponent<UIGrid>();
		if (null != grid) 
		{
			grid.Reposition();
		}
	}
	
	void ClearCharge() 
	{
		CUtil.DeleteAllChildren(m_charge_items.gameObject);
	}
	
	/// <summary>
	/// Shows a level as one or two digit sprites. For lvl 12, iLvlDB0 is 1, so the sprites become
	/// num_1 and num_2. For lvl 7, num0 shows num_7 and num1 is hidden. A negative level hides the
	/// whole group.
	/// </summary>
	void SetCurVipLvl( int lvl )
	{
		if( null == m_myVip_root )
		{
			IcLog.LogError( "MyVip root -> null reference." );
			return;	
		}

		if( lvl >= 0 )
		{
			m_myVip_root.SetActive(true);
			int iLvlDB0 = lvl / 10;
			if( iLvlDB0 > 0 )
			{
				if( null != m_myVip_num0 )
				{
					m_myVip_num0.enabled = true;
					m_myVip_num0.spriteName = string.Format( "num_{0}", iLvlDB0 );
				}

				if( null != m_myVip_num1 )
				{
					m_myVip_num1.enabled = true;
					m_myVip_num1.spriteName = string.Format( "num_{0}", lvl - iLvlDB0 * 10 );
				}
			}
			else {
				if( null != m_myVip_num0 )
				{
					m_myVip_num0.enabled = true;
					m_myVip_num0.spriteName = string.Format( "num_{0}", lvl );
				}

				if( null != m_myVip_num1 )
				{
					m_myVip_num1.enabled = false;
				}
			}
		}
		else {
			m_myVip_root.SetActive(false);
		}
	}
	
	/// <summary>
	/// Runs only when m_toVip_text is assigned. Past EVLB_Upper it shows the max-level text with a
	/// full bar. Otherwise progress is recharge over the next level's m_iMoney. For example, 300
	/// recharged of 500 gives "300/500", a slider of 0.6 and 200 in VIP_Next_Charge.
	/// </summary>
	void UpdateNextLevel()
	{
		if( null != m_toVip_text )
		{
			// 当前VIP等级
			int iCurrVipLvl = CGameWorld.MainRole().GetVipLv();
			int iNextVipLvl = iCurrVipLvl + 1;
			
			if (iNextVipLvl > (int)EVipLvlBound.EVLB_Upper) 
			{
				if( null != m_toVip_root )
				{
					m_toVip_root.gameObject.SetActive(false);
				}
				if( null != m_toVip_text )
				{
					int iHasRechargeMoney = CGameWorld.MainRole().GetPlayerVar( (int)EPlayerVar.EPV_Recharge );
					// 进度条
					if( null != m_myVip_fillRate )
					{
						m_myVip_fillRate.text = string.Format( Language.Get( "FormatVipReachMaxLvl" ), iHasRechargeMoney );
					}
					if( null != m_vip_progress )
					{
						m_vip_progress.sliderValue = 1.0f;
					}
					
					m_toVip_text.text = Language.Get( "VIP_Level_Max" );
					return;
				}
			}

			// A missing table row logs and returns, after the header digits have already been set
			// but before the progress texts are updated.
			stVipLevel pVipInfo = CGameWorld.GetItemManager().GetVipPower( iNextVipLvl );
			if( null == pVipInfo )
			{
				IcLog.LogError( string.Format( "Vip power data of level {0} not found.", iNextVipLvl ) );
				return;	
			}

			int iRechargeMoney = CGameWorld.MainRole().GetPlayerVar( (int)EPlayerVar.EPV_Recharge );
			
			int iLast = pVipInfo.m_iMoney - iRechargeMoney;

			// 进度条
			if( null != m_myVip_fillRate )
			{
				m_myVip_fillRate.text = iRechargeMoney + "/" + pVipInfo.m_iMoney;
			}
			if( null != m_vip_progress )
			{
				m_vip_progress.sliderValue = (float)iRechargeMoney / (float)pVipInfo.m_iMoney;
			}

			int iNeedMoney = iLast;
			if( null != m_toVip_text )
			{
				m_toVip_text.text = string.Format( Language.Get( "VIP_Next_Charge" ), iNeedMoney );
			
				if( null != m_toVip_root )
				{
					m_toVip_root.gameObject.SetActive(true);
					Vector3 vecMove = m_toVip_root.localPosition;
					// Places the level digits 6 units past the right edge of the text, computed as
					// left x plus relative width times scale. For example, x 10, width 5 and scale
					// 20 give 116.
					vecMove.x = m_toVip_text.cachedTransform.localPosition.x 
						+ m_toVip_text.relativeSize.x * m_toVip_text.cachedTransform.localScale.x;
					vecMove.x += 6;
					m_toVip_root.localPosition = vecMove;
				}

				// 等级显示
				int tens = iNextVipLvl / 10;
				int ones = iNextVipLvl - tens * 10;
				if( tens > 0 )
				{
					if( null != m_toVip_num0 )
					{
						m_toVip_num0.enabled = true;
                        m_toVip_num0.spriteName = string.Format("num_{0}", tens);
					}

					if( null != m_toVip_num1 )
					{
						m_toVip_num1.enabled = true;
                        m_toVip_num1.spriteName = string.Format("num_{0}", ones);
					}
				}
				else {
					if( null != m_toVip_num0 )
					{
						m_toVip_num0.enabled = true;
                        m_toVip_num0.spriteName = string.Format("num_{0}", ones);
					}

					if( null != m_toVip_num1 )
					{
						m_toVip_num1.enabled = false;
					}
				}
			}
		}
	}
	
	void CheckVip()
	{
		if( null != m_vipConfigUI )
		{
			// Only activates the VIP config UI; nothing here deactivates it.
			m_vipConfigUI.gameObject.SetActive(true);
		}
	}
	
	public void UpdateVipLvlPkg()
	{
		ClearVipPkg();
		
		if ( null == m_vipItemTemplate || null == m_vipItems ) {
			return;	
		}
		
		CItemManager pItemManager = CGameWorld.GetItemManager();
		int npkg = pItemManager.GetVipLvlPkgCount();
		
		if (null == m_vipItemsList) {
			// The array is sized by the package count on the first call only. Later calls reuse it
			// and overwrite slots from index 0.
			m_vipItemsList = new IcVipLibaoItem[npkg];
		}
		
		for (int i = 0; i < npkg; ++i) {
			GameObject go = NGUITools.AddChild( m_vipItems, m_vipItemTemplate );
			IcVipLibaoItem scrollitem =  go.GetComponent<IcVipLibaoItem>();
			if ( null == scrollitem ) 
			{
				IcLog.LogError( "IcVipLibaoItem component can not be found in the template." );
				return;	
			}

			scrollitem.UpdateData(i);
			m_vipItemsList[i] = scrollitem;
		}
		
		UIGrid grid = m_vipItems.GetComponent<UIGrid>();
		if (null != grid) 
		{
			grid.Reposition();
		}
		
		UIDraggablePanel draggablePanel = m_vipItems.GetComponent<UIDraggablePanel>();
		if( null != draggablePanel )
		{
			// The panel is reset to its start before MoveRelative, so the offset is measured from
			// the top.
			draggablePanel.ResetPosition();
			int nAwardCount = CGameWorld.GetItemManager().GetVipLvlPkgCount();
			for( int i = 0; i < nAwardCount; ++i )
			{
				if( !CGameWorld.MainRole().IsVipAward( i ) )
				{
					// Scrolls to the first unclaimed package, capped at count minus 3. With 10
					// packages and the first unclaimed at 9, the panel moves 7 rows, so the last
					// three entries stay below it.
					int displayIndex = Mathf.Clamp( i, 0, nAwardCount - 3 );
					draggablePanel.MoveRelative( new Vector3( 0, displayIndex * grid.cellHeight, 0 ) );
					break;
				}
			}
		}
	}
	
	void ClearVipPkg() 
	{
		CUtil.DeleteAllChildren(m_vipItems);
	}
	
	public void UpdateVipItem( int index )
	{
		if( null != m_vipItemsList )
		{
			// Calls before the list exists, or with an index outside it, do nothing.
			if( index >= 0 && index < m_vipItemsList.Length )
			{
				m_vipItemsList[index].UpdateOnReceive();
			}
		}
	}
	
	void ChongZhiYueka(GameObject go)
	{
		// 是否开启充值
		// 开启了十五日充值 就认为充值开启
		if( !IcOpActivityManager.IsOpenUI( EActivityUIType.EOpenChongZhi ) )
		{
			IcMessageQueue.PushMessage( Language.Get( "TextPleaseWaitOpen" ) );
			return;
		}
		
		// Acts only for month-card holders: a claimable award sends the claim request, otherwise a
		// message is shown. For non-holders the click does nothing here.
		if (CGameWorld.MainRole().IsVIPMonth()) 
		{
			bool canGetAward = CGameWorld.MainRole().CanGetMonthCardAward();
			
			// 是否有礼包可以领取
			if (!canGetAward)
			{
				IcMessageQueue.PushMessage( Language.Get( "7DayConsumeAward_HasGot" ) );
				return;
			}
			SendGetMonthCardAward();
			return;
		}
	}
	
	public void UpdateMonthCardButton()
	{
		// Holders see GetAward or Got, with the button enabled only when claimable. Non-holders
		// see GotoCharge, and the button state is left unchanged.
		if (null != m_monthCardLabel) 
		{
			if(CGameWorld.MainRole().IsVIPMonth())
			{
				bool canGetAward = CGameWorld.MainRole().CanGetMonthCardAward();
				
				if (canGetAward) 
				{
					m_monthCardLabel.text = Language.Get("GetAward");		
				}
				else {
					m_monthCardLabel.text = Language.Get("Got");
				}

				if( null != m_MonthCardButton )
				{
					m_MonthCardButton.isEnabled = canGetAward;
				}
			}
			else {
				m_monthCardLabel.text = Language.Get("GotoCharge");
			}
		}
	}
	
	void SendGetMonthCardAward()
	{
		CNet pNet = CGameWorld.GetApp().MapNet;
		if( null != pNet )
		{
			// Request layout: a short command ECMD_UIINFO followed by a byte EUI_MONTHCARD, sent
			// on the map connection.
			CG_CmdPacket packet = pNet.BeginWrite();
			if( null != packet )
			{
				packet.WriteShort( (int)ECommand.ECMD_UIINFO );
				packet.WriteByte( (int)EUIInfo.EUI_MONTHCARD );
			}
			pNet.Send( packet );
		}
	}
	
	#region 9.26
	/// <summary>
	/// Write-only; the value is dropped when no label is assigned.
	/// </summary>
	string GemNum{
		set{
			if (null != m_gemNum) 
			{
				m_gemNum.text=value;
				return;
			}
		}
	}
	
	void UpdateGem()
	{
		// The label is rewritten only when the gem count changes.
		int tempgem = CGameWorld.MainRole().GetVipMoney();
		
		if (gemNum != tempgem) 
		{
			GemNum = tempgem.ToString();
			gemNum = tempgem;
		}
	}
	#endregion

	void Update()
	{
		if( null != m_tipRegulator && m_tipRegulator.IsReady() )
		{
			SetTip();
			UpdateGem ();
		}
	}

	void SetTip()
	{
		SetMonthCardTip();
	}

	void SetMonthCardTip()
	{
		if( null != m_chargetTips[ CHAOZHI_TUEKA_INDEX ] )
		{
			// Uses the same condition as the month-card button's enabled state: a holder with an
			// award to claim.
			m_chargetTips[ CHAOZHI_TUEKA_INDEX ].enabled = CGameWorld.MainRole().IsVIPMonth() && CGameWorld.MainRole().CanGetMonthCardAward();
		}
	}
}
