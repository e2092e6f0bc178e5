/*
 * Runs the three-tab preparing panel (prepare, ZhaoMu, FenJie). Each tab button moves the shared
 * highlight sprites onto itself and activates the matching entry of m_panels, whose indices follow
 * the button constants. Start wires the buttons, fills the money label, opens the tab requested by
 * IcCommonUIManager.gotoTarget, and registers this manager on IcCommonUIManager until OnDestroy.
 * Update refreshes the ZhaoMu tip whenever the regulator reports ready.
 */
using UnityEngine;

public class IcPreparingPanelmanager : MonoBehaviour
{
    private const int PREPARE_BUTTON_INDEX = 0;
    private const int ZHAOMU_BUTTON_INDEX = 1;
    private const int FENJIE_BUTTON_INDEX = 2;
    private const int MAX_BUTTON_INDEX = 3;

    [SerializeField]
    private GameObject m_prepareButton;
    [SerializeField]
    private GameObject m_zhaoMuButton;
    [SerializeField]
    private GameObject m_fenJieButton;
    [SerializeField]
    private GameObject m_closeButton;

    [SerializeField]
    private UILabel m_money;
    [SerializeField]
    private UISprite m_selBg;
    [SerializeField]
    private UISprite m_selEffect;
    /// <summary>
    /// Indexed by the PREPARE, ZHAOMU and FENJIE button constants; null entries are skipped.
    /// </summary>
    [SerializeField]
    private GameObject[] m_panels = new GameObject[MAX_BUTTON_INDEX];

    private int m_selIndex;

    [SerializeField]
    private IcRecruitUI recruitUI;
    [SerializeField]
    private IcFenJieUI fenJieUI;

    [SerializeField]
    private GameObject m_effectParent;
    [SerializeField]
    private GameObject m_effectPrefab;

    [SerializeField]
    private UISprite m_recruitTip;

    /// <summary>
    /// Created in Start after the first SetTip; until then Update's null check skips refreshing.
    /// </summary>
    private IcRegulator m_tipRegulator = null; 
    private void Start()
    {
        InitButtons();
        UpdateMoney();

        InitTrigger();
        SetTip();
        m_tipRegulator = new IcRegulator(0.6f);

        IcCommonUIManager.Instance.PreparingPanelManager = this;
    }

    private void OnDestroy()
    {
        IcCommonUIManager.Instance.PreparingPanelManager = null;
    }

    /// <summary>
    /// Last applied tab index. Starting at -1 makes the first SetSelEffect always apply.
    /// </summary>
    private int m_tmpIndex = -1;
    /// <summary>
    /// gotoTarget is reset to EMD_None afterwards, so the requested tab is honoured only once.
    /// EMD_JiBan opens the prepare tab before adding the guide effect, because SetSelEffect calls
    /// CloseGuideEffect and would otherwise act on the new effect.
    /// </summary>
    private void InitTrigger()
    {
        EMaterialDefault emd = IcCommonUIManager.Instance.gotoTarget;
        switch (emd)
        {
            case EMaterialDefault.EMD_PrepareRecruit:

                if (m_zhaoMuButton != null)
                {
                    OnTriggerZhaoMuButton(m_zhaoMuButton);
                }
                break;
            case EMaterialDefault.EMD_PrepareFenJie:
                if (m_fenJieButton != null)
                {
                    OnTriggerFenJieButton(m_fenJieButton);
                }
                break;
            case EMaterialDefault.EMD_JiBan:
                if (m_prepareButton != null)
                {
                    OnTriggerPrePareButton(m_prepareButton);
                }
                SetGuideEffect();
                break;
            default:

                if (m_prepareButton != null)
                {
                    OnTriggerPrePareButton(m_prepareButton);
                }
                break;
        }

        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
    }

