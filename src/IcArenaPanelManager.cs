/*
 * Drives the arena panel. Awake wires every button in m_SysBtns to one click dispatcher and
 * registers the panel with IcCommonUIManager; OnDestroy undoes both. Start either draws the arena
 * data or opens a wait whose callback closes the panel. UpdateInfo then fills the player's own
 * info, the opponent list and the countdown, and other code can call it, UpdateAllJiLu and the
 * other public methods through that registration. Update ticks a five-second refresh cooldown and
 * a per-second countdown; while the countdown runs, the gem-buy button takes the refresh button's
 * place.
 */
using UnityEngine;
using System.Collections.Generic;
public class IcArenaPanelManager : MonoBehaviour
{
    /// <summary>
    /// Each value is both the index into m_SysBtns and the index passed to ClickMainBtn, so the
    /// inspector order of m_SysBtns must follow this order.
    /// </summary>
    enum ESysBtn
    {
        ESys_Shop,
        ESys_Rank,
        ESys_JiLu,
        ESys_Update,
        ESys_OpenAward,
        ESys_Back,
        ESys_CloseJiLu,
        ESys_Award,
        ESys_CloseAward,
        Esys_AddNaiLi,
        Esys_GemBuy,
        ESys_Max,
    }
    /// <summary>
    /// ESys_Max is the count of real buttons, 11.
    /// </summary>
    const int MAX_BUTTON_NUM = (int)ESysBtn.ESys_Max;
    
    [SerializeField]
    GameObject[] m_SysBtns = new GameObject[MAX_BUTTON_NUM];
    void Awake()
    {
        for (int iIdx = 0; iIdx < MAX_BUTTON_NUM; ++iIdx)
        {
            // Registering with the button's own index lets ClickMainBtn tell the buttons apart
            // with a single handler.
            UIEventListener.Get(m_SysBtns[iIdx], iIdx).onClickIndex += ClickMainBtn;
        }
        IcCommonUIManager.Instance.ArenaPanelManage = this;
    }
    void OnDestroy()
    {
        for (int iIdx = 0; iIdx < MAX_BUTTON_NUM; ++iIdx)
        {
            // Removes the handler added in Awake so the destroyed panel gets no more clicks.
            UIEventListener.Get(m_SysBtns[iIdx], -1).onClickIndex -= ClickMainBtn;
        }
        IcCommonUIManager.Instance.ArenaPanelManage = null;
    }
    
