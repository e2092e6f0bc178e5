/*
 * Acts as the entry point for the arena tower screen and switches which of its sub-panels is
 * visible. Start registers the panel as the static instance and with IcCommonUIManager. It then
 * opens either the lineup view or the main view, depending on the manager's pending gotoTarget.
 * OnDestroy undoes both registrations. ShowMainUI and ShowZhenUI hide every sub-panel first, while
 * the look, award and shop calls only activate their panel on top of the current view. Servant
 * queries, servant assignment and the manager's OnServantSelected event are forwarded to the
 * IcArenaTowerZhen panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcArenaTowerPanel : MonoBehaviour 
{
    [SerializeField]
    private IcArenaTowerMain m_pMainUI = null;

    [SerializeField]
    private IcArenaTowerZhen m_pZhenUI = null;

    [SerializeField]
    private IcArenaTowerLook m_pLookUI = null;

    [SerializeField]
    private IcArenaTowerAward m_pAwardUI = null;

    [SerializeField]
    private GameObject m_pShopUI = null;

    /// <summary>
    /// Set in Start and reset to null in OnDestroy, so it is null while no panel exists.
    /// </summary>
    public static IcArenaTowerPanel Instance { get; set; }

    void Start() 
    {
        IcArenaTowerPanel.Instance = this;
        IcCommonUIManager.Instance.ArenaTower = this;

        // A pending EMD_ArenaTowerZhuShou target opens the lineup view with no role, which
        // IcArenaTowerZhen treats as defend (ZhuShou) mode. Any other target opens the main view.
        if(EMaterialDefault.EMD_ArenaTowerZhuShou == IcCommonUIManager.Instance.gotoTarget)
        {
            ShowZhenUI();
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
        }
        else
        {
            ShowMainUI();
        }

        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
        // Removed in OnDestroy with the same handler, so the manager stops calling into a
        // destroyed panel.
        IcCommonUIManager.Instance.OnServantSelected += OnTraggerChangeServant;
    }

    void OnDestroy()
    {
        IcArenaTowerPanel.Instance = null;
        IcCommonUIManager.Instance.ArenaTower = null;
        IcCommonUIManager.Instance.OnServantSelected -= OnTraggerChangeServant;
    }

    private void Clear()
    {
        if (null != m_pMainUI)
        {
            m_pMainUI.gameObject.SetActive(false);
        }

        if (null != m_pZhenUI)
        {
            m_pZhenUI.gameObject.SetActive(false);
        }

        if (null != m_pLookUI)
        {
            m_pLookUI.gameObject.SetActive(false);
        }

        if (null != m_pAwardUI)
        {
            m_pAwardUI.gameObject.SetActive(false);
        }

        if (null != m_pShopUI)
        {
            m_pShopUI.gameObject.SetActive(false);
        }
    }

    public void ShowMainUI()
    {
        Clear();
        m_pMainUI.gameObject.SetActive(true);

        CStairsCen.Instance.InitMainMove();
    }

    public void ShowZhenUI(IcRole pRole = null)
    {
        Clear();
        m_pZhenUI.gameObject.SetActive(true);
        m_pZhenUI.UpdateInfo(pRole);
    }

    /// <summary>
    /// Unlike ShowMainUI and ShowZhenUI, this does not call Clear, so the look panel appears over
    /// whatever is already shown.
    /// </summary>
    public void ShowLookUI()
    {
        m_pLookUI.gameObject.SetActive(true);
        m_pLookUI.UpdateInfo();
    }

    public void ShowAwardUI()
    {
        m_pAwardUI.gameObject.SetActive(true);
        // Passes the floor above the current m_iNowCeng; at floor 5, for example, the award panel
        // is filled for floor 6.
        m_pAwardUI.UpdateInfo(IcArenaTower.Instance.m_iNowCeng + 1);
    }

    public void ShowCourageShop()
    {
        // The shop type is written to the shared UI data manager before the shop object is
        // activated.
        CGameWorld.GetUIDataManager().HeiShiType = EHeiShiType.EHS_HeiShi_Courage;

        if (null != m_pShopUI)
        {
            m_pShopUI.gameObject.SetActive(true);
        }
    }

    public void OnClose()
    {
        // Removes the window from both UI registries under the name arenaTowerPanel, then closes
        // the tower state.
        IcCommonUIManager.Instance.DeleteWindow("arenaTowerPanel");
        CGameWorld.GetUIDataManager().CloseShowPanel("arenaTowerPanel");
        IcArenaTower.Instance.Close();
    }

    public List<IcRole> GetServantListByZhanLi()
    {
        return m_pZhenUI.GetServantListByZhanLi();
    }

    public void SetServant(IcRole pRole)
    {
        m_pZhenUI.SetServant(pRole);
    }

    /// <summary>
    /// The event's servant argument is ignored; only the slot index is used, to open the selection
    /// panel for that slot.
    /// </summary>
    public void OnTraggerChangeServant(int iIndex, IcRole pServant)
    {
        m_pZhenUI.OpenSelectServantUI(iIndex);
    }
}
