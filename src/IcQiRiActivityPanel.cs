/*
 * Drives the seven-day activity window. On start it shows only the tabs whose activity UI is open,
 * stacks them and opens the first open one. Selecting a tab hides every panel, shows the matching
 * one and, for four of the five tabs, fetches its component and refreshes it. Those cached
 * components are what the public Update* methods refresh later when a claim result arrives.
 * Red-dot tips are computed at start and again whenever the regulator reports ready. The panel
 * registers itself with IcCommonUIManager in Start and clears that link in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcQiRiActivityPanel : MonoBehaviour
{
    /// <summary>
    /// Tab order. The values double as indices into m_allBtns, m_allPanels and m_allTips, and
    /// Btn_Max (5) equals MAX_SELECT_NUM.
    /// </summary>
    private enum BtnSelectType : int
    {
        Btn_LiBao = 0,		//豪礼领取
        Btn_TuiJian,		//武典/神兵推荐
        Btn_QianDao,		//签到领取
        Btn_HuoYue,			//活跃领取
        Btn_XiaoFei,		//消费奖励
        Btn_Max
    };

    private const int MAX_SELECT_NUM = 5;

    [SerializeField]
    private GameObject m_closeBtn;                      //关闭按钮

    [SerializeField]
    private GameObject[] m_allBtns = new GameObject[MAX_SELECT_NUM];	//各种类型按钮
    [SerializeField]
    private GameObject[] m_allPanels = new GameObject[MAX_SELECT_NUM];	//各种类型按钮对应面板
    [SerializeField]
    private UISprite[] m_allTips = new UISprite[MAX_SELECT_NUM];		//各种类型按钮红点

    [SerializeField]
    private GameObject m_effectClick;                   //点击效果框

    private IcRegulator m_regulator = null;             //频率控制器，每一秒更新一次红点提示

    /// <summary>
    /// These four are filled only when their tab is selected in OnClickBtns. Until then the
    /// matching Update* method skips the panel refresh.
    /// </summary>
    private IcQiRiLiBao m_pLiBao;                       //豪礼界面，更新操作
    private IcQiRiHuoYue m_pHuoYue;                     //活跃界面，更新操作
    private IcQiRiQianDao m_pQianDao;                   //签到界面，更新操作
    private Ic7DayConsumeAward m_p7DayConsumeAward;		//七天消费界面，更新操作

    void Start()
    {
        // Buttons are set up first, so the initial tab is shown and refreshed before the tips are
        // computed and before the regulator starts ticking.
        InitButtons();
        SetOperateTip();
        m_regulator = new IcRegulator(1.0f);
        // Registering here lets other code reach this panel through the manager; OnDestroy clears
        // it again.
        IcCommonUIManager.Instance.QiRiActivityManage = this;
    }

    void OnDestroy()
    {
        IcCommonUIManager.Instance.QiRiActivityManage = null;
    }

    #region 初始化

    void InitButtons()
    {
        //关闭按钮
        UIEventListener.Get(m_closeBtn).onClick = this.OnClickClose;
        int iSelect = -1;
        //五个按钮
        var list = new List<GameObject>();
        for (int i = 0; i < MAX_SELECT_NUM; ++i)
        {
            // Each button is given its index i, so OnClickBtns receives the tab index directly.
            UIEventListener.Get(m_allBtns[i], i).onClickIndex = this.OnClickBtns;
            // Relies on the activity UI types following EQiRiActivityLiBao in the same order as
            // the buttons, so adding i selects the matching type.
            if (IcOpActivityManager.IsOpenUI(EActivityUIType.EQiRiActivityLiBao + i))
            {
                list.Add(m_allBtns[i]);
                // iSelect keeps the index of the first open tab, which is the tab list[0] belongs
                // to.
                if (iSelect < 0)
                {
                    iSelect = i;
                }
            }
            else
            {
                m_allBtns[i].SetActive(false);
            }
        }

        for (int i = 0; i < list.Count; ++i)
        {
            // Open buttons are restacked 85 units apart from y = -50, closing the gaps of hidden
            // ones; three open tabs sit at -50, -135 and -220.
            list[i].transform.localPosition = new Vector3(0, -50 - i * 85, 0);
        }

        // With no open tab nothing is selected, and the panels keep their scene state.
        if (list.Count > 0)
        {
            OnClickBtns(list[0], iSelect);
        }
    }

    void OnClickClose(GameObject go)
    {
        // Closes through both the common UI manager and the UI data manager under the same window
        // name.
        IcCommonUIManager.Instance.DeleteWindow("QiRiActivity");
        CGameWorld.GetUIDataManager().CloseShowPanel("QiRiActivity");
    }

    void OnClickBtns(GameObject go, int iIndex)
    {
        // Hiding all five panels first leaves exactly one panel visible.
        HideAllPanel();
        m_allPanels[iIndex].SetActive(true);

        switch ((BtnSelectType)(iIndex))
        {
            case BtnSelectType.Btn_LiBao:
                m_pLiBao = m_allPanels[iIndex].GetComponent<IcQiRiLiBao>();
                if (null != m_pLiBao)
                {
                    m_pLiBao.UpdateInfo();
                }
                break;
            // The recommendation panel is shown but gets no refresh.
            case BtnSelectType.Btn_TuiJian:
                break;
            case BtnSelectType.Btn_QianDao:
                m_pQianDao = m_allPanels[iIndex].GetComponent<IcQiRiQianDao>();
                if (null != m_pQianDao)
                {
                    m_pQianDao.UpdateInfo();
                }
                break;
            case BtnSelectType.Btn_HuoYue:
                m_pHuoYue = m_allPanels[iIndex].GetComponent<IcQiRiHuoYue>();
                if (null != m_pHuoYue)
                {
                    m_pHuoYue.UpdateInfo();
                }
                break;
            case BtnSelectType.Btn_XiaoFei:
                m_p7DayConsumeAward = m_allPanels[iIndex].GetComponent<Ic7DayConsumeAward>();
                if (m_p7DayConsumeAward != null)
                {
                    m_p7DayConsumeAward.UpdateConsume();
                }
                break;
        }

        // Moves the highlight frame onto the clicked button.
        m_effectClick.transform.localPosition = go.transform.localPosition;
    }

    void HideAllPanel()
    {
        for (int i = 0; i < (int)BtnSelectType.Btn_Max; ++i)
        {
            m_allPanels[i].SetActive(false);
        }
    }

    #endregion 初始化

    #region 红点提示

    void Update()
    {
        // Tips are re-evaluated only when the regulator is ready, not every frame.
        if (m_regulator != null && m_regulator.IsReady())
        {
            SetOperateTip();
        }
    }

    void SetOperateTip()
    {
        //豪礼可领
        if (m_allTips[(int)BtnSelectType.Btn_LiBao] != null)
        {
            // Each of these tips is shown exactly when the main role reports a reward of that kind
            // as claimable.
            m_allTips[(int)BtnSelectType.Btn_LiBao].enabled = CGameWorld.MainRole().CanGetQiRiLiBao();
        }
        //炼神推荐置空
        if (m_allTips[(int)BtnSelectType.Btn_TuiJian] != null && IcOpActivityManager.IsOpenUI(EActivityUIType.EQiRiActivityTuiJian))
        {
            // The recommendation and consumption tips are only ever switched off, and only while
            // their activity UI is open.
            m_allTips[(int)BtnSelectType.Btn_TuiJian].enabled = false;
        }
        //签到可领
        if (m_allTips[(int)BtnSelectType.Btn_QianDao] != null)
        {
            m_allTips[(int)BtnSelectType.Btn_QianDao].enabled = CGameWorld.MainRole().CanGetQiRiQianDao();
        }
        //活跃可领
        if (m_allTips[(int)BtnSelectType.Btn_HuoYue] != null)
        {
            m_allTips[(int)BtnSelectType.Btn_HuoYue].enabled = CGameWorld.MainRole().CanGetQiRiHuoYue();
        }
        //消费置空
        if (m_allTips[(int)BtnSelectType.Btn_XiaoFei] != null && IcOpActivityManager.IsOpenUI(EActivityUIType.EQiRiActivityXiaoFei))
        {
            m_allTips[(int)BtnSelectType.Btn_XiaoFei].enabled = false;
        }
    }

    #endregion 红点提示

    #region 操作界面

    // 领取豪礼领取界面，显示领取的物品
    public void ShowAwardList(List<stItemInfo> pList)
    {
        IcGetAward pGetAward = IcGetAward.CreateInstance();
        if (pGetAward != null)
        {
            // At most four items are shown; any further entries in pList are ignored.
            for (int i = 0; i < 4 && i < pList.Count; ++i)
            {
                pGetAward.SetAward(i, pList[i].m_iItemId, pList[i].m_iItemNum);
            }

            pGetAward.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
        }
    }

    /// <summary>
    /// iDay is 1-based, while GetQiRiLiBao takes a 0-based index, so day 1 reads entry 0.
    /// </summary>
    public void UpdateLiBaoUI(sbyte iDay)
    {
        if (null != m_pLiBao)
        {
            m_pLiBao.UpdateInfo();
        }

        // The reward popup appears only once the role has EHuoDongState_7_LiBao_0; otherwise only
        // the panel is refreshed.
        if (!CGameWorld.MainRole().IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_0))
        {
            return;
        }

        stQiRiLiBao pInfo = CGameWorld.GetItemManager().GetQiRiLiBao(iDay - 1);
        if (pInfo != null)
        {
            List<stItemInfo> pList = new List<stItemInfo>();
            for (int i = 0; i < 4; ++i)
            {
                // Pairs with a zero type or a zero count are skipped, so the popup lists only real
                // rewards.
                if (pInfo.m_iAwardType[i] != 0 && pInfo.m_iAwardNum[i] != 0)
                {
                    pList.Add(new stItemInfo((int)pInfo.m_iAwardType[i], pInfo.m_iAwardNum[i]));
                }
            }

            ShowAwardList(pList);
        }
    }

    public void UpdateHuoYue()
    {
        if (null != m_pHuoYue)
        {
            m_pHuoYue.UpdateInfo();
        }

        //显示奖励界面
        stQiRiHuoYueAward pInfo = CGameWorld.GetItemManager().m_qiriHuoYueAward;
        if (pInfo != null)
        {
            List<stItemInfo> pList = new List<stItemInfo>();
            for (int i = 0; i < 4; ++i)
            {
                // Uses the same filter as UpdateLiBaoUI: pairs with a zero type or count are left
                // out.
                if (pInfo.m_iAwardType[i] != 0 && pInfo.m_iAwardNum[i] != 0)
                {
                    pList.Add(new stItemInfo((int)pInfo.m_iAwardType[i], pInfo.m_iAwardNum[i]));
                }
            }

            ShowAwardList(pList);
        }
    }

    public void UpdateQianDao(bool bBox, int iIndex)
    {
        if (null != m_pQianDao)
        {
            m_pQianDao.UpdateInfo();
        }

        //显示奖励界面
        List<stItemInfo> pList = new List<stItemInfo>();

        // With bBox set, the reward list of box iIndex is shown; otherwise the single daily item
        // at iIndex is shown.
        if (bBox)
        {
            stQiRiQianDao pInfo = CGameWorld.GetItemManager().m_qiriQianDaoAward[iIndex];
            pList = pInfo.m_awardItems;
        }
        else
        {
            pList.Add(CGameWorld.GetItemManager().m_qiriQianDaoDay[iIndex]);
        }

        ShowAwardList(pList);
    }

    public void UpdateConsumeAward(int index)
    {
        // Reaches the consumption panel only if its tab was opened at least once.
        if (null != m_p7DayConsumeAward)
        {
            m_p7DayConsumeAward.UpdateConsumeAward(index);
        }
    }

    #endregion 操作界面
}
