/*
 * Shows one of the three gift days: its title, up to four reward slots, a countdown while the day
 * is not yet claimable, and either a claim button or a claimed marker. Which role state marks the
 * day as done depends on the day. Day 1 uses the activation state until activated and
 * EHuoDongState_7_LiBao_0 after that; day 2 uses EHuoDongState_7_LiBao_1 and day 3 uses
 * EHuoDongState_7_LiBao_2. ClickGet checks the states in order and shows the message for the first
 * failing check. Otherwise it sends the claim for the 1-based day and starts a wait.
 */
using UnityEngine;

public class IcQiRiLiBaoItem : MonoBehaviour
{
    [SerializeField]
    private GameObject m_allItems;					//存放奖励物品
    [SerializeField]
    private GameObject m_templateSlot;				//奖励

    [SerializeField]
    private GameObject m_spriteIsGet;				//领取成功之后的标记
    [SerializeField]
    private GameObject m_buttonObj;					//领取按钮

    [SerializeField]
    private GameObject[] m_allDayObj = new GameObject[3];	//每天的标题
    //第二天
    [SerializeField]
    private UILabel m_lableButton;					//第二天按钮是购买

    //第三天
    [SerializeField]
    private UILabel m_lableDownTime;                //第三天的倒计时
    [SerializeField]
    private UILabel m_lableGem;						//充值多少钻石


    /// <summary>
    /// Null until UpdateInfo finds data for the day; ClickGet does nothing while it is null.
    /// </summary>
    private stQiRiLiBao m_pNowLiBao;				//天数对应的奖励

    /// <summary>
    /// Seconds left. Update counts down only while this is above zero.
    /// </summary>
    private int m_iDownTime;						//下一天 倒计时
    /// <summary>
    /// Time gathered since the last one-second tick.
    /// </summary>
    private float m_iTmpTime;

    void Start()
    {
        UIEventListener.Get(m_buttonObj).onClick = ClickGet;
    }

