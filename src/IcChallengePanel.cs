/*
 * Drives a challenge panel through three views. The begin view shows the current week and the
 * challenge count. The waiting view counts seconds while a match is sought. The selection view
 * shows each side's servants. Button clicks map to eBtnType by array index and either open other
 * windows or send join and exit requests through the challenge manager. Outside code moves between
 * views by calling ShowPiPei, BeginSelect, UpdateSelectInfo and CloseSelectInfo. Start subscribes
 * ShowServantSelectUI to the shared OnObj callback, which IcChallengeServantItem fires on a click
 * on its own side, and OnDestroy removes it.
 */
using UnityEngine;

public class IcChallengePanel : MonoBehaviour
{
    private enum eBtnType
    {
        eBtnType_Help,
        eBtnType_duihuan,
        eBtnType_rank,
        eBtnType_start,
        eBtnType_closeBegin,
        eBtnType_closePiPei,
        eBtnType_Max,
    }

    /// <summary>
    /// Equals the six button kinds before eBtnType_Max; each button's array index is the value
    /// ClickButton switches on.
    /// </summary>
    const int MAX_BUTTON_NUM = 6;

    #region 开始部分
    [SerializeField]
    GameObject m_beginObject;
    //天数
    [SerializeField]
    UILabel m_lableDayNum;
    //赛季完成
    [SerializeField]
    UILabel m_lableStarEnd;
    #endregion
    #region 匹配中部分
    [SerializeField]
    GameObject m_waitObject;
    [SerializeField]
    UILabel m_lableWaitTxt;
    //匹配时间
    private bool m_bPiPei = false;
    private int m_iDownTime = 0;
    private float m_fTmpTime = 0f;
    #endregion
    #region 选择部分
    [SerializeField]
    GameObject m_selectObject;
    [SerializeField]
    UILabel m_lableMyName;
    [SerializeField]
    UILabel m_lableTarName;
    #endregion

    
    #region 选择伙伴界面
    [SerializeField]
    IcServantSelect m_selectServant;
    #endregion
    
    [SerializeField]
    GameObject[] m_buttons = new GameObject[MAX_BUTTON_NUM];

    [SerializeField]
    IcChallengeServant[] m_servants = new IcChallengeServant[3];

	// Use this for initialization
	void Start ()
    {
        m_lableWaitTxt.text = Language.Get("Text_AutoPiPei");
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
		{
			 if (null != m_buttons[i])
			 {
				// Registering with the index lets one handler tell the six buttons apart.
				UIEventListener.Get(m_buttons[i], i).onClickIndex += ClickButton;
			 }
		}
        IcCommonUIManager.Instance.OnObj += ShowServantSelectUI;

        UpdateInfo();
	}

    void OnDestroy()
    {
        IcCommonUIManager.Instance.OnObj -= ShowServantSelectUI;
    }

	void ClickButton(GameObject go, int iIndex)
	{
		switch(iIndex)
		{
            case (int)eBtnType.eBtnType_Help:
                {
                    // ruleType is set only after CreateInstance has returned an instance.
                    IcRuleCheck ruleCheck = IcRuleCheck.CreateInstance();
                    if (ruleCheck != null)
                    {
                        CGameWorld.GetUIDataManager().ruleType = ERule_Type.ERT_Challenge;
                    }

                }
				break;
            case (int)eBtnType.eBtnType_duihuan:
                LookDuiHuan();
				break;
            case (int)eBtnType.eBtnType_rank:
                LookRank();
				break;
            case (int)eBtnType.eBtnType_start:
                CGameWorld.GetChallengeManage().SendJoinChallenge();
				break;
            case (int)eBtnType.eBtnType_closeBegin:
                ClosePanel();
				break;
            case (int)eBtnType.eBtnType_closePiPei:
                CGameWorld.GetChallengeManage().SendExitChallenge();
				break;
		}
	}
    
    public void ClosePanel()
    {
        CUtil.Destroy(gameObject);        
    }

    private void Clear()
    {
        // Hides all three views; callers then turn on the one they want.
        m_beginObject.SetActive(false);
        m_waitObject.SetActive(false);  
        m_selectObject.SetActive(false);
    }

    private void UpdateInfo()
    {
        Clear();
        m_beginObject.SetActive(true);

        SetTime();
    }

