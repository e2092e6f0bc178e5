/*
 * Drives a tabbed panel of operating activities. Each tab has a button in a left column and a
 * content panel; each tab's content is rebuilt from item manager and main-role data: online gifts,
 * a fortune wheel, daily consumption, daily first charge, growth plan, continuous buy, a limited
 * mall, collection exchange and hero activity. Start shows only the activities that
 * IcOpActivityData lists and then selects a first tab; ClickClassifyButton switches panels and
 * refreshes that tab. For the wheel, SendLookWheel and SendPlayFortune send requests, and
 * OnReceivePlayFortuneResult and ShowWheelItems take the replies and animate the fan. A static
 * dictionary records which other UIs are open, and a timed tick in Update refreshes the red-dot
 * tips.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 运营活动管理
public class IcOpActivityManager : MonoBehaviour
{
    /// <summary>
    /// Size of every per-tab array and the number of slots on the wheel; RotateCoroutine and
    /// ShowWheelItems turn 36 degrees per slot, so ten slots make one full turn.
    /// </summary>
    private const int COUNT_PER_CERCLE = 10;

    [SerializeField]
    private GameObject[] m_classifyButtons = new GameObject[COUNT_PER_CERCLE];    // classify按钮
    /// <summary>
    /// Last tab that OnTriggerClassifyButton set up. It starts at -1 so the first selection always
    /// runs, even when that selection is tab 0.
    /// </summary>
    private int m_comPareIndex = -1;

    [SerializeField]
    private GameObject m_closeButton;
    [SerializeField]
    private UISprite m_activityTitle;       // 活动title
    [SerializeField]
    private UILabel m_remainTime;
    [SerializeField]
    private GameObject m_tipGo;
    [SerializeField]
    private UILabel m_tip;

    /// <summary>
    /// Index of the selected tab, used both as the eOperatingActivity value and as the index into
    /// the button, panel and tip arrays; it stays 0 until a tab is clicked.
    /// </summary>
    private int m_classifyIndex;    // 当前活动
    [SerializeField]
    private GameObject m_effect;            // 光圈效果（折边处）

    [SerializeField]
    private GameObject[] m_classifyPanel = new GameObject[COUNT_PER_CERCLE]; // 物品根节点

    //在线时间奖励
    [SerializeField]
    private GameObject m_onlineGifts;
    [SerializeField]
    private GameObject m_onlineGiftTemplate;
    IcOnlineGiftItem[] m_onlineGiftList = null;

    // 幸运转盘
    [SerializeField]
    private GameObject m_itemRoot;
    [SerializeField]
    private GameObject m_templateSlot;
    [SerializeField]
    private GameObject m_startButton;
    [SerializeField]
    private GameObject m_chargeButton;
    [SerializeField]
    private UISprite m_fan;                                 // 扇比模型
    [SerializeField]
    private UILabel m_remainDiamond;                        // 剩余钻石数
    [SerializeField]
    private UILabel m_remainChance;                         // 今日可玩次数
    public int m_diamondPerOnce = 20;                       // 每次消耗钻石数
    [SerializeField]
    private GameObject m_free;                              // 有免费次数
    [SerializeField]
    private GameObject m_cost;                              // 无免费次数
    [SerializeField]
    private UILabel m_costDiamond;                          // 一轮消耗钻石
    /// <summary>
    /// Slot the fan points at after the last spin. RotateCoroutine measures the next spin's
    /// distance from it, and OnSwitch uses it to snap the fan.
    /// </summary>
    private int m_startIndex;                               // 转盘初始化后的索引
    private List<stYuanZhengShopData> m_itemList = null;    // 转盘中奖物品列表
    /// <summary>
    /// True while RotateCoroutine is running; OnSwitch only interrupts and snaps the wheel when
    /// this is set.
    /// </summary>
    private bool isPlaying = false;

    // 每日消费
    [SerializeField]
    private GameObject m_dailyConsumeAwards;
    [SerializeField]
    private GameObject m_dailyConsumeAwardTemplate;
    [SerializeField]
    private UILabel m_dailyConsumeAccum;                        // 消费总计
    IcDailyConsumeAwardItem[] m_dailyConsumeAwardList = null;
    private int m_accum = -1;

    // 每日首充
    [SerializeField]
    private GameObject m_dailyChargeAwards;
    [SerializeField]
    private GameObject m_dailyChargeAwardTemplate0;
    [SerializeField]
    private GameObject m_dailyChargeAwardTemplate1;
    [SerializeField]
    private UILabel m_dailyChargeAccum;
    [SerializeField]
    private UISprite m_tag;
    [SerializeField]
    private UISprite m_progress;
    [SerializeField]
    private GameObject m_charge;
    [SerializeField]
    private GameObject m_growChongZhi;
    private Dictionary<int, IcDailyChargeAwardItem> m_dailyChargeAwardDict = new Dictionary<int, IcDailyChargeAwardItem>();

    // 成长计划
    [SerializeField]
    private GameObject m_growthPlanAwards;
    [SerializeField]
    private GameObject m_growthPlanAwardTemplate;
    [SerializeField]
    private GameObject m_growthPlanAward_Top;
    [SerializeField]
    private UILabel m_growthPlanAccum;
    IcGrowthPlanAwardItem[] m_growthPlanAwardList = null;

    // 持续购买
    IcOpActivityConBuy m_pConBuy = null;

    // 限购商城
    [SerializeField]
    private GameObject m_mallQuotaParent;
    [SerializeField]
    private GameObject m_mallQuotaPrefab;
    [SerializeField]
    private UIGrid m_mallQuotaGrid;
    [SerializeField]
    private GameObject m_parent;            // 物品/装备父节点
    [SerializeField]
    private GameObject m_infoChild;         // 装备
    [SerializeField]
    private GameObject m_propChild;         // 非装备物品
    // 集字兑换
    [SerializeField]
    private GameObject m_colExchangeParent;
    [SerializeField]
    private GameObject m_colExchangePrefab;

    /// <summary>
    /// Shared by all instances and kept across window opens: maps a UI type to a number, where a
    /// non-zero value means that UI may be opened.
    /// </summary>
    private static Dictionary<EActivityUIType, int> m_ActivityUI = new Dictionary<EActivityUIType, int>();

    [SerializeField]
    private UISprite[] m_opActivityTips = new UISprite[COUNT_PER_CERCLE];

    // 定时器
    IcRegulator m_regulator;

    /// <summary>
    /// Each tab button is registered with its own array index as the listener's data, so a single
    /// handler, ClickClassifyButton, receives which tab was pressed.
    /// </summary>
    void Awake()
    {
        // 注册按钮回调
        for (int i = 0; i < COUNT_PER_CERCLE; ++i)
        {
            if (null != m_classifyButtons[i])
            {
                UIEventListener.Get(m_classifyButtons[i], i).onClickIndex += this.ClickClassifyButton;
            }
        }

        if (m_startButton != null)
        {
            UIEventListener.Get(m_startButton, -1).onClick = this.OnClickStart;
        }

        if (m_chargeButton != null)
        {
            UIEventListener.Get(m_chargeButton, -1).onClick = this.OnClickCharge;
        }

        InitDailyChargeButton();

        // Registers this panel as the common UI manager's OpActivityManage so outside code can
        // call its public refresh methods; OnDestroy clears the registration again.
        IcCommonUIManager.Instance.OpActivityManage = this;
    }

    void OnDestroy()
    {
        IcCommonUIManager.Instance.OpActivityManage = null;
    }

    /// <summary>
    /// Stores the tab index, swaps the visible panel and then rebuilds only that tab's content.
    /// Unlike the panel swap, the rebuild runs again on every click, even on the tab that is
    /// already selected.
    /// </summary>
    void ClickClassifyButton(GameObject go, int iIndex)
    {
        // The black-shop type must be set before SendLookWheel below, because that request writes
        // HeiShiType into the packet.
        if (iIndex == (int)eOperatingActivity.FortuneWheel)
        {
            CGameWorld.GetUIDataManager().HeiShiType = EHeiShiType.EHS_HeiShi_ZhuanPan;
        }

        m_classifyIndex = iIndex;

        OnTriggerClassifyButton(go);

        switch ((eOperatingActivity)iIndex)
        {
            case eOperatingActivity.OnlineGift: // 在线礼包 
                {
                    UpdateOnlineGifts();
                }
                break;
            case eOperatingActivity.FortuneWheel:    // 幸运转盘
                {
                    UpdateDiamond();
                    UpdateChance();
                    SendLookWheel();
                }
                break;
            case eOperatingActivity.DailyConsume:    // 每日消费
                {
                    UpdateDailyConsume();
                }
                break;
            case eOperatingActivity.MallQuota:
                {
                    CGameWorld.GetUIDataManager().HeiShiType = EHeiShiType.EHS_HeiShi_XianGou;
                    ShowMallQuotaItems();
                }
                break;
            case eOperatingActivity.DailyCharge:    // 每日首充 
                {
                    if (m_tipGo != null)
                    {
                        m_tipGo.SetActive(false);
                    }
                    UpdateDailyCharge();
                }
                break;
            case eOperatingActivity.GrowthPlan:         // 成长计划
                {
                    if (m_tipGo != null)
                    {
                        m_tipGo.SetActive(false);
                    }
                    UpdateGrowthPlan();
                }
                break;
            case eOperatingActivity.OngoingBuy:         // 持续购买 
                {
                    // The continuous-buy panel is looked up each time and kept in m_pConBuy so
                    // that UpdateConBuy can refresh it later; it stays null if the panel has no
                    // such component.
                    m_pConBuy = m_classifyPanel[m_classifyIndex].GetComponent<IcOpActivityConBuy>();
                    if (null != m_pConBuy)
                    {
                        m_pConBuy.UpdateInfo();
                    }
                }
                break;
            case eOperatingActivity.CollectingExchange: // 集字兑换活动
                {
                    ShowCollExchangeItems();
                }
                break;
            case eOperatingActivity.HeroHuoYue:     //英雄活跃度
                {
                    UpdateHeroHuoYue();
                }
                break;
        }
    }

    /// <summary>
    /// Order matters: InitButtons places the buttons first, because selecting a tab in InitTrigger
    /// copies the selected button's position to the highlight effect.
    /// </summary>
    void Start()
    {
        InitButtons();
        InitTrigger();
        SetOperateTip();

        // Created last, so Update does nothing until Start has run.
        m_regulator = new IcRegulator(1.0f);	// 1秒
    }

    /// <summary>
    /// Removes this window, brings back the map window, and stops any running wheel spin so the
    /// coroutine does not keep running after close.
    /// </summary>
    void OnTriggerCloseButton(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow("opActivity");
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
        OnSwitch();
    }

    /// <summary>
    /// Takes the pending gotoTarget value minus 60 as a tab index. An in-range result selects that
    /// tab; anything else selects the first activity from IcOpActivityData. gotoTarget is then
    /// reset so a later open does not jump to the same tab again.
    /// </summary>
    void InitTrigger()
    {
        // 触发类型为运营活动时，按照触发的索引定位当前类型
        int iIndex = (int)IcCommonUIManager.Instance.gotoTarget - 60;
        if (iIndex >= 0 && iIndex < m_classifyButtons.Length)
        {
            ClickClassifyButton(m_classifyButtons[iIndex], iIndex);
        }
        else
        {
            // 默认活动前置检测
            eOperatingActivity type;
            // Nothing is selected when no activity is listed, so m_classifyIndex stays 0 and no
            // panel is switched.
            if (IcOpActivityData.GetAcivityAt(0, out type))
            {
                int iTypeIdx = (int)type;
                ClickClassifyButton(m_classifyButtons[iTypeIdx], iTypeIdx);
            }
        }

        // 重置
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
    }

    // 初始化按钮
    void InitButtons()
    {
        // 先关闭全部
        for (int i = 0; i < COUNT_PER_CERCLE;++i)
        {
            if (null != m_classifyButtons[i])
            {
                m_classifyButtons[i].SetActive(false);
            }
        }

        // 开启前置活动
        int count = IcOpActivityData.Count();
        // The order in IcOpActivityData decides the on-screen column: the i-th listed activity
        // goes to y = -50 - 88*i, for example the third (i = 2) to y = -226, whatever its enum
        // value. Buttons for unlisted activities stay hidden.
        if (count > 0)
        {
            for (int i = 0; i < count; ++i)
            {
                eOperatingActivity type;
                // Stops at the first index the data cannot resolve, so any later activities are
                // not shown either.
                if (!IcOpActivityData.GetAcivityAt(i, out type))
                {
                    break;
                }
                GameObject button = m_classifyButtons[(int)type];

                if (button != null)
                {
                    button.SetActive(true);
                    button.transform.localPosition = new Vector3(150f, -50f - i * 88f, 0f);
                }
            }
        }
        
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = this.OnTriggerCloseButton;
        }
    }

    /// <summary>
    /// True only when the given index is the selected tab and that index is not negative.
    /// </summary>
    public bool IsTrigger(int classifyIndex)
    {
        return m_classifyIndex >= 0 && m_classifyIndex == classifyIndex;
    }

    // 触发按钮时
    void OnTriggerClassifyButton(GameObject go)
    {
        // Guards the layout work below so that clicking the current tab again does not restart
        // timers or reset the wheel; the content rebuild in ClickClassifyButton still runs.
        if (m_comPareIndex == m_classifyIndex)
        {
            return;
        }
        m_comPareIndex = m_classifyIndex;

        // Tab 0 needs its countdown label redrawn every second. The repeat is cancelled on any
        // other tab, but only when m_remainTime is assigned.
        if (m_classifyIndex == 0) // 在线礼包
        {
            InvokeRepeating("LoopRefresh", 0.0f, 1.0f);
        }
        else if (m_remainTime != null)
        {
            CancelInvoke("LoopRefresh");
        }

        // Leaving for any tab other than 1 (the index RotateCoroutine checks before showing a
        // prize) stops a running spin and snaps the fan to its result.
        if (m_classifyIndex != 1)
        {
            OnSwitch();
        }

        SetTip();

        //Set Activity Title
        if (m_activityTitle != null)
        {
            // The title sprite is chosen by tab index, for example tab 3 uses "opActivity_title3",
            // so the atlas needs one sprite per tab.
            string spriteName = string.Format("opActivity_title{0}", m_classifyIndex);
            m_activityTitle.spriteName = spriteName;
        }

        //Set Effect
        if (m_effect != null)
        {
            // The highlight effect moves to the selected button's position, which InitButtons set
            // from that activity's list order.
            GameObject button = m_classifyButtons[m_classifyIndex];
            if (button != null)
            {
                m_effect.transform.localPosition = button.transform.localPosition;
            }
        }

        // Set visibility according to the selected item

        for (int i = 0; i < COUNT_PER_CERCLE; ++i)
        {
            // activeSelf is checked first so that SetActive is only called on panels whose state
            // actually changes.
            if (i == m_classifyIndex)
            {
                if (m_classifyPanel[i] != null && !m_classifyPanel[i].activeSelf)
                    m_classifyPanel[i].SetActive(true);
            }
            else
            {
                if (m_classifyPanel[i] != null && m_classifyPanel[i].activeSelf)
                    m_classifyPanel[i].SetActive(false);
            }
        }
    }

    #region 运营活动标记

    /// <summary>
    /// A missing entry and a stored 0 both count as closed.
    /// </summary>
    public static bool IsOpenUI(EActivityUIType iType)
    {
        int iNum = 0;
        if (m_ActivityUI.TryGetValue(iType, out iNum))
        {
            return 0 != iNum ? true : false;
        }

        return false;
    }

    public static void ClearActivityUIState()
    {
        m_ActivityUI.Clear();
    }

    /// <summary>
    /// Dictionary.Add throws on a key that is already present, so ClearActivityUIState has to run
    /// before the same types are added again.
    /// </summary>
    public static void AddActivityUIState(EActivityUIType iType, int iNum)
    {
        m_ActivityUI.Add(iType, iNum);
    }

    /// <summary>
    /// TryGetValue overwrites iNum with 0 when the key is missing, so both a missing key and any
    /// value of 0 or below come back as 1.
    /// </summary>
    public static int GetActivityUIState(EActivityUIType iType)
    {
        int iNum = 1;
        m_ActivityUI.TryGetValue(iType, out iNum);
        iNum = iNum > 0 ? iNum : 1;
        return iNum;
    }

    #endregion

    /// <summary>
    /// Returns the gift index from IcOpActivityData only when the server time since
    /// onlineGiftGetTime has reached that gift's iNeedTime; otherwise, or when the item manager has
    /// no such gift, it returns -1.
    /// </summary>
    int GetCurrentOnlineGift()
    {
        int index = IcOpActivityData.onlineGiftIndex;
        stOnlineGift giftInfo = CGameWorld.GetItemManager().GetOnlineGift(index);

        if (giftInfo != null)
        {
            int onlineTime = CGameWorld.GetApp().serverTime - IcOpActivityData.onlineGiftGetTime;

            if (onlineTime >= giftInfo.iNeedTime)   // 如果在线时间足够
            {
                return index;
            }
        }
        return -1;
    }

    // 更新在线礼包列表
    public void UpdateOnlineGifts()
    {
        // Rebuilds all rows from scratch, so the gift array is recreated here with one slot per
        // configured gift.
        ClearOnlineGifts();

        if (null == m_onlineGiftTemplate || null == m_onlineGifts)
        {
            return;
        }

        CItemManager manager = CGameWorld.GetItemManager();

        int total = manager.GetOnlineGiftCount(); // 配置的item数
        m_onlineGiftList = new IcOnlineGiftItem[total]; // 每项奖励为后开启的物品由IcOnlineGiftItem维护

        // With no gift ready yet, the list is built starting from row 0.
        int current = GetCurrentOnlineGift();
        if (current == -1)
        {
            current = 0;
        }

        bool bExistAvailableGift = false;

        // The loop creates the current gift's row first and then fills every remaining row. With
        // current = 3 and 6 gifts, row 3 is built, i jumps to 0, rows 0 to 2 are built, 3 is
        // skipped as already filled, and then 4 and 5 are built. With current = 0 it simply
        // continues at 1.
        for (int i = current; i < total;)
        {
            if (m_onlineGiftList[i] != null)
            {
                i++;
                continue;
            }

            GameObject obj = NGUITools.AddChild(m_onlineGifts, m_onlineGiftTemplate);
            IcOnlineGiftItem item = obj.GetComponent<IcOnlineGiftItem>();
            if (item == null)
            {
                IcLog.LogError("IcOnlineGiftItem component can not be found in the template.");
                return;
            }
            item.UpdateData(i);
            m_onlineGiftList[i] = item;

            if (!bExistAvailableGift)   // create first gift at least ( it is a expiration of the last gift)
            {
                i = i > 0 ? 0 : i + 1;
                bExistAvailableGift = true;
            }
            else
            {
                ++i;
            }
        }

        UIGrid grid = m_onlineGifts.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    /// <summary>
    /// Lets outside code refresh one gift row after a reward is received. Out-of-range indexes and
    /// a list that has not been built are ignored.
    /// </summary>
    public void UpdateOnlineGift(int index)
    {
        if (m_onlineGiftList != null)
        {
            if (index >= 0 && index < m_onlineGiftList.Length)
            {
                m_onlineGiftList[index].UpdateOnReceive();
            }
        }
    }

    // 删除在线礼包列表
    void ClearOnlineGifts()
    {
        // Dropping the array together with the child objects keeps UpdateOnlineGift from reaching
        // rows that have been destroyed.
        CUtil.DeleteAllChildren(m_onlineGifts.gameObject);
        m_onlineGiftList = null;
    }

    /// <summary>
    /// Shows the tip box and loads the tip text by tab index, for example "OpAct_Tip4" for tab 4.
    /// The daily charge and growth plan tabs hide the box again right afterwards.
    /// </summary>
    void SetTip()
    {
        if (m_tipGo != null)
        {
            m_tipGo.SetActive(true);
        }
        if (m_tip != null)
        {
            string str = string.Format("OpAct_Tip{0}", m_classifyIndex);
            m_tip.text = Language.Get(str);
        }
    }
    
    // 循环更新
    public void LoopRefresh()
    {
        // Runs once a second through InvokeRepeating while tab 0 is selected. Because it checks
        // the tab itself, a stray call on another tab does nothing.
        if (m_classifyIndex == 0) // 在线礼包
        {
            if (m_remainTime == null)
            {
                return;
            }
            String strText = null;
            stOnlineGift giftInfo = CGameWorld.GetItemManager().GetOnlineGift(IcOpActivityData.onlineGiftIndex);
            strText = string.Format(Language.Get("Format_RemainTime"), "00:00:00");
            if (giftInfo != null)
            {
                int onlineTime = CGameWorld.GetApp().serverTime - IcOpActivityData.onlineGiftGetTime;
                onlineTime = Mathf.Max(0, onlineTime);  // 当在线时间戳大于服务器时间则表示时间出错，此时不更新

                // Worked example: iNeedTime 600 and 150 seconds online give 450 remaining, which
                // is formatted by CUtil.GetFromTimeNum. A remainder of zero or less, or a missing
                // gift, keeps the "00:00:00" text.
                int remainTime = giftInfo.iNeedTime - onlineTime;
                remainTime = Mathf.Max(0, remainTime);
                if (remainTime > 0)
                {
                    string strTime = CUtil.GetFromTimeNum(remainTime, false);
                    strText = string.Format(Language.Get("Format_RemainTime"), strTime);
                }
            }
            m_remainTime.text = strText;
        }
    }

    // 更新钻石数
    void UpdateDiamond()
    {
        // Shows the player's diamonds, then shows either the free-spin marker or the per-spin
        // diamond cost, depending on whether a free chance remains.
        int diamond = CGameWorld.MainRole().GetVipMoney();
        if (m_remainDiamond != null)
        {
            m_remainDiamond.text = diamond.ToString();
        }

        int freeChance = CGameWorld.MainRole().GetFreeFortuneWheelChance();
        if (freeChance > 0)
        {
            if (m_free != null)
                m_free.SetActive(true);
            if (m_cost != null)
                m_cost.SetActive(false);
        }
        else
        {
            if (m_free != null)
                m_free.SetActive(false);
            if (m_cost != null)
            {
                m_cost.SetActive(true);
                if (m_costDiamond != null)
                {
                    m_costDiamond.text = m_diamondPerOnce.ToString();
                }
            }
        }
    }

    /// <summary>
    /// Formats today's free wheel chances into the "TodayFreeChance" localized text.
    /// </summary>
    void UpdateChance()
    {
        int ChanceNum = CGameWorld.MainRole().GetFreeFortuneWheelChance();
        string text = string.Format(Language.Get("TodayFreeChance"), ChanceNum);
        if (m_remainChance != null)
        {
            m_remainChance.text = text;
        }
    }

    void OnClickStart(GameObject go)
    {
        // 此处请求服务端开始随机
        SendPlayFortune();
    }

    /// <summary>
    /// Only leaves for the charge panel when the charge UI is marked open in the static dictionary;
    /// otherwise it shows a please-wait message and stays.
    /// </summary>
    void OnClickCharge(GameObject go)
    {
        if (IsOpenUI(EActivityUIType.EOpenChongZhi) == false)
        {
            IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
            return;
        }

        // A running spin is resolved before the window is deleted, so the prize popup still
        // appears and the coroutine does not outlive the window.
        OnSwitch();
        IcCommonUIManager.Instance.DeleteWindow("opActivity");
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("chargepanel", EWindowOpenType.EWT_LeftUp, false);
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_FuLi; // 充值界面默认选中物品为礼券
    }

    /// <summary>
    /// Reply to SendPlayFortune. The first byte is a result code, where non-zero is shown as the
    /// matching client message. On zero, a short with the winning slot follows.
    /// </summary>
    public void OnReceivePlayFortuneResult(CG_CmdPacket pPacket)
    {
        int reason = pPacket.ReadByte();
        if (reason != 0)
        {
            string text = Language.GetToClientMsg((EToClientMsg)reason);
            IcMessageQueue.PushMessage(text);
        }
        else
        {
            int targetIndex = pPacket.ReadShort();
            // Passing COUNT_PER_CERCLE as the round count makes the fan make ten full clockwise
            // turns before it stops on the target.
            StartCoroutine(RotateCoroutine(targetIndex, COUNT_PER_CERCLE));   // 开始转动
        }
        // Runs on success and on failure, so the diamond and chance labels reflect whatever the
        // server has applied.
        UpdateDiamond();
        UpdateChance();
    }

    /// <summary>
    /// Replaces the wheel slots with the given prizes. Slot i sits 135 units from the start button
    /// at -18 - 36*i degrees, so slot 0 is at -18, slot 1 at -54, and ten slots close the circle.
    /// It does nothing when the root or the list is null.
    /// </summary>
    public void ShowWheelItems(List<stYuanZhengShopData> dataList)
    {
        if (m_itemRoot != null && dataList != null)
        {
            m_itemList = dataList;
            CUtil.DeleteAllChildren(m_itemRoot);
            if (m_startButton != null)
            {
                Vector3 initPos = m_startButton.transform.localPosition;
                // The base offset points straight up and is pre-rotated by -18 degrees so each
                // slot sits in the middle of its 36-degree sector rather than on a border;
                // OnSwitch resets the fan to the same -18 degrees.
                Vector3 basePos = Vector3.up * 135f;
                basePos = Quaternion.Euler(0f, 0f, -18f) * basePos;
                for (int i = 0; i < dataList.Count; ++i)
                {
                    stYuanZhengShopData data = dataList[i];
                    if (data == null || m_templateSlot == null)
                    {
                        continue;
                    }
                    int id = data.m_iItemId;
                    int num = data.m_iItemNum;

                    GameObject child = CUtil.AddChild(m_itemRoot, m_templateSlot);
                    if (child != null)
                    {
                        Vector3 offset = Quaternion.Euler(0f, 0f, -36f * i) * basePos;
                        child.transform.localPosition = initPos + offset;
                        IcSlot slot = child.GetComponent<IcSlot>();
                        if (slot != null)
                        {
                            slot.SetScale(0.7f);
                            slot.ShowName(false);
                            // Negative item ids are copper (eAward_Money); non-negative ids are
                            // negated to become the award type passed to SetAward.
                            if (id < 0)
                            {
                                id = (int)EAwardType.eAward_Money;
                            }
                            else
                            {
                                id = -id;
                            }
                            if (!slot.SetAwardSlot((EAwardType)id, num, true))
                            {
                                child.SetActive(false);
                            }
                            // Prizes with m_iBuyNum above zero get the slot's highlight effect.
                            if (data.m_iBuyNum > 0)
                            {
                                slot.ShowEffect = true;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Checks are made in order before any request is sent: VIP level first, then diamonds (only
    /// when no free chance is left), then at least one empty bag slot. The first check that fails
    /// shows its message and stops.
    /// </summary>
    void SendPlayFortune()
    {
        // vip限制
        int iLimitVipLvl = CGameWorld.MainRole().GetFortuneWheelVipLvlLimit();
        if (CGameWorld.MainRole().GetVipLv() < iLimitVipLvl)
        {
            string text = string.Format(Language.Get("ActivityVipLevelLimit"), iLimitVipLvl);
            IcMessageQueue.PushMessage(text);
            return;
        }

        if (CGameWorld.MainRole().GetFreeFortuneWheelChance() < 1)
        {
            if (CGameWorld.MainRole().GetVipMoney() < m_diamondPerOnce)
            {
                string text = string.Format(Language.Get("DiamondLessThan"), m_diamondPerOnce);
                IcMessageQueue.PushMessage(text);
                return;
            }
        }

        // A full bag is reported through the text-effect UI with this window's name, instead of
        // the usual message queue.
        if (CGameWorld.MainRole().GetEmptyItemCount() < 1)
        {
            // wait for item
            if (IcCommonUIManager.Instance.TextEffectUIManage != null)
            {
                IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(
                    Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "opActivity", EMaterialDefault.EMD_Back);
            }
            return;
        }

        // Writes a fixed packet with no arguments, then starts the fortune-wheel wait state;
        // OnReceivePlayFortuneResult handles the answer.
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort(1030);
                packet.WriteByte((sbyte)(-69));
            }
            net.Send(packet);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeFortuneWheel);
        }
    }

    // The wheel's prizes: a black shop's list of HeiShiType (EHS_HeiShi_ZhuanPan, set at the wheel's
    // tab), answered by eR2C_UPDATE_BLACK_SHOP, which IcYuanZhengShopDataManager hands to ShowWheelItems.
    void SendLookWheel()
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort(1030);
                packet.WriteByte(CmdDefine.CSL_EVEN_LOOK_HEISHI);
                packet.WriteShort((short)CGameWorld.GetUIDataManager().HeiShiType);
                net.Send(packet);
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLookHeiShi);
            }
        }
    }

    /// <summary>
    /// Turns the fan around the start button one 36-degree step at a time, with the start button
    /// disabled meanwhile. When done, it shows the prize if tab 1 is still selected. round &gt; 0
    /// turns clockwise; a negative round turns the other way.
    /// </summary>
    IEnumerator RotateCoroutine(int targetIndex, int round)
    {
        if (m_startButton == null || m_fan == null)
        {
            yield break;
        }

        // 不可点击
        UIButton button = m_startButton.GetComponent<UIButton>();
        if (button != null)
        {
            button.isEnabled = false;
        }

        Vector3 startPos = m_fan.cachedTransform.localPosition;
        Vector3 btnLocal = m_startButton.transform.localPosition;
        Vector3 btnWorld = m_startButton.transform.position;
        Vector3 dir = startPos - btnLocal;
        int offset = 0;

        // Steps from the current slot to the target, wrapped into 0..9. From slot 7 to slot 2
        // clockwise, -5 becomes 5, so with 10 rounds the fan moves 10*10+5 = 105 steps.
        // m_startIndex is updated before the animation so OnSwitch can snap to the target if the
        // spin is interrupted.
        int interval = round > 0 ? targetIndex - m_startIndex : m_startIndex - targetIndex;
        if (interval < 0) // 逆时针
        {
            interval += COUNT_PER_CERCLE;
        }

        // fix
        m_startIndex = targetIndex;

        int count = Mathf.Abs(round) * COUNT_PER_CERCLE + interval;
        float wait = 0;
        isPlaying = true;
        float angle = round > 0 ? -36f : 36f;
        while (offset < count)
        {
            m_fan.cachedTransform.RotateAround(btnWorld, Vector3.forward, angle);
            // 开始较慢
            if (offset < 11)
            {
                // The first eleven steps speed up from 0.1 s (offset 0) down to 0.02 s (offset
                // 10).
                wait = 0.1f - 0.008f * (float)offset;
            }
            // 结束前逐渐变慢
            else if (count - offset < 21)
            {
                // For the last twenty steps the delay grows from 0.02 s when 20 remain to 0.21 s
                // on the final step, so the fan eases to a stop.
                int remain = count - offset;
                wait = 0.02f + (20 - remain) * 0.01f;
            }
            else
            {
                wait = 0.02f;
            }

            // 播放音效
            IcCommonUIManager.Instance.PlaySingleSound(IcAudioData.Query("FortuneWheel"), 1f, false, eAudioType.SoundUI);

            // A sound plays on every step, before the wait, so the clicks follow the changing
            // speed.
            yield return new WaitForSeconds(wait);

            offset++;
        }

        // 可点击
        if (button != null)
        {
            button.isEnabled = true;
        }

        // 展示获取物品
        if (m_classifyIndex == 1 && m_itemList != null 
            && targetIndex >= 0 && targetIndex < m_itemList.Count)
        {
            // The prize popup uses the same mapping as ShowWheelItems: a negative item id becomes
            // copper and any other id is negated.
            stYuanZhengShopData pData = m_itemList[targetIndex];
            if (pData != null)
            {
                IcGetSingerAward getAward = IcGetSingerAward.CreateInstance();
                if (getAward != null)
                {
                    // A negative item id is shown as copper; any other id is negated before use,
                    // the same mapping ShowWheelItems applies.
                    int iItemId = pData.m_iItemId;
                    if (iItemId < 0)
                    {
                        iItemId = (int)EAwardType.eAward_Money;// 修正铜钱
                    }
                    else
                    {
                        iItemId = -iItemId;
                    }
                    getAward.SetAward(0, iItemId, pData.m_iItemNum);
                    getAward.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);

                    // 抽中物品音效
                    IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("FortuneAward"), 1f, false, eAudioType.SoundUI);
                }
            }
        }
        // Only reached when the coroutine finishes on its own; when it is interrupted, OnSwitch
        // clears the flag.
        isPlaying = false;
    }

    // 切换类型时的表现
    void OnSwitch()
    {
        // Interrupts a running spin and puts the wheel straight into its final state, including
        // the prize popup, so switching tabs or closing does not lose the shown result.
        if (isPlaying)
        {
            // This stops every coroutine on this component, not only the wheel spin.
            StopAllCoroutines();
            // 可以继续点击
            if (m_startButton != null)
            {
                UIButton btn = m_startButton.GetComponent<UIButton>();
                if (btn != null)
                {
                    btn.isEnabled = true;
                }
            }

            // 立即将转盘调正
            if (m_startButton != null && m_fan != null)
            {
                // 这是在编辑器中的值
                Vector3 startPos = new Vector3(212f, 63f, 0f);
                Vector3 btnLocal = m_startButton.transform.localPosition;
                Vector3 btnWorld = m_startButton.transform.position;
                Vector3 dir = startPos - btnLocal;
                
                // The fan is reset to a fixed position and the -18 degree rest angle, then turned
                // -36 degrees per slot. m_startIndex = 3, for example, adds -108 degrees, which is
                // the same pose a finished spin would reach.
                m_fan.cachedTransform.localPosition = startPos;
                m_fan.cachedTransform.localRotation = Quaternion.Euler(0f, 0f, -18f);
                
                m_fan.cachedTransform.RotateAround(btnWorld, Vector3.forward, -36f * m_startIndex);

                // 展示获取物品
                if (m_itemList != null 
                && m_startIndex >= 0 && m_startIndex < m_itemList.Count)
                {
                    // Shows the prize of the interrupted spin, with the same id mapping as
                    // RotateCoroutine, but does not check which tab is selected.
                    stYuanZhengShopData pData = m_itemList[m_startIndex];
                    if (pData != null)
                    {
                        IcGetSingerAward getAward = IcGetSingerAward.CreateInstance();
                        if (getAward != null)
                        {
                            int iItemId = pData.m_iItemId;
                            if (iItemId < 0)
                            {
                                iItemId = (int)EAwardType.eAward_Money; // 修正铜钱
                            }
                            else
                            {
                                iItemId = -iItemId;
                            }
                            getAward.SetAward(0, iItemId, pData.m_iItemNum);
                            getAward.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
                            // 抽中物品音效
                            IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("FortuneAward"), 1f, false, eAudioType.SoundUI);
                        }
                    }
                }
            }

            isPlaying = false;
        }
    }
    #region 限购商城

    /// <summary>
    /// Sends a fixed-value request packet on the map connection; unlike the other senders, it
    /// starts no wait state.
    /// </summary>
    void SendGetMallQuotaData()
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort(1016);
                packet.WriteInt(0);
                packet.WriteByte((sbyte)23);
                net.Send(packet);
            }
        }
    }

    /// <summary>
    /// Rebuilds one row per limited-shop entry from the item manager. Each row gets its list index
    /// and this manager as a back reference.
    /// </summary>
    public void ShowMallQuotaItems()
    {
        if (m_mallQuotaParent == null || m_mallQuotaPrefab == null)
        {
            return;
        }

        // Old rows are removed first so a refresh does not stack duplicate rows.
        CUtil.DeleteAllChildren(m_mallQuotaParent);

        List<stVipShopData> AllLimitShopData = CGameWorld.GetItemManager().GetAllLimitShopData();

        // 限购模板
        for (int i = 0; i < AllLimitShopData.Count; ++i)
        {
            GameObject child = CUtil.AddChild(m_mallQuotaParent, m_mallQuotaPrefab);
            child.transform.localScale = new Vector3(0.9f,0.9f,1f);
            IcActivityYZShopItemUI Shop_ItemUI = child.GetComponent<IcActivityYZShopItemUI>();
            if (Shop_ItemUI != null)
            {
                Shop_ItemUI.SetInfo(AllLimitShopData[i], i, this);
            }
        }

        if (m_mallQuotaGrid != null)
            m_mallQuotaGrid.Reposition();
    }

    /// <summary>
    /// Opens a detail view under m_parent for the clicked item. Non-prop types and servant debris
    /// use the prop view; every other type uses the equipment view.
    /// </summary>
    public void OnSlotSelectedEvent(object cobj, EHeiShiType type, stVipShopData data)
    {
        if (m_parent == null)
        {
            return;
        }

        CIsItem isItem = cobj as CIsItem;
        if (isItem == null)
        {
            return;
        }
        // Children added here pile up under m_parent; ClearinfoParent is the only method here that
        // removes them.
        if (CItemDefine.IsNoPropType(isItem.m_eType) || isItem.m_eType == EIsType.EIS_SEVANT_DEBRIS)
        {
            if (m_propChild != null)
            {
                GameObject child = CUtil.AddChild(m_parent, m_propChild);
                IcPropItemUI propItemUI = child.GetComponent<IcPropItemUI>();
                if (propItemUI != null)
                {
                    propItemUI.SetVipInfo(isItem, 1, type, data);
                }
            }
        }
        else
        {
            if (m_infoChild != null)
            {
                GameObject child = CUtil.AddChild(m_parent, m_infoChild);
                IcEquipItemInfoUi itemInfo = child.GetComponent<IcEquipItemInfoUi>();
                if (itemInfo != null)
                {
                    itemInfo.InitVipDebrisData(isItem, true, false, true, type, data);
                }
            }
        }
    }

    public void ClearinfoParent()
    {
        if (m_parent != null)
            CUtil.DeleteAllChildren(m_parent);
    }

    /// <summary>
    /// Any outside shop update simply rebuilds the whole mall list.
    /// </summary>
    public void UpdateShop()
    {
        ShowMallQuotaItems();
    }

    #endregion

    #region 每日消费

    /// <summary>
    /// The total label is refreshed before the template check, so it still updates when the row
    /// templates are missing.
    /// </summary>
    public void UpdateDailyConsume()
    {
        ClearDailyConsumeAwards();
        UpdateDailyConsumeAccum();

        if (null == m_dailyConsumeAwardTemplate || null == m_dailyConsumeAwards)
        {
            return;
        }

        CItemManager manager = CGameWorld.GetItemManager();

        int total = manager.GetDayConsumeDataCount(); // 配置的item数
        // One row per configured consumption tier, indexed like the configuration, so
        // UpdateDailyConsumeAward(index) addresses the same tier.
        m_dailyConsumeAwardList = new IcDailyConsumeAwardItem[total]; // 每项奖励为后开启的物品由IcDailyConsumeAwardItem维护

        for (int i = 0; i < total; ++i)
        {
            GameObject obj = NGUITools.AddChild(m_dailyConsumeAwards, m_dailyConsumeAwardTemplate);
            IcDailyConsumeAwardItem item = obj.GetComponent<IcDailyConsumeAwardItem>();
            if (item == null)
            {
                IcLog.LogError("IcDailyConsumeAwardItem component can not be found in the template.");
                return;
            }
            item.UpdateData(i);
            m_dailyConsumeAwardList[i] = item;
        }

        UIGrid grid = m_dailyConsumeAwards.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    /// <summary>
    /// Refreshes one row after a reward is received. It is ignored before the list has been built
    /// and for indexes out of range.
    /// </summary>
    public void UpdateDailyConsumeAward(int index)
    {
        if (m_dailyConsumeAwardList != null)
        {
            if (index >= 0 && index < m_dailyConsumeAwardList.Length)
            {
                m_dailyConsumeAwardList[index].UpdateOnReceive();
            }
        }
    }

    /// <summary>
    /// The array is cleared together with the children so later index updates do not reach
    /// destroyed rows.
    /// </summary>
    void ClearDailyConsumeAwards()
    {
        CUtil.DeleteAllChildren(m_dailyConsumeAwards.gameObject);
        m_dailyConsumeAwardList = null;
    }

    public void UpdateDailyConsumeAccum()
    {
        if (m_dailyConsumeAccum == null)
        {
            return;
        }

        int accum = GetTodayAccumConsume();
        m_dailyConsumeAccum.text = string.Format(Language.Get("Format_DailyConsume"), accum);
    }

    /// <summary>
    /// Reads the value from player variable 14 of the main role.
    /// </summary>
    int GetTodayAccumConsume()
    {
        return CGameWorld.MainRole().GetPlayerVar(14);
    }

    #endregion

    #region 每日首充

    /// <summary>
    /// The charge button and the growth-plan charge button share one handler, which opens the
    /// charge panel.
    /// </summary>
    void InitDailyChargeButton()
    {
        if (m_charge != null)
        {
            UIEventListener.Get(m_charge).onClick = this.OnClickDailyChargeButton;
        }
        if (m_growChongZhi != null)
        {
            UIEventListener.Get(m_growChongZhi).onClick = this.OnClickDailyChargeButton;
        }
    }

    /// <summary>
    /// Same gate and window swap as OnClickCharge, but without calling OnSwitch first.
    /// </summary>
    void OnClickDailyChargeButton(GameObject go)
    {
        if (IsOpenUI(EActivityUIType.EOpenChongZhi) == false)
        {
            IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
            return;
        }

        IcCommonUIManager.Instance.DeleteWindow("opActivity");
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("chargepanel", EWindowOpenType.EWT_LeftUp, false);
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_FuLi; // 充值界面默认选中物品为礼券
    }

    // 更新每日首充列表
    public void UpdateDailyCharge()
    {
        // Clearing first is required because rows are stored with Dictionary.Add, which would
        // throw on the keys left from an earlier build.
        ClearDailyChargeAwards();
        UpdateProgress();

        if (null == m_dailyChargeAwardTemplate0 || null == m_dailyChargeAwardTemplate1 || null == m_dailyChargeAwards)
        {
            return;
        }

        // Only these five keys are built. Each is passed to the row's UpdateData and used as its
        // dictionary key, so UpdateDailyChargeAward reacts only to 0, 1, 2, 4 and 6.
        int[] parDayKeyIndex = { 0, 1, 2, 4, 6 };

        int iArrayLength = parDayKeyIndex.Length;

        for (int i = 0; i < iArrayLength; ++i)
        {
            // The first row uses its own template; the other four share the second template.
            GameObject Obj = i == 0 ? m_dailyChargeAwardTemplate0 : m_dailyChargeAwardTemplate1;

            GameObject obj = NGUITools.AddChild(m_dailyChargeAwards, Obj);
            IcDailyChargeAwardItem item = obj.GetComponent<IcDailyChargeAwardItem>();
            if (item == null)
            {
                IcLog.LogError("IcDailyChargeAwardItem component can not be found in the template.");
                return;
            }
            item.UpdateData(parDayKeyIndex[i]);
            m_dailyChargeAwardDict.Add(parDayKeyIndex[i], item);
        }

        UIGrid grid = m_dailyChargeAwards.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    /// <summary>
    /// Keys that are not in the dictionary, including any index other than the five built keys, are
    /// ignored.
    /// </summary>
    public void UpdateDailyChargeAward(int index)
    {
        IcDailyChargeAwardItem item;
        if (m_dailyChargeAwardDict.TryGetValue(index, out item))
        {
            item.UpdateOnReceive();
        }
    }

    void ClearDailyChargeAwards()
    {
        CUtil.DeleteAllChildren(m_dailyChargeAwards.gameObject);
        m_dailyChargeAwardDict.Clear();
    }

    /// <summary>
    /// Maps the accumulated day count onto the progress bar and marker with no clamping. For 3
    /// days, the fill is 3/7 ≈ 0.43 and the marker's x is -194 + 3*48 = -50.
    /// </summary>
    void UpdateProgress()
    {
        int accumDay = CGameWorld.MainRole().GetDailyChargeAccumDay();

        if (m_progress != null)
        {
            float rate = accumDay / 7f;
            m_progress.fillAmount = rate;
        }

        if (m_tag != null)
        {
            float offset = -194f;
            float delta = 48f;
            Vector3 localPos = m_tag.cachedTransform.localPosition;
            localPos.x = offset + accumDay * delta;
            m_tag.cachedTransform.localPosition = localPos;
        }
    }

    #endregion

    #region 成长计划

    // 更新成长计划列表
    public void UpdateGrowthPlan()
    {
        // Like the other tabs, this clears and relabels before checking the templates.
        ClearGrowthPlanAwards();
        UpdateGrowthPlanAccum();

        if (null == m_growthPlanAwardTemplate || null == m_growthPlanAwards)
        {
            return;
        }

        CItemManager manager = CGameWorld.GetItemManager();

        int total = manager.GetGrowthPlanDataCount(); // 配置的item数
        m_growthPlanAwardList = new IcGrowthPlanAwardItem[total]; // 每项奖励为后开启的物品由IcGrowthPlanAwardItem维护

        //算出累计充值积分
        int overallPoints = 0;
        // The header row shows the sum of iNeedConsumeVipMoney over every growth-plan entry; for
        // example, entries of 100, 200 and 300 give 600.
        for (int i = 0; i < manager.m_growthPlanDataList.Count; ++i)
        {
            overallPoints += manager.m_growthPlanDataList[i].iNeedConsumeVipMoney;
        }

        GameObject objtop = NGUITools.AddChild(m_growthPlanAwards, m_growthPlanAward_Top);
        objtop.transform.localPosition = new Vector3(0f, 0f, 0f);
        IcGrowthPlanAwardItem itemtop = objtop.GetComponent<IcGrowthPlanAwardItem>();
        itemtop.SumDiamont(overallPoints);

        // Rows are placed by hand rather than by a grid: the first at y = -172 below the header at
        // 0, then every 104 units (-276, -380, …).
        float _BeginOffsety = -172f;
        for (int i = 0; i < total; ++i)
        {
            GameObject obj = NGUITools.AddChild(m_growthPlanAwards, m_growthPlanAwardTemplate);
            obj.transform.localPosition = new Vector3(0f, _BeginOffsety, 0f);
            _BeginOffsety += -104f;
            IcGrowthPlanAwardItem item = obj.GetComponent<IcGrowthPlanAwardItem>();
            if (item == null)
            {
                IcLog.LogError("IcGrowthPlanAwardItem component can not be found in the template.");
                return;
            }
            item.UpdateData(i);
            m_growthPlanAwardList[i] = item;
        }
    }

    /// <summary>
    /// Refreshes a single growth-plan row after a reward is received, ignoring out-of-range indexes
    /// or an unbuilt list.
    /// </summary>
    public void UpdateGrowthPlanAward(int index)
    {
        if (m_growthPlanAwardList != null)
        {
            if (index >= 0 && index < m_growthPlanAwardList.Length)
            {
                m_growthPlanAwardList[index].UpdateOnReceive();
            }
        }
    }

    void ClearGrowthPlanAwards()
    {
        CUtil.DeleteAllChildren(m_growthPlanAwards.gameObject);
        m_growthPlanAwardList = null;
    }

    /// <summary>
    /// The label always shows the fixed "GrowthPlanTip" text and no computed value.
    /// </summary>
    public void UpdateGrowthPlanAccum()
    {
        if (m_growthPlanAccum == null)
        {
            return;
        }

        m_growthPlanAccum.text = Language.Get("GrowthPlanTip");
    }

    #endregion

    #region 持续购买

    /// <summary>
    /// Refreshes the continuous-buy panel if a tab click has cached it, then plays a reward
    /// animation for the bought entry.
    /// </summary>
    public void UpdateConBuy(int iIndex)
    {
        if (null != m_pConBuy)
        {
            m_pConBuy.UpdateInfo();
        }

        // iIndex is 1-based here: index 1 reads the first entry of m_conBuyItems.
        stConBuyInfo pConBuyInfo = CGameWorld.GetItemManager().m_conBuyItems[iIndex - 1];
        // 领取动画
        IcGetAward getAward = IcGetAward.CreateInstance();
        if (null != getAward)
        {
            // The animation has room for at most four awards; any further awards of the entry are
            // not shown.
            for (int i = 0; i < 4 && i < pConBuyInfo.m_awardItems.Count; ++i)
            {
                getAward.SetAward(i, pConBuyInfo.m_awardItems[i].m_iItemId,
                    pConBuyInfo.m_awardItems[i].m_iItemNum);
            }

            getAward.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
        }
    }

    #endregion

    #region 集字兑换

    /// <summary>
    /// Rebuilds one row per collection-exchange entry, stacked by hand 130 units apart: entry 0 at
    /// y = 0, entry 2 at y = -260.
    /// </summary>
    public void ShowCollExchangeItems()
    {
        if (m_colExchangeParent == null || m_colExchangePrefab == null)
        {
            return;
        }

        CUtil.DeleteAllChildren(m_colExchangeParent);

        List<stCollExchangeInfo> collExchangeInfos = CGameWorld.GetItemManager().m_collExchangeItems;

        int total = collExchangeInfos.Count;
        for (int i = 0; i < total; ++i)
        {
            // A row that fails to instantiate is skipped, but its vertical slot stays empty
            // because positions come from the loop index.
            GameObject child = CUtil.AddChild(m_colExchangeParent, m_colExchangePrefab);
            if (null == child)
            {
                continue;
            }

            // 设置预制体位置
            child.transform.localPosition = new Vector3(0, -i * 130, 0);

            IcOpActivityCollectingItem opActivity = child.GetComponent<IcOpActivityCollectingItem>();
            if (null != opActivity)
            {
                opActivity.SetInfo(collExchangeInfos[i]);
            }
        }
    }

    #endregion

    #region 英雄活跃度

    /// <summary>
    /// The hero activity panel does its own refresh; it is looked up by the HeroHuoYue enum value
    /// used as a panel index.
    /// </summary>
    public void UpdateHeroHuoYue()
    {
        IcOpActivityHeroHuoYue pHeroHuoYueItem = m_classifyPanel[(int)eOperatingActivity.HeroHuoYue].GetComponent<IcOpActivityHeroHuoYue>();
        if (null != pHeroHuoYueItem)
        {
            pHeroHuoYueItem.UpdateInfo();
        }
    }

    #endregion

    #region 定时器
    /// <summary>
    /// Refreshes the red-dot tips each time the regulator built in Start reports ready, set up
    /// there with a one-second interval.
    /// </summary>
    void Update()
    {
        if (m_regulator != null && m_regulator.IsReady())
        {
            SetOperateTip();
        }
    }

    // 活动加载默认信息
    void SetOperateTip()
    {
        //在线礼包小红点提示
        if (m_opActivityTips[(int)eOperatingActivity.OnlineGift] != null)
        {
            m_opActivityTips[(int)eOperatingActivity.OnlineGift].enabled = IcOpActivityData.HasOnlineGift();
        }

        //幸运转盘小红点提示 
        if (m_opActivityTips[(int)eOperatingActivity.FortuneWheel] != null)
        {
            m_opActivityTips[(int)eOperatingActivity.FortuneWheel].enabled = CGameWorld.MainRole().GetFreeFortuneWheelChance() > 0;
        }

        //每日消费小红点提示 
        if (m_opActivityTips[(int)eOperatingActivity.DailyConsume] != null)
        {
            // The daily consumption tab never shows a red dot.
            m_opActivityTips[(int)eOperatingActivity.DailyConsume].enabled = false;
        }

        //每日首充小红点提示
        if (m_opActivityTips[(int)eOperatingActivity.DailyCharge] != null)
        {
            m_opActivityTips[(int)eOperatingActivity.DailyCharge].enabled = CGameWorld.MainRole().HasDailyChargeAward();
        }

        //成长计划小红点提示
        if (m_opActivityTips[(int)eOperatingActivity.GrowthPlan] != null)
        {
            m_opActivityTips[(int)eOperatingActivity.GrowthPlan].enabled = CGameWorld.MainRole().HasGrowthPlanAward();
        }
        //英雄活跃度小红点
        if (m_opActivityTips[(int)eOperatingActivity.HeroHuoYue] != null)
        {
            m_opActivityTips[(int)eOperatingActivity.HeroHuoYue].enabled = CGameWorld.GetHuoYueData().IsHaveHeroHuoYueAward();
        }
    }
    #endregion
}