    //接到服务器的信息，查询第几天的物品信息
    public void UpdateInfo(int iDay)
    {
        // Clear hides both the button and the marker and resets the label to "TextGet", so each
        // day below only sets what differs.
        Clear();

        // iDay is a 0-based index from 0 to 2. m_pNowLiBao.m_iDay, by contrast, is compared
        // against 1, 2 and 3 below.
        if (iDay < 0 || iDay >= 3)
        {
            return;
        }

        if (null != m_allDayObj[iDay])
        {
            m_allDayObj[iDay].SetActive(true);
        }

        m_pNowLiBao = CGameWorld.GetItemManager().GetQiRiLiBao(iDay);
        if (m_pNowLiBao == null)
        {
            return;
        }

        //界面最下面的显示物品
        CUtil.DeleteAllChildren(m_allItems);
        for (int i = 0; i < 4; ++i)
        {
            if ((m_pNowLiBao.m_iAwardType[i] != 0) && (m_pNowLiBao.m_iAwardNum[i] != 0))
            {
                IcSlot pSlot = CUtil.AddChild(m_allItems, m_templateSlot).GetComponent<IcSlot>();
                if (null != pSlot)
                {
                    pSlot.SetAwardSlot(m_pNowLiBao.m_iAwardType[i], m_pNowLiBao.m_iAwardNum[i]);
                }
            }
        }
        m_allItems.GetComponent<UIGrid>().Reposition();

        // Default for day 1 before activation. That state is not set then, so the button is shown
        // with the "Active" label.
        EHuoDongStateType eState = EHuoDongStateType.EHuoDongState_7_LiBao_JiHuo;
        if (m_pNowLiBao.m_iDay == 1)
        {
            // Without the button label the method ends here, and neither the button nor the marker
            // is shown.
            if (null == m_lableButton)
            {
                return;
            }

            if (CGameWorld.MainRole().IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_JiHuo))		//服务器传来的是激活状态
            {
                if (!CGameWorld.MainRole().IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_0_Can))	//服务器传来的不是开启领取时间
                {
                    // Starts a countdown from the seconds returned by
                    // CUtil.GetDistanceZeroTime(true), for an activated day whose claim state is
                    // not yet set.
                    m_iDownTime = CUtil.GetDistanceZeroTime(true);
                    SetDownTime(m_iDownTime);
                }
                eState = EHuoDongStateType.EHuoDongState_7_LiBao_0;
            }
            else																							//服务器传来的是未激活时间
            {
                m_lableButton.text = Language.Get("Active");												//未激活显示的是激活
            }
        }
        else if (m_pNowLiBao.m_iDay == 2)
        {
            if (null != m_lableButton)																		//激活为购买
            {
                m_lableButton.text = Language.Get("TextBuy");
            }
            m_lableGem.text = m_pNowLiBao.m_iNeedGem.ToString();										//购买需要的钻石
            eState = EHuoDongStateType.EHuoDongState_7_LiBao_1;
        }
        else if (m_pNowLiBao.m_iDay == 3)
        {
            // Day 3 counts down only after day 2 is bought and before its own claim state is set.
            if (CGameWorld.MainRole().IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_1) &&
                !CGameWorld.MainRole().IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_2_Can))
            {
                m_iDownTime = CUtil.GetDistanceZeroTime(true);												//倒计时
                SetDownTime(m_iDownTime);
            }
            eState = EHuoDongStateType.EHuoDongState_7_LiBao_2;
        }

        //领取过之后不能领取，但是可以购买下一天
        if (CGameWorld.MainRole().IsHuoDongState(eState))
        {
            m_spriteIsGet.SetActive(true);
        }
        else
        {
            m_buttonObj.SetActive(true);
        }
    }

	//每秒更新一下倒计时
    void Update()
    {
        if (m_iDownTime > 0)
        {
            m_iTmpTime += Time.deltaTime;
            // Once more than a second has built up, the accumulator resets to zero and one second
            // is taken off. A countdown of 3 reaches 0 after about three seconds and then turns
            // green.
            if (m_iTmpTime > 1.0f)
            {
                m_iTmpTime = 0; 
                m_iDownTime--;
                SetDownTime(m_iDownTime);
            }
        }
    }

    void SetDownTime(int iDownTime)
    {
        // The text is red while time remains and green at zero. It is formatted from m_iDownTime,
        // which is the value every caller passes in.
        if (iDownTime > 0)
        {
            m_lableDownTime.text = IcColorDB.GetColorFormatStr(Color.red, 
                string.Format(Language.Get("Format_RemainTime"), CUtil.GetFromTimeNum(m_iDownTime, false)));
        }
        else
        {
            m_lableDownTime.text = IcColorDB.GetColorFormatStr(Color.green, 
                string.Format(Language.Get("Format_RemainTime"), CUtil.GetFromTimeNum(m_iDownTime, false)));
        }
    }

    void Clear()
    {
        m_lableDownTime.text = string.Empty;
        m_lableGem.text = string.Empty;
        m_iDownTime = 0;

        //顶部的The first day The second day The third day
        for (int i = 0; i < 3; ++i)
        {
            if (null != m_allDayObj[i])
            {
                m_allDayObj[i].SetActive(false);
            }
        }

        // Each refresh starts from the claim label; days 1 and 2 may overwrite it.
        m_lableButton.text = Language.Get("TextGet");

        m_spriteIsGet.SetActive(false);
        m_buttonObj.SetActive(false);
    }

    void ClickGet(GameObject go)
    {
        // Every claim needs the role to be in its new seven-day period.
        if (!CGameWorld.MainRole().IsNew7Day())
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_IsNo7Day);
            return;
        }

        if (m_pNowLiBao == null)
        {
            return;
        }

        if (m_pNowLiBao.m_iDay == 1)
        {
            // Before activation no further checks apply, and the request goes straight out for day
            // 1.
            if (CGameWorld.MainRole().IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_JiHuo))
            {
                if (!CGameWorld.MainRole().IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_0_Can))
                {
                    Language.ShowToClientMsg(EToClientMsg.Msg_Err_LiBaoTime);
                    return;
                }

                if (CGameWorld.MainRole().IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_0))
                {
                    Language.ShowToClientMsg(EToClientMsg.Msg_Err_IsAlreadyGet);
                    return;
                }
            }
        }
        else if (m_pNowLiBao.m_iDay == 2)
        {
            // Day 2 needs day 1 claimed, no earlier purchase and VIP money of at least m_iNeedGem.
            if (!CGameWorld.MainRole().IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_0))
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_ForntLiBao);
                return;
            }
            if (CGameWorld.MainRole().IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_1))
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_IsAlreadyGet);
                return;
            }
            if (CGameWorld.MainRole().GetVipMoney() < m_pNowLiBao.m_iNeedGem)
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gem);
                return;
            }
        }
        else if (m_pNowLiBao.m_iDay == 3)
        {
            // Day 3 needs day 2 bought, its claim state set and no earlier claim.
            if (!CGameWorld.MainRole().IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_1))
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_ForntLiBao);
                return;
            }
            if (!CGameWorld.MainRole().IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_2_Can))
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_LiBaoTime);
                return;
            }
            if (CGameWorld.MainRole().IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_2))
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_IsAlreadyGet);
                return;
            }
        }
        else
        {
            return;
        }

        // Sends the 1-based day; the wait screen starts only if sending succeeded.
        if (CGameWorld.MainRole().SendGetQiRiLiBao(m_pNowLiBao.m_iDay))
        {
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeQiRiActivity);
        }
    }
}
