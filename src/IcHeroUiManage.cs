/*
 * Manages the hero development panel: it tracks which child view is shown and which role is
 * selected, and forwards role changes, upgrade waits and favour results to the friendly view.
 * Start wires up the friendly view, money display, servant list, slot-selection event and jump
 * button. It then opens any view requested through IcCommonUIManager.gotoTarget. OnDestroy undoes
 * the event subscription and the manager registration. BeginWait starts a hero wait whose callback
 * is EndWait, and FavorReturn closes it.
 */
using UnityEngine;

#region IcHeroUiManage

/// <summary>
/// 英雄界面进行转场的管理
/// </summary>
public class IcHeroUiManage : IcFightServantUI
{
    /// <summary>
    /// Index of the friendly view in m_oAllUi; MAX_ID_UI is how many views ClickUiByIndex toggles.
    /// </summary>
    private const int ID_FRIENDLY_UI = 0;
    private const int MAX_ID_UI = 1;

    // Use this for initialization
    void Start()
    {
        m_pHeroFriendly = m_oAllUi[ID_FRIENDLY_UI].GetComponent<IcHeroFriendlyUi>();

        UpdateMoney();

        // Without a role set beforehand, the fight role is selected.
        if (m_pNowRole == null)
            m_pNowRole = CGameWorld.FightRole();

        UpdateServantUI();

        IcCommonUIManager.Instance.OnSlotSelected += SetClickSlot;
        IcCommonUIManager.Instance.HeroUiManage = this;

        InitJumpButton();
        InitTrigger();
    }

    void OnDestroy()
    {
        if(null != IcCommonUIManager.Instance.OnSlotSelected)
        IcCommonUIManager.Instance.OnSlotSelected -= SetClickSlot;

        IcCommonUIManager.Instance.HeroUiManage = null;
    }

    public void ClosePanel()
    {
        CGameWorld.GetUIDataManager().CloseShowPanel("peiyangpanel");
        IcCommonUIManager.Instance.DeleteWindow("peiyangpanel");
    }

    /// <summary>
    /// 切换到好感
    /// </summary>
    public void ClickShowFriendly()
    {
        // The friendly view opens only once the main role reaches its panel's level limit;
        // otherwise a queued message shows the required level.
        int iLvl = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_RoleMeiLi);
        if (CGameWorld.MainRole().GetLevel() < iLvl)
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("Open_MeiLi_Level"), iLvl));
            return;
        }
        ClickUiByIndex(ID_FRIENDLY_UI);
    }

    /// <summary>
    /// 点击到某个界面
    /// </summary>
    /// <param name="iIndex"></param>
    private void ClickUiByIndex(int iIndex)
    {
        // Re-selecting the shown view does nothing.
        if (m_iNowUiIndex == iIndex)
        {
            return;
        }
        //记录当前index
        m_iNowUiIndex = iIndex;
        GameObject uiGameObject = null;

        // Only the chosen view stays active; null entries are skipped.
        for (int i = 0; i < MAX_ID_UI; i++)
        {
            uiGameObject = m_oAllUi[i];
            if (null != uiGameObject)
            {
                if (iIndex == i)
                {
                    uiGameObject.SetActive(true);
                }
                else
                {
                    uiGameObject.SetActive(false);
                }
            }
        }

        // The first open selects the first servant object, which through SetClickEffect also fills
        // the view; later opens refill it with the current role.
        if (isFirstClick)
        {
            isFirstClick = false;
            if (m_servantObjs.Length > 0)
            {
                SetClickEffect(m_servantObjs[0], m_pNowRole);
            }
        }
        else
        {
            UpdateRole(m_pNowRole);
        }
    }

    private void InitTrigger()
    {
        // gotoTarget is reset after reading, so a requested jump is handled only once.
        EMaterialDefault type = IcCommonUIManager.Instance.gotoTarget;
        switch (type)
        {
            case EMaterialDefault.EMD_RoleMeiLi:
                ClickShowFriendly();
                break;
            default:
                break;
        }

        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
    }

    [SerializeField]
    private GameObject m_pUpInfo = null;
    private IcRole m_pNowRole;
    private IcHeroFriendlyUi m_pHeroFriendly = null;

    //所有显示界面
    [SerializeField]
    private GameObject[] m_oAllUi = new GameObject[MAX_ID_UI];
    //所有显示界面结束

    //记录当前哪个界面是出于显示状态
    private int m_iNowUiIndex = -1;

    bool isFirstClick = true;

    public void UpdateRole(IcRole pRole, bool isSuccess = false)
    {
        if (pRole == null)
            return;

        m_pNowRole = pRole;

        // Only the friendly view is refreshed, and only while it is the shown view.
        switch (m_iNowUiIndex)
        {
            case ID_FRIENDLY_UI:
                m_pHeroFriendly.UpdateRole(this, pRole);
                break;
        }
    }
    public void UpdateUI()
    {
        // Does nothing before any view has been opened.
        if (m_iNowUiIndex < 0)
            return;

        UpdateRole(m_pNowRole, true);
    }



    #region 设置英雄部分

    public void SetClickSlot(GameObject go,object role)
    {
        
        // Slot events whose payload is not a role are ignored.
        if (role is IcRole)
        {
            SetClickEffect(go, role as IcRole);
        }
    }

    public override void SetClickEffect(GameObject go, IcRole role)
    {
        base.SetClickEffect(go, role);
        UpdateRole(role);
    }

    public override void UpdateServantUI()
    {
        base.UpdateServantUI();
        InitServant(40);
    }
    #endregion 设置英雄部分

    [SerializeField]
    private GameObject m_jumpButton;
    private void InitJumpButton()
    {
        if (m_jumpButton!= null)
        {
            UIEventListener.Get(m_jumpButton).onClick = TriggerBackButton;
        }
    }

    private void TriggerBackButton(GameObject go)
    {
        // The back button jumps from this panel to the one named equippanel.
        JumpToOtherPanel("peiyangpanel", "equippanel");
    }
    public void BeginWait()
    {
        // EndWait is handed over as the callback for the hero wait.
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeHero, EndWait);
    }

    void CloseWait()
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeHero);
    }

    public void EndWait()
    {        
        ClickShowFriendly(); //更新当前显示
    }

    public void FavorReturn(int iAddExp)
    {
        // The wait is closed only when the friendly view is shown; money is refreshed in every
        // case.
        if (m_iNowUiIndex == ID_FRIENDLY_UI)
        {
            m_pHeroFriendly.UpdateRoleAttr();
            m_pHeroFriendly.UpdateFavour(iAddExp);
            CloseWait();
        }
        UpdateMoney();
    }

    [SerializeField]
    private IcMoneyInfoUI m_moneyInfo;
    private void UpdateMoney()
    {
        if (null != m_moneyInfo)
        {
            m_moneyInfo.UpdateMoney();
        }
    }

    [SerializeField]
    private GameObject m_materialDefaultParent;
    [SerializeField]
    private GameObject m_materialDefaultPrefab;
    /// <summary>
    /// Each call adds a new tip object under the parent, set up with the id and this panel's name.
    /// </summary>
    public void SetDefaultTip(int id)
    {
        if (m_materialDefaultParent != null && m_materialDefaultPrefab != null)
        {
            GameObject goTip = CUtil.AddChild(m_materialDefaultParent, m_materialDefaultPrefab);
            IcMaterialDefaultUI comTip = goTip.GetComponent<IcMaterialDefaultUI>();
            if (null != comTip)
            {
                comTip.SetMaterialDeafault(id, "peiyangpanel");
            }
        }
    }
}
#endregion IcHeroUiManage
