/*
 * Runs a shop panel with two pages, one filled from the VIP-money list and one from the honor
 * list, and rebuilds the goods grid for the chosen page tab. Awake wires the close, tab and
 * quantity buttons. Start reads the one-shot IcCommonUIManager.gotoTarget to choose the first page
 * and tab, then clears it. Tab clicks go through UpdateInfo, which filters m_pList by page and
 * creates one IcShopItem per entry. OnClickShopItem fills a purchase dialog and sets m_iCanBuyMax,
 * and ClickBuyButton changes m_iNowBuyNum, clamps it through UpdateBuyNum and sends the purchase.
 * Slot selections from IcCommonUIManager open a detail panel under m_levelTwoParent, and a VIP
 * level bar is drawn once at start.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 商城（非商会）
/// </summary>
public class IcShopPanelManager : MonoBehaviour
{
    //客户端vip商品列表条数
    private const int MAX_UI_NUM = 2;
    //VIP商店 “系统” 页面上的按钮数量
    private const int MAX_VIP_BUTTON_NUM = 5;
    //PVP商店 “系统” 页面上的按钮数量
    private const int MAX_PVP_BUTTON_NUM = 2;
    /// <summary>
    /// Local Y that UpdateInfo scrolls both drag panels back to after a rebuild.
    /// </summary>
    const float m_sourcePanelPosY = 243f;
    //购买确认框上的按钮数量
    private const int MAX_BUY_BUTTON_NUM = 6;

    #region

    //Vip商店 “系统” 页面的 Button 索引定义
    private enum ESysVipBtn : int
    {
        /// <summary>
        /// These indices are the click index each VIP tab button sends and the page number matched
        /// against stVipShopData.m_iPage; Start opens index 4 for the grocery target and index 1 by
        /// default.
        /// </summary>
        ESys_Strength = 0,//伙伴
        ESys_YaoJi,//物品
        ESys_Ride,//神器
        ESys_ShiZhuang,//宝物
        ESys_ZH,//杂货
        ESys_Max,
    }

    //Pvp商店 “系统” 页面的 Button 索引定义
    private enum ESysPvpBtn : int
    {
        /// <summary>
        /// Indices used as the PVP tab click index and as the page number passed to UpdateInfo.
        /// </summary>
        ESys_Hero = 0,//伙伴
        ESys_Item,//物品
        ESys_Max,
    }

    [SerializeField]
    private GameObject m_closeButton;

    //钱面板
    [SerializeField]
    private IcMoneyInfoUI m_moneyInfo;
    #endregion
    //系统页面的 UI 索引
    private EShopUiIndex m_iNowUiIndex;

    /// <summary>
    /// Both drag panels are scrolled back to m_sourcePanelPosY on every UpdateInfo that finds a
    /// non-empty list.
    /// </summary>
    [SerializeField]
    private UIDraggablePanel    m_dragPanel;
    [SerializeField]
    private UIDraggablePanel m_dragVipPanel;
    /// <summary>
    /// Grid parent for goods on the VIP page; ClearInfo empties it on every rebuild.
    /// </summary>
    [SerializeField]
    private GameObject          m_allShopItems;

    /// <summary>
    /// Grid parent for goods on every page other than VIP, chosen through IsInVipShop.
    /// </summary>
    [SerializeField]
    private GameObject          m_allItems;
    /// <summary>
    /// Instantiated once per listed entry and must carry IcShopItem, or UpdateInfo logs an error
    /// and stops.
    /// </summary>
    [SerializeField]
    private GameObject          m_shopItemTemplate;

    /// <summary>
    /// Shown on the VIP page and hidden otherwise; if it or m_rongyuContents is unassigned,
    /// UpdateInfo returns before repositioning the grid and updating money.
    /// </summary>
    [SerializeField]
    private UIDragPanelContents m_vipContents;
    [SerializeField]
    private UIDragPanelContents m_rongyuContents;

    #region GameObject
    GameObject m_itemParent;
    //购买确认框
    [SerializeField]
    private GameObject m_BuySelect;
    //物品
    [SerializeField]
    private GameObject m_templateSlot;
    [SerializeField]
    private GameObject m_item;

    //购买确认
    [SerializeField]
    private UILabel m_szItemName;

    [SerializeField]
    private UILabel m_szItemInfo;

    [SerializeField]
    private UISprite m_MoneyIcon;

    [SerializeField]
    private UILabel m_Mondy;
    //购买数量
    [SerializeField]
    private UILabel m_BuyNum;
    #endregion

    /// <summary>
    /// Slot created inside m_item for the selected goods; UpdateBuyNum rescales its Num as the
    /// quantity changes.
    /// </summary>
    private IcSlot m_nowBuyItem = null;
    //玩家购买数据
    private int m_iNowBuyNum = 0;
    //玩家可购买最大值
    private int m_iCanBuyMax = 0;

    /// <summary>
    /// Last shop item clicked; UpdateNowShopItem re-renders it with m_pNowData.
    /// </summary>
    private IcShopItem m_pNowShopItem;
    
    /// <summary>
    /// Data of the selected goods; it stays null until the first OnClickShopItem, so UpdateBuyNum
    /// returns early before then.
    /// </summary>
    private stVipShopData m_pNowData;

    #region Button
    /// <summary>
    /// Tint for unselected tab sprites; m_selectColor is applied to the active tab.
    /// </summary>
    private Color m_normalColor = new Color(0.45f, 0.45f, 0.45f);
    private Color m_selectColor = new Color(1f, 1f, 1f);

    /// <summary>
    /// Indexed by (int)EShopUiIndex; ShowShopUI activates only the entry matching the shown page.
    /// </summary>
    [SerializeField] private GameObject[] m_allShopUI = new GameObject[MAX_UI_NUM];
    [SerializeField] private GameObject[] m_SysVipBtns = new GameObject[(int)ESysVipBtn.ESys_Max];
    /// <summary>
    /// Not serialized; InitVipButtons fills it with the first child UISprite of each VIP tab
    /// button.
    /// </summary>
    private UISprite[] m_buttonSprites = new UISprite[(int)(ESysVipBtn.ESys_Max)];
    [SerializeField] private GameObject[] m_SysPvpBtns = new GameObject[(int)ESysPvpBtn.ESys_Max];
    /// <summary>
    /// Assigned in the inspector, because InitPvpButtons does not look up these sprites.
    /// </summary>
    [SerializeField]
    private UISprite[] m_pvpButSprites = new UISprite[(int)(ESysPvpBtn.ESys_Max)];
    #endregion
    /// <summary>
    /// Replaced in ShowShopUI by the list for the page's money type; UpdateInfo then picks entries
    /// by page.
    /// </summary>
    List<stVipShopData> m_pList = new List<stVipShopData>();

    /// <summary>
    /// Indexed by ESysBuyBtn; OnClickShopItem needs a UIButton on the AddOne and AddTen entries.
    /// </summary>
    [SerializeField] private GameObject[] m_buyButtons = new GameObject[(int)ESysBuyBtn.Esys_Max];

    /// <summary>
    /// Indexed by the *_PREFAB_INDEX constants declared further down, which C# constants allow.
    /// </summary>
    [SerializeField]
    GameObject[] m_prefabs = new GameObject[MAX_PREFAB_INDEX];
    /// <summary>
    /// 额外加成 一级图标
    /// </summary>
    [SerializeField]
    GameObject m_levelTwoParent;
    /// <summary>
    /// 额外加成 二级图标
    /// </summary>
    [SerializeField]
    GameObject m_tequanButton;
    /// <summary>
    /// Prefab that TriggerTeQuanButton places under m_levelTwoParent in place of any item detail.
    /// </summary>
    [SerializeField]
    GameObject m_vipConfig;
    #region Button Function
    /// <summary>
    /// Each value is the index registered with UIEventListener.Get in InitBuyButtons and switched
    /// on in ClickBuyButton.
    /// </summary>
    private enum ESysBuyBtn : int
    {
        ESys_AddOne = 0,
        ESys_AddTen,
        ESys_DelOne,
        ESys_DelTen,
        ESys_BuyOk,
        ESys_BuyCancel,
        Esys_Max
    }

    /// <summary>
    /// Paired with DestoryCloseButton, which OnDestroy calls to remove the same handler.
    /// </summary>
    private void InitCloseButton()
    {
        UIEventListener.Get(m_closeButton).onClick += OnClosePanel;
    }

    private void DestoryCloseButton()
    {
        UIEventListener.Get(m_closeButton).onClick -= OnClosePanel;
    }

    /// <summary>
    /// Closing from the honor page reopens the activity panel and sets gotoTarget so that panel
    /// opens at the arena entry; any other page closes through the UI data manager.
    /// </summary>
    private void OnClosePanel(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow("shoppanel");
        if (m_iNowUiIndex == EShopUiIndex.ESysUi_RongYu)
        {
            IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None, false);
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_JinjiChang;
        }
        else
        {
            CGameWorld.GetUIDataManager().CloseShowPanel("shoppanel");
        }
        
    }

    /// <summary>
    /// Refreshes the money display only when the money widget is assigned.
    /// </summary>
    private void UpdateMoney()
    {
        if (null != m_moneyInfo)
        {
            m_moneyInfo.UpdateMoney();
        }
    }

    /// <summary>
    /// Listeners are registered once here, before Start shows the first page.
    /// </summary>
    private void Awake()
    {
        InitCloseButton();
        InitBuyButtons();
        InitVipButtons();
        InitPvpButtons();
    }

    private void OnDestroy()
    {
        DestoryCloseButton();
        DestoryVipButtons();
        DestoryPvpButtons();
    }

    void Start()
    {
        // gotoTarget is a one-shot request, so it is reset to EMD_None after use and a later open
        // falls back to the default tab.
        EMaterialDefault eMD = IcCommonUIManager.Instance.gotoTarget;
        switch (eMD)
        {
            case EMaterialDefault.EMD_ShopRongYu:
                IcCommonUIManager.Instance.DeleteWindow("arenapanel");
                // The arena panel is removed before the honor page opens.
                ShowShopUI(EShopUiIndex.ESysUi_RongYu, 0);
                break;
            case EMaterialDefault.EMD_ShopZaHuo:
                // The grocery target opens the VIP page at tab 4 (ESys_ZH).
                ShowShopUI(EShopUiIndex.ESysUi_Vip, 4);
                break;
            default:
                //vip商城，默认 物品
                ShowShopUI(EShopUiIndex.ESysUi_Vip, 1);
                break;
        }
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;

        // Subscribed here so the detail panel reacts to slot selections made anywhere through
        // IcCommonUIManager.
        IcCommonUIManager.Instance.OnSlotSelected += OnSelectedSlot;
        InitTeQuanButton();
        SetCurVipLvl();
    }


    /// <summary>
    /// Shows one page and loads its list. vipIndex is used only for the VIP page, and the honor
    /// page always opens tab 0.
    /// </summary>
    public void ShowShopUI(EShopUiIndex iIndex, int vipIndex = 0)
    {
        
        // Out-of-range indices are ignored entirely, leaving the current page and list unchanged.
        if (iIndex >= EShopUiIndex.ESysUi_Vip && (int)iIndex < MAX_UI_NUM)
        {
            m_iNowUiIndex = iIndex;

            for (int i = 0; i < MAX_UI_NUM; ++i)
            {
                if (null != m_allShopUI[i])
                {
                    m_allShopUI[i].SetActive((int)iIndex == i);

                }
            }

            
            switch (m_iNowUiIndex)
            {
                case EShopUiIndex.ESysUi_Vip:
                    m_pList = CGameWorld.GetItemManager().GetVipShopList(EShopMoneyType.EShopMoneyType_VipMoney);
                    TriggerVipShopButton(vipIndex);
                    break;
                case EShopUiIndex.ESysUi_RongYu:
                    m_pList = CGameWorld.GetItemManager().GetVipShopList(EShopMoneyType.EShopMoneyType_RongYu);
                    TriggerVipShopButton(0);
                    break;
                default:
                    break;
            }
        }
    }

    #endregion
    #region vip商店

    /// <summary>
    /// Each non-null VIP tab is registered with its own index, so ClickVipBtn receives the tab
    /// number directly.
    /// </summary>
    private void InitVipButtons()
    {
        for (int i = 0; i < (int)ESysVipBtn.ESys_Max; ++i)
        {
            GameObject go = m_SysVipBtns[i];
            if (null != go)
            {
                m_buttonSprites[i] = go.GetComponentInChildren<UISprite>();
                UIEventListener uel = UIEventListener.Get(go, i);
                uel.onClickIndex += ClickVipBtn;
            }
        }
    }

    private void DestoryVipButtons()
    {
        for (int i = 0; i < (int)ESysVipBtn.ESys_Max; ++i)
        {
            UIEventListener uel = UIEventListener.Get(m_SysVipBtns[i]);
            uel.onClickIndex -= ClickVipBtn;
        }
    }

    private void ClickVipBtn(GameObject pGo, int iIndex)
    {

        TriggerVipShopButton(iIndex);
    }

    /// <summary>
    /// Rejects indices outside the VIP tabs, tints the chosen tab and then rebuilds the grid for
    /// that page.
    /// </summary>
    private void TriggerVipShopButton(int iIndex)
    {
        if (iIndex < 0 || iIndex >= (int)(ESysVipBtn.ESys_Max))
        {
            return;
        }
        for (int i = 0; i < (int)(ESysVipBtn.ESys_Max); ++i)
        {
            if (m_buttonSprites[i] != null)
            {
                if (i == iIndex)
                {
                    m_buttonSprites[i].color = m_selectColor;
                }
                else
                {
                    m_buttonSprites[i].color = m_normalColor;
                }
            }
        }

        UpdateInfo(iIndex);
    }

    #endregion
    #region pv商店
    /// <summary>
    /// Same wiring as the VIP tabs, but without caching sprites.
    /// </summary>
    private void InitPvpButtons()
    {
        for (int i = 0; i < (int)ESysPvpBtn.ESys_Max; ++i)
        {
            GameObject go = m_SysPvpBtns[i];
            if (null != go)
            {
                UIEventListener uel = UIEventListener.Get(go, i);
                uel.onClickIndex += ClickPvpBtn;
            }
        }
    }

    private void DestoryPvpButtons()
    {
        for (int i = 0; i < (int)ESysPvpBtn.ESys_Max; ++i)
        {
            UIEventListener uel = UIEventListener.Get(m_SysPvpBtns[i]);
            uel.onClickIndex -= ClickPvpBtn;
        }
    }

    private void ClickPvpBtn(GameObject pGo, int iIndex)
    {

        TriggerPvpShopButton(iIndex);
    }

    /// <summary>
    /// Same flow as TriggerVipShopButton, using the PVP sprites; the index is passed to UpdateInfo
    /// as the page number.
    /// </summary>
    private void TriggerPvpShopButton(int iIndex)
    {
        if (iIndex < 0 || iIndex >= (int)(ESysPvpBtn.ESys_Max))
        {
            return;
        }
        for (int i = 0; i < (int)(ESysPvpBtn.ESys_Max); ++i)
        {
            if (m_pvpButSprites[i] != null)
            {
                if (i == iIndex)
                {
                    m_pvpButSprites[i].color = m_selectColor;
                }
                else
                {
                    m_pvpButSprites[i].color = m_normalColor;
                }
            }
        }

        UpdateInfo(iIndex);
    }
    #endregion
    /// <summary>
    /// Rebuilds the visible grid. ClearInfo runs first, so an empty list leaves the grid empty,
    /// with scroll position, layout and money left unchanged.
    /// </summary>
    private void UpdateInfo(int iIndex)
    {
        ClearInfo();

        if (m_pList == null || m_pList.Count < 1)
        {
            return;
        }
        if (m_dragPanel != null)
        {
            // The offset is measured before ResetPosition; for example, a panel at y 100 is moved
            // by 243 - 100 = 143.
            float y = m_dragPanel.transform.localPosition.y;
            y = m_sourcePanelPosY - y;
            m_dragPanel.ResetPosition();
            m_dragPanel.MoveRelative(new Vector3(0, y, 0));
        }
        if (m_dragVipPanel != null)
        {
            float y = m_dragVipPanel.transform.localPosition.y;
            y = m_sourcePanelPosY - y;
            m_dragVipPanel.ResetPosition();
            m_dragVipPanel.MoveRelative(new Vector3(0, y, 0));
        }
        stVipShopData vipInfo = null;
        for (int i = 0; i < m_pList.Count; ++i)
        {
            vipInfo = m_pList[i];
            // Only entries whose m_iPage equals the tab index are listed.
            if (vipInfo != null && iIndex == vipInfo.m_iPage)
            {
                //检测 vip商店
                if (vipInfo.m_iBuyPremise > 0)
                {
                    int vipBuy = CGameWorld.MainRole().GetCheckPlayerVarDec(vipInfo.m_iValueIndex, vipInfo.m_iVarNumIndex);
                    if (vipBuy > vipInfo.m_iBuyPremise)
                    {
                        continue;
                    }
                }

                GameObject go = null;
                // The VIP page fills m_allShopItems, and every other page fills m_allItems.
                if (IsInVipShop())
                {
                    go = NGUITools.AddChild(m_allShopItems, m_shopItemTemplate);
                }
                else
                {
                    go = NGUITools.AddChild(m_allItems, m_shopItemTemplate);
                }
                
                IcShopItem item = go.GetComponent<IcShopItem>();
                if (item == null)
                {
                    IcLog.LogError("IcShopItem component can not be found in the template.");
                    // Returning here skips the remaining entries, the grid reposition and the
                    // money update.
                    return;
                }
                // Passing this lets the item refer back to this panel.
                item.UpdateInfo(vipInfo, this, true);

                
            }
        }
        if (m_vipContents == null || m_rongyuContents == null)
        {
            return;
        }
        if (IsInVipShop())
        {
            // Reposition lays out the children just added; without it, new items keep their spawn
            // positions.
            m_allShopItems.GetComponent<UIGrid>().Reposition();
            m_vipContents.gameObject.SetActive(true);
            m_rongyuContents.gameObject.SetActive(false);
        }
        else
        {
            m_allItems.GetComponent<UIGrid>().Reposition();
            m_vipContents.gameObject.SetActive(false);
            m_rongyuContents.gameObject.SetActive(true);
        }

        UpdateMoney();
    }

    /// <summary>
    /// Only the VIP page returns true; every other page index is treated as the honor layout.
    /// </summary>
    private bool IsInVipShop()
    {
        if (m_iNowUiIndex == EShopUiIndex.ESysUi_Vip)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Hides the purchase dialog and destroys the goods on both pages; m_BuySelect must be
    /// assigned.
    /// </summary>
    private void ClearInfo()
    {
        m_BuySelect.SetActive(false);
        CUtil.DeleteAllChildren(m_allItems);
        CUtil.DeleteAllChildren(m_allShopItems);
    }

    /// <summary>
    /// 获取商城货币的图标
    /// </summary>
    /// <param name="iType"></param>
    /// <returns></returns>
    public static string GetMoneyIcon(EShopMoneyType iType)
    {
        // Any money type not listed falls back to the VIP money icon.
        switch(iType)
        {
            case EShopMoneyType.EShopMoneyType_VipMoney:
                return "icon_016";
            case EShopMoneyType.EShopMoneyType_RongYu:
                return "icon_037";
            case EShopMoneyType.EShopMoneyType_FengMoShi:
                return "icon_047";
            case EShopMoneyType.EShopMoneyType_GongXian:
                return "icon_048";
            default:
                break;
        }
        return "icon_016";
    }

    /// <summary>
    /// Each buy-dialog button is registered with its ESysBuyBtn index for ClickBuyButton.
    /// </summary>
    private void InitBuyButtons()
    {
        for (int i = 0; i < (int)ESysBuyBtn.Esys_Max; ++i)
        {
            if (null != m_buyButtons[i])
            {
                UIEventListener uel = UIEventListener.Get(m_buyButtons[i], i);
                uel.onClickIndex += ClickBuyButton;
            }
        }
    }

    /// <summary>
    /// 选择 vip 商品时调用
    /// </summary>
    /// <param name="pShop"></param>
    public void OnClickShopItem(IcShopItem pShop)
    {
        // On null input a message is pushed and the previous selection is kept.
        if(null == pShop || pShop.m_pInfo == null)
        {
            IcMessageQueue.PushMessage("stVipShopData is null !");
            return;
        }
        m_pNowShopItem = pShop;
        m_pNowData = pShop.m_pInfo;
        m_BuySelect.SetActive(true);

        // Removes the slot from any earlier selection before a new one is built.
        CUtil.DeleteAllChildren(m_item);
        // A slot is built only for a non-zero item id with a positive count; otherwise the name
        // label, m_nowBuyItem and m_iCanBuyMax are not reset here.
        if (m_pNowData.m_iItemId != 0 && m_pNowData.m_iNum > 0)
        {
            string szName = string.Empty;
            GameObject go = NGUITools.AddChild(m_item, m_templateSlot);
            m_nowBuyItem = go.GetComponent<IcSlot>();
            if (null != m_nowBuyItem)
            {
                // The sign of m_iItemId picks the kind. A positive value is an award type, and
                // eAward_Hero makes m_iNum a hero template id for FindCreatureTP. A negative value
                // is an item id, so -1203 searches item 1203.
                if (m_pNowData.m_iItemId > 0)
                {
                    if (m_pNowData.m_iItemId != (int)EAwardType.eAward_Hero)
                    {
                        m_nowBuyItem.SetAwardSlot((EAwardType)(m_pNowData.m_iItemId), m_pNowData.m_iNum, false);
                        szName = IcSlot.GetAwardName((EAwardType)m_pNowData.m_iItemId);
                    }
                    else
                    {
                        IcRoleInfo role = CGameWorld.GetRoleManager().FindCreatureTP(m_pNowData.m_iNum);
                        if (role != null)
                        {
                            m_nowBuyItem.ServedObj = role;
                            szName = role.GetName();
                        }
                    }
                }
                else
                {
                    CIsItem item = CGameWorld.GetItemManager().Search(-m_pNowData.m_iItemId);
                    if (null != item)
                    {
                        m_nowBuyItem.ServedObj = item;
                        szName = item.QualityName;
                    }
                }
                // For heroes m_iNum is a template id rather than a count, so it is not shown as
                // Num.
                if (m_pNowData.m_iItemId != (int)EAwardType.eAward_Hero)
                {
                    m_nowBuyItem.Num = m_pNowData.m_iNum;
                }
                // Disabled so the preview slot in the dialog is display-only.
                m_nowBuyItem.IsEnable = false;
            }
            m_szItemName.text = szName;
            //检查购买上限
            m_iCanBuyMax = 999;
            int ibuymax = m_pNowData.GetBuyNumMax(CGameWorld.MainRole().GetVipLv());
            if (ibuymax > 0)
            {
                m_iCanBuyMax = ibuymax - CGameWorld.MainRole().GetCheckPlayerVarDec(m_pNowData.m_iValueIndex, m_pNowData.m_iVarNumIndex);
            }
        }
        
        m_szItemInfo.text = m_pNowData.m_strInfo;
        m_MoneyIcon.spriteName = GetMoneyIcon((EShopMoneyType)(m_pNowData.m_iMoneyType));
        //表示不可选中
        if (m_iCanBuyMax <= 1)
        {
            m_buyButtons[(int)ESysBuyBtn.ESys_AddOne].GetComponent<UIButton>().isEnabled = false;
            m_buyButtons[(int)ESysBuyBtn.ESys_AddTen].GetComponent<UIButton>().isEnabled = false;
        }
        else
        {
            m_buyButtons[(int)ESysBuyBtn.ESys_AddOne].GetComponent<UIButton>().isEnabled = true;
            m_buyButtons[(int)ESysBuyBtn.ESys_AddTen].GetComponent<UIButton>().isEnabled = true;
        }
        // Each selection starts at quantity 1, then UpdateBuyNum clamps and displays it.
        m_iNowBuyNum = 1;
        UpdateBuyNum();
    }

    /// <summary>
    /// Clamps to m_iCanBuyMax first and then to at least 1, so a cap of 0 still yields 1. For
    /// example, 11 with a cap of 3 becomes 3.
    /// </summary>
    private void UpdateBuyNum()
    {
        if (m_pNowData == null)
        {
            return;
        }
        if (m_iNowBuyNum > m_iCanBuyMax)
        {
            m_iNowBuyNum = m_iCanBuyMax;
        }

        if (m_iNowBuyNum < 1)
        {
            m_iNowBuyNum = 1;
        }
        // The slot shows total units, so 3 purchases of a pack of 5 display 15; heroes are skipped
        // because their m_iNum is an id.
        if ((m_iNowBuyNum > 1 || m_pNowData.m_iNum > 1) && m_pNowData.m_iItemId != (int)EAwardType.eAward_Hero)
        {
            if (null != m_nowBuyItem)
            {
                m_nowBuyItem.Num = m_iNowBuyNum * m_pNowData.m_iNum;
            }
        }
        m_BuyNum.text = m_iNowBuyNum.ToString();
        // The price label shows quantity times unit price; 3 at 50 gives "x150".
        m_Mondy.text = string.Format("x{0}", m_iNowBuyNum * m_pNowData.m_iNeedMoney);
    }

    /// <summary>
    /// Quantity buttons only move m_iNowBuyNum and let UpdateBuyNum clamp it; DelTen from 1 gives
    /// -9, which becomes 1.
    /// </summary>
    private void ClickBuyButton(GameObject go, int iIndex)
    {
        switch (iIndex)
        {
            case (int)ESysBuyBtn.ESys_AddOne:
                {
                    ++m_iNowBuyNum;
                    UpdateBuyNum();
                    break;
                }
            case (int)ESysBuyBtn.ESys_AddTen:
                {
                    m_iNowBuyNum += 10;
                    UpdateBuyNum();
                    break;
                }
            case (int)ESysBuyBtn.ESys_DelOne:
                {
                    --m_iNowBuyNum;
                    UpdateBuyNum();
                    break;
                }
            case (int)ESysBuyBtn.ESys_DelTen:
                {
                    m_iNowBuyNum -= 10;
                    UpdateBuyNum();
                    break;
                }
            case (int)ESysBuyBtn.ESys_BuyOk:
                {
                    // Clicks are ignored while CGameWorld.CanClick is false.
                    if (!CGameWorld.CanClick)
                    {
                        return;
                    }
                    // At least one empty backpack slot is required; otherwise the bag-full effect
                    // is shown and nothing is sent.
                    if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < 1)
                    {
                        if (null != IcCommonUIManager.Instance.TextEffectUIManage)
                        {
                            IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "shoppanel", EMaterialDefault.EMD_Back);
                        }

                        return;
                    }
                    // The VIP level is compared against the goods' m_iNeedLv before sending.
                    if (CGameWorld.MainRole().GetVipLv() < m_pNowData.m_iNeedLv)
                    {
                        Language.ShowToClientMsg(EToClientMsg.Msg_Err_VipLvl);
                        return;
                    }

                    // The dialog closes only when SendBuyVipShopItem returns true; on false it
                    // stays open with the same quantity.
                    if (!m_pNowData.SendBuyVipShopItem(m_iNowBuyNum))
                    {
                        return;
                    }

                    //发送成功,关闭面板
                    OnClickCancelBuy();

                    break;
                }
            case (int)ESysBuyBtn.ESys_BuyCancel:
                {
                    OnClickCancelBuy();
                    break;
                }
            default:
                break;
        }
    }

    /// <summary>
    /// Hides the dialog only; the selection fields keep their values for UpdateNowShopItem.
    /// </summary>
    private void OnClickCancelBuy()
    {
        m_BuySelect.SetActive(false);
    }


    /// <summary>
    /// vip商店有个时间刷新，调用此函数，更新vip商店
    /// </summary>
    public void UpdateNowShopItem()
    {
        // Money is refreshed even when nothing has been selected; only the last clicked item is
        // re-rendered, using its stored data.
        UpdateMoney();
        if (null == m_pNowShopItem)
        {
            return;
        }
        m_pNowShopItem.UpdateInfo(m_pNowData,this,true);
    }

    #region 额外赠送的部分
    /// <summary>
    /// 定义 一级图标对应的 prefab 的索引
    /// </summary>
    private const int EQUIP_PREFAB_INDEX = 0;
    /// <summary>
    /// Each index selects a slot in m_prefabs; GetPrefabIndex returns EQUIP, BAOWU, PROPS or TESHU.
    /// </summary>
    private const int BAOWU_PREFAB_INDEX = 1;
    private const int PROPS_PREFAB_INDEX = 2;
    private const int TESHU_PREFAB_INDEX = 3;
    private const int SELL_PREFAB_INDEX = 4;
    private const int MAX_PREFAB_INDEX = 5;
    /// <summary>
    /// 根据物品类型获取对应的 prefab 索引
    /// </summary>
    int GetPrefabIndex(EIsType type)
    {
        // Checks run in order: servant debris goes to props, then treasure or own-fragment types
        // go to baowu, then non-prop types go to teshu for EIS_TeShu and props otherwise;
        // everything else stays equip.
        int index = EQUIP_PREFAB_INDEX;
        if (type == EIsType.EIS_SEVANT_DEBRIS)
        {
            index = PROPS_PREFAB_INDEX;
        }
        else if (CItemDefine.IsBaoWuType(type) || CItemDefine.IsOwnSuiPianType(type))
        {
            index = BAOWU_PREFAB_INDEX;
        }
        else if (CItemDefine.IsNoPropType(type))//非道具类
        {
            if (type == EIsType.EIS_TeShu)
            {
                index = TESHU_PREFAB_INDEX;
            }
            else
            {
                index = PROPS_PREFAB_INDEX;
            }
        }
        return index;

    }
    /// <summary>
    /// 额外赠送图标 的 一级图标
    /// </summary>
    void OnSelectedSlot(GameObject go, object pObj)
    {
        // Selections that are not a CIsItem are ignored.
        if (pObj == null)
            return;
        CIsItem item = pObj as CIsItem;
        if (item == null)
            return;
        // Item debris is replaced by the item whose id is in m_iVNum0, so the panel describes the
        // target item.
        if (item.m_eType == EIsType.EIS_ITEM_DEBRIS)
            item = CGameWorld.GetItemManager().Search(item.m_iVNum0);

        int iIndex = GetPrefabIndex(item.m_eType);
        // When the parent or prefab is missing, the existing detail panel is left in place.
        if (m_levelTwoParent == null || m_prefabs[iIndex] == null)
            return;
        // Only one detail panel is shown at a time, and this also removes the VIP config panel.
        CUtil.DeleteAllChildren(m_levelTwoParent);
        
        switch (iIndex)
        {
            #region 神技
            // Treasure items use the equip info UI on their own prefab.
            case BAOWU_PREFAB_INDEX:
                {
                    GameObject child = CUtil.AddChild(m_levelTwoParent, m_prefabs[iIndex]);
                    IcEquipItemInfoUi ui = child.GetComponent<IcEquipItemInfoUi>();
                    if (ui != null)
                    {
                        ui.InitItemData(item);
                    }
                    break;
                }
            #endregion
            #region 伙伴碎片的额外赠送
            // With m_iLifeXiangGuan at 0 the prop UI is used; otherwise the baowu prefab shows an
            // item chosen by the player's quality.
            case PROPS_PREFAB_INDEX:
                {
                    //转生系统没开放默认为0  显示转生后的品质
                    if (item.m_iLifeXiangGuan == 0)
                    {
                        GameObject child = CUtil.AddChild(m_levelTwoParent, m_prefabs[iIndex]);
                        IcPropItemUI ui = child.GetComponent<IcPropItemUI>();
                        if (ui != null)
                        {
                            ui.SetInfo(item, 1);
                        }
                    }
                    else
                    {
                        GameObject child = CUtil.AddChild(m_levelTwoParent, m_prefabs[BAOWU_PREFAB_INDEX]);
                        //Id 为 levelTwoItems 分割后对象的索引
                        string[] levelTwoItems = new string[3];
                        string desc = item.Description;
                        // The description is split on ASCII or full-width semicolons into up to
                        // three ids, and missing positions become empty strings.
                        string[] strs = desc.Split(new char[] { ';', '；' });
                        for (int i = 0; i < 3; i++)
                        {
                            if (i < strs.Length)
                            {
                                levelTwoItems[i] = strs[i];
                            }
                            else
                            {
                                levelTwoItems[i] = string.Empty;
                            }
                        }
                        //获得玩家转生后的品质类型
                        int type = CGameWorld.MainRole().GetAttr(ERoleAttr.ERA_PINZHI) - 1;
                        // The quality attribute minus one must lie between the White and Orange
                        // values; otherwise the child is added but left unfilled.
                        if ((type < (int)(EScreenQulityType.ESQT_White)) || (type > (int)(EScreenQulityType.ESQT_Orange)))
                        {
                            break;
                        }
                        int id;
                        // A failed parse leaves id at 0, which is still passed to Search, and a
                        // null result leaves the child unfilled.
                        int.TryParse(levelTwoItems[type], out id);
                        CIsItem it = CGameWorld.GetItemManager().Search(id);
                        if (it != null)
                        {
                            IcEquipItemInfoUi ui = child.GetComponent<IcEquipItemInfoUi>();
                            if (ui != null)
                            {
                                ui.InitItemData(it);
                            }
                        }
                    }
                    break;
                }
            #endregion
            #region 特权类
            // Privilege items use the fixed-box info UI with a count of 1.
            case TESHU_PREFAB_INDEX:
                {
                    GameObject child = CUtil.AddChild(m_levelTwoParent, m_prefabs[iIndex]);
                    IcFixedBoxItemInfo ui = child.GetComponent<IcFixedBoxItemInfo>();
                    if (ui != null)
                    {
                        ui.SetInfo(item, 1);
                    }
                    break;
                }
            #endregion
            // Equip and any other index use the equip info UI with the selected item itself.
            default:
                {
                    GameObject child = CUtil.AddChild(m_levelTwoParent, m_prefabs[iIndex]);
                    IcEquipItemInfoUi ui = child.GetComponent<IcEquipItemInfoUi>();
                    if (ui != null)
                    {
                        ui.InitItemData(item);
                    }
                    break;
                }
        }
        
    }
    /// <summary>
    /// Assigning onClick with = replaces any handler already on that listener instead of adding to
    /// it.
    /// </summary>
    private void InitTeQuanButton()
    {
        if (m_tequanButton != null)
        {
            UIEventListener uel = UIEventListener.Get(m_tequanButton);
            uel.onClick = TriggerTeQuanButton;
        }
    }
    /// <summary>
    /// 点击vip特权按钮 回调方法
    /// </summary>
    void TriggerTeQuanButton(GameObject go)
    {
        // Clears the current detail and shows the VIP config prefab in its place.
        if (m_levelTwoParent == null || m_vipConfig == null)
            return;
        CUtil.DeleteAllChildren(m_levelTwoParent);
        CUtil.AddChild(m_levelTwoParent, m_vipConfig);
    }
    #endregion

    #region vip等级

    /// <summary>
    /// 调用接口，能更新vip等级进度条
    /// </summary>
    void SetCurVipLvl()
    {
        // The bar is drawn once from Start; nothing here updates it later.
        int curLvl = CGameWorld.MainRole().GetVipLv();

        int tgtLvl = curLvl + 1;


        // Up to level 14 the bar shows progress toward the next level's money requirement (level 15
        // at most); from 15 upward it is shown full.
        if(tgtLvl <= 15)
        {
            // The next level's m_iMoney is the bar's target; missing data logs an error and leaves
            // both the bar and the digits undrawn.
            stVipLevel powerData = CGameWorld.GetItemManager().GetVipPower(tgtLvl);
            if (powerData == null)
            {
                IcLog.LogError(string.Format("Vip power data of level {0} not found.", tgtLvl));
                return;
            }

            // The value read from player var 4 is the numerator, so 300 against 1000 shows
            // "300/1000" and a slider value of 0.3.
            int   curExp = CGameWorld.MainRole().GetPlayerVar(4);

            if (m_myVip_fillRate != null)
                m_myVip_fillRate.text = string.Format("{0}/{1}", curExp, powerData.m_iMoney);

            //设置 进度条 信息
            if (m_vip_progress != null)
                m_vip_progress.sliderValue = (float)(curExp) / (float)(powerData.m_iMoney);
        }
        else
        {
            // At the top levels only the current value is formatted into the localized max-level
            // text, and the bar is full.
            int curExp = CGameWorld.MainRole().GetPlayerVar(4);
            if (m_myVip_fillRate != null)
                m_myVip_fillRate.text = string.Format(Language.Get("FormatVipReachMaxLvl"), curExp);

            //设置 进度条 信息
            if (m_vip_progress != null)
                m_vip_progress.sliderValue = 1.0f;
        }


        // Without the root, the level digits are skipped after logging.
        if (m_myVip_root == null)
        {
            IcLog.LogError("MyVip root -> null reference.");
            return;
        }

        // A negative level hides the digit root.
        if (curLvl >= 0)
        {
            m_myVip_root.SetActive(true);
            // Two-digit levels use both sprites, so 12 shows num_1 and num_2; a single digit such
            // as 7 uses num_7 and hides the second sprite.
            int ten = curLvl / 10;
            if (ten > 0)
            {
                if (m_myVip_num0 != null)
                {
                    m_myVip_num0.enabled = true;
                    m_myVip_num0.spriteName = string.Format("num_{0}", ten);
                }

                if (m_myVip_num1 != null)
                {
                    m_myVip_num1.enabled = true;
                    m_myVip_num1.spriteName = string.Format("num_{0}", curLvl - 10 * ten);
                }

            }
            else
            {
                if (m_myVip_num0 != null)
                {
                    m_myVip_num0.enabled = true;
                    m_myVip_num0.spriteName = string.Format("num_{0}", curLvl);
                }

                if (m_myVip_num1 != null)
                {
                    m_myVip_num1.enabled = false;
                }
            }
        }
        else
        {
            m_myVip_root.SetActive(false);
        }

        
    }
    /// <summary>
    /// Label that receives the progress text from SetCurVipLvl.
    /// </summary>
    [SerializeField]
    UILabel m_myVip_fillRate;
    [SerializeField]
    UISlider m_vip_progress;
    [SerializeField]
    GameObject m_myVip_root;
    /// <summary>
    /// Tens digit, or the only digit when the level is below 10.
    /// </summary>
    [SerializeField]
    UISprite m_myVip_num0;
    [SerializeField]
    UISprite m_myVip_num1;
    #endregion
}
