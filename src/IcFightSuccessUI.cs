/*
 * Shows the rewards after a won fight and routes the player onward when the panel is closed. Start
 * saves the app's role-AI update flag and turns it off, then wires the two buttons, sets the
 * default tip and calls InitData. InitData copies IcCommonUIManager.gotoTarget into m_nowUI, fills
 * the item row for that mode, and then resets gotoTarget to EMD_None. The button handlers later
 * branch on m_nowUI. They turn role-AI updating back on, and then either return to the city or set
 * gotoTarget again and open another window. All award rows are spawned under m_itemParent and
 * centred horizontally in steps of SPCING_X.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 副本成功点击后，显示的界面
/// </summary>
public class IcFightSuccessUI : MonoBehaviour
{
	/// <summary>
	/// Horizontal distance in local units between the centres of adjacent spawned slots, used by
	/// every centring formula below.
	/// </summary>
	private const int SPCING_X = 120;

    [SerializeField] private GameObject             m_closeButton	= null;	// 关闭按钮
	[SerializeField] private GameObject             m_nextButton	= null;	// 下一个按钮
	[SerializeField] private UILabel                m_tip 			= null;	// 提示文字	
    [SerializeField] private GameObject             m_itemParent 	= null;	// 物品父对象
    [SerializeField] private GameObject             m_itemSlot 		= null;	// 物品格子

    // 原征组队
    [SerializeField] private GameObject             m_itemYuanZhengRole	= null;	// 原征获得武将

    [SerializeField] private UILabel m_lueDuoInfo = null;
	
	/// <summary>
	/// 显示类型
	/// </summary>
	private EMaterialDefault m_nowUI = EMaterialDefault.EMD_None;
	
    /// <summary>
    /// Set only by UpdateLueDuoInfo, when DebrisId is positive. It decides whether Next in LueDuo
    /// mode reopens activitypanel or calls AgainPlunderFight.
    /// </summary>
    private bool bHaveFuWen = false;
	
    void Start()
    {
        // The current role-AI flag is stored in IsOpenUpdateUI before being switched off, so the
        // value is kept. Both button handlers set m_updateRoleAI back to true.
        CGameWorld.GetUIDataManager().IsOpenUpdateUI = CGameWorld.GetApp().m_updateRoleAI;
        CGameWorld.GetApp().m_updateRoleAI = false;
        InitButtons();
		// The default tip is set before InitData so the mode-specific update methods can replace
		// it: YuanZheng clears it, and empty award lists write their own text.
		this.Tip = Language.Get ("TextGetItem");	// 显示提示文字
		InitData();			// 显示数据
    }
	
	/// <summary>
    /// 初始化按钮
    /// </summary>
    private void InitButtons()
    {
        // Button references are serialized and may be unassigned; an unassigned button simply gets
        // no click handler.
        if (null != m_closeButton)
        {
            UIEventListener.Get(m_closeButton).onClick = OnTriggerCloseButton;
        }

        if (null != m_nextButton)
        {
            UIEventListener.Get(m_nextButton).onClick = OnTriggerNextButton;
        }
        /*各个按钮的委托注册在这进行*/
    }
	/// <summary>
	/// 触发关闭按钮
	/// </summary>
	/// <param name="go">Go.</param>
    private void OnTriggerCloseButton(GameObject go)
    {
        // Only the close path clears the current arena tower challenge role. Next in arena tower
        // mode does not pass through here.
        if (m_nowUI == EMaterialDefault.EMD_ArenaTower)
            IcArenaTower.Instance.ClearNowChallengeRole(null);

        CGameWorld.GetApp().m_updateRoleAI = true;
        IcCommonUIManager.Instance.DeleteWindow("fightSuccessPanel");

        // After returning to the city, gotoTarget is cleared so no panel is auto-routed from this
        // result.
        CGameWorld.GetSceneManager().ReturnToCity();
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
    }
	
	/// <summary>
	/// 触发“下一个按钮”
	/// </summary>
	/// <param name="go">Go.</param>
	private void OnTriggerNextButton ( GameObject go )
	{
        CGameWorld.GetApp().m_updateRoleAI = true;

		// m_nowUI was captured in InitData before gotoTarget was reset, so it still names the mode
		// this panel was opened for.
		if (m_nowUI == EMaterialDefault.EMD_YuanZhengAward)
		{   // 原征副本，领取奖励
            int maxFloor = CGameWorld.MainRole().GetSaveAttr((int)ENetAttribType.ENA_YuanZhengTongGuanRenShu);   // 当前已通关层数
            // Example: with fewer than 15 floors cleared (say 14), the activity panel is reopened
            // with gotoTarget set again. At 15 or more a message is queued and the panel behaves
            // like Close.
            if (maxFloor < 15)
            {
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_YuanZhengAward;
                IcCommonUIManager.Instance.DeleteWindow("fightSuccessPanel");
                IcCommonUIManager.Instance.ShowWindow("activitypanel");
            }
            else
            {
                // 已经通关，给出提示，返回城镇界面
                IcMessageQueue.PushMessage(Language.Get("IsYuanZhengMax"));
                OnTriggerCloseButton(null);
            }
        }
        else if (m_nowUI == EMaterialDefault.EMD_LueDuoAward_OK)
        {
            // bHaveFuWen was set from DebrisId in UpdateLueDuoInfo. Without a positive debris id,
            // Next starts another plunder fight directly and leaves this panel open.
            if (bHaveFuWen)
            {
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_LueDuoAward_OK;
                IcCommonUIManager.Instance.DeleteWindow("fightSuccessPanel");
                IcCommonUIManager.Instance.ShowWindow("activitypanel");
            }
            else
            {
                //直接挑战下一个目标
                CGameWorld.GetArenaDataManage().AgainPlunderFight();
            }
        }
		else if (m_nowUI == EMaterialDefault.EMD_MiJingAward)
		{   //觉醒副本，重新挑战
			// The MiJing, ShiLian, guild and arena tower branches share one pattern: set
			// gotoTarget, name the window in FightDeadChoose, enable it, then return to the city.
			// ShiLian maps to EMD_HeroShiLian rather than to its own award value.
			IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_MiJingAward;
            IcCommonUIManager.Instance.FightDeadChoose = "worldmapui";
            IcCommonUIManager.Instance.FightDeadChooseEnable = true;
			CGameWorld.GetSceneManager().ReturnToCity();
		}
        else if (m_nowUI == EMaterialDefault.EMD_ShiLianAward)
        {   //英雄世界赢，继续往下挑战
			IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_HeroShiLian;
            IcCommonUIManager.Instance.FightDeadChoose = "activitypanel";
            IcCommonUIManager.Instance.FightDeadChooseEnable = true;
            CGameWorld.GetSceneManager().ReturnToCity();
		}
        else if (m_nowUI == EMaterialDefault.EMD_GuildFuBen)
        {   //公会副本，继续往下挑战
			IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_GuildFuBen;
           IcCommonUIManager.Instance.FightDeadChoose = "myguildpanel";
            IcCommonUIManager.Instance.FightDeadChooseEnable = true;
            CGameWorld.GetSceneManager().ReturnToCity();
        }
        else if (m_nowUI == EMaterialDefault.EMD_ArenaTower)
        {   //天梯挑战剩余次数跳回     
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ArenaTower;
            IcCommonUIManager.Instance.FightDeadChoose = "activitypanel";
            IcCommonUIManager.Instance.FightDeadChooseEnable = true;
            CGameWorld.GetSceneManager().ReturnToCity();
        }
		else
		{
            // Any mode without its own branch, including EMD_None, behaves exactly like the close
            // button.
            OnTriggerCloseButton(null);
		}
	}

	// 更新界面
	private void InitData()
	{
        // Cleared first so the LueDuo info text only appears when the LueDuo path writes it.
        m_lueDuoInfo.text = string.Empty;
        // Must be copied before the reset at the end of this method. Otherwise the button handlers
        // would only ever see EMD_None.
        m_nowUI =  IcCommonUIManager.Instance.gotoTarget;

        if (m_nowUI == EMaterialDefault.EMD_YuanZhengAward)
		{   // 原征副本中的物品
            UpdateYuanZhengInfo();
        }
        else if (IcCommonUIManager.Instance.gotoTarget == EMaterialDefault.EMD_LueDuoAward_OK)
        {
            UpdateLueDuoInfo();
        }
		else if (m_nowUI == EMaterialDefault.EMD_MiJingAward)
		{	// 觉醒副本
			UpdateMiJingInfo();
		}
		else if ( m_nowUI == EMaterialDefault.EMD_ShiLianAward )
		{	// 英雄世界
			UpdateShiLianInfo();
		}
        else if ( m_nowUI == EMaterialDefault.EMD_GuildFuBen )
		{	// 公会副本
			UpdateGuildFuBenInfo();
		}
        else if (m_nowUI == EMaterialDefault.EMD_ArenaTower)
        {   //天梯奖励        
			UpdateArenaTowerInfo();
        } 

		// Reset after dispatch so a later opening of any window does not see this result's target.
		// m_nowUI keeps the value for the buttons.
		IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
	}
	
	/// <summary>
	/// 显示提示文字
	/// </summary>
    private string Tip
	{
		// Write-only. Assignments are dropped when no tip label is assigned.
		set{ if( m_tip != null ) m_tip.text = value; }
	}

	// 原征副本中的物品
	private void UpdateYuanZhengInfo()
	{
		// Needs both the parent and the hero prefab. Otherwise nothing is cleared or drawn.
		if (m_itemParent == null || m_itemYuanZhengRole == null)
        {
            return;
        }

        // YuanZheng mode shows heroes without the default tip text.
        Tip = string.Empty;

        CUtil.DeleteAllChildren( m_itemParent );
        List<IcRole> heros = CGameWorld.MainRole().m_pYuanZhengHero;
        // nNum counts null entries too, and i still advances past them, so a null hero leaves an
        // empty gap in the centred row.
        int nNum = heros.Count;
        GameObject go = null;
        for (int i = 0; i < nNum; ++i)
        {
            IcRole role = heros[i];
            if (role == null)
            {
                continue;
            }

            go = CUtil.AddChild(m_itemParent, m_itemYuanZhengRole);
            // Centring example: for nNum = 3, x = (i - 1) * 120 gives -120, 0 and 120. For nNum =
            // 4, x = (i - 2) * 120 + 60 gives -180, -60, 60 and 180.
            if (nNum % 2 != 0)
            {
                go.transform.localPosition = new Vector3((i - nNum / 2) * SPCING_X, 0f, 0f);
            }
            else
            {
                go.transform.localPosition = new Vector3((i - nNum / 2) * SPCING_X + SPCING_X / 2, 0f, 0f);
            }

            if (null != go)
            {
                // Each spawned hero entry is filled by IcActivityYuanZhengRole.UpdateInfo, which
                // receives the slot prefab and the role.
                IcActivityYuanZhengRole heroS = go.GetComponent<IcActivityYuanZhengRole>();
                if (null != heroS)
                {
                    heroS.UpdateInfo(m_itemSlot, role);
                }
            }
        }
	}

    private void UpdateLueDuoInfo()
    {
        if (m_itemParent == null || m_itemSlot == null)
        {
            return;
        }
        // Reset before the check so the flag reflects only the current award data.
        bHaveFuWen = false;
        // Lays out the plunder award list. A null list leaves the existing children in place.
        UpdateItemList(CGameWorld.GetArenaDataManage().m_pLueDuoAward);
        int nFuween = CGameWorld.GetArenaDataManage().DebrisId;
        UILabel buttonname = m_nextButton.GetComponentInChildren<UILabel>();
        if (null != buttonname)
        {
            // A positive DebrisId relabels Next as "Return" and routes it to the activity panel.
            // Zero or a negative value shows the no-reward info and relabels Next as "TextAgain".
            if ( nFuween > 0)
            {
                bHaveFuWen = true;
                buttonname.text = Language.Get("Return");
            }
            else
            {
                m_lueDuoInfo.text = Language.Get("TextDuoBaoNoRewardItem");
                buttonname.text = Language.Get("TextAgain");
            }
        }
    }

	// 觉醒副本中的物品
	private void UpdateMiJingInfo()
	{
		if (m_itemParent == null || m_itemSlot == null)
        {
            return;
        }

        // MiJing, ShiLian and guild modes differ only in the list they pass. Each one relabels the
        // next button as "TextAgain".
        UpdateItemList( CGameWorld.GetArenaDataManage().m_pMiJingAward );
        UILabel buttonname = m_nextButton.GetComponentInChildren<UILabel>();
        if (null != buttonname)
        {
            buttonname.text = Language.Get("TextAgain");
        }
	}
	
	// 英雄世界物品
	private void UpdateShiLianInfo()
	{
		if (m_itemParent == null || m_itemSlot == null)
        {
            return;
        }
		
        UpdateItemList( CGameWorld.GetArenaDataManage().m_pShiLianAward );
        UILabel buttonname = m_nextButton.GetComponentInChildren<UILabel>();
        if (null != buttonname)
        {
            buttonname.text = Language.Get("TextAgain");
        }
	}
	
	// 公会副本物品
    private void UpdateGuildFuBenInfo()
	{
		if (m_itemParent == null || m_itemSlot == null)
        {
            return;
        }
        // The guild award list comes from the guild data manager rather than the arena data
        // manager.
        UpdateItemList( CGameWorld.GetGuildDataManage().GetGuildFuBenAward() );
        UILabel buttonname = m_nextButton.GetComponentInChildren<UILabel>();
        if (null != buttonname)
        {
            buttonname.text = Language.Get("TextAgain");
        }
	}

    /// <summary>
    /// 天梯挑战物品
    /// </summary>
    private void UpdateArenaTowerInfo()
    {
        if (m_itemParent == null || m_itemSlot == null)
        {
            return;
        }
        UpdateItemList(IcArenaTower.Instance.m_pAwardList);
        // With an empty list, UpdateItemList has already written "AwardNoItems" to the tip; this
        // replaces it with "Text_HasGetAward".
        if (IcArenaTower.Instance.m_pAwardList.Count < 1)
        {
            Tip = Language.Get("Text_HasGetAward");
        }
    }

    #region private void UpdateItemList

    /// <summary>
    /// 公共更新副本中物品外观与数量（带星魂）
    /// </summary>
    /// <param name="pList"></param>
    private void UpdateItemList(List<stItemInfo> pList)
    {
        // A null list returns before clearing, so any previous slots and the tip stay unchanged.
        if (pList == null)
        {
            return;
        }
		
        CUtil.DeleteAllChildren( m_itemParent );
		int nNum = pList.Count;
		// An empty list only sets the tip. The loop below does not run, so the row stays empty.
		if( nNum == 0 )
		{
			Tip = Language.Get("AwardNoItems");	// 对不起，没有获得可兑换物品
		}
		
        GameObject go = null;
        for (int i = 0; i < pList.Count; ++i)
        {
            // The sign of m_iItemId picks the kind of entry. A positive id is an award type or an
            // item. Zero or a negative id is a hero whose template id is the negated value, for
            // example -1005 looks up 1005.
            if (pList[i].m_iItemId > 0)
            {   // 物品
				// Ids below EAT_Item are cast to EAwardType and drawn as award slots with the
				// award's name. The continue skips the item lookup.
				if( pList[i].m_iItemId < (int)EAwardType.EAT_Item )
				{	// 非道具奖励
					go = CUtil.AddChild(m_itemParent, m_itemSlot);
		            // 因为有的物品格子大小不一样，所以会出现位置不对称，这里做一个特殊处理
		            if (nNum % 2 != 0)
		            {
		                go.transform.localPosition = new Vector3((i - nNum / 2) * SPCING_X, 0f, 0f);
		            }
		            else
		            {
		                go.transform.localPosition = new Vector3((i - nNum / 2) * SPCING_X + SPCING_X/2, 0f, 0f);
		            }

		            IcSlot awardSlot = go.GetComponent<IcSlot>();
		            if (awardSlot != null)
		            {
		                awardSlot.SetAwardSlot((EAwardType)pList[i].m_iItemId, pList[i].m_iItemNum);
		                awardSlot.Name = IcSlot.GetAwardName((EAwardType)pList[i].m_iItemId);
		                awardSlot.IsEnable = false;
		            }
					continue;
				}
				
                // An id that is not found is skipped. Since nNum still counts it, its position
                // stays empty.
                CIsItem item = CGameWorld.GetItemManager().Search(pList[i].m_iItemId);
				if (item == null)
				{	// 物品不存在
					continue;
				}

				go = CUtil.AddChild(m_itemParent, m_itemSlot);
	            // 因为有的物品格子大小不一样，所以会出现位置不对称，这里做一个特殊处理
	            if (nNum % 2 != 0)
	            {
	                go.transform.localPosition = new Vector3((i - nNum / 2) * SPCING_X, 0f, 0f);
	            }
	            else
	            {
	                go.transform.localPosition = new Vector3((i - nNum / 2) * SPCING_X + SPCING_X/2, 0f, 0f);
	            }

	            IcSlot slot = go.GetComponent<IcSlot>();
	            if (slot != null)
	            {
	                // Item slots show the item, its quality name and the count, and are disabled
	                // so they ignore clicks.
	                slot.ServedObj = item;
	                slot.Name = item.QualityName;
	                slot.Num = pList[i].m_iItemNum;
	                slot.IsEnable = false;
	            }
            }
            else
            {   // 英雄
                // A hero template that is not found is skipped like a missing item.
                IcRoleInfo roleTP = CGameWorld.GetRoleManager().FindCreatureTP(-pList[i].m_iItemId);
                if (roleTP == null)
                {
                    continue;
                }
                go = CUtil.AddChild(m_itemParent, m_itemSlot);
                // 因为有的物品格子大小不一样，所以会出现位置不对称，这里做一个特殊处理
                if (nNum % 2 != 0)
                {
                    go.transform.localPosition = new Vector3((i - nNum / 2) * SPCING_X, 0f, 0f);
                }
                else
                {
                    go.transform.localPosition = new Vector3((i - nNum / 2) * SPCING_X + SPCING_X / 2, 0f, 0f);
                }

                if (null != go)
                {
                    IcSlot slot = go.GetComponent<IcSlot>();
                    slot.ServedObj = roleTP;
                    slot.Num = pList[i].m_iItemNum;
                    slot.Name = roleTP.GetName();
                    // Only hero entries set SlotScale; award and item slots leave it unchanged.
                    slot.SlotScale = true;
                    slot.IsEnable = false;
                }
            }
        }
    }

    #endregion
}
