/*
 * Drives the guild main panel. On Awake it requests the player's guild data and registers itself
 * with IcCommonUIManager, so callbacks such as UpdateInfo, UpdateMemberList or UpdateJuanXianInfo
 * can reach it. Start fills the header and currency labels, hooks the buttons and may auto-open a
 * sub-feature named by gotoTarget. Each ButtonType value is also the index into m_allButtons. For
 * the sub-panel buttons it is also the index into m_downOperateObjs and m_allGuildTips. Most
 * buttons attach a second-level panel under m_levelTwoParent behind a dimming mask; the others
 * switch windows or send requests. Update polls currency and red-dot state through an IcRegulator.
 */
using UnityEngine;

/// <summary>
/// 帮派总面板管理脚本
/// </summary>
public class IcMyGuildPanelManage : MonoBehaviour {

    /// <summary>
    /// Read from the main role in SetInfo. A value below 1 makes SetInfo return before touching
    /// name, flag or permission buttons.
    /// </summary>
    private int m_guildId;

    private stGuildData m_guildData;

    /// <summary>
    /// Created in Start with 1.0f. Update skips polling while it is null and refreshes only when
    /// IsReady returns true.
    /// </summary>
    private IcRegulator m_regulator;

    /// <summary>
    /// Equals ButtonType.BT_Max, so m_allButtons has a slot for each enum value, and the loops in
    /// InitButtons and OnDestroy visit indices 0 to 15.
    /// </summary>
    private const int MAX_BUTTON_NUM    =   16;

    /// <summary>
    /// Size of m_downOperateObjs, so only ButtonType values 0 to 9 can index it. The LuanZhan
    /// branch also uses the same number as a threshold and as a range argument.
    /// </summary>
    private const int MAX_LEVEL_TWO_NUM =   10;

    /// <summary>
    /// Size of m_allGuildTips. SetTip indexes it with ButtonType values below seven.
    /// </summary>
    private const int iTipCount         =   7;          //帮派总panel上按钮红点个数

    /// <summary>
    /// Each value is a button index. It selects the m_allButtons entry and is passed back to
    /// OnTriggerButtonEvent as the click index. For values 0 to 9 it also picks the sub-panel in
    /// m_downOperateObjs.
    /// </summary>
    private enum ButtonType
    {
        BT_YongBing         = 0,    //帮派佣兵
        BT_FuBen            = 1,    //帮派副本
        BT_DuiHuan          = 2,    //黑市兑换
        BT_JuanXian         = 3,    //贡献度功能
        BT_LuanZhan         = 4,    //帮派乱战
        BT_ChengYuan        = 5,    //帮派成员
        BT_DuoCheng         = 6,    //帮派夺城
        BT_PaiHang          = 7,    //帮派排行
        BT_GongGao          = 8,    //帮派公告、帮派日志
        BT_GuanLi           = 9,    //帮派管理
        BT_AddGold          = 10,   //金币
        BT_AddGem           = 11,   //元宝
        BT_AddJuanXian      = 12,   //帮派贡献度
        /// <summary>
        /// Has no case of its own in OnTriggerButtonEvent and falls into the default branch, which
        /// closes the panel.
        /// </summary>
        BT_Close            = 13,   //关闭
        BT_Chat             = 14,   //帮派聊天
        /// <summary>
        /// Opens the BT_GongGao sub-panel (slot 8), since m_downOperateObjs has no slot 15.
        /// </summary>
        BT_ModifyGongGao    = 15,   //修改帮派宣言
        BT_Max              = 16,   //按钮个数
    }

    [SerializeField]
    private GameObject m_levelTwoParent;                    //二级按钮父节点

    /// <summary>
    /// Shown through SetZheZhao whenever a second-level panel is attached.
    /// </summary>
    [SerializeField]
    private GameObject m_zhezhao;                           //遮罩对象
    [SerializeField]
    private UISprite m_zheZhaoBg;                           //遮罩背景的透明度

    [SerializeField]
    private GameObject m_guildJuanXianDetailPanel;          //贡献度详细详情

    [SerializeField]
    private UILabel m_guildName = null;                     //帮派名字
    [SerializeField]
    private UILabel m_guildLvl = null;                      //帮派等级

    [SerializeField]
    private UILabel m_guildGonggao = null;                  //帮派宣言
    [SerializeField]
    private UISprite m_guildFlag = null;                    //帮派旗帜

    [SerializeField]
    private UILabel m_guildExp = null;                      //帮派经验
    [SerializeField]
    private UISlider m_guildSlider = null;                  //帮派经验比例
    [SerializeField]
    private UISprite m_guildGuanLiOrTuiChu = null;          //判断是显示管理还是退出按钮

