/*
 * Runs a tip popup with an "into" button and a refine (xiLian) button, set up in one of two modes.
 * IntoNewPanel sets guide mode: it stores a guild entry and hides the refine button. SetTipInfo
 * clears the guild, shows both buttons side by side and stores a target panel and material target.
 * In guide mode the into button hides the popup and passes the guild's panel to the UI data
 * manager. Otherwise both buttons first call SetCurrentPanel, which hides the first open window
 * from a fixed list and records its close type, then open their target window. Close destroys the
 * popup only when isNeedDestroy is set.
 */
using UnityEngine;
using System.Collections;

public class IcGradeGuildUI : MonoBehaviour {

    [SerializeField]
    private GameObject m_intoButton;

    /// <summary>
    /// 洗练按钮
    /// </summary>
    [SerializeField]
    private GameObject m_xiLianButton;

    [SerializeField]
    private UILabel m_tip;

    [SerializeField]
    private UILabel m_intoLab;

    /// <summary>
    /// When false, Close leaves the popup in the scene, still active.
    /// </summary>
    public bool isNeedDestroy { get; set; }

    private string m_newPanel;

    /// <summary>
    /// A non-null value selects guide mode in OnTriggerIntoButton.
    /// </summary>
    private IcGradeGuild m_guild;

    /// <summary>
    /// Starts as the panel passed to SetTipInfo, but SetCurrentPanel replaces it when any listed
    /// window is open.
    /// </summary>
    private string m_panel;

    /// <summary>
    /// EMD_None, or any value not handled in the switch, makes the into button restore the map
    /// window.
    /// </summary>
    EMaterialDefault m_emd = EMaterialDefault.EMD_None;

	void Start () 
    {
        // Listeners are attached only for assigned buttons, so an unassigned button gets no
        // handler.
        if (m_intoButton != null)
            UIEventListener.Get(m_intoButton).onClick = OnTriggerIntoButton;
        if (m_xiLianButton != null)
            UIEventListener.Get(m_xiLianButton).onClick = TriggerXilianButton;
	}

    void Close()
    {
        if (isNeedDestroy)
            Destroy(gameObject);
    }

