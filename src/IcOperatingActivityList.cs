/*
 * Builds several operating-activity panels on top of NGUI and keeps a static record of which
 * activities are open. Each panel reads game data from the CGameWorld managers and rebuilds its
 * children by deleting them, cloning a template under a parent object and then, for lists, calling
 * UIGrid.Reposition. Player actions are checked on the client first (item counts, gems, earlier
 * purchase tiers) and then sent to the server, either as a command packet over MapNet or through a
 * MainRole method, often followed by WaitStart. IcOpActivityData is a process-wide static list
 * that the other code pushes activity values into and queries by value or by position.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;

using UnityEngine;

/// <summary>
/// Shows one collect-and-exchange entry: the required items with have/need counts, the item given
/// in return, and an exchange button that is only clickable when every requirement is met.
/// </summary>
public class IcOpActivityCollectingItem : MonoBehaviour
{
    [SerializeField]
    UIAtlas m_opActivityUI;
    [SerializeField]
    GameObject m_exchangeButton;
    [SerializeField]
    GameObject m_slotParent;
    [SerializeField]
    GameObject m_slotPrefab;

    /// <summary>
    /// Set by SetInfo. It is null until the first call, and the click handler ignores clicks while
    /// it is null.
    /// </summary>
    stCollExchangeInfo m_colInfo = null;
    /// <summary>
    /// The reward slot is parented to the exchange button, not to m_slotParent, so
    /// DeleteAllChildren does not remove it. It is kept here so SetInfo can destroy it before
    /// creating a new one.
    /// </summary>
    GameObject m_giveSlot = null;

    /// <summary>
    /// Registers the serialized atlas with the UI data manager. SetInfo calls this before anything
    /// else touches sprites.
    /// </summary>
    private void CacheAtlas()
    {
        if (null != m_opActivityUI)
            CGameWorld.GetUIDataManager().SetAtlas(m_opActivityUI);
    }

    /// <summary>
    /// Write-only switch for the BoxCollider on the exchange button. Turning the collider off stops
    /// NGUI from delivering clicks to the button.
    /// </summary>
    bool ExchangeCollider
    {
        set
        {
            if (null != m_exchangeButton)
                (m_exchangeButton.GetComponent<BoxCollider>()).enabled = value;
        }
    }

    void Start()
    {
        InitButtons();
    }

    void OnDestroy()
    {
        if (null != m_exchangeButton)
            UIEventListener.Get(m_exchangeButton).onClick -= TriggerExchangeButton;
    }

    /// <summary>
    /// Subscribes with +=, and OnDestroy removes the handler again with -=.
    /// </summary>
    private void InitButtons()
    {
        if (null != m_exchangeButton)
            UIEventListener.Get(m_exchangeButton).onClick += TriggerExchangeButton;
    }

    /// <summary>
    /// Sends the exchange request for m_colInfo.iIndex. The requirement check is repeated here
    /// because item counts can change after SetInfo last set the button state.
    /// </summary>
    private void TriggerExchangeButton(GameObject go)
    {
        if (null == m_colInfo)
        {
            return;
        }

        // 判断是否达到交换条件
        if (!IsReachCondition())
        {
            IcMessageQueue.PushMessage(Language.Get("TextCanNotExchange"));
            return;
        }

        CNet gameNet = CGameWorld.GetApp().MapNet;
        if (gameNet != null)
        {
            CG_CmdPacket packet = gameNet.BeginWrite();
            packet.WriteShort(1006);
            packet.WriteByte(90);
            packet.WriteInt(m_colInfo.iIndex);
            gameNet.Send(packet);
        }
    }

    /// <summary>
    /// Goes through the four requirement slots and skips any slot whose item id is 0. If iSuiPian
    /// is 1 the count comes from the debris manager, otherwise from the main role's ITEM_PACK
    /// container. One short slot makes the result false, so needing 5 while holding 3 fails. If all
    /// four ids are 0, the result is true.
    /// </summary>
    private bool IsReachCondition()
    {
        if (m_colInfo == null)
            return false;

        // 先判断条件是否达到
        int maxCondition = 4;
        for (int i = 0; i < maxCondition; i++ )
        {
            var itemInfo = m_colInfo.itemInfos[i];
            int itemId = itemInfo.m_iItemId;
            int itemNum = itemInfo.m_iItemNum;
            if (itemId == 0)
                continue;

            int hasItemCount = 0;
            if (m_colInfo.iSuiPian == 1)// 碎片
                hasItemCount = CGameWorld.GetDebrisManage().GetDebrisCount(itemId);
            else
                hasItemCount = CGameWorld.MainRole().GetItemContainer(EItemContainer.ITEM_PACK).Count(itemId);

            if (hasItemCount < itemNum)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Rebuilds the whole entry. m_colInfo is assigned before SetColliderAtlas, so the button
    /// reflects the new info. With null info that check fails, and the button is greyed and
    /// disabled before the early return.
    /// </summary>
    public void SetInfo(stCollExchangeInfo pInfo)
    {
        CacheAtlas();
        m_colInfo = pInfo;
        SetColliderAtlas();
        if (pInfo == null)
        {
            return;
        }

        // If this early return is taken, the previous requirement slots and the previous give slot
        // stay in place.
        if (null == m_slotParent || null == m_slotPrefab || null == m_exchangeButton)
        {
            return;
        }

        CUtil.DeleteAllChildren(m_slotParent);

        int index = -1;
        int maxCondition = 4;
        for (int i = 0; i < maxCondition; ++i)
        {
            var itemInfo = m_colInfo.itemInfos[i];
            int itemId = itemInfo.m_iItemId;
            int itemNum = itemInfo.m_iItemNum;
            if (itemId == 0)
                continue;

            CIsItem pItem = CGameWorld.GetItemManager().Search(itemId);
            if (pItem == null)
            {
                continue;
            }
            // index counts only the slots actually created, so skipped ids leave no gaps. The
            // first slot goes at x 0, the second at -100, the third at -200.
            ++index;
            GameObject go = CUtil.AddChild(m_slotParent, m_slotPrefab);
            if (null != go)
            {
                go.transform.localPosition = new Vector3(-index * 100, 0);
                IcSlot slot = go.GetComponent<IcSlot>();
                if (null != slot)
                {
                    slot.ServedObj = pItem;

                    // 物品是否足够
                    int hasItemCount = 0;
                    if (pInfo.iSuiPian == 1)// 碎片
                        hasItemCount = CGameWorld.GetDebrisManage().GetDebrisCount(itemId);
                    else
                        hasItemCount = CGameWorld.MainRole().GetItemContainer(EItemContainer.ITEM_PACK).Count(itemId);
                    // NGUI colour markup: the count is red when short and green when enough, for
                    // example "[ff0000]3/5".
                    string numColor = (hasItemCount < itemNum) ? "[ff0000]" : "[00ff00]";
                    slot.NumStr = string.Format("{0}{1}/{2}", numColor, hasItemCount, itemNum);
                }
            }
        }

        // 交换物品
        if (null != m_giveSlot)
        {
            Destroy(m_giveSlot);
            m_giveSlot = null;
        }
        int giveId = m_colInfo.iGiveItemId;
        CIsItem pGiveItem = CGameWorld.GetItemManager().Search(giveId);
        if (pGiveItem != null)
        {
            GameObject go = CUtil.AddChild(m_exchangeButton, m_slotPrefab);
            m_giveSlot = go;
            if (null != go)
            {
                go.transform.localPosition = new Vector3(-3, 3, 0);
                IcSlot slot = go.GetComponent<IcSlot>();
                if (null != slot)
                {
                    slot.ServedObj = pGiveItem;
                }
            }
        }
    }

    /// <summary>
    /// Keeps the button's look and its collider in step: it is greyed with the collider off when
    /// the requirements fail, and normal with the collider on when they pass.
    /// </summary>
    private void SetColliderAtlas()
    {
        if (null == m_exchangeButton)
            return;

        if (!IsReachCondition())
        {
            CGameWorld.GetUIDataManager().SetSpritesAtlas(m_exchangeButton, true);
            ExchangeCollider = false;
        }
        else
        {
            CGameWorld.GetUIDataManager().SetSpritesAtlas(m_exchangeButton, false);
            ExchangeCollider = true;
        }
    }
}

/// <summary>
/// Lists the consecutive-purchase gift tiers. It adds one template clone per entry in the item
/// manager's m_conBuyItems, in list order.
/// </summary>
public class IcOpActivityConBuy : MonoBehaviour
{
    [SerializeField]
    GameObject m_allItems;

    [SerializeField]
    GameObject m_templateItem;

    /// <summary>
    /// Existing rows are deleted first, so calling this again replaces the list rather than adding
    /// to it. Reposition runs after all rows exist so the grid lays out the final set.
    /// </summary>
    public void UpdateInfo()
    {
        Clear();
        List<stConBuyInfo> pInfo = CGameWorld.GetItemManager().m_conBuyItems;
        for (int i = 0; i < pInfo.Count;i++ )
        {
            GameObject itemObj = CUtil.AddChild(m_allItems, m_templateItem);
            IcOpActivityConBuyItem item = itemObj.GetComponent<IcOpActivityConBuyItem>();
            if (null != item)
            {
                item.UpdateInfo(pInfo[i]);
            }
        }
        m_allItems.GetComponent<UIGrid>().Reposition();
    }

    void Clear()
    {
        CUtil.DeleteAllChildren(m_allItems);
    }
}


/// <summary>
/// One tier of the consecutive-purchase gift. Each tier is tied to one bit of the role's save
/// state, and a tier can only be bought after the tier before it.
/// </summary>
public class IcOpActivityConBuyItem : MonoBehaviour
{
    [SerializeField]
    UILabel m_labelCeng;
    [SerializeField]
    UILabel m_labelOldPrise;
    [SerializeField]
    UILabel m_labelNowPrise;
    [SerializeField]
    GameObject m_allItems;
    [SerializeField]
    GameObject m_templateSlot;
    [SerializeField]
    UIButton m_buttonBuy;
    [SerializeField]
    UISprite m_spriteIsBuy;

    stConBuyInfo m_nowInfo;
    void Start()
    {
        // Uses = rather than +=, so this replaces any click handler already on the button.
        UIEventListener.Get(m_buttonBuy.gameObject).onClick = ClickBuy;
    }

    /// <summary>
    /// Clear hides both the bought marker and the buy button. The code below then shows exactly one
    /// of them: the marker if this tier's bit is set, otherwise the button.
    /// </summary>
    public void UpdateInfo(stConBuyInfo pInfo)
    {
       Clear();
       if(pInfo == null)
       {
           return;
       }
        m_nowInfo = pInfo;
       m_labelCeng.text = string.Format(Language.Get("FormatLianGouGift"),pInfo.m_iCeng);
       m_labelOldPrise.text = string.Format(Language.Get("FormatLianGouOldPrice"), pInfo.m_iOldPrise);
       m_labelNowPrise.text = string.Format(Language.Get("FormatLianGouNewPrice"), pInfo.m_iNowPrise);
       for(int i = 0 ; i < pInfo.m_awardItems.Count;i++)
       {
           // Award entries with id 0 or count 0 get no slot. The item id is cast to EAwardType for
           // SetAwardSlot.
           if(pInfo.m_awardItems[i].m_iItemId == 0 || pInfo.m_awardItems[i].m_iItemNum == 0)
           {
               continue;
           }
           GameObject slotObj = CUtil.AddChild(m_allItems, m_templateSlot);
           if(null == slotObj)
           {
               continue;
           }
           IcSlot slot = slotObj.GetComponent<IcSlot>();
           if(null != slot)
           {
                slot.SetAwardSlot((EAwardType)pInfo.m_awardItems[i].m_iItemId, pInfo.m_awardItems[i].m_iItemNum,true);
           }
       }
       m_allItems.GetComponent<UIGrid>().Reposition();
       // Tier n maps to bit 256 << (n - 1), so tier 1 checks 256 and tier 3 checks 1024.
       int mask = 256 << (pInfo.m_iCeng - 1);
       if (CGameWorld.MainRole().IsSaveState ((ESaveAttrStateType)mask))
       {
           m_spriteIsBuy.enabled = true;
       }
       else
       {
           m_buttonBuy.gameObject.SetActive(true);
       }
       // Tiers above 1 check the previous tier's bit, 512 for tier 3. The button stays visible but
       // is disabled until that tier is bought. Tier 1 is never gated this way.
       if(pInfo.m_iCeng > 1)
       {
           mask = 256 << (pInfo.m_iCeng - 2);
           m_buttonBuy.isEnabled = CGameWorld.MainRole().IsSaveState((ESaveAttrStateType)mask);
       }
    }

    /// <summary>
    /// Also clears m_nowInfo, so a click after UpdateInfo(null) does nothing.
    /// </summary>
    void Clear()
    {
        m_nowInfo = null;
        m_spriteIsBuy.enabled = false;
        m_buttonBuy.gameObject.SetActive(false);
        CUtil.DeleteAllChildren(m_allItems);
    }

    /// <summary>
    /// Checks in this order: enough gems for m_iNowPrise, this tier not already bought, previous
    /// tier bought. Each failure shows its own client message and stops. WaitStart runs only when
    /// SendBuyLianGouGift returns true.
    /// </summary>
    void ClickBuy(GameObject go)
    {
        if(m_nowInfo == null)
        {
            return;
        }
        if(CGameWorld.MainRole().GetVipMoney() < m_nowInfo.m_iNowPrise)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gem);
            return;
        }
        int mask = 256 << (m_nowInfo.m_iCeng - 1);
        if(CGameWorld.MainRole().IsSaveState((ESaveAttrStateType)mask))
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_IsAlreadyGet);
            return;
        }
        if(m_nowInfo.m_iCeng > 1)
        {
            mask = 256 << (m_nowInfo.m_iCeng - 2);
            if(!CGameWorld.MainRole().IsSaveState((ESaveAttrStateType)mask))
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_ForntLiBao);
                return;
            }
        }

        if (CGameWorld.MainRole().SendBuyLianGouGift(m_nowInfo.m_iCeng))
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeQiRiActivity, null);
    }

}

// 三天一元武将界面
public class IcOpActivityHeroHuoYue : MonoBehaviour
{
    [SerializeField]
    UISprite m_heroIcon;
    [SerializeField]
    UILabel m_haveDebris;
    [SerializeField]
    UISprite m_metierSprite;
    [SerializeField]
    UISprite[] m_starSprite = new UISprite[5];

    [SerializeField]
    UILabel m_labelName;
    [SerializeField]
    IcModelView m_roleModle;
    [SerializeField]
    GameObject m_zhaoHuanButton;
    [SerializeField]
    UILabel m_needGem;
    [SerializeField]
    GameObject m_huoyueItems;
    [SerializeField]
    GameObject m_templateItem;

    /// <summary>
    /// Taken from the HuoYue data in UpdateInfo. UpdateModel and UpdateSkill use it without a null
    /// check, so they are only reached after UpdateInfo's null return.
    /// </summary>
    IcRoleInfo m_pNowHero;

    [SerializeField]
	GameObject[] m_skillButton = new GameObject[3];
    [SerializeField]
    GameObject m_skillObject;
	[SerializeField]
	UILabel m_skillName;
	[SerializeField]
	UILabel m_skillAttrs;
	[SerializeField]
	UILabel m_skillDebris;
	/// <summary>
	/// Holds the list returned by the hero's GetSkillList. OnSkillPress indexes it by button
	/// position.
	/// </summary>
	List<CBaseSkill> m_pSkillList = new List<CBaseSkill>();
    [SerializeField]
    UISprite[] m_skillIcon = new UISprite[3];

    void Awake()
    {
        // The three skill buttons share OnSkillPress through small wrappers that pass the button
        // index.
        UIEventListener.Get(m_zhaoHuanButton).onClick = OnZhaoHuan;
        UIEventListener.Get(m_skillButton[0]).onPress = OnSkillPress0;
        UIEventListener.Get(m_skillButton[1]).onPress = OnSkillPress1;
        UIEventListener.Get(m_skillButton[2]).onPress = OnSkillPress2;
    }

    /// <summary>
    /// Does nothing if no current hero is set. Otherwise it fills the labels, then stars, model,
    /// skills and list. The 500 shown here matches the amount in the confirmation text and the
    /// amount charged in SendHeroZhaoHuan.
    /// </summary>
    public void UpdateInfo()
    {
        m_pNowHero = CGameWorld.GetHuoYueData().m_pNowHero; 
        if(m_pNowHero == null)
        {
            return;
        }
        m_heroIcon.spriteName = m_pNowHero.IconSprite;
        m_labelName.text = m_pNowHero.GetName();

        int debris = CGameWorld.GetDebrisManage().GetDebrisCount(m_pNowHero.GetNeedDebrisTypeId());
        // Shows owned debris against GetNeedDebrisNumByStar(-1), for example "12/30".
        m_haveDebris.text = string.Format("{0}/{1}", debris, m_pNowHero.GetNeedDebrisNumByStar(-1));

        m_metierSprite.spriteName = string.Format("icon_00{0}", 4 + m_pNowHero.GetAttr(26));// 兵种 攻击、防御、生命;

        m_needGem.text = string.Format("{0}", 500);

        UpdateStar();

        UpdateModel();

        UpdateSkill();

        UpdateHuoYueList();
    }

    /// <summary>
    /// Only the activity list is refreshed when the panel is re-enabled. The hero part keeps
    /// whatever the last UpdateInfo set.
    /// </summary>
    void OnEnable()
    {
        UpdateHuoYueList();
    }

    void UpdateStar()
    {
        if (m_pNowHero == null)
        {
            return;
        }
        // Star i is shown when i <= attribute 43, so a value of 2 shows stars 0 to 2, which is
        // three stars.
        int mask = m_pNowHero.GetAttr(43);
        for (int i = 0; i < 5; i++)
        {
            m_starSprite[i].enabled = (i <= mask);
        }
    }

    /// <summary>
    /// Creates a role from the hero's type id, rebuilds its display object and hands it to the
    /// model view. Nothing changes if either the view or the created role is null.
    /// </summary>
    void UpdateModel()
    {
        IcRole pSelect = CGameWorld.GetRoleManager().CreateRole(m_pNowHero.GetTypeId(), 0, false, false, false);
        if (m_roleModle != null && pSelect != null)
        {
            pSelect.DestroyShow();
            pSelect.CreateShow(false);
            m_roleModle.role = pSelect;
            m_roleModle.RefreshView();
        }
    }

    /// <summary>
    /// Shows as many buttons as there are skills, up to three, each with that skill's icon. Extra
    /// skills beyond three get no button.
    /// </summary>
    void UpdateSkill()
    {
        m_pSkillList.Clear();
        m_pSkillList = m_pNowHero.GetSkillList();
        for (int i = 0; i < 3; i++)
        {
            m_skillButton[i].SetActive(false);
            if (i < m_pSkillList.Count)
            {
                m_skillButton[i].SetActive(true);
                m_skillIcon[i].spriteName = m_pSkillList[i].m_pAttrInfo.m_szIcon;
            }
        }
    }

	void OnSkillPress0(GameObject go, bool bPress)
	{
		OnSkillPress(0,bPress);
	}

	void OnSkillPress1(GameObject go, bool bPress)
	{
		OnSkillPress(1,bPress);
	}

	void OnSkillPress2(GameObject go, bool bPress)
	{
		OnSkillPress(2,bPress);
	}

	/// <summary>
	/// Pressing shows the tooltip object and fills it; releasing hides it.
	/// </summary>
	void OnSkillPress(int iIndex, bool bPress)
	{
		if (bPress)
		{
            m_skillObject.SetActive(true);
            CBaseSkill pSkill = m_pSkillList[iIndex];
			if (pSkill == null)
			{
				return;
			}

			m_skillName.text = pSkill.GetName();

			if (m_pNowHero.IsPassiveSkill(pSkill.m_iTypeId))		// 被动类型的为"被动技能";
			{
				m_skillAttrs.text = Language.Get("TextPassiveSkill");
			}
			else																// 主动类型的为"冷却时间";
			{
				// The raw value is divided by 1000 and formatted with "G", so 1500 is shown as
				// 1.5.
				float iCoolTime = (float)pSkill.GetValidAttr(4) / 1000;
				m_skillAttrs.text = string.Format(Language.Get("FormatCoolTime"), iCoolTime.ToString("G"));
			}

			m_skillDebris.text = pSkill.GetCurInfo();
		}
		else
		{
            m_skillObject.SetActive(false);
		}
    }

    /// <summary>
    /// Replaces all rows with one clone per entry from GetHeroHuoYueInfoList, then repositions the
    /// grid.
    /// </summary>
    void UpdateHuoYueList()
    {
        CUtil.DeleteAllChildren(m_huoyueItems);
        List<stHeroHuoYue> pInfo = CGameWorld.GetHuoYueData().GetHeroHuoYueInfoList();
        for (int i = 0; i < pInfo.Count; i++)
        {
            GameObject itemObj = CUtil.AddChild(m_huoyueItems, m_templateItem);
            IcOpactivityHeroHuoYueItem item = itemObj.GetComponent<IcOpactivityHeroHuoYueItem>();
            if (null != item)
            {
                item.UpdateInfo(pInfo[i]);
            }
        }
        m_huoyueItems.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// Asks for confirmation. The summon is only sent from the message box callback.
    /// </summary>
    void OnZhaoHuan(GameObject go)
    {
        IcMessageBox.ShowMessage(
            string.Format(Language.Get("FormatHeroZhaoHuan"), 500), SendHeroZhaoHuan);
    }

    /// <summary>
    /// Static callback for the message box, and its argument array is not used. TryUseVipMoney(500)
    /// is checked first. The packet is sent and the wait started only when MapNet and the packet
    /// both exist.
    /// </summary>
    public static void SendHeroZhaoHuan(object[] arg)
    {
        // 检测宝石够不够
        if (!CGameWorld.MainRole().TryUseVipMoney(500))
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gem);
            return;
        }

        CNet gameNet = CGameWorld.GetApp().MapNet;
        if (gameNet != null)
        {
            CG_CmdPacket packet = gameNet.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort(1109);
                packet.WriteByte(10);
                gameNet.Send(packet);

                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeHeroHuoYue, null);
            }
        }
    }
}

/// <summary>
/// Static registry of open operating activities, kept in the order they were pushed. It lives for
/// the whole process and is shared by every caller.
/// </summary>
public static class IcOpActivityData
{
    /// <summary>
    /// Returns the position of the first matching entry, or -1 if none matches.
    /// </summary>
    public static int GetOperateActivityIndex(eOperatingActivity activity)
    {
        for (int i = 0; i < Count(); i++)
        {
            if (opActivities[i] == activity)
            {
                return i;
            }
        }
        return -1;
    }
    public static int Count()
    {
        return opActivities.Count;
    }
    public static bool HasActivity(eOperatingActivity activity)
    {
        return opActivities.Contains(activity);
    }
    /// <summary>
    /// For an index outside 0..Count-1 it returns false with activity set to Invalid.
    /// </summary>
    public static bool GetAcivityAt(int index, out eOperatingActivity activity)
    {
        if (index > -1 && index < opActivities.Count)
        {
            activity = opActivities[index];
            return true;
        }
        activity = eOperatingActivity.Invalid;
        return false;
    }

    public static void ClearActivities()
    {
        opActivities.Clear();
    }
    /// <summary>
    /// The name is parsed with Enum.Parse, which is case-sensitive here. Any parse exception is
    /// swallowed, so an unknown name leaves the list unchanged. Pushing a value already present
    /// adds a duplicate.
    /// </summary>
    public static void PushActivity(string activityName)
    {
        if (!string.IsNullOrEmpty(activityName))
        {
            try
            {
                eOperatingActivity newActivity = (eOperatingActivity)System.Enum.Parse(
                    typeof(eOperatingActivity), activityName);
                opActivities.Add(newActivity);
            }
            catch
            {
                
            }
        }
    }
    public static void PushActivity(eOperatingActivity activity)
    {
        opActivities.Add(activity);
    }

    /// <summary>
    /// List.Remove takes out only the first occurrence. A name that fails to parse is ignored.
    /// </summary>
    public static void PopActivity(string activityName)
    {
        if (!string.IsNullOrEmpty(activityName))
        {
            try
            {
                eOperatingActivity oldActivity = (eOperatingActivity)System.Enum.Parse(
                    typeof(eOperatingActivity), activityName);
                opActivities.Remove(oldActivity);
            }
            catch
            {

            }
        }
    }
    public static void PopActivity(eOperatingActivity activity)
    {
        opActivities.Remove(activity);
    }

    /// <summary>
    /// The 10 is only the starting capacity; the list grows past it.
    /// </summary>
    static List<eOperatingActivity> opActivities = new List<eOperatingActivity>(10);

    /// <summary>
    /// True when the gift at onlineGiftIndex exists and serverTime minus onlineGiftGetTime has
    /// reached its iNeedTime. For example, 300 seconds elapsed against a need of 300 gives true.
    /// </summary>
    public static bool HasOnlineGift()
    {
        stOnlineGift info = CGameWorld.GetItemManager().GetOnlineGift(IcOpActivityData.onlineGiftIndex);
        if (info != null)
        {
            int iTime = CGameWorld.GetApp().serverTime - IcOpActivityData.onlineGiftGetTime;
            if (iTime >= info.iNeedTime)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// These two statics are read by HasOnlineGift: the server time of the last claim and the index
    /// of the next gift.
    /// </summary>
    public static int onlineGiftGetTime = 0;
    public static int onlineGiftIndex = 0;
    public const int maxGiftNum = 3;   // award slots of an activity's gift (stOnlineGift.iAwardId and the like)
}