    void ClickMainBtn(GameObject pGo, int iIndex)
    {
        // All button clicks are ignored while CGameWorld.CanClick is false.
        if (!CGameWorld.CanClick)
        {
            return;
        }
        if (null == pGo)
        {
            return;
        }
        switch ((ESysBtn)iIndex)
        {
            case ESysBtn.ESys_Shop:
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ShopRongYu;
                IcCommonUIManager.Instance.DeleteWindow("activitypanel");
                IcCommonUIManager.Instance.ShowWindow("shoppanel");
                break;
            case ESysBtn.ESys_Rank:
                {
                    CGameWorld.GetArenaDataManage().ShowRankIndex = 2;
                    IcCommonUIManager.Instance.DeleteWindow("activitypanel");
                    IcCommonUIManager.Instance.ShowWindow("rankingpanel");
                }
                break;
            case ESysBtn.ESys_JiLu:
                OpenDuiZhanJiLuUI();
                break;
            case ESysBtn.ESys_Update:
                // UpdateInfo sets the cooldown to 5 seconds; for example, 2.3 seconds after a
                // refresh about 2.7 remain, so an error message is shown instead of a request.
                if(m_iUpdateTime > 0.0f)
                {
                    IcMessageQueue.PushMessage(Language.Get("TextUpdateTimeErr"));
                    return;
                }
                // Only a request that was actually sent opens a wait; UpdateInfo closes it when
                // new data are drawn, and EndWait is the callback passed to WaitStart.
                if (CGameWorld.GetArenaDataManage().SendUpdateCanPvpPlayer())
                {
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeArena, EndWait);
                }
                break;
            case ESysBtn.ESys_OpenAward:
                OpenGetAwardUI();
                break;
            case ESysBtn.ESys_Back:
                ClosePanel();
                break;
            case ESysBtn.ESys_CloseJiLu:
                CloseDuiZhanJiLuUI();
                break;
            case ESysBtn.ESys_Award:
                {
                    CGameWorld.GetArenaDataManage().SendGetPvpRankAward();
                }
                break;
            case ESysBtn.ESys_CloseAward:
                CloseGetAwardUI();
                break;
            case ESysBtn.Esys_AddNaiLi:
                if (null != IcCommonUIManager.Instance.TextEffectUIManage)
                {
                    IcCommonUIManager.Instance.TextEffectUIManage.SetAddStuff(EGemBuyType.Naili);
                }
                break;
            case ESysBtn.Esys_GemBuy:
                // Buying is only offered while the countdown is still running; at zero the click
                // does nothing.
                if(m_iDownTime < 1)
                {
                    return;
                }
                // The price of 10 also appears in SendBuyPvpDownTime and in UpdateInfo's label, so
                // all three must change together.
                IcMessageBox.ShowMessage(string.Format(Language.Get("FormatAskUseVipMoney"), 10), SendBuyPvpDownTime);
                break;
        }
    }
    /// <summary>
    /// Message-box callback; args are not used. The purchase request is sent only if
    /// TryUseVipMoney(10) succeeds, otherwise the gem error message is shown.
    /// </summary>
    void SendBuyPvpDownTime(object[] args)
    {
        if (!CGameWorld.MainRole().TryUseVipMoney(10))
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gem);
            return;
        }
        CGameWorld.GetArenaDataManage().SendBuyPvpDownTime();
    }
    void Start()
    {
        BeginWait();
    }
    #region
    /// <summary>
    /// Destroying the panel also clears the look-player info held by the main role.
    /// </summary>
    void ClosePanel()
    {
        CUtil.Destroy(gameObject);
        CGameWorld.MainRole().ClearLookPlayerInfo();
    }
    void BeginWait()
    {
        // When OpenArenaPanel returns false the panel waits, with EndWait as the callback, instead
        // of drawing; when it returns true the data are drawn at once.
        if (!CGameWorld.GetArenaDataManage().OpenArenaPanel())
        {
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeArena, EndWait);
        }
        else
        {
            UpdateInfo();
        }
    }
    void CloseWait()
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeArena);
    }
    public void EndWait()
    {
        ClosePanel();
    }
    /// <summary>
    /// Length of the refresh cooldown in seconds; Update also divides by it to get the cooldown
    /// fill.
    /// </summary>
    public const int MAX_DOWN_TIME = 5;
    [SerializeField]
    UISprite m_downBg;
    /// <summary>
    /// Seconds left on the refresh cooldown, reduced by Update each frame.
    /// </summary>
    float m_iUpdateTime;
    /// <summary>
    /// Countdown value shown as a time, reduced by one on each UpdateDownTime call.
    /// </summary>
    int m_iDownTime;
    [SerializeField]
    GameObject m_gemBuy;
    [SerializeField]
    UILabel m_gemLabel;
    /// <summary>
    /// Called when arena data are ready: it closes the wait, restarts the cooldown, reads the
    /// countdown and redraws every section. If the award popup is open it is rebuilt so that it
    /// shows the new rank.
    /// </summary>
    public void UpdateInfo()
    {
        CloseWait();
        m_iUpdateTime = MAX_DOWN_TIME;
        m_iDownTime = CGameWorld.MainRole().GetPlayerDownTime(EPlayerTime.EPlayerTime_Pvp);
        m_gemLabel.text = 10.ToString();
        UpdateDownTime();
        UpdateCanPvpPlayer();
        UpdateMyInfo();
        if (m_rankAwardUI.active)
        {
            OpenGetAwardUI();
        }
    }
    [SerializeField]
    IcMoneyInfoUI m_pUpPart;
    /// <summary>
    /// Collects frame time so the countdown advances once per second.
    /// </summary>
    float iUseTime = 0.0f;
    void Update()
    {
        iUseTime += Time.deltaTime;
        if (iUseTime >= 1.0f)
        {
            // Resetting to zero drops any overshoot; for example, a sum of 1.03 starts the next
            // second at 0, not 0.03.
            iUseTime = 0.0f;
            UpdateDownTime();
        }
        if (m_iUpdateTime > 0.0f)
        {
            m_iUpdateTime -= Time.deltaTime;
        }
        // Only when the countdown is over and the sprite is Filled does it show the remaining
        // cooldown; 2.5 seconds left gives a fill of 2.5 / 5 = 0.5.
        if (m_iDownTime < 1 && m_downBg.type == UISprite.Type.Filled)
        {
            if (m_iUpdateTime > 0.0f)
            {
                m_downBg.fillAmount = Mathf.Clamp01(m_iUpdateTime / MAX_DOWN_TIME);
            }
            else
            {
                m_downBg.fillAmount = 0.0f;
            }
        }
    }
    #endregion
    #region
    /// <summary>
    /// Each call shows the current value and then decrements it, so a countdown of 3 shows 3, 2, 1
    /// over three calls and then 00:00:00, which brings back the refresh button.
    /// </summary>
    void UpdateDownTime()
    {
        if (m_iDownTime > 0)
        {
            m_downTime.text = CUtil.GetFromTimeNum(m_iDownTime);
            --m_iDownTime;
            m_gemBuy.SetActive(true);
            m_SysBtns[(int)ESysBtn.ESys_Update].SetActive(false);
        }
        else
        {
            m_gemBuy.SetActive(false);
            m_SysBtns[(int)ESysBtn.ESys_Update].SetActive(true);
            m_downTime.text = "00:00:00";
        }
    }
    #endregion
    #region
    [SerializeField]
    UILabel m_fight;

    [SerializeField]
    UILabel m_rongYu;

    [SerializeField]
    UILabel m_downNum;

    [SerializeField]
    UILabel m_downNumTxt;

    [SerializeField]
    UILabel m_downTime;

    [SerializeField]
    UILabel m_updateTime;

    void ClearMyInfo()
    {
        m_fight.text = string.Empty;
        m_rongYu.text = string.Empty;
        m_downNum.text = string.Empty;
        // Removes the servant cards built by the previous UpdateMyInfo, so redraws do not stack
        // them.
        CUtil.DeleteAllChildren(m_myServants);
    }
    #region
    [SerializeField]
    GameObject m_myServants;
    [SerializeField]
    GameObject m_templateAttrJiang;
    #endregion
    void UpdateMyInfo()
    {
        ClearMyInfo();
        int iAllZhanLi = CGameWorld.MainRole().GetAllZhanLi();
        m_fight.text = iAllZhanLi.ToString();
        // A positive GetDoEven(9, 7) value is shown as the remaining count. Otherwise the
        // remaining count is the VIP daily maximum minus today's uses, floored at zero: maximum 5
        // with 7 used shows 0.
        int iDoEven = CGameWorld.MainRole().GetDoEven(9, 7);
        if (0 < iDoEven)
        {
            m_downNum.text = iDoEven.ToString();
        }
        else
        {
            int iUseNum = CGameWorld.MainRole().GetUseNumByDay(EUseNumType.Pvp);
            int iSum = CGameWorld.MainRole().GetMaxUseNumByVipLvl(EUseNumType.Pvp);
            int iLeft = Mathf.Max(0, iSum - iUseNum);
            m_downNum.text = iLeft.ToString();
        }
        m_rongYu.text = CGameWorld.MainRole().GetSaveAttr((int)ERoleSaveAttr.ERSA_JinJi).ToString();
        int iNum = 0;
        // Up to three formation servants; slot i is placed at x = -200 + 245 * i (-200, 45, 290),
        // so an empty slot leaves a gap rather than shifting the others.
        for (int i = 0; i < 3; ++i)
        {
            IcRole pServant = CGameWorld.MainRole().GetZhenServant(i);
            if (pServant != null)
            {
                GameObject pGo = CUtil.AddChild(m_myServants, m_templateAttrJiang);
                if (null != pGo)
                {
                    pGo.transform.localPosition = new Vector3(-200 + 245 * i, 212, 0);
                    IcArenaJiang pJiang = pGo.GetComponent<IcArenaJiang>();
                    if (null != pJiang)
                    {
                        pJiang.UpdateInfo(pServant);
                    }
                    ++iNum;
                }
            }
        }
        SetMyRank();
        if (null != m_pUpPart)
        {
            m_pUpPart.UpdateMoney();
        }
    }
    void SetMyRank()
    {
        if (m_myRankText != null)
        {
            int iRank = CGameWorld.GetArenaDataManage().m_iMyRank;
            m_myRankText.pivot = UIWidget.Pivot.Center;
            // The content string is the show-type number, then "_0_0_", then the rank;
            // IcScreenText reads this format.
            m_myRankText.content = ((int)ERuneSignShowType.Ers_IntNum) + "_0_0_" + iRank;
        }
    }
    [SerializeField]
    IcScreenText m_myRankText;
    #endregion
    #region
    [SerializeField]
    GameObject m_allPlayer;
    [SerializeField]
    GameObject m_templateArenaItem;

    void UpdateCanPvpPlayer()
    {
        CUtil.DeleteAllChildren(m_allPlayer);
        IcArenaDataManage pData = CGameWorld.GetArenaDataManage();
        stArenaData pInfo = null;
        // Four opponent slots come from m_pLookInfo; null entries are skipped but keep their
        // place, at x = -200 + 187 * i.
        for (int i = 0; i < 4; ++i)
        {
            pInfo = pData.m_pLookInfo[i];
            if (null != pInfo)
            {
                GameObject pGo = CUtil.AddChild(m_allPlayer, m_templateArenaItem);
                pGo.transform.localPosition = new Vector3(-200 + i * 187, -122, 0);
                IcArenaItem pItem = pGo.GetComponent<IcArenaItem>();
                if (null != pItem)
                {
                    pItem.UpdateInfo(this,pInfo);
                }
            }
        }
    }
    public void ClickOnePlayer(stArenaData pData)
    {
        if (null == pData)
        {
            return;
        }
        // Only info returned by SendLookPlayerInfo right away is shown here; ShowLookPlayerUI
        // shows info that is passed in from outside.
        stArenaLookData pInfo = CGameWorld.MainRole().SendLookPlayerInfo(pData.m_iDataId);
        if (null != pInfo)
        {
            m_lookPlayerUI.UpdateInfo(pInfo);
        }
    }
    public void ShowLookPlayerUI(stArenaLookData pInfo)
    {
        m_lookPlayerUI.UpdateInfo(pInfo);
    }
    public void UpdatePvpRankByAwardUI()
    {
        // Shows a rank-changed message, then requests a new opponent list behind the same wait as
        // a manual refresh.
        IcMessageQueue.PushMessage(Language.Get("TextPvpRankingIsChange"));
        if (CGameWorld.GetArenaDataManage().SendUpdateCanPvpPlayer())
        {
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeArena, EndWait);
        }
    }
    [SerializeField]
    IcLookFightListUI m_lookPlayerUI;
    #endregion
    #region
    public GameObject m_DuiZhanJiLuUI;
    public GameObject m_allJiLu;
    public GameObject m_JiLuTmp;
    /// <summary>
    /// Closes the wait and builds one entry per non-null record, then lays out the grid. If the
    /// template lacks IcArenaJiLu, an error is logged and the method returns, keeping the entries
    /// built so far and skipping Reposition.
    /// </summary>
    public void UpdateAllJiLu()
    {
        CloseWait();
        ClearAllJiLu();
        stJiLuData pData = null;
        List<stJiLuData> pAllJiLu = CGameWorld.GetArenaDataManage().m_pAllJiLu;
        for (int i = 0; i < pAllJiLu.Count; ++i)
        {
            pData = pAllJiLu[i];
            if (null != pData)
            {
                GameObject pTmp = NGUITools.AddChild(m_allJiLu, m_JiLuTmp);
                IcArenaJiLu pItem = pTmp.GetComponent<IcArenaJiLu>();
                if (null == pItem)
                {
                    IcLog.LogError("IcAreanJiLu component can not be found in the template.");
                    return;
                }
                pItem.UpdateInfo(pData);
            }
        }
        m_allJiLu.GetComponent<UIGrid>().Reposition();
    }
    void ClearAllJiLu()
    {
        CUtil.DeleteAllChildren(m_allJiLu);
    }
    void OpenDuiZhanJiLuUI()
    {
        m_DuiZhanJiLuUI.SetActive(true);
        // When ShowAllPvpJiLu returns true, a wait starts whose callback hides the record view;
        // when it returns false, the records are drawn at once.
        if (CGameWorld.GetArenaDataManage().ShowAllPvpJiLu())
        {
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeArena, CloseDuiZhanJiLuUI);
        }
        else
        {
            UpdateAllJiLu();
        }
    }
    void CloseDuiZhanJiLuUI()
    {
        m_DuiZhanJiLuUI.SetActive(false);
    }
    #endregion
    #region
    [SerializeField]
    GameObject m_rankAwardUI;
    [SerializeField]
    UILabel m_myRank;
    [SerializeField]
    IcScreenText m_myMaxRank;
    [SerializeField]
    GameObject m_templateAward;
    [SerializeField]
    GameObject m_myAward;

    void OpenGetAwardUI()
    {
        m_rankAwardUI.SetActive(true);
        UpdateAwardUI();
    }
    void CloseGetAwardUI()
    {
        m_rankAwardUI.SetActive(false);
    }
    /// <summary>
    /// If the current rank has an award row, the single card in m_myAward is replaced and the rank
    /// label takes the card's StringRank. Without a row, the old card and label stay. The best rank
    /// and the full award list are refreshed either way.
    /// </summary>
    void UpdateAwardUI()
    {
        int iRank = CGameWorld.GetArenaDataManage().m_iMyRank;
        stPvpAwardInfo pTempInfo = CGameWorld.GetItemManager().GetPvpAwardByRank(iRank);
        if (null != pTempInfo)
        {
            CUtil.DeleteAllChildren(m_myAward);
            GameObject pGo = NGUITools.AddChild(m_myAward, m_templateAward);
            IcArenaAward pItem = pGo.GetComponent<IcArenaAward>();
            if (null != pItem)
            {
                pItem.UpdateInfo(pTempInfo, true);
                m_myRank.text = string.Format(Language.Get("FormatKeepNowRank"), pItem.StringRank);
            }
        }
        SetMyMaxRank();
        UpdateAllRanks();
    }
    void SetMyMaxRank()
    {
        if (m_myMaxRank != null)
        {
            int iRank = CGameWorld.MainRole().GetSaveAttr((int)ERoleSaveAttr.ERSA_JinJiMax);
            m_myMaxRank.pivot = UIWidget.Pivot.Center;
            m_myMaxRank.content = ((int)ERuneSignShowType.Ers_IntNum) + "_0_0_" + iRank;
        }
    }
    [SerializeField]
    GameObject m_allRanks;
    [SerializeField]
    GameObject m_rankItem;
    /// <summary>
    /// Builds one item per entry of m_allPvpAward; a template without IcArenaAward logs an error
    /// and stops before Reposition.
    /// </summary>
    void UpdateAllRanks()
    {
        ClearAllRanks();
        CItemManager pManager = CGameWorld.GetItemManager();
        stPvpAwardInfo pTempInfo = null;
        int iCount = pManager.m_allPvpAward.Count;
        for (int i = 0; i < iCount; ++i)
        {
            pTempInfo = pManager.m_allPvpAward[i];
            GameObject pGo = NGUITools.AddChild(m_allRanks, m_rankItem);
            IcArenaAward pItem = pGo.GetComponent<IcArenaAward>();
            if (null == pItem)
            {
                IcLog.LogError("IcArenaAward component can not be found in the template.");
                return;
            }
            pItem.UpdateInfo(pTempInfo, false);
        }
        m_allRanks.GetComponent<UIGrid>().Reposition();
    }
    void ClearAllRanks()
    {
        CUtil.DeleteAllChildren(m_allRanks);
    }
    #endregion
}