    void OnTriggerIntoButton(GameObject go)
    {
        if (m_guild != null)
        {
            // Guide mode only deactivates the popup and never calls Close, so it is not destroyed
            // here.
            gameObject.SetActive(false);
            CGameWorld.GetUIDataManager().HandleGradeGuide(null, m_guild.iPanel);
            IcCommonUIManager.Instance.FightDeadChooseEnable = true;

        }
        else
        {
            // This must run before the new window opens, so that the old window is hidden and its
            // close type is already recorded.
            SetCurrentPanel();
            switch (m_emd)
            {
                case EMaterialDefault.EMD_Back:
                    IcCommonUIManager.Instance.ShowWindow("equippanel",EWindowOpenType.EWT_None,false);
                    break;
                case EMaterialDefault.EMD_PrepareFenJie:
                    IcCommonUIManager.Instance.ShowWindow("zhenpanel", EWindowOpenType.EWT_None, false);
                    // gotoTarget is set right after the window is opened, marking the preparing
                    // step as the destination.
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_PrepareFenJie;
                    break;
                default:
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(),true);
                    break;
            }
            Close();
        }
    }

    void TriggerXilianButton(GameObject go)
    {
        int levelLimit = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_MakeXiLian);
        // For example, with a limit of 30 and a level of 25, the player gets the formatted message
        // with 30 and nothing is hidden or opened.
        if (CGameWorld.MainRole().GetLevel() < levelLimit)
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("Open_XiLian_Level"), levelLimit));
            return;
        }
        SetCurrentPanel();
        IcCommonUIManager.Instance.ShowWindow("makenewpanel", EWindowOpenType.EWT_None, false);
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_MakeXiLian;
        Close();
    }

    void SetCurrentPanel()
    {
        // The checks run in order and the first open window wins. If none is open, m_panel keeps
        // its earlier value and closeType is left unchanged.
        if (CGameWorld.GetUIManager().IsHasWindow("activitypanel"))
        {
            m_panel = "activitypanel";
            CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_ActivityPanel;
        }
        else if (CGameWorld.GetUIManager().IsHasWindow("worldmapui"))
        {
            m_panel = "worldmapui";
            CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_WorldMapPanel;
        }
        else if (CGameWorld.GetUIManager().IsHasWindow("citychat"))
        {
            m_panel = "citychat";
            CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_ChatPanel;
        }
        else if (CGameWorld.GetUIManager().IsHasWindow("libaopanel"))
        {
            m_panel = "libaopanel";
            CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_LibaoPanel;
        }
        else if (CGameWorld.GetUIManager().IsHasWindow("shoppanel"))
        {
            m_panel = "shoppanel";
            CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_ShopPanel;
        }
        else if (CGameWorld.GetUIManager().IsHasWindow("fightSuccessPanel"))
        {
            m_panel = "fightSuccessPanel";
            CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_FightSuccenssPanel;
        }
        else if (CGameWorld.GetUIManager().IsHasWindow("mailpanel"))
        {
            m_panel = "mailpanel";
            CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_MailPanel;
        }
        else if (CGameWorld.GetUIManager().IsHasWindow("achievementpanel"))
        {
            m_panel = "achievementpanel";
            CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_AchievementPanel;
        }
        else if (CGameWorld.GetUIManager().IsHasWindow("myguildpanel"))
        {
            m_panel = "myguildpanel";
            CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_GuildPanel;
        }
        else if (CGameWorld.GetUIManager().IsHasWindow("chargepanel"))
        {
            m_panel = "chargepanel";
            CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_ChargePanel;
        }
        else if (CGameWorld.GetUIManager().IsHasWindow("opActivity"))
        {
            m_panel = "opActivity";
            CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_OpActivity;
        }

        // This hides whichever panel m_panel names, whether it was found above or came from
        // SetTipInfo.
        IcCommonUIManager.Instance.SetWindow(m_panel, false);

    }

    /// <summary>
    /// Triggers the preparing manager's event, waiting for the manager to appear if it is not ready
    /// yet.
    /// </summary>
    IEnumerator PrepareCoroutinue()
    {
        IcPreparingPanelmanager manager = IcCommonUIManager.Instance.PreparingPanelManager;
        if (manager != null)
        {
            manager.TriggerFenJieEvent();
        }
        else
        {
            float timeOut = 5f;
            float acTime = 0;
            // Elapsed time is summed from Time.deltaTime once per frame, so the wait lasts about 5
            // seconds of game time, about 300 frames at 60 fps. If the manager never appears, the
            // loop ends and nothing happens.
            while (manager == null && acTime < timeOut)
            {
                yield return null;
                acTime += Time.deltaTime;
                manager = IcCommonUIManager.Instance.PreparingPanelManager;
            }
            if (manager != null)
            {
                manager.TriggerFenJieEvent();
            }
        }
    }

    string Tip
    {
        // Write-only; it does nothing when the tip label is unassigned.
        set
        {
            if(m_tip != null)
            {
                m_tip.text = value;
            }
        }
    }

    string IntoLab
    {
        set
        {
            if (m_intoLab != null)
            {
                m_intoLab.text = value;
            }
        }
    }
    public void IntoNewPanel(IcGradeGuild guild)
    {
        // Buttons are moved only when both are assigned. The into button is centered because the
        // refine button is hidden.
        if(m_intoButton != null && m_xiLianButton != null)
        {
            m_xiLianButton.SetActive(false);
            m_intoButton.transform.localPosition = Vector3.zero;
        }
        IntoLab = Language.Get("TextGuideTipInfo");
        m_guild = guild;
        // guild must be non-null, because its iName is read right away.
        Tip = m_guild.iName;
    }

    public void SetTipInfo(string tip, string panel,EMaterialDefault emd )
    {
        if (m_intoButton != null && m_xiLianButton != null)
        {
            // Places the two buttons 100 units on either side of the center.
            m_intoButton.transform.localPosition = new Vector3(-100f, 0f, 0f);
            m_xiLianButton.transform.localPosition = new Vector3(100f, 0f, 0f);
            m_xiLianButton.SetActive(true);
        }
        // Clearing the guild makes the into button take the panel-switching path.
        m_guild = null;
        IntoLab = Language.Get("TextGuideTipSell");
        Tip = tip;
        m_panel = panel;
        m_emd = emd;
    }
}
