/*
 * Runs the red envelope window, which works in one of two currencies chosen by the UI data
 * manager's HongBao_Type: cash, stored in hundredths and shown with two decimals, or diamonds,
 * shown as whole numbers. Four buttons switch between four panels through m_selIndex and
 * SetSelPanel. Shaking the phone, or pressing A, plays an animation and then sends an open
 * request. Server replies come in through the public ReceiveHongBao, SetMoneyInfo and
 * TiXianSuccess methods, and the panel registers itself on IcCommonUIManager in Start and removes
 * itself in OnDestroy. The list of the player's own exchange codes is fetched over HTTP as JSON.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using LitJson;

public class IcRedEnvelopePanelManage : MonoBehaviour
{
    /// <summary>
    /// The values are the indices the buttons are registered with, so the order of m_allbuttons
    /// must match this enum.
    /// </summary>
    private enum Button_Type
    {
       BT_OwnExchangeCode =     0,          //自己的兑换码
       BT_WithdrawCash =        1,           //提取现金
       BT_Shark =               2,                  // 摇一摇            
       BT_Close =               3,                  //关闭
       BT_MaxButtonNum =        4,            //按钮个数
    }

    private const int MAX_BUTTON_NUM = 4;
    /// <summary>
    /// Panel indices into m_allUIs; they are numbered separately from Button_Type.
    /// </summary>
    private const int INIT_UI = 0;   //初始化
    private const int YAOYIYAO_UI = 1;   //摇一摇
    private const int AWARD_CDKEY = 2;  //自己的兑换码
    private const int TIQU_CASH_UI = 3;   //提取现金界面
    private const int MAX_UI_NUM = 4;    //总共UI个数

    [SerializeField]
    private UILabel m_redEnvelopeDesc;
    [SerializeField]
    private UISprite m_redEnvelopeIcon;
    private int m_selIndex = 0;    //选择按钮
    [SerializeField]
    UISprite m_mainBg;      //背景

    [SerializeField]
    private GameObject[] m_allbuttons = new GameObject[MAX_BUTTON_NUM];  //Button

    [SerializeField]
    private GameObject[] m_allUIs = new GameObject[MAX_UI_NUM];         //所有UI

    [SerializeField]
    private GameObject m_animation;   //动画

    [SerializeField]  
    private UISprite m_lineUp;    //展开直线
    [SerializeField]
    private UISprite m_lineDown;   //展开直线
    [SerializeField]
    private UISprite m_yaoBg;     //背景
    [SerializeField]
    private UILabel m_hongbaoFlag;//福字

    /// <summary>
    /// Stops the shake animation from being started again while it is already running.
    /// </summary>
    private bool m_yaoYiYao = true;    //摇一摇总开关

    private IcRegulator m_regulator;   //定时器剩余时间
    /// <summary>
    /// The previous frame's vertical acceleration, kept so the change between frames can be
    /// measured.
    /// </summary>
    private float m_oldY = 0f;
    private float m_newY;                  //手临时速度
    private float m_y;                           //手速度
    [SerializeField]
    private UILabel m_remainTime;        //剩余时间

    private bool m_isInActivityTime = false;  //是否在活动时间

    /// <summary>
    /// The daily window in hour * 100 form, compared in SetRemainTime against the server hour
    /// multiplied by 100.
    /// </summary>
    private int m_startTime = 2000;     //每天开始时间
    private int m_endTime = 2400;    //每天结束时间

    private string m_strLeftNum =  string.Empty; //剩余数量

    [SerializeField]
    private UILabel m_myMoneyNum;//我的钱数量

    [SerializeField]
    private UILabel m_currentCdKey;  //当前cdkey

    private float m_oldCash;     //提取之前钱

    [SerializeField]
    private UILabel m_awardCode;  //中奖码

    /// <summary>
    /// Multiplier applied to the remaining count the server reports; read from the activity manager
    /// in Start.
    /// </summary>
    private int m_probability = 1;    //概率

    /// <summary>
    /// Cleared once an open request is sent and set again when the result message is confirmed, so
    /// shaking cannot send a second request before then.
    /// </summary>
    private bool m_bYao = true;            //摇红包动摇

    private string url = "Mobile/GetCdkeyList.aspx?";

    /// <summary>
    /// The probability is read before any reply can be scaled. The remaining label is filled once
    /// right away instead of waiting for the regulator, and the current envelope state is then
    /// requested from the server.
    /// </summary>
    void Start()
    {
        m_probability = IcOpActivityManager.GetActivityUIState(EActivityUIType.ERedEnvelope_Probability);
        InitRedEnvelopeType();
        ClearData();
        InitButtons();
        m_regulator = new IcRegulator(1f);
        SetRemainTime();
        RefreshRedEnvelopeInfo();
        IcCommonUIManager.Instance.RedEnvelopePanelmanage = this;
    }


    /// <summary>
    /// Removes the same handlers that InitButtons added, and clears the manager's reference so it
    /// does not keep pointing at a destroyed panel.
    /// </summary>
    void OnDestroy()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
            if (m_allbuttons[i] != null && m_allbuttons[i] != null)
                UIEventListener.Get(m_allbuttons[i], i).onClickIndex -= TriggerButtonEvent;
        }
        IcCommonUIManager.Instance.RedEnvelopePanelmanage = null;
    }


    #region UI更新属性


    string RedEnvelopeDesc
    {
        set
        {
            if (m_redEnvelopeDesc != null) m_redEnvelopeDesc.text = value;
        }
    }

    string RedEnvelopeIcon
    {
        set
        {
            if (m_redEnvelopeIcon != null) m_redEnvelopeIcon.spriteName = value;
        }
    }

    //初始化红包类型
    private void InitRedEnvelopeType()
    {
        // If the own exchange code button is missing, the method returns before the description
        // and icon are set; diamond envelopes hide that button.
        GameObject exchangeCodeGo = m_allbuttons[(int)Button_Type.BT_OwnExchangeCode];
        if (exchangeCodeGo == null) return;
        HongBao_Type hongBaoType = CGameWorld.GetUIDataManager().GetHongBaoType();
        if (hongBaoType == HongBao_Type.HB_Diamond)
        {
            exchangeCodeGo.SetActive(false);
            RedEnvelopeDesc = Language.Get("TextRedEnvelopeDiamondDesc");
            RedEnvelopeIcon = "icon_022";
        }
        else
        {
            exchangeCodeGo.SetActive(true);
            RedEnvelopeDesc = Language.Get("TextRedEnvelopeDesc");
            RedEnvelopeIcon = "icon_016";
        }
    }

    //初始化按钮
    private void InitButtons()
    {
        // Each button is registered with its array position, which arrives as iIndex in
        // TriggerButtonEvent.
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
            if (m_allbuttons[i] != null && m_allbuttons[i] != null)
                UIEventListener.Get(m_allbuttons[i], i).onClickIndex += TriggerButtonEvent;
        }
    }

    //按钮触发
    private void TriggerButtonEvent(GameObject go, int iIndex)
    {
        // Unknown indices fall through to default and close the window, just like the close
        // button.
        Button_Type iType = (Button_Type)iIndex;
        switch (iType)
        {
            case Button_Type.BT_OwnExchangeCode:        //自己的兑换码
                m_selIndex = AWARD_CDKEY;
                SetSelPanel();
                LookHasAwardCdKey();
                break;
            case Button_Type.BT_WithdrawCash:       //提取现金
                // In both currencies the confirmation prompt appears only when the player's
                // balance is positive; otherwise a message says nothing can be withdrawn.
                int playerCash = CGameWorld.MainRole().GetPlayerVar((int)RoleAttributeDefine.RED_PACKAGE);
                HongBao_Type hongBaoType = CGameWorld.GetUIDataManager().GetHongBaoType();
                if (hongBaoType != HongBao_Type.HB_Diamond)
                {
                    if (playerCash > 0)
                    {
                        IcMessageBox.ShowMessage(Language.Get("TextRedEnvelopeDrawTip"), Language.Get("OK"), Language.Get("Cancel"), SureTiQuCash, null);
                    }
                    else
                    {
                        IcMessageQueue.PushMessage(Language.Get("TextRedEnvelopeCanNotDraw"));
                    }
                }
                else
                {
                    if (playerCash > 0)
                    {
                        IcMessageBox.ShowMessage(Language.Get("TextRedEnvelopeDrawDiamondTip"), Language.Get("OK"), Language.Get("Cancel"), SureTiQuCash, null);
                    }
                    else
                    {
                        IcMessageQueue.PushMessage(Language.Get("TextRedEnvelopeCanNotDrawDiamond"));
                    }
                }
              break;
                case Button_Type.BT_Shark:      //摇一摇
                // The shake panel opens only when the player meets the level limit and envelopes
                // remain; each failed check shows a message and leaves the current panel in place.
                int iLimtLvl = GetLimitLvl();
                if (CGameWorld.MainRole().GetLevel() < iLimtLvl)
                {
                    IcMessageQueue.PushMessage(string.Format(Language.Get("FormatLvlOpen"), iLimtLvl));
                    return;
                }

                if (CGameWorld.GetUIDataManager().RedEnvelopeLeftNum <= 0)
                {
                    IcMessageQueue.PushMessage(Language.Get("TextRedEnvelopeProgressiveEmpty"));
                    return;
                }
                m_selIndex = YAOYIYAO_UI;
                SetSelPanel();
                break;
            case Button_Type.BT_Close:     //关闭
            default:
                IcCommonUIManager.Instance.DeleteWindow("redenvelopePanel");
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
                break;
        }
    }

    //红包限制等级
    private int GetLimitLvl()
    {
        HongBao_Type hongBaoType = CGameWorld.GetUIDataManager().GetHongBaoType();
        if (hongBaoType != HongBao_Type.HB_Diamond)
        {
            return 28;
        }
        else
        {
            return 15;
        }
    }

    /// <summary>
    /// Resets the flags, hides the animation object and returns to the initial panel, so the window
    /// always opens on INIT_UI.
    /// </summary>
    private void ClearData()
    {
        m_isInActivityTime = false;
        m_yaoYiYao = true;
        m_bYao = true;
        m_selIndex = INIT_UI;    //第一个按钮
        if (m_animation != null)
        {
            m_animation.SetActive(false);
        }
        SetSelPanel();
    }



    /// <summary>
    /// Activates only the panel whose index equals m_selIndex and deactivates the others; missing
    /// entries are skipped.
    /// </summary>
    private void SetSelPanel()
    {
        for (int i = 0; i < MAX_UI_NUM; ++i)
        {
            if (m_allUIs[i] != null)
            {
                m_allUIs[i].SetActive(m_selIndex == i);
            }
        }
    }

    void SetYaoYiYao()
    {
        if (m_yaoYiYao)
        {
            StartCoroutine(SetYaoYiYaoAnimation());
        }
    }

    /// <summary>
    /// Opens the lines and background over 0.2 s and holds them until 0.8 s have passed. It then
    /// closes them over 0.2 s and waits that long, re-enables the animation guard and sends the
    /// open request. The tweened objects must all be assigned, because they are used without
    /// checks.
    /// </summary>
    IEnumerator SetYaoYiYaoAnimation()
    {
        m_yaoYiYao = false;
        if (m_animation != null)
        {
            m_animation.SetActive(true);
        }
        TweenPosition.Begin(m_lineUp.gameObject, 0.2f, new Vector3(0, 100, 0));
        TweenPosition.Begin(m_lineDown.gameObject, 0.2f, new Vector3(0, -100, 0));
        TweenScale.Begin(m_yaoBg.gameObject, 0.2f, new Vector3(680,200, 1));
        TweenAlpha.Begin(m_hongbaoFlag.gameObject, 0.1f, 0.6f);

        yield return new WaitForSeconds(0.8f);
        TweenPosition.Begin(m_lineUp.gameObject, 0.2f, Vector3.zero);
        TweenPosition.Begin(m_lineDown.gameObject, 0.2f, Vector3.zero);
        TweenScale.Begin(m_yaoBg.gameObject, 0.2f, new Vector3(680,1, 1));
        TweenAlpha.Begin(m_hongbaoFlag.gameObject, 0.1f, 0f);
        yield return new WaitForSeconds(0.2f);
        if (m_animation != null)
        {
            m_animation.SetActive(false);
        }
        m_yaoYiYao = true;
        SendOpenHongBao();
    }

    /// <summary>
    /// The remaining label is refreshed whenever the regulator reports ready. The A key starts a
    /// shake from any panel, while the accelerometer is read only on the shake panel; both wait for
    /// m_bYao.
    /// </summary>
    void Update()
    {
        if (m_regulator != null && m_regulator.IsReady())
        {
            SetRemainTime();
        }
        if (Input.GetKeyDown(KeyCode.A) && m_bYao)
        {
            SetYaoYiYao();
        }

        if (m_selIndex == YAOYIYAO_UI && m_bYao)
        {
            SetPhoneYaoYiYao();
        }
    }

    /// <summary>
    /// A shake is a rise in vertical acceleration of more than 2 between two frames, for example
    /// from -1.0 to 1.2. The phone vibrates on every detected shake, even when the animation is
    /// already running.
    /// </summary>
    void SetPhoneYaoYiYao()
    {
        m_newY = Input.acceleration.y;
        m_y = m_newY - m_oldY;
        m_oldY = m_newY;
        if (m_y > 2f)
        {
            SetYaoYiYao();
            Handheld.Vibrate();
        }
    }

    string RemainTime
    {
        set
        {
            if (m_remainTime != null)
            {
                m_remainTime.text = value;
            }
        }
    }

    /// <summary>
    /// With envelopes left, this shows the remaining amount; cash is stored in hundredths, so 12345
    /// becomes 123.45. With none left, it shows a countdown to the next start. If the server hour
    /// is already past the start, for example hour 21 giving 2100 &gt;= 2000, both bounds move
    /// forward by 2400, to 4400 and 4800. The shifted values stay in the fields, so later calls do
    /// not shift them again.
    /// </summary>
    private void SetRemainTime()
    {
        int iLeftMoney = CGameWorld.GetUIDataManager().RedEnvelopeLeftNum;
        if (iLeftMoney <= 0)
        {
            int currLeftTime = 0;
            int ihours = CGameWorld.GetApp().GetServerTime().Hour * 100;
            if (ihours >= m_startTime)
            {
                m_startTime = m_startTime + 2400;
                m_endTime = m_endTime + 2400;
            }
            CGameWorld.GetUIDataManager().IsInActivityLimitTime(m_startTime, m_endTime, out currLeftTime);
            RemainTime = string.Format(string.Format(Language.Get("FormatRedEnvelopeCountDown"), CUtil.GetChineseTime(currLeftTime, false)));
        }
        else
        {
            HongBao_Type hongBaoType = CGameWorld.GetUIDataManager().GetHongBaoType();
            if (hongBaoType != HongBao_Type.HB_Diamond)
            {
                m_strLeftNum = ((float)iLeftMoney / 100f).ToString("f2");
                RemainTime = string.Format(Language.Get("FormatRedEnvelopeProgressiveNum"), m_strLeftNum);
            }
            else
            {
                RemainTime = string.Format(Language.Get("FormatRedEnvelopeProgressiveDiamondNum"), iLeftMoney);
            }
        }
    }

    string MyMoneyNum
    {
        set
        {
            if (m_myMoneyNum != null)
                m_myMoneyNum.text = value;
        }
    }

    /// <summary>
    /// Cash values are hundredths, so 250 is shown as 2.50; diamonds are shown as the plain
    /// integer.
    /// </summary>
    public void SetMoneyInfo(int iLeftHongBaoNum, int iMyMoney)
    {
        HongBao_Type hongBaoType = CGameWorld.GetUIDataManager().GetHongBaoType();
        if (hongBaoType != HongBao_Type.HB_Diamond)
        {
            string strMyMoney = ((float)iMyMoney / 100f).ToString("F2");
            MyMoneyNum = string.Format(Language.Get("FormatMyCash"), strMyMoney);
        }
        else
        {
            MyMoneyNum = string.Format(Language.Get("FormatMyDiamond"), iMyMoney);
        }
    }

    #endregion


    //刷新红包信息
    private void RefreshRedEnvelopeInfo()
    {
        // Sends a request made only of its two header values; nothing is sent when the map
        // connection is absent.
        CNet Net = CGameWorld.GetApp().MapNet;
        if (Net != null)
        {
            CG_CmdPacket packet = Net.BeginWrite();
            packet.WriteShort(1030);
            packet.WriteByte(-25);
            Net.Send(packet);
        }
    }

    /// <summary>
    /// When no envelopes remain, a message is shown and m_bYao stays true. Otherwise m_bYao is
    /// cleared, even when there is no connection to send on, and only SureYaoYiYao sets it again.
    /// </summary>
    private void SendOpenHongBao()
    {
        if (CGameWorld.GetUIDataManager().RedEnvelopeLeftNum <= 0)
        {
            IcMessageQueue.PushMessage(Language.Get("TextRedEnvelopeProgressiveEmpty"));
            return;
        }
        CNet Net = CGameWorld.GetApp().MapNet;
        if (Net != null)
        {
            CG_CmdPacket packet = Net.BeginWrite();
            packet.WriteShort(1030);
            packet.WriteByte(-28);
            Net.Send(packet);
        }
        m_bYao = false;
    }

    /// <summary>
    /// Reads the amount won and then the remaining count, so the reads must stay in this order. The
    /// message box is shown before the count is stored, and the count is scaled by m_probability:
    /// 50 left with probability 2 stores 100. The shown balance comes from the player variable, not
    /// from adding the amount won.
    /// </summary>
    public void ReceiveHongBao(CG_CmdPacket pPacket)
    {
        string strMessage = string.Empty;
        int getCash = pPacket.ReadInt();
        if (getCash > 0)
        {
            int playerCash = CGameWorld.MainRole().GetPlayerVar((int)RoleAttributeDefine.RED_PACKAGE);
            HongBao_Type hongBaoType = CGameWorld.GetUIDataManager().GetHongBaoType();
            if (hongBaoType != HongBao_Type.HB_Diamond)
            {
                strMessage = string.Format(Language.Get("FormatRedEnvelopeAwardMoney"), ((float)getCash / 100).ToString("f2"));
                string strHadMoney = ((float)playerCash / 100f).ToString("F2");
                MyMoneyNum = string.Format(Language.Get("FormatMyCash"), strHadMoney);
            }
            else
            {
                strMessage = string.Format(Language.Get("FormatRedEnvelopeAwardDiamond"), getCash);
                MyMoneyNum = string.Format(Language.Get("FormatMyDiamond"), playerCash);
            }

           
        }
        else
        {
            HongBao_Type hongBaoType = CGameWorld.GetUIDataManager().GetHongBaoType();
            if(hongBaoType != HongBao_Type.HB_Diamond)
            {
                strMessage = Language.Get("TextRedEnvelopeDrawNotMoney");
            }
            else
            {
                strMessage = Language.Get("TextRedEnvelopeDrawNotDiamond");
            }
            
        }
        IcMessageBox.ShowMessage(strMessage, Language.Get("OK"), null, SureYaoYiYao, null);
        
        int leftCount = pPacket.ReadInt();
        CGameWorld.GetUIDataManager().RedEnvelopeLeftNum = leftCount * m_probability;
    }


    /// <summary>
    /// Allows shaking again once the result message is confirmed.
    /// </summary>
    private void SureYaoYiYao(object[] args)
    {
        m_bYao = true;
    }

    /// <summary>
    /// Runs when the withdrawal prompt is confirmed.
    /// </summary>
    private void SureTiQuCash(object[] args)
    {
        m_oldCash = CGameWorld.MainRole().GetPlayerVar((int)RoleAttributeDefine.RED_PACKAGE);
        TiXianBaseCdKey();
    }

    /// <summary>
    /// Shows the red envelope wait indicator only when the request was actually sent.
    /// </summary>
    private void TiXianBaseCdKey()
    {
        CNet Net = CGameWorld.GetApp().MapNet;
        if (Net != null)
        {
            CG_CmdPacket packet = Net.BeginWrite();
            packet.WriteShort(1030);
            packet.WriteByte(-36);
            Net.Send(packet);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeRedEnvelope, null);
        }
    }

    string CurrentCdKey
    {
        set
        {
            if (m_currentCdKey != null)
                m_currentCdKey.text = value;
        }
    }


    /// <summary>
    /// Switches to the withdraw panel and refreshes the balance from the player variable. In cash
    /// mode it shows the code and the needed amount, which is in hundredths; in diamond mode it
    /// shows a success text and also queues it as a message.
    /// </summary>
    public void TiXianSuccess(string cdKey, int iNeedMoney)
    {
        m_selIndex = TIQU_CASH_UI;
        SetSelPanel();
        int playerCash = CGameWorld.MainRole().GetPlayerVar((int)RoleAttributeDefine.RED_PACKAGE);
        HongBao_Type hongBaoType = CGameWorld.GetUIDataManager().GetHongBaoType();
        if (hongBaoType != HongBao_Type.HB_Diamond)
        {
            string playerMoney = ((float)playerCash / 100f).ToString("F2");
            MyMoneyNum = string.Format(Language.Get("FormatMyCash"), playerMoney);
            CurrentCdKey = string.Format(Language.Get("FromatRedEnvelopeExchangeSuccess"), cdKey, (iNeedMoney / 100f).ToString("f2"));
        }
        else
        {
            MyMoneyNum = string.Format(Language.Get("FormatMyDiamond"), playerCash);
            CurrentCdKey = Language.Get("TextRedEnvelopeDiamondTakeSuccess");
            IcMessageQueue.PushMessage(Language.Get("TextRedEnvelopeDiamondTakeSuccess"));
        }
    }

    /// <summary>
    /// 查看已获得兑换码
    /// </summary>
    private void LookHasAwardCdKey()
    {
        // Returns silently when there is no config. The query string is built from the config's
        // area value, the server id and the user name, appended to url, and passed into
        // m_strUrlHead as its first format argument.
        CConfig config = CGameWorld.GetGameConfig().GetCurConfig();
        if (config == null)
        {
            return;
        }
        string strSpan = "fgame={0}&areaid={1}&username={2}";
        strSpan = string.Format(strSpan, config.m_strUrlArea, CGameWorld.GetApp().ServerId, CGameWorld.GetApp().UserName);

        string strClueURL = string.Format(config.m_strUrlHead, url + strSpan);
        StartCoroutine(WWWAwardCdKey(strClueURL));
    }

    /// <summary>
    /// The web wait indicator is closed on both the error path and the success path; on error only
    /// a warning is logged, and the label keeps its previous text.
    /// </summary>
    IEnumerator WWWAwardCdKey(string strUrl)
    {
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeWeb, null);
        WWW www = new WWW(strUrl);
        yield return www;
        if (www.error != null)
        {
            IcLog.LogWarning("WWWAwardCdKey error is :" + www.error);
            CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWeb);
            yield break;
        }
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWeb);
        onCompleteBack(www.text);
    }

    string AwardCode
    {
        set
        {
            if (m_awardCode != null)
            {
                m_awardCode.text = value;
            }
        }
    }

    /// <summary>
    /// Expects a JSON array of arrays whose entries have cdate, cdkey and money fields, and
    /// numbering restarts at 1 for each inner array. An empty result shows the no-code text
    /// instead.
    /// </summary>
    private void onCompleteBack(string result)
    {
        StringBuilder sb = new StringBuilder();
        JsonData jd = JsonMapper.ToObject(result);
        for (int i = 0; i < jd.Count; i++)
        {
            JsonData pData = jd[i];
            for (int j = 0; j < pData.Count; j++)
            {
                sb.AppendFormat(Language.Get("FromatRedEnvelopeExchangeList"), j + 1, pData[j]["cdate"], pData[j]["cdkey"], pData[j]["money"]);
            }
        }
        if (!string.IsNullOrEmpty(sb.ToString()))
        {
            AwardCode = sb.ToString();
        }
        else
        {
            AwardCode = Language.Get("TextRedEnvelopeNoExchangeCode");
        }
        
    }
}