    private void SetTime()
    {
        // 今天
        System.DateTime nowdate = CGameWorld.GetApp().GetServerTime();
        // DayOfWeek gives Sunday as 0, so it is remapped to 7 and the week runs Monday through
        // Sunday.
        int iTime = (int)nowdate.DayOfWeek;
        // 本周周一
        if (iTime == 0)
        {
            iTime = 7;
        }
        // Example: on a Wednesday (3) the start is two days back and the end four days ahead; on a
        // Sunday (7) the start is six days back and the end is today. Only the date parts are
        // displayed.
        System.DateTime datestar = nowdate.AddDays(1 - iTime);
        // 本周周日
        System.DateTime dateend = nowdate.AddDays(7 - iTime);

        m_lableStarEnd.text = string.Format(Language.Get("FormatNowSaiJi"), datestar.Year, datestar.Month, datestar.Day, dateend.Year, dateend.Month, dateend.Day);
        int iNum = CGameWorld.MainRole().GetChallengeNum();
        m_lableDayNum.text = string.Format(Language.Get("FormatChallengeNum"), iNum);
    }

	void LookDuiHuan()
	{
		IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
	}
	void LookRank()
	{
	    CGameWorld.GetArenaDataManage().ShowRankIndex = (int)ERankType.RT_ZuDui;
        IcCommonUIManager.Instance.DeleteWindow("activitypanel");
        // 竞技场排行榜
        IcCommonUIManager.Instance.ShowWindow("rankingpanel", EWindowOpenType.EWT_None, false);
	}

    /// <summary>
    /// Resets the seconds counter on both show and hide, so each wait starts again from zero.
    /// </summary>
    public void ShowPiPei(bool bShow)
    {
        m_waitObject.SetActive(bShow);
        m_iDownTime = 0;
        m_fTmpTime = 0f;
        m_bPiPei = bShow;
    }

    void Update()
    {
        if (m_bPiPei)
        {
            m_fTmpTime += Time.deltaTime;
            // Counts up one second at a time; whatever passed beyond one second is dropped when
            // the timer resets to zero.
            if (m_fTmpTime > 1f)
            {
                m_fTmpTime = 0f;
                m_iDownTime++;
                m_lableWaitTxt.text = string.Format(Language.Get("FormatPiPei"), m_iDownTime);
            }
        }
    }

    /// <summary>
    /// 开启选择英雄界面
    /// </summary>
    public void BeginSelect()
    {
        m_selectObject.SetActive(true);

        // Filled before the other views are hidden; UpdateSelectInfo also hides the servant
        // chooser through ClearServant.
        UpdateSelectInfo();

        m_beginObject.SetActive(false);
        m_waitObject.SetActive(false);
    }

    /// <summary>
    /// 关闭选择英雄界面
    /// </summary>
    public void CloseSelectInfo()
    {
        UpdateInfo();
    }

    public void UpdateSelectInfo()
    {
        ClearServant();
        IcChallengeDataMange manage = CGameWorld.GetChallengeManage();
        if (manage == null)
        {
            return;
        }

        // Rows 0 through m_iNowSelectIndex are shown, capped at three. For example, an index of 1
        // shows rows 0 and 1.
        for(int i = 0; i <= manage.m_iNowSelectIndex && i < 3; ++i)
        {
            m_servants[i].gameObject.SetActive(true);
        }
        // Seconds left in this selection, from the manager's end time minus the server clock; each
        // row passes it on as its countdown start.
        int iTime = manage.m_iEndSelectTime - (int)CGameWorld.GetApp().serverTime;
        bool bMySelect = manage.IsMySelect;

        stChallengePlayer tmpPlayer = manage.GetPlayerInfo(true);
        m_lableMyName.text = string.Format("{0}[ffff00]Lvl.{1}", tmpPlayer.m_szName, tmpPlayer.m_iLevel);

        for (int i = 0; i <= manage.m_iNowSelectIndex && i < 3; ++i)
        {
            // Each row is filled twice, first with this player's servant and then with the
            // opponent's; the bool tells IcChallengeServant which side to update.
            m_servants[i].UpdateInfo(tmpPlayer.m_pServant[i], true, iTime, bMySelect);
        }

        tmpPlayer = manage.GetPlayerInfo(false);
        m_lableTarName.text = string.Format("{0}[ffff00]Lvl.{1}", tmpPlayer.m_szName, tmpPlayer.m_iLevel);

        for (int i = 0; i <= manage.m_iNowSelectIndex && i < 3; ++i)
        {
            m_servants[i].UpdateInfo(tmpPlayer.m_pServant[i], false, iTime, bMySelect);
        }
    }

    private void ClearServant()
    {
        m_lableMyName.text = string.Empty;
        m_lableTarName.text = string.Empty;
        for (int i = 0; i < 3; ++i)
        {
            m_servants[i].gameObject.SetActive(false);
        }

        m_selectServant.gameObject.SetActive(false);
    }

    public void ShowServantSelectUI(object obj)
    {
        // Handler for the OnObj callback; the object argument is ignored, and the select type is
        // set before the chooser is activated.
        m_selectServant.SelectType = EServantSelectType.Type_Challenge;
        m_selectServant.gameObject.SetActive(true);
    }
}