    private void InitButtons()
    {
        if (m_prepareButton != null)
        {
            UIEventListener.Get(m_prepareButton).onClick = OnTriggerPrePareButton;
        }
        if (m_zhaoMuButton != null)
        {
            UIEventListener.Get(m_zhaoMuButton).onClick = OnTriggerZhaoMuButton;
        }
        if (m_fenJieButton != null)
        {
            UIEventListener.Get(m_fenJieButton).onClick = OnTriggerFenJieButton;
        }

        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnTriggerCloseButton;
        }
    }

    private void OnTriggerPrePareButton(GameObject go)
    {
        m_selIndex = PREPARE_BUTTON_INDEX;
        SetSelEffect(go);
    }

    private void OnTriggerZhaoMuButton(GameObject go)
    {
        m_selIndex = ZHAOMU_BUTTON_INDEX;
        SetSelEffect(go);
    }

    /// <summary>
    /// The FenJie tab opens only when IsHasFenJieServant is true; otherwise a message shows and the
    /// current tab stays.
    /// </summary>
    private void OnTriggerFenJieButton(GameObject go)
    {
        if (CGameWorld.MainRole().IsHasFenJieServant())
        {
            m_selIndex = FENJIE_BUTTON_INDEX;
            SetSelEffect(go);
        }
        else
        {
            IcMessageQueue.PushMessage(Language.Get("TextNoFenJieServant"));
        }
    }

    /// <summary>
    /// Public entry to the same check-and-open path as a click on the FenJie button.
    /// </summary>
    public void TriggerFenJieEvent()
    {
        if (m_fenJieButton != null)
        {
            OnTriggerFenJieButton(m_fenJieButton);
        }
    }

    /// <summary>
    /// Removes the zhenpanel window, restores the window for the current map type, then lets the
    /// guide manager continue if one exists.
    /// </summary>
    private void OnTriggerCloseButton(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow("zhenpanel");
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);

        if (IcNewGuideManagerUI.Instance != null)
        {
            IcNewGuideManagerUI.Instance.HandleGuild();
        }
    }

    /// <summary>
    /// Clicking the already active tab returns early, leaving the guide effect and panels as they
    /// are. Otherwise the highlight sprites are reparented to the clicked button and centered on
    /// it.
    /// </summary>
    private void SetSelEffect(GameObject go)
    {
        if (m_tmpIndex == m_selIndex)
        {
            return;
        }

        CloseGuideEffect();

        m_tmpIndex = m_selIndex;
        if (m_selBg != null && m_selEffect != null)
        {
            Transform newParent = go.transform;
            m_selBg.cachedTransform.parent = newParent;
            m_selEffect.cachedTransform.parent = newParent;
            m_selBg.cachedTransform.localPosition = Vector3.zero;
            m_selEffect.cachedTransform.localPosition = Vector3.zero;
        }
        SetSelData();
    }

    /// <summary>
    /// Afterwards only the panel at m_selIndex is active; all others are switched off.
    /// </summary>
    private void SetSelData()
    {
        for (int i = 0; i < MAX_BUTTON_INDEX; i++)
        {
            if (m_panels[i] != null)
            {
                if (i == m_selIndex)
                {
                    if(!m_panels[i].activeSelf)
                    {
                        m_panels[i].SetActive(true);
                    }
                }
                else
                {
                    if (m_panels[i].activeSelf)
                    {
                        m_panels[i].SetActive(false);
                    }
                }
            }
        }
    }

    public void UpdateRecruitPanel()
    {
    }

    /// <summary>
    /// Rebuilds the FenJie list and clears its selection through UpdateAllServant.
    /// </summary>
    public void UpdateFenJiePanel()
    {
        if (fenJieUI != null)
        {
            fenJieUI.UpdateAllServant();
        }
    }

    /// <summary>
    /// Money text is formatted by GetUnitByNum; within this class the label is set only from Start.
    /// </summary>
    private void UpdateMoney()
    {
        if (null != m_money)
        {
            m_money.text = CRoleDefine.GetUnitByNum(CGameWorld.MainRole().GetSaveAttr(ERoleAttr.ERA_Money));
        }
    }

    /// <summary>
    /// Spawns the guide effect under m_effectParent at a fixed offset and sizes it with m_width by
    /// m_height (130 by 130) and a last argument of 2.
    /// </summary>
    public void SetGuideEffect()
    {
        if (m_effectPrefab == null || m_effectParent == null )
        {
            return;
        }
        GameObject effect = CUtil.AddChild(m_effectParent, m_effectPrefab);
        effect.transform.localPosition = new Vector3(-110, 128, 0);
        IcSelectedIdentificationUI iconID = effect.GetComponent<IcSelectedIdentificationUI>();
        iconID.SetEffect(m_width, m_height, 2);
    }
    /// <summary>
    /// Acts only when m_effectParent has at least one child.
    /// </summary>
    public void CloseGuideEffect()
    {
        if (m_effectParent != null)
        {
            if (m_effectParent.transform.childCount != 0)
            {
                CUtil.Destroy(m_effectParent);
            }
        }
    }

    private int m_width = 130;
    private int m_height = 130;

    private void Update()
    {
        if (m_tipRegulator!=null && m_tipRegulator.IsReady())
        {
            SetTip();
        }
    }

    private void SetTip()
    {
        SetRecruitTip();
    }

    /// <summary>
    /// The tip sprite is shown while IsHasRecruitedRole returns true and hidden otherwise.
    /// </summary>
    private void SetRecruitTip()
    {
        if (m_recruitTip != null)
        {
            m_recruitTip.enabled = CGameWorld.GetRoleManager().IsHasRecruitedRole();
        }
    }
}