    /// <summary>
    /// Indexed by ButtonType. Null entries are skipped when click handlers are added and removed.
    /// </summary>
    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];   //所有的按钮
    /// <summary>
    /// Second-level panel objects indexed by ButtonType 0 to 9. Each one is passed to
    /// CUtil.AddChild with m_levelTwoParent when its button is used.
    /// </summary>
    [SerializeField]
    private GameObject[] m_downOperateObjs = new GameObject[MAX_LEVEL_TWO_NUM];  //操作界面

    [SerializeField]
    private UILabel m_roleGold = null;              //金币
    [SerializeField]
    private UILabel m_rolgGem = null;               //元宝
    [SerializeField]
    private UILabel m_roleJuanXian = null;          //贡献度

    /// <summary>
    /// Sub-panel scripts are found lazily by the properties further down. They stay null while no
    /// such component exists among this object's children.
    /// </summary>
    private IcGuildGuanLiUI m_guildGuanliUI;

    private IcGuildChengYuanUI m_guildChengyuanUI;

    private IcGuildJuanXianUI m_guildJuanXianUI;

    private IcGuildGongGaoUI m_guildGongGaoUI;

    private IcGuildYongBingUI m_guildYongBingUI;

    /// <summary>
    /// Red dots indexed by ButtonType. SetTip writes slots 0, 1, 3, 4, 5 and 6.
    /// </summary>
    [SerializeField]
    private UISprite[] m_allGuildTips = new UISprite[iTipCount];    //红点

    [SerializeField]
    private UISprite m_guanliTip;        //管理按钮tip

    [SerializeField]
    private UISprite m_fubenTip;         //帮派副本按钮的tip

    #region 初始化

    /// <summary>
    /// The guild request and the registration happen in Awake, ahead of Start. From here on, code
    /// reaching IcCommonUIManager.Instance.MyGuildPanelManage finds this panel.
    /// </summary>
    void Awake()
    {
        //主界面发送宗亲的请求
        CGameWorld.GetGuildDataManage().LookMyGuild();

        IcCommonUIManager.Instance.MyGuildPanelManage = this;
    }

	// Use this for initialization
	void Start ()
    {
        // Empties the level, declaration, exp and slider, which stay blank until UpdateInfo fills
        // them.
        ClearInfo();

        InitButtons();

        SetInfo();

        SetMoneyInfo();

        // Created after the first SetMoneyInfo and SetTip pass, so the polling in Update only
        // starts from here.
        m_regulator = new IcRegulator(1.0f);

        SetTip();

        // Runs last, after the buttons are hooked and the header is filled, because it can open a
        // sub-panel directly.
        InitTriggers();
    }

    /// <summary>
    /// Lets another screen ask for a sub-feature. gotoTarget picks one of four buttons, and
    /// OnTriggerButtonEvent is called as if that button had been clicked, so the same unlock and
    /// level checks apply. For example, EMD_Guild_LuanZhan, set by the settlement screen's return
    /// button, reopens the melee view.
    /// </summary>
    void InitTriggers()
    {
        EMaterialDefault target = IcCommonUIManager.Instance.gotoTarget;

        switch (target)
        {
            case EMaterialDefault.EMD_GuildFuBen:

                OnTriggerButtonEvent(m_allButtons[(int)ButtonType.BT_FuBen], (int)ButtonType.BT_FuBen);

                break;

            case EMaterialDefault.EMD_Guild_LuanZhan:

                OnTriggerButtonEvent(m_allButtons[(int)ButtonType.BT_LuanZhan], (int)ButtonType.BT_LuanZhan);

                break;

            case EMaterialDefault.EMD_Guild_DuoCheng:

                OnTriggerButtonEvent(m_allButtons[(int)ButtonType.BT_DuoCheng], (int)ButtonType.BT_DuoCheng);

                break;

            case EMaterialDefault.EMD_Guild_DuiHuan:

                OnTriggerButtonEvent(m_allButtons[(int)ButtonType.BT_DuiHuan], (int)ButtonType.BT_DuiHuan);

                break;

            default:
                break;
        }

        // Reset on every path so the next opening of this panel does not repeat the jump.
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
    }

    //初始化按钮
    void InitButtons()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
            // The contribution button is left out because it reacts to press and release instead
            // of clicks. The index i given to UIEventListener.Get is what onClickIndex passes back
            // to OnTriggerButtonEvent.
            if (i != (int)ButtonType.BT_AddJuanXian && m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += OnTriggerButtonEvent;
            }
        }

        // onPress delivers true on press and false on release. TriggerJuanXianButton therefore
        // shows the detail panel only while the button is held.
        UIEventListener.Get(m_allButtons[(int)ButtonType.BT_AddJuanXian], -1).onPress += TriggerJuanXianButton;
    }



    /// <summary>
    /// 销毁按钮事件
    /// </summary>
    void OnDestroy()
    {
        // Mirrors InitButtons so the button listeners no longer point at this destroyed component.
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
            if (i != (int)ButtonType.BT_AddJuanXian && m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= OnTriggerButtonEvent;
            }
        }

        UIEventListener.Get(m_allButtons[(int)ButtonType.BT_AddJuanXian], -1).onPress -= TriggerJuanXianButton;

        // Unregisters so guild updates are no longer routed to this panel.
        IcCommonUIManager.Instance.MyGuildPanelManage = null;
    }

    #endregion

    #region 按钮事件

    /// <summary>
    /// Dispatches by ButtonType index. Sub-panel buttons attach their m_downOperateObjs entry under
    /// m_levelTwoParent behind the mask. The rest check unlock state, send requests or swap
    /// windows.
    /// </summary>
    void OnTriggerButtonEvent(GameObject go, int index)
    {
        // Without this parent, every button does nothing, including close.
        if (m_levelTwoParent == null)
        {
            return;
        }

        ButtonType bt = (ButtonType)index;

        switch (bt)
        {
            case ButtonType.BT_YongBing:            //佣兵

                // When the mercenary feature is locked, a please-wait message is queued and
                // nothing else happens.
                if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EGuildMecenary))
                {
                    IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
                    return;
                }

                // Only sends a request; no sub-panel is attached in this branch.
                // UpdateShowYongBingPanel is what attaches slot 0.
                CGameWorld.GetGuildDataManage().SendShowAllMecenary();

                break;

            case ButtonType.BT_FuBen:               //副本

                if (m_downOperateObjs[index] != null)
                {
                    SetZheZhao(true);
                    CUtil.AddChild(m_levelTwoParent, m_downOperateObjs[index]);
                }

                break;

            case ButtonType.BT_DuiHuan:             //黑市兑换

                if (m_downOperateObjs[index] != null)
                {

                    // Set before the panel is attached; it selects the guild black-market type in
                    // the UI data manager.
                    CGameWorld.GetUIDataManager().HeiShiType = EHeiShiType.EHS_HeiShi_Guild;

                    SetZheZhao(true);
                    CUtil.AddChild(m_levelTwoParent, m_downOperateObjs[index]);
                }

                break;

            case ButtonType.BT_JuanXian:            //贡献度功能

                if (m_downOperateObjs[index] != null)
                {
                    SetZheZhao(true);
                    CUtil.AddChild(m_levelTwoParent, m_downOperateObjs[index]);
                }

                break;

            case ButtonType.BT_LuanZhan:            //帮派乱战

                // Requires guild data, attribute 0 of at least 3, and m_iNum of at least
                // MAX_LEVEL_TWO_NUM (10). For example, attribute 0 at 3 with m_iNum 9 stops with
                // the count message.
                stMyGuildData guildData = CGameWorld.GetGuildDataManage().GetMyGuildData();
                if (guildData == null)
                {
                    return;
                }

                int iLvl = guildData.m_iAttrs[0];
                if (iLvl < 3)
                {
                    IcMessageQueue.PushMessage(Language.Get("GuildLuanZhanLvlLimit"));
                    return;
                }

                if (guildData.m_iNum < MAX_LEVEL_TWO_NUM)
                {
                    IcMessageQueue.PushMessage(Language.Get("GuildLuanZhanCountNum"));
                    return;
                }

                // During melee time it requests target info and fight info. Otherwise it requests
                // the ranking with 0 and MAX_LEVEL_TWO_NUM as arguments.
                if (CGameWorld.GetGuildDataManage().IsInLuanZhanTime())
                {
                    CGameWorld.GetGuildDataManage().LookGuildLuanZhanTarInfo(0);
                    CGameWorld.GetGuildDataManage().LookGuildFightInfo();
                }
                else
                {
                    CGameWorld.GetGuildDataManage().LookLuanZhanPaiHang(0, MAX_LEVEL_TWO_NUM);
                }

                // The sub-panel is not attached here; TriggerLuanZhanButton is handed to
                // CallBackUI instead.
                CGameWorld.GetUIDataManager().CallBackUI(TriggerLuanZhanButton, new object[0]);

                break;

            case ButtonType.BT_ChengYuan:           //帮派成员

                if (m_downOperateObjs[index] != null)
                {
                    SetZheZhao(true);
                    CUtil.AddChild(m_levelTwoParent, m_downOperateObjs[index]);
                }

                break;

            case ButtonType.BT_DuoCheng:            //帮派夺城	

                CGameWorld.GetGuildDataManage().LookXinYangCityInfo();

                // As with LuanZhan, attaching the sub-panel is left to the callback
                // TriggerDuoChengButton, handed over after the city info request.
                CGameWorld.GetUIDataManager().CallBackUI(TriggerDuoChengButton, new object[0]);

                break;

            case ButtonType.BT_PaiHang:             //帮派排行

                CGameWorld.GetArenaDataManage().ShowRankIndex = 4; 

                // Hides this panel with SetWindow instead of deleting it, then shows the ranking
                // window with ShowRankIndex set to 4.
                IcCommonUIManager.Instance.SetWindow("myguildpanel", false);
                IcCommonUIManager.Instance.ShowWindow("rankingpanel", EWindowOpenType.EWT_None, false);

                break;

            case ButtonType.BT_GongGao:             //宗门公告

                if (m_downOperateObjs[index] != null)
                {
                    SetZheZhao(true);
                    CUtil.AddChild(m_levelTwoParent, m_downOperateObjs[index]);
                }

                break;

            case ButtonType.BT_GuanLi:              //管理界面

                // Uses the same permission test as SetInfo. Without a power entry or without
                // m_bZhaoShou, the button acts as leave-guild and calls TuiChuGuild, which matches
                // the icon SetInfo chose.
                int iZhiwei = CGameWorld.MainRole().m_iGuildZhiWei;
                stGuildPowerData guildPowerData = CGameWorld.GetGuildDataManage().GetGuildPowerData(iZhiwei);
                if (guildPowerData == null || !guildPowerData.m_bZhaoShou)
                {
                    CGameWorld.GetGuildDataManage().TuiChuGuild();
                }
                else if (m_downOperateObjs[index] != null)
                {
                    SetZheZhao(true);
                    CUtil.AddChild(m_levelTwoParent, m_downOperateObjs[index]);                    
                }

                break;

            case ButtonType.BT_AddGold:             //金币增加
                // Does nothing unless the text-effect manager exists.
                if (IcCommonUIManager.Instance.TextEffectUIManage != null)
                {
                    IcCommonUIManager.Instance.TextEffectUIManage.SetAddStuff(EGemBuyType.Gold);
                }
                break;

            case ButtonType.BT_AddGem:              //元宝增加
                // Recharge is gated like the mercenary button. When open, this panel is deleted
                // rather than hidden, the charge window is shown, and gotoTarget is set to
                // EMD_FuLi.
                if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EOpenChongZhi))
                {
                    IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
                    return;
                }

                IcCommonUIManager.Instance.DeleteWindow("myguildpanel");

                IcCommonUIManager.Instance.ShowWindow("chargepanel", EWindowOpenType.EWT_None, false);

                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_FuLi;

                break;

            // Not reached through clicks, because InitButtons never adds this index to
            // onClickIndex.
            case ButtonType.BT_AddJuanXian:         //贡献度增加

                break;

            case ButtonType.BT_Chat:                //聊天

                // Hides this panel rather than deleting it. It then shows city chat with the guild
                // chat target and sets closeType to ECT_GuildPanel.
                IcCommonUIManager.Instance.SetWindow("myguildpanel", false);

                IcCommonUIManager.Instance.ShowWindow("citychat", EWindowOpenType.EWT_None, false);

                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ChatGuild;

                CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_GuildPanel;

                break;

            case ButtonType.BT_ModifyGongGao:       //修改宣言
                
                // Uses slot 8, the BT_GongGao sub-panel, and sets gotoTarget to EMD_Guild_Gonggao
                // before attaching it.
                if (m_downOperateObjs[8] != null)
                {
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_Guild_Gonggao;
                    SetZheZhao(true);
                    CUtil.AddChild(m_levelTwoParent, m_downOperateObjs[8]);
                }

                break;

            // Reached by BT_Close. It deletes the window and also calls CloseShowPanel with the
            // same name.
            default:

                IcCommonUIManager.Instance.DeleteWindow("myguildpanel");

                CGameWorld.GetUIDataManager().CloseShowPanel("myguildpanel");

                break;
        }
    }

    /// <summary>
    /// 转化贡献度功能
    /// </summary>
    /// <param name="go"></param>
    /// <param name="isPress"></param>
    void TriggerJuanXianButton(GameObject go, bool isPress)
    {
        // The detail panel follows the press state: visible while held, hidden on release.
        if (m_guildJuanXianDetailPanel != null)
        {
            m_guildJuanXianDetailPanel.SetActive(isPress);
        }
    }
    #endregion

    #region 帮派设置

    //设置遮罩	
    public void SetZheZhao(bool state)
    {
        // Turning the mask on resets its alpha to 200/255 (about 0.78); turning it off leaves the
        // colour as it was. TriggerDuoChengButton lowers the alpha after calling this, so those
        // two steps must stay in that order.
        if (m_zhezhao != null)
        {
            m_zhezhao.SetActive(state);

            if (state == true)
            {
                ZheZhaoAlpha = new Color(0, 0, 0, 200.0f / 255.0f);
            }

        }
    }


    /// <summary>
    /// Write-only. It tints the mask background sprite and is ignored when none is assigned.
    /// </summary>
    public Color ZheZhaoAlpha
    {
        set
        {
            if (m_zheZhaoBg != null)
            {
                m_zheZhaoBg.color = value;
            }
        }
    }

    /// <summary>
    /// 判断当前帮派名
    /// </summary>
    string GuildName
    {
        set
        {
            if (m_guildName != null)
            {
                m_guildName.text = value;
            }
        }
    }

    /// <summary>
    /// 帮派等级
    /// </summary>
    string GuildLvl
    {
        set
        {
            if (m_guildLvl != null)
            {
                m_guildLvl.text = value;
            }
        }
    }

    /// <summary>
    /// 帮派宣言
    /// </summary>
    string GuildGongGao
    {
        set
        {
            if (m_guildGonggao != null)
            {
                m_guildGonggao.text = value;
            }
        }
    }

    /// <summary>
    /// 帮派旗帜
    /// </summary>
    string GuildFlag
    {
        set
        {
            if (m_guildFlag != null)
            {
                m_guildFlag.spriteName = value;
                // Resizes the sprite to its new image's native size after the name changes.
                m_guildFlag.MakePixelPerfect();
            }
        }
    }

    /// <summary>
    /// 帮派经验
    /// </summary>
    string GuildExp
    {
        set
        {
            if (m_guildExp != null)
            {
                m_guildExp.text = value;
            }
        }
    }

    /// <summary>
    /// 帮派经验比例
    /// </summary>
    float GuildSlider
    {
        set
        {
            if (m_guildSlider != null)
            {
                m_guildSlider.sliderValue = value;
            }
        }
    }


    /// <summary>
    ///判断是显示管理还是退出 
    /// </summary>
    string GuildGuanLiOrTuiChu
    {
        set
        {
            if (m_guildGuanLiOrTuiChu != null)
            {
                m_guildGuanLiOrTuiChu.spriteName = value;
            }
        }
    }

    /// <summary>
    /// 初始化panel上信息赋空
    /// </summary>
    public void ClearInfo()
    {
        // The flag and the manage icon are not reset here; SetInfo sets them.
        GuildName = string.Empty;

        GuildLvl = string.Empty;

        GuildGongGao = string.Empty;

        GuildExp = string.Empty;

        GuildSlider = 0.0f;
    }

    /// <summary>
    /// 设置上面信息
    /// </summary>
    public void SetInfo()
    {
        // Reads name, flag and rank from the main role. Start calls it, and so does every
        // UpdateInfo that receives data.
        IcPlayer player = CGameWorld.MainRole();

        m_guildId = CGameWorld.MainRole().m_iGuildId;

        // Without a guild, the name, flag, manage icon and edit button are left as they were.
        if (m_guildId < 1)
        {
            return;
        }

        GuildName = player.guildName;

        GuildFlag = GetGuildFlag(player.m_iGuildQiZhi);

        int iZhiwei = CGameWorld.MainRole().m_iGuildZhiWei;

        stGuildPowerData guildPowerData = CGameWorld.GetGuildDataManage().GetGuildPowerData(iZhiwei);

        // As in BT_GuanLi, a rank with no power entry is treated as having no permissions.
        GuildGuanLiOrTuiChu = (guildPowerData != null && guildPowerData.m_bZhaoShou) ? "icon_012" : "icon_015";

        //显示总panel宣言旁边的修改按钮
        if (m_allButtons[15] != null)
        {
            // Shows the edit-declaration button (index 15, BT_ModifyGongGao) only for ranks whose
            // power entry has m_bGongGao.
            m_allButtons[15].SetActive((guildPowerData != null && guildPowerData.m_bGongGao) ? true : false);
        }
    }

    /// <summary>
    /// 转化帮派旗帜名字
    /// </summary>
    /// <param name="flag"></param>
    /// <returns></returns>
    string GetGuildFlag(int flag)
    {
        // Maps the flag number to a sprite name in reverse order. 0 gives "5", 1 gives "4", 2
        // gives "3", and 3 or any other value gives "2".
        string str = string.Empty;

        switch (flag)
        {
            case 0:

                str = "5";

                break;

            case 1:

                str = "4";

                break;

            case 2:

                str = "3";

                break;

            case 3:
            default:

                str = "2";

                break;
        }

        return str;
    }

    /// <summary>
    /// 帮派信息更新
    /// </summary>
    /// <param name="pData"></param>
    public void UpdateInfo(stMyGuildData pData)
    {
        // Null data is ignored, and the header keeps its previous values.
        if (pData == null)
        {
            return;
        }

        int iLvl = pData.m_iAttrs[(int)EGuildAttr.EGA_Level];

        GuildLvl = string.Format("Lv.{0}", iLvl);

        int iExp = pData.m_iAttrs[(int)EGuildAttr.EGA_Exp];

        // Exp text and slider change only when the level table gives a positive maximum. For
        // example, 300 of 1000 shows "300/1000" with a slider of 0.3. A maximum of 0 keeps the old
        // values instead of dividing by zero.
        int iMaxExp = CGameWorld.GetGuildDataManage().GetLevelGuildExe(iLvl);

        if (iMaxExp > 0)
        {
            GuildExp = string.Format("{0}/{1}", iExp, iMaxExp);

            GuildSlider = ((float)iExp) / iMaxExp;
        }

        GuildGongGao = pData.m_iGongGao;

        // Also refreshes name, flag and the permission-dependent buttons from the main role.
        SetInfo();
    }

    /// <summary>
    /// Same level and exp display as the public overload, taking the values directly. It leaves the
    /// declaration, name and permissions untouched.
    /// </summary>
    void UpdateInfo(int iLvl, int iExp)
    {
        GuildLvl = string.Format("Lv.{0}", iLvl);         

        int iMaxExp = CGameWorld.GetGuildDataManage().GetLevelGuildExe(iLvl);

        if (iMaxExp > 0)
        {
            GuildExp = string.Format("{0}/{1}", iExp, iMaxExp);

            GuildSlider = ((float)iExp) / iMaxExp;
        }
    }

  #endregion

    #region 货币信息
    /// <summary>
    /// Money and tip states are read from managers rather than pushed to this panel, so they are
    /// polled. IsReady decides which frames refresh.
    /// </summary>
    void Update()
    {
        if (m_regulator != null && m_regulator.IsReady())
        {
            SetMoneyInfo();

            SetTip();            
        }
    }

    //金币
    string RoleGold
    {
        set
        {
            if (m_roleGold != null)
            {
                m_roleGold.text = value;
            }
        }
    }

    //元宝
    string RoleGem
    {
        set
        {
            if (m_rolgGem != null)
            {
                m_rolgGem.text = value;
            }
        }
    }

    //贡献度
    string RoleJuanXian
    {
        set
        {
            if (m_roleJuanXian != null)
            {
                m_roleJuanXian.text = value;
            }
        }
    }

    void SetMoneyInfo()
    {
        // Each amount is formatted by CRoleDefine.GetUnitByNum. Gold is the ePA_Copper attribute,
        // gems come from GetVipMoney, and contribution is ePA_CorpsContribution.
        RoleGold = CRoleDefine.GetUnitByNum(CGameWorld.MainRole().GetSaveAttr((int)EPrototypeAttribute.ePA_Copper)); 

        RoleGem = CRoleDefine.GetUnitByNum(CGameWorld.MainRole().GetVipMoney());

        RoleJuanXian = CRoleDefine.GetUnitByNum(CGameWorld.MainRole().GetSaveAttr((int)EPrototypeAttribute.ePA_CorpsContribution));
    }
    #endregion

  #region UI二级界面方法
    /// <summary>
    /// Searches the children for the manage UI on first use and caches it. While none exists, every
    /// access searches again and returns null.
    /// </summary>
    IcGuildGuanLiUI GuildGUanLIUI
    {
        get
        {
            if (m_guildGuanliUI == null)
            {
                m_guildGuanliUI = GetComponentInChildren<IcGuildGuanLiUI>();
            }

            return m_guildGuanliUI;
        }
    }

    /// <summary>
    /// 通知刷新信件
    /// </summary>
    public void UpdateRequestList()
    {
        // Without the manage sub-panel the notification is dropped; nothing is kept for later.
        if (GuildGUanLIUI == null)
        {
            return;
        }

        GuildGUanLIUI.UpdateRequestList();
    }

    /// <summary>
    /// 同意或拒绝申请返回刷新
    /// </summary>
    /// <param name="iDataId"></param>
    public void UpdateRequestFormAllowOrRefuse(int iDataId)
    {
        if (GuildGUanLIUI == null)
        {
            return;
        }

        GuildGUanLIUI.UpdateRequestFormAllowOrRefuse(iDataId);
    }

    /// <summary>
    /// 宗门信条修改
    /// </summary>
    public void UpdateXuanYan()
    {
        if (GuildGUanLIUI == null)
        {
            return;
        }

        // After the manage UI refreshes, the guild data is requested again. That request is
        // skipped when the manage sub-panel is absent.
        GuildGUanLIUI.UpdateXuanYan();

        CGameWorld.GetGuildDataManage().LookMyGuild();
    }

  #endregion

    /// <summary>
    /// Same lazy lookup and caching as GuildGUanLIUI, for the member sub-panel.
    /// </summary>
    IcGuildChengYuanUI GuildChengYuanUI
    {
        get
        {
            if (m_guildChengyuanUI == null)
            {
                m_guildChengyuanUI = GetComponentInChildren<IcGuildChengYuanUI>();
            }

            return m_guildChengyuanUI;
        }
    }

    //刷新全部成员列表
    public void UpdateMemberList()
    {
        if (GuildChengYuanUI == null)
        {
            return;
        }

        GuildChengYuanUI.UpdateAllMemberList();
    }

    //刷新官职操作部分的成员列表
    public void UpdateOperateMemberList()
    {
        if (GuildChengYuanUI == null)
        {
            return;
        }

        // Re-requests the whole member list and switches the operation part off. Nothing happens
        // without the member sub-panel.
        CGameWorld.GetGuildDataManage().LookAllMember();

        GuildChengYuanUI.OperatePartEnable = false;
    }

    /// <summary>
    /// Same lazy lookup and caching, for the contribution sub-panel.
    /// </summary>
    IcGuildJuanXianUI GuildJuanXianUI
    {
        get
        {
            if (m_guildJuanXianUI == null)
            {
                m_guildJuanXianUI = GetComponentInChildren<IcGuildJuanXianUI>();
            }

            return m_guildJuanXianUI;
        }
    }

    public void UpdateJuanXianInfo(int iLvl, int iExp)
    {
        if (GuildJuanXianUI == null)
        {
            return;
        }

        GuildJuanXianUI.UpdateJuanXianInfo(iLvl, iExp);

        // Guild data is re-requested only after the contribution UI has received the new level and
        // exp.
        CGameWorld.GetGuildDataManage().LookMyGuild();
    }


    /// <summary>
    /// Same lazy lookup and caching, for the announcement and log sub-panel.
    /// </summary>
    IcGuildGongGaoUI GuildGongGaoUI
    {
        get
        {
            if (m_guildGongGaoUI == null)
            {
                m_guildGongGaoUI = GetComponentInChildren<IcGuildGongGaoUI>();
            }

            return m_guildGongGaoUI;
        }
    }

    /// <summary>
    /// 更新宗门公告
    /// </summary>
    public void UpdateGongGaoInfo()
    {
        if (GuildGongGaoUI == null)
        {
            return;
        }

        GuildGongGaoUI.UpdateGongGao();
    }

    /// <summary>
    /// 更新宗门日志
    /// </summary>
    public void UpdateRiZhiInfo(string str)
    {
        if (GuildGongGaoUI == null)
        {
            return;
        }

        GuildGongGaoUI.UpdateRiZhi(str);
    }

    IcGuildYongBingUI GuildYongBingUI
    {
        get
        {
            if (m_guildYongBingUI == null)
            {
                m_guildYongBingUI = GetComponentInChildren<IcGuildYongBingUI>();
            }

            return m_guildYongBingUI;
        }
    }

    //显示佣兵界面
    public void UpdateShowYongBingPanel()
    {
        // Attaches sub-panel 0 (BT_YongBing) behind the mask, which the mercenary button itself
        // never does.
        if (m_downOperateObjs[0] != null)
        {
            SetZheZhao(true);
            CUtil.AddChild(m_levelTwoParent, m_downOperateObjs[0]);
        }
    }

    //选择英雄佣兵列表
    public void SelYongBingList()
    {
        if (GuildYongBingUI != null)
        {
            GuildYongBingUI.SelYongBingList();
        }
    }

    //选择英雄添加为佣兵
    public void SelServantAddYongBing(IcRole role)
    {
        // Asks for confirmation first. The role's m_iDataId travels in the args array to
        // SendAddMecenary, which unboxes it as an int.
        IcMessageBox.ShowMessage(Language.Get("Text_AtLeast30Minute"), Language.Get("OK"), Language.Get("Cancel"),
              SendAddMecenary, null, new object[] { role.m_iDataId });
    }

    void SendAddMecenary(object[] args)
    {
        CGameWorld.GetGuildDataManage().SendAddMyMecenary((int)args[0]);
    }

    //结束添加佣兵
    public void FinishAddYongBing()
    {
        if (GuildYongBingUI != null)
        {
            GuildYongBingUI.RefreshYongBingList();
        }
    }

    //帮派乱战的回调事件
    void TriggerLuanZhanButton(object[] args)
    {
        // Callback handed to CallBackUI by the LuanZhan button. It attaches sub-panel 4 behind the
        // mask.
        if (m_downOperateObjs[4] != null)
        {
            SetZheZhao(true);
            CUtil.AddChild(m_levelTwoParent, m_downOperateObjs[4]);
        }
    }

    //城市争霸的回调事件
    void TriggerDuoChengButton(object[] args)
    {
        if (m_downOperateObjs[6] != null)
        {
            SetZheZhao(true);
            CUtil.AddChild(m_levelTwoParent, m_downOperateObjs[6]);

            // Runs after SetZheZhao, so this lighter alpha of 100/255 (about 0.39) replaces the
            // 200/255 SetZheZhao set. It goes through the registered instance, which Awake set to
            // this panel.
            IcCommonUIManager.Instance.MyGuildPanelManage.ZheZhaoAlpha = new Color(0, 0, 0, 100.0f / 255.0f);
        }
    }

    #region 红点提示
    /// <summary>
    /// 管理按钮
    /// </summary>
    bool GuanLITipEnable
    {
        set
        {
            if (m_guanliTip != null)
            {
                m_guanliTip.enabled = value;
            }
        }
    }

    /// <summary>
    /// 幻影阁提示
    /// </summary>
    bool FuBenTip
    {
        set
        {
            if (m_fubenTip != null)
            {
                m_fubenTip.enabled = value;
            }
        }
    }

    /// <summary>
    /// Refreshes the red dots from manager state. It runs once in Start and again on each Update
    /// frame the regulator allows.
    /// </summary>
    void SetTip()
    {
        int iMyZhiWei = CGameWorld.MainRole().m_iGuildZhiWei;

        //设置管理按钮tip
        if (iMyZhiWei == 3)   //只有班主才会有
        {
            // The manage dot is shown only for rank value 3 while guild request messages are
            // pending. Any other rank hides it.
            GuanLITipEnable = CGameWorld.GetUIDataManager().IsHasGuildRequestMsg;
        }
        else
        {
            GuanLITipEnable = false;
        }

        //设置帮派副本tip
        if (m_allGuildTips[(int)ButtonType.BT_FuBen] != null)
        {
            // Each remaining dot is indexed by its button's ButtonType and mirrors one manager
            // check. BT_DuiHuan's slot 2 is never written here.
            m_allGuildTips[(int)ButtonType.BT_FuBen].enabled = CGameWorld.GetGuildDataManage().IsContainGuildFuBenActivity();
        }

        //设置佣兵tip
        if (m_allGuildTips[(int)ButtonType.BT_YongBing] != null)
        {
            m_allGuildTips[(int)ButtonType.BT_YongBing].enabled = CGameWorld.GetGuildDataManage().IsGuildYongBingTip();
        }

        //贡献按钮
        if (m_allGuildTips[(int)ButtonType.BT_JuanXian] != null)
        {
            m_allGuildTips[(int)ButtonType.BT_JuanXian].enabled = CGameWorld.GetGuildDataManage().IsGuildJuanXianTip();
        }

        //帮派乱战
        if (m_allGuildTips[(int)ButtonType.BT_LuanZhan] != null)
        {
            m_allGuildTips[(int)ButtonType.BT_LuanZhan].enabled = CGameWorld.GetGuildDataManage().IsGuildLuanZhanTip();
        }

        //帮派成员
        if (m_allGuildTips[(int)ButtonType.BT_ChengYuan] != null)
        {
            m_allGuildTips[(int)ButtonType.BT_ChengYuan].enabled = CGameWorld.GetGuildDataManage().IsGuildChengYuanTip();
        }

        //帮派夺城
        if (m_allGuildTips[(int)ButtonType.BT_DuoCheng] != null)
        {
            m_allGuildTips[(int)ButtonType.BT_DuoCheng].enabled = CGameWorld.GetGuildDataManage().IsGuildDuoChengTip();
        }        
        
    }
    #endregion    
}
