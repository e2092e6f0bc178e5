/*
 * Drives a main-menu button bar. Primary buttons are laid out from the role manager's horizontal
 * and vertical button-guide lists, and clicks on every button route to windows through
 * IcCommonUIManager. A toggle animates the bar between spread and collapsed with iTween, and
 * rotation callbacks finalize each state into m_isClick and the UI data manager's
 * ShrinkMenuEnable. Start registers click listeners and per-second gift timers. Update waits for
 * login before running InitGameData once, which schedules the first layout a frame later. When the
 * UI data manager reports a newly unlocked guide, SetAddButtonEffect shifts existing buttons
 * outward and flies the new one into its slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// m_isClick true means collapsed: guide buttons hidden, third-row and system buttons shown. False
/// means spread. SetInitState, OnCompleteTrueRotate and OnCompleteFalseRotate are the only places
/// that assign it.
/// </summary>
public class IcDynamicMenu : MonoBehaviour
{
    /// <summary>
    /// Values are indices into m_allButtons and are also the index UIEventListener passes back to
    /// TriggerButtons, so the array's order must match this enum. BT_MaxNum equals MAX_BUTTON_NUM.
    /// </summary>
    enum Button_Type : int
    {
        BT_JueSe = 0,
        BT_BeiBao = 1,
        BT_QiangHua = 2,
        BT_BeiZhan = 3,
        BT_Shop = 4,
        BT_ZhaoHuan = 5,
        BT_HuoDong = 6,
        BT_SheJiao = 7,
        BT_GongHui = 8,

        BT_MaxNum = 9,
    }
    /// <summary>
    /// Values index m_allOthersButtons and come back as iIndex in TriggerOtherButtons. OBT_MAX_NUM
    /// bounds the listener loops and must equal MAX_OBT_BUTTON_NUM.
    /// </summary>
    enum Other_Button_Type : int
    {
        OBT_HuoYue = 0,
        OBT_JingJi = 1,
        OBT_PaiMing = 2,
        OBT_OnlineGift = 3,
        OBT_ChongZhi = 4,
        OBT_Chat = 5,
        OBT_OpActivity = 6,
        OBT_QiRiActivity = 7,
        OBT_HeroGift = 8,
        OBT_XiaoZhuShou = 9,
        OBT_GongGao = 10,
        OBT_RedEnvelope = 11,
        OBT_SouChong = 12,
        OBT_LimitedMall = 13,
        OBT_MAX_NUM = 14,
    }

    /// <summary>
    /// Buttons in this group index m_allThridButtons. They are shown only in the collapsed state,
    /// stacked above the menu root.
    /// </summary>
    enum Thrid_Button_Type : int
    {
        TBT_Shop = 0,
        TBT_System = 1,

        TBT_MAX_NUM = 2,
    }
    /// <summary>
    /// Array sizes must agree with the enum maxima above. The intervals are the local-space spacing
    /// between slots. TIME_INTERVAL is the tween time per slot, so a button n slots away takes n ×
    /// 0.05 s.
    /// </summary>
    const int MAX_BUTTON_NUM = 9;
    const int MAX_OBT_BUTTON_NUM = 14;
    const int MAX_THR_BUTTON_NUM = 2;
    const int HORIZONTAL_INTERVAL = 95;
    const int VERTICAL_INTERVAL = 100;
    const float TIME_INTERVAL = 0.05f;

    /// <summary>
    /// SetSouChongShow polls this every frame and only refreshes the OBT_SouChong button when
    /// IsReady returns true.
    /// </summary>
    private IcRegulator m_regulator = new IcRegulator(5.0f);

    /// <summary>
    /// SetInitState and OnEnable call SetActive on every slot without a null check, so each slot
    /// needs an assigned object.
    /// </summary>
    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];
    [SerializeField]
    private GameObject[] m_allOthersButtons = new GameObject[MAX_OBT_BUTTON_NUM];
    [SerializeField]
    private GameObject[] m_allThridButtons = new GameObject[MAX_THR_BUTTON_NUM];

    /// <summary>
    /// Resting slot of each primary button. SetInitState records it from the spread layout, and
    /// SetAddButtonEffect snaps buttons back to it before shifting them, so a shift always starts
    /// from a settled slot.
    /// </summary>
    private Vector3[] m_allButtonVets = new Vector3[MAX_BUTTON_NUM];

    /// <summary>
    /// Highlight effect spawned per button by SetDynamicButton. OnEnable destroys any that are
    /// still alive.
    /// </summary>
    private GameObject[] m_buttonEffect = new GameObject[MAX_BUTTON_NUM];

    /// <summary>
    /// Effect parented to a flying button by MoveButton. DeleteMoveEffect and OnEnable destroy it.
    /// </summary>
    private GameObject[] m_buttonMoveEffect = new GameObject[MAX_BUTTON_NUM];
    /// <summary>
    /// isInit makes InitGameData do its work at most once. isLoginOk stops Update from calling it
    /// on every frame after login.
    /// </summary>
    bool isInit = false;
    bool isLoginOk = false;
    /// <summary>
    /// Cached lazily from m_allOthersButtons the first time SetSouChongShow runs past its regulator
    /// check.
    /// </summary>
    private GameObject souChongButton;
    /// <summary>
    /// 初始化游戏数据
    /// </summary>
    public void InitGameData()
    {
        // Runs only after the app reports init, and only once. Guides are seeded from the level,
        // the seven-day buttons are evaluated, saving is enabled, and the full layout is deferred
        // a frame.
        if (CGameWorld.GetApp().init && !isInit)
        {
            isInit = true;
            int iLvl = CGameWorld.MainRole().GetLevel();
            // Called with the current level before layout is scheduled. SetInitState then reads
            // the role manager's horizontal and vertical guide lists.
            CGameWorld.GetRoleManager().SetInitButtonGuide(iLvl);
            InitQiRiMenu();
            CGameWorld.GetUIDataManager().IsSaveButtonGuide = true;
            // Layout waits a frame through SetInitStateNextFrame instead of running inline.
            StartCoroutine(SetInitStateNextFrame());
        }
    }

    IEnumerator SetInitStateNextFrame()
    {
        // Yielding 0 resumes on the next frame.
        yield return 0;
        SetInitState();
    }

    void Update()
    {
        // isLoginOk is set after the call, so InitGameData is tried once per component. If the app
        // is not yet init at that moment, its own guard skips the work and later calls through
        // CallBack can still do it.
        if (CGameWorld.GetApp().LoginAllOk && !isLoginOk)
        {
            InitGameData();
            isLoginOk = true;
        }
        // A nonzero SaveButtonGUide that IsContainGuideButtonId does not recognise is a pending
        // new button. It is cleared to 0 afterwards so it is handled once. At level 1 it is
        // cleared without any fly-in animation.
        if ((CGameWorld.GetUIDataManager().SaveButtonGUide) != 0 && !CGameWorld.GetUIDataManager().IsContainGuideButtonId(CGameWorld.GetUIDataManager().SaveButtonGUide))
        {
            int iLvl = CGameWorld.MainRole().GetLevel();
            if (iLvl > 1)
            {
                SetAddButtonEffect(iLvl);
            }
            CGameWorld.GetUIDataManager().SaveButtonGUide = 0;
        }
        // Runs every frame but only acts when m_regulator reports ready.
        SetSouChongShow();
    }


    private void SetSouChongShow()
    {
        if (m_regulator != null && m_regulator.IsReady())
        {
            if (CGameWorld.MainRole() == null)
            {
                return;
            }
            // The button is shown only for VIP level below 1. For example, VIP 0 shows it and VIP
            // 1 or higher hides it.
            int vipRank = CGameWorld.MainRole().GetVipLv();
            if (souChongButton == null)
            {
                souChongButton = m_allOthersButtons[(int)Other_Button_Type.OBT_SouChong];
            }
            if (null != souChongButton)
            {
                souChongButton.SetActive(vipRank < 1);
            }
        }
    }

    IEnumerator SetSetButtonNextFrame()
    {
        yield return 0;     
    }
    // Use this for initialization
    void Start()
    {

        // Forcing this to false makes the first SetInitState take the spread branch.
        CGameWorld.GetUIDataManager().ShrinkMenuEnable = false;
        InitButtons();

        // Both timers fire immediately and then every second. Each tick method can cancel its own
        // invoke once its gift no longer applies. OnDestroy cancels them by name.
        InvokeRepeating("TickOnlineGift", 0.0f, 1.0f);
        InvokeRepeating("TickHeroGift", 0.0f, 1.0f);
    }
    /// <summary>
    /// Forwards to InitGameData, whose guard makes repeated calls harmless.
    /// </summary>
    void CallBack(System.Object[] args)
    {
        InitGameData();
    }

    /// <summary>
    /// Snaps the bar into the state stored in ShrinkMenuEnable without animating. Tweens are
    /// stopped first so an in-flight MoveTo cannot overwrite the snapped positions.
    /// </summary>
    void SetInitState()
    {
        StopAllItween();
        if (CGameWorld.GetUIDataManager() != null)
        {
            m_isClick = CGameWorld.GetUIDataManager().ShrinkMenuEnable;
            IsMakeClick = m_isClick;
        }
        // Collapsed branch: every guide button is stacked on MainPos, and the system button sits
        // one interval above. Third buttons stack upward: i=0 at 2 × 100 above, i=1 at 100 above.
        if (m_isClick)
        {
            int iBuntionCount = HoriontalButtonGuide.Count;
            for (int i = 0; i < iBuntionCount; i++)
            {
                m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].transform.localPosition = MainPos;
            }
            iBuntionCount = VerticalButtonGuide.Count;
            for (int i = 0; i < iBuntionCount; i++)
            {
                m_allButtons[VerticalButtonGuide[i].m_iButtonIndex].transform.localPosition = MainPos;
            }
            if (m_systemButton != null)
            {
                m_systemButton.transform.localPosition = new Vector3(MainPos.x, VERTICAL_INTERVAL + MainPos.y, MainPos.z);
            }

            for (int i = 0; i < MAX_THR_BUTTON_NUM; i++)
            {
                if (m_allThridButtons[i] != null)
                {
                    m_allThridButtons[i].transform.localPosition = new Vector3(MainPos.x, (MAX_THR_BUTTON_NUM - i) * VERTICAL_INTERVAL + MainPos.y, MainPos.z);
                }
            }
            // Applies the collapsed visibility, rotation and flags as if the shrink animation had
            // just finished.
            OnCompleteFalseRotate();
        }
        else
        {
            // Spread branch: OnCompleteTrueRotate sets the spread flags first. When online, all
            // primary buttons are hidden, and the loops below re-enable only those in a guide
            // list.
            OnCompleteTrueRotate();
            if (CGameWorld.IsGameOnline())
            {
                for (int i = 0; i < MAX_BUTTON_NUM; i++)
                {
                    m_allButtons[i].SetActive(false);
                }
            }
            int iBuntionCount = HoriontalButtonGuide.Count;
            for (int i = 0; i < iBuntionCount; i++)
            {
                m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].SetActive(true);
                // Slot distance is (count − i) intervals, so the first list entry is farthest out.
                // With 3 entries, x offsets are −285, −190 and −95 from MainPos.x.
                m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].transform.localPosition = new Vector3(MainPos.x - Math.Abs(iBuntionCount - i) * HORIZONTAL_INTERVAL, MainPos.y, MainPos.z);
            }
            iBuntionCount = VerticalButtonGuide.Count;
            for (int i = 0; i < iBuntionCount; i++)
            {
                m_allButtons[VerticalButtonGuide[i].m_iButtonIndex].SetActive(true);
                // Same scheme upward. With 2 entries, y offsets are +200 and +100 from MainPos.y.
                m_allButtons[VerticalButtonGuide[i].m_iButtonIndex].transform.localPosition = new Vector3(MainPos.x, MainPos.y + Mathf.Abs(iBuntionCount - i) * VERTICAL_INTERVAL, MainPos.z);
            }
            if (m_systemButton != null)
            {
                m_systemButton.SetActive(false);
                m_systemButton.transform.localPosition = MainPos;
            }
            for (int i = 0; i < MAX_THR_BUTTON_NUM; i++)
            {
                if (m_allThridButtons[i] != null)
                {
                    m_allThridButtons[i].SetActive(false);
                    m_allThridButtons[i].transform.localPosition = MainPos;
                }

            }
            // MakePosition and MakeCollider come from the BT_QiangHua button's spread position.
            MakePosition = m_allButtons[(int)Button_Type.BT_QiangHua].transform.localPosition;
            MakeCollider = m_allButtons[(int)Button_Type.BT_QiangHua].GetComponent<BoxCollider>();

            for (int i = 0; i < MAX_BUTTON_NUM; i++)
            {
                // Null slots are skipped and keep their previous stored value.
                if (m_allButtons[i] != null)
                {
                    m_allButtonVets[i] = m_allButtons[i].transform.localPosition;
                }
            }
        }
    }
    Transform m_mainTransform = null;
    /// <summary>
    /// Caches this.transform on first access.
    /// </summary>
    private Transform CacheMainTrans
    {
        get
        {
            if (m_mainTransform == null)
            {
                m_mainTransform = this.transform;
            }
            return m_mainTransform;
        }

    }
    /// <summary>
    /// Button local positions are set relative to this value. The buttons line up with the menu
    /// only when they share this object's parent space.
    /// </summary>
    private Vector3 MainPos
    {
        get
        {
            return CacheMainTrans.localPosition;
        }

    }
    /// <summary>
    /// 主界面按钮初始化
    /// </summary>
    void InitButtons()
    {
        // Each listener is created with the slot index, and onClickIndex hands that index back.
        // TriggerButtons can therefore cast it straight to Button_Type.
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButtons;
            }
        }
        for (int i = 0; i < (int)Other_Button_Type.OBT_MAX_NUM; i++)
        {
            if (m_allOthersButtons[i] != null)
            {
                UIEventListener.Get(m_allOthersButtons[i], i).onClickIndex += TriggerOtherButtons;
            }

        }
        // OpActivity and red-envelope visibility are decided once here at Start and are not
        // re-evaluated later in this class.
        GameObject opActivity = m_allOthersButtons[(int)Other_Button_Type.OBT_OpActivity];
        if (opActivity != null)
        {
            opActivity.SetActive(IcOpActivityData.Count() > 0);
        }
        GameObject gethongbao = m_allOthersButtons[(int)Other_Button_Type.OBT_RedEnvelope];
        if (null != gethongbao)
        {
            gethongbao.SetActive(IcOpActivityManager.IsOpenUI(EActivityUIType.ERedEnvelope));
        }

        for (int i = 0; i < MAX_THR_BUTTON_NUM; i++)
        {
            if (m_allThridButtons[i] != null)
            {
                UIEventListener.Get(m_allThridButtons[i], i).onClickIndex += TriggerThridButton;
            }

        }
        // The system button uses the plain onClick event, with -1 as its index.
        if (m_systemButton != null)
        {
            UIEventListener.Get(m_systemButton, -1).onClick += TriggerSystemButton;
        }
    }

    /// <summary>
    /// The seven-day button needs the activity UI open and IsNew7Day true. The hero-gift button
    /// additionally needs the JiHuo state and must not yet have LiBao_0. TickHeroGift keeps both
    /// conditions in sync afterwards.
    /// </summary>
    void InitQiRiMenu()
    {
        //七日活动菜单
        GameObject QiRiMenu = m_allOthersButtons[(int)Other_Button_Type.OBT_QiRiActivity];
        if (null != QiRiMenu)
        {
            QiRiMenu.SetActive(IcOpActivityManager.IsOpenUI(EActivityUIType.EQiRiActivity) && CGameWorld.MainRole().IsNew7Day());
        }

        GameObject HeroMenu = m_allOthersButtons[(int)Other_Button_Type.OBT_HeroGift];
        if (null != HeroMenu)
        {
            HeroMenu.SetActive(IcOpActivityManager.IsOpenUI(EActivityUIType.EQiRiActivity) && CGameWorld.MainRole().IsNew7Day()
                && CGameWorld.MainRole().IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_JiHuo) && !CGameWorld.MainRole().IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_0));
        }
    }

    /// <summary>
    /// Removes exactly the delegates added in InitButtons, using the same index per slot, and stops
    /// both repeating timers.
    /// </summary>
    void OnDestroy()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButtons;
            }
        }
        for (int i = 0; i < (int)Other_Button_Type.OBT_MAX_NUM; i++)
        {
            if (m_allOthersButtons[i] != null)
            {
                UIEventListener.Get(m_allOthersButtons[i], i).onClickIndex -= TriggerOtherButtons;
            }

        }
        for (int i = 0; i < MAX_THR_BUTTON_NUM; i++)
        {
            if (m_allThridButtons[i] != null)
            {
                UIEventListener.Get(m_allThridButtons[i], i).onClickIndex -= TriggerThridButton;
            }

        }
        if (m_systemButton != null)
        {
            UIEventListener.Get(m_systemButton, -1).onClick -= TriggerSystemButton;
        }
        CancelInvoke("TickOnlineGift");
        CancelInvoke("TickHeroGift");
    }

    /// <summary>
    /// Primary-button router. Clicks are ignored while CGameWorld.CanLongerClick is false. Most
    /// cases hide the current map window, show a named panel, and some then advance the new-player
    /// guide.
    /// </summary>
    void TriggerButtons(GameObject go, int iIndex)
    {
        if (!CGameWorld.CanLongerClick)
        {
            return;
        }

        Button_Type eType = (Button_Type)(iIndex);
        switch (eType)
        {
            case Button_Type.BT_JueSe:
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                IcCommonUIManager.Instance.ShowWindow("zhaohuanpanel", EWindowOpenType.EWT_None);
                if (IcNewGuideManagerUI.Instance.IsInNewGuild && IcNewGuideManagerUI.Instance != null)
                {
                    IcNewGuideManagerUI.Instance.HandleGuild();
                }
                break;
            case Button_Type.BT_BeiBao:
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                IcCommonUIManager.Instance.ShowWindow("equippanel", EWindowOpenType.EWT_None);
                if (IcNewGuideManagerUI.Instance != null)
                {
                    IcNewGuideManagerUI.Instance.HandleGuild();
                }
                break;
            case Button_Type.BT_QiangHua:
                // ShowWindow runs before SetWindow here. If IsCanStrength finds a servant, it is
                // stored as SelectRole and the same panel is shown again.
                IcCommonUIManager.Instance.ShowWindow("makenewpanel", EWindowOpenType.EWT_None);
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                IcRole role = null;
                if (IsCanStrength(out role))
                {
                    CGameWorld.GetUIDataManager().SelectRole = role;
                    IcCommonUIManager.Instance.ShowWindow("makenewpanel", EWindowOpenType.EWT_None);
                }
                if (IcNewGuideManagerUI.Instance != null)
                {
                    IcNewGuideManagerUI.Instance.HandleGuild();
                }
                break;
            case Button_Type.BT_BeiZhan:
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                IcCommonUIManager.Instance.ShowWindow("zhenpanel", EWindowOpenType.EWT_None);
                if (IcNewGuideManagerUI.Instance != null)
                {
                    IcNewGuideManagerUI.Instance.HandleGuild();
                }
                break;
            case Button_Type.BT_Shop:
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                IcCommonUIManager.Instance.ShowWindow("shoppanel", EWindowOpenType.EWT_None);
                break;
            case Button_Type.BT_ZhaoHuan:
                // An existing lottery window is deleted first, so ShowWindow below builds it anew.
                if (null != IcCommonUIManager.Instance.LotteryUIManage)
                {
                    IcCommonUIManager.Instance.DeleteWindow("lotterypanel");
                }
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                IcCommonUIManager.Instance.ShowWindow("lotterypanel", EWindowOpenType.EWT_None);
                if (IcNewGuideManagerUI.Instance != null)
                {
                    IcNewGuideManagerUI.Instance.HandleGuild();
                }
                break;
            case Button_Type.BT_HuoDong:
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None);
                break;
            case Button_Type.BT_SheJiao:
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                IcCommonUIManager.Instance.ShowWindow("socialitypanel", EWindowOpenType.EWT_None);
                break;
            case Button_Type.BT_GongHui:
                // Level gate: if the panel's required level is 15 and the role is level 12, a
                // formatted message is pushed and nothing opens. A guild id below 1 opens
                // guildpanel and clears BGuildFirstTime; otherwise myguildpanel opens.
                int iOpenLvl = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_GongHui);
                if (CGameWorld.MainRole().GetLevel() < iOpenLvl)
                {
                    string sMsg = string.Format(Language.Get("Open_GongHui_Level"), iOpenLvl);
                    IcMessageQueue.PushMessage(sMsg);
                    return;
                }

                if (CGameWorld.MainRole().m_iGuildId < 1)
                {
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                    IcCommonUIManager.Instance.ShowWindow("guildpanel", EWindowOpenType.EWT_None);
                    CGameWorld.GetUIDataManager().BGuildFirstTime = false;
                }
                else
                {
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                    IcCommonUIManager.Instance.ShowWindow("myguildpanel", EWindowOpenType.EWT_None);
                }
                break;
        }
    }
    /// <summary>
    /// Routes secondary buttons. Several share one panel: opActivity is reused by OnlineGift and
    /// LimitedMall, which first set gotoTarget, while OpActivity does not set it. QiRiActivity
    /// serves two buttons, and chargepanel serves both ChongZhi and SouChong.
    /// </summary>
    void TriggerOtherButtons(GameObject go, int iIndex)
    {
        Other_Button_Type eType = (Other_Button_Type)(iIndex);
        switch (eType)
        {
            case Other_Button_Type.OBT_HuoYue:
                // Same level gate as the guild button. Below the required level, only a message is
                // pushed.
                int huoYueLvl = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HuoYue);
                if (CGameWorld.MainRole().GetLevel() < huoYueLvl)
                {
                    string sMsg = string.Format(Language.Get("Open_HuoYue_Level"), huoYueLvl);
                    IcMessageQueue.PushMessage(sMsg);
                    return;
                }
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_HuoYue;
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                IcCommonUIManager.Instance.ShowWindow("libaopanel", EWindowOpenType.EWT_None);
                break;
            case Other_Button_Type.OBT_JingJi:
                int jingjiLvl = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_JinjiChang);
                if (CGameWorld.MainRole().GetLevel() < jingjiLvl)
                {
                    string sMsg = string.Format(Language.Get("Open_JinJiChang_Level"), jingjiLvl);
                    IcMessageQueue.PushMessage(sMsg);
                    return;
                }
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None);
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_JinjiChang;
                break;
            case Other_Button_Type.OBT_PaiMing:
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                IcCommonUIManager.Instance.ShowWindow("rankingpanel", EWindowOpenType.EWT_None);
                break;
            case Other_Button_Type.OBT_OnlineGift:
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_OnlineGift;
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                IcCommonUIManager.Instance.ShowWindow("opActivity", EWindowOpenType.EWT_None);
                break;
            case Other_Button_Type.OBT_ChongZhi:
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                IcCommonUIManager.Instance.ShowWindow("chargepanel", EWindowOpenType.EWT_None);
                break;
            case Other_Button_Type.OBT_OpActivity:
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                IcCommonUIManager.Instance.ShowWindow("opActivity", EWindowOpenType.EWT_None);
                break;
            case Other_Button_Type.OBT_LimitedMall:
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_MallQuota;
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                IcCommonUIManager.Instance.ShowWindow("opActivity", EWindowOpenType.EWT_None);
                break;
            case Other_Button_Type.OBT_QiRiActivity:
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                IcCommonUIManager.Instance.ShowWindow("QiRiActivity", EWindowOpenType.EWT_None);
                break;
            case Other_Button_Type.OBT_HeroGift:
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                IcCommonUIManager.Instance.ShowWindow("QiRiActivity", EWindowOpenType.EWT_None);
                break;
            case Other_Button_Type.OBT_Chat:
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                IcCommonUIManager.Instance.ShowWindow("citychat", EWindowOpenType.EWT_None);
                break;
            case Other_Button_Type.OBT_XiaoZhuShou:
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                IcCommonUIManager.Instance.ShowWindow("aidepanel", EWindowOpenType.EWT_None);
                if (IcNewGuideManagerUI.Instance != null)
                {
                    IcNewGuideManagerUI.Instance.HandleGuild();
                }
                break;
            case Other_Button_Type.OBT_GongGao:
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                IcCommonUIManager.Instance.ShowWindow("announcepanel", EWindowOpenType.EWT_None);
                break;
            case Other_Button_Type.OBT_RedEnvelope:
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                IcCommonUIManager.Instance.ShowWindow("redenvelopePanel", EWindowOpenType.EWT_None);
                break;
            case Other_Button_Type.OBT_SouChong:
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                IcCommonUIManager.Instance.ShowWindow("chargepanel", EWindowOpenType.EWT_None);
                break;
        }
    }
    /// <summary>
    /// Third-row buttons visible in the collapsed state. The shop and system entries mirror BT_Shop
    /// and the system button.
    /// </summary>
    void TriggerThridButton(GameObject go, int iIndex)
    {
        Thrid_Button_Type eType = (Thrid_Button_Type)(iIndex);
        switch (eType)
        {
            case Thrid_Button_Type.TBT_Shop:
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                IcCommonUIManager.Instance.ShowWindow("shoppanel", EWindowOpenType.EWT_None);
                break;
            case Thrid_Button_Type.TBT_System:
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                IcCommonUIManager.Instance.ShowWindow("systempanel", EWindowOpenType.EWT_None);
                break;
        }
    }
    /// <summary>
    /// Opens the same panel as TBT_System.
    /// </summary>
    void TriggerSystemButton(GameObject go)
    {
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("systempanel", EWindowOpenType.EWT_None);
    }

    /// <summary>
    /// Adds the button for a newly reached level. The new button takes the slot of the highest-id
    /// guide on its axis, and every guide up to that id moves one interval outward. If no such
    /// guide exists, the slot goes one beyond the list's end. The slot is stored, the fly-in
    /// starts, and the role manager records the level.
    /// </summary>
    public void SetAddButtonEffect(int ilvl)
    {
        IcButtonGuide guide = CGameWorld.GetRoleManager().GetButtonGuideBaseLvl(ilvl);
        if (guide != null)
        {
            StopAllItween();
            bool bIsHorizonl = false;
            // bIsHorizonl says which axis the new button belongs to, and it picks both the shift
            // direction and the fallback slot below.
            IcButtonGuide lastGuide = CGameWorld.GetRoleManager().GetMaxGuideIdButtonBaseLvl(ilvl, out bIsHorizonl);
            Vector3 localPosition = Vector3.zero;
            if (lastGuide != null)
            {
                // Read before the loop moves that button, so the new button inherits its old slot.
                localPosition = m_allButtons[lastGuide.m_iButtonIndex].transform.localPosition;
                if (bIsHorizonl)
                {
                    int horizonlCount = HoriontalButtonGuide.Count;
                    for (int i = 0; i < horizonlCount; i++)
                    {
                        if (HoriontalButtonGuide[i].m_iGuideId <= lastGuide.m_iGuideId)
                        {
                            // Snapping to the stored slot first makes the shift start from a
                            // settled position even if an earlier tween was stopped midway. The
                            // stored slot then moves 95 units further left, and the tween takes
                            // 0.2 s to get there.
                            m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].transform.localPosition = m_allButtonVets[HoriontalButtonGuide[i].m_iButtonIndex];
                            m_allButtonVets[HoriontalButtonGuide[i].m_iButtonIndex] = new Vector3(m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].transform.localPosition.x - HORIZONTAL_INTERVAL, MainPos.y, MainPos.z);
                            iTween.MoveTo(m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex], iTween.Hash("x", (m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].transform.localPosition.x - HORIZONTAL_INTERVAL), "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.linear));
                        }
                    }
                }
                else
                {
                    int verticalCount = VerticalButtonGuide.Count;
                    for (int i = 0; i < verticalCount; i++)
                    {
                        if (VerticalButtonGuide[i].m_iGuideId <= lastGuide.m_iGuideId)
                        {
                            m_allButtons[VerticalButtonGuide[i].m_iButtonIndex].transform.localPosition = m_allButtonVets[VerticalButtonGuide[i].m_iButtonIndex];
                            // Vertical counterpart: stored slot and tween target move 100 units
                            // up.
                            m_allButtonVets[VerticalButtonGuide[i].m_iButtonIndex] = new Vector3(MainPos.x, m_allButtons[VerticalButtonGuide[i].m_iButtonIndex].transform.localPosition.y + VERTICAL_INTERVAL, MainPos.z);
                            iTween.MoveTo(m_allButtons[VerticalButtonGuide[i].m_iButtonIndex], iTween.Hash("y", (m_allButtons[VerticalButtonGuide[i].m_iButtonIndex].transform.localPosition.y + VERTICAL_INTERVAL), "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.linear));
                        }
                    }
                }
            }
            else
            {
                StopAllItween();
                if (bIsHorizonl)
                {
                    // Fallback slot is one beyond the current list. With 2 horizontal guides, x =
                    // MainPos.x − 3 × 95 = −285 from the root.
                    int horizonlCount = HoriontalButtonGuide.Count + 1;
                    localPosition = new Vector3(MainPos.x - HORIZONTAL_INTERVAL * horizonlCount, MainPos.y, MainPos.z);
                }
                else
                {
                    int verticalCount = VerticalButtonGuide.Count + 1;
                    localPosition = new Vector3(MainPos.x, VERTICAL_INTERVAL * verticalCount + MainPos.y, MainPos.z);
                }
            }
            // Stored before the fly-in so later shifts treat this slot as the button's resting
            // place.
            m_allButtonVets[guide.m_iButtonIndex] = localPosition;
            SetDynamicButton(m_allButtons[guide.m_iButtonIndex], guide.m_iButtonIndex, localPosition);
            CGameWorld.GetRoleManager().SetCurrentLvlButtonGuide(CGameWorld.MainRole().GetLevel());
        }
    }

    /// <summary>
    /// Only guide-list buttons are stopped. The system and third-row buttons keep any running
    /// tween.
    /// </summary>
    void StopAllItween()
    {
        int horizonlCount = HoriontalButtonGuide.Count;
        for (int i = 0; i < horizonlCount; i++)
        {
            iTween.Stop(m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex]);
        }
        int verticalCount = VerticalButtonGuide.Count;
        for (int i = 0; i < verticalCount; i++)
        {
            iTween.Stop(m_allButtons[VerticalButtonGuide[i].m_iButtonIndex]);
        }
    }
    /// <summary>
    /// Starts the fly-in, spawns the highlight effect at the target slot under the button's parent,
    /// schedules its removal, and marks the button's guide sprite while a new-player guide is
    /// running.
    /// </summary>
    void SetDynamicButton(GameObject go, int iIndex, Vector3 v)
    {
        StartCoroutine(MoveButton(iIndex, v));
        SetButtonBg(true);
        if (m_dynamicButtonEffect != null)
        {

            m_buttonEffect[iIndex] = CUtil.AddChild(go.transform.parent.gameObject, m_dynamicButtonEffect);
            m_buttonEffect[iIndex].transform.localPosition = v;
            // Scale is set to (100, 100, 1) as is.
            m_buttonEffect[iIndex].transform.localScale = new Vector3(100f, 100f, 1);

            StartCoroutine(DeleteEffect(m_buttonEffect[iIndex], iIndex, v));
        }
        if (IcNewGuideManagerUI.Instance.IsInNewGuild)
        {
            IcGuideSpriteUI guideExcla = go.GetComponentInChildren<IcGuideSpriteUI>();
            if (guideExcla != null)
            {
                guideExcla.SetNewGuide();
            }
        }

    }

    /// <summary>
    /// The move effect is parented to the button so it travels with it. The button starts at (−w/2
    /// + 55, h/2 + 75, −10) from the screen vector; on 1280×720 that is (−585, 435, −10). It waits
    /// 1 s, then tweens to v over 1 s.
    /// </summary>
    IEnumerator MoveButton(int iIndex, Vector3 v)
    {
        GameObject moveEffect = null;
        if (m_moveEffect != null)
        {
            moveEffect = CUtil.AddChild(m_allButtons[iIndex], m_moveEffect);
            m_buttonMoveEffect[iIndex] = moveEffect;
        }
        m_allButtons[iIndex].SetActive(true);
        Vector2 screenVector = CGameWorld.GetUIDataManager().GetScreenVector();
        m_allButtons[iIndex].transform.localPosition = new Vector3(-screenVector.x / 2 + 55, screenVector.y / 2 + 75, -10);
        yield return new WaitForSeconds(1);
        iTween.MoveTo(m_allButtons[iIndex], iTween.Hash("position", v, "time", 1f, "islocal", true, "easetype", iTween.EaseType.linear));

        StartCoroutine(DeleteMoveEffect(moveEffect, iIndex));
    }
    /// <summary>
    /// SetDynamicButton starts this in the same frame as MoveButton, whose 1 s wait plus 1 s tween
    /// has elapsed by 2.01 s. The button is then forced onto v, and the effect is removed 0.8 s
    /// later.
    /// </summary>
    IEnumerator DeleteEffect(GameObject effect, int iIndex, Vector3 v)
    {
        yield return new WaitForSeconds(2.01f);
        m_allButtons[iIndex].SetActive(true);
        m_allButtons[iIndex].transform.localPosition = v;
        yield return new WaitForSeconds(0.8f);
        if (effect != null)
        {
            CUtil.Destroy(effect);
        }

        SetButtonBg(false);
    }

    IEnumerator DeleteMoveEffect(GameObject moveEffect, int iIndex)
    {
        yield return new WaitForSeconds(1.5f);
        if (moveEffect != null)
        {
            CUtil.Destroy(moveEffect);
            // The array slot is destroyed too, since MoveButton stores the same object there.
            CUtil.Destroy(m_buttonMoveEffect[iIndex]);
        }
    }


    /// <summary>
    /// Above level 20, or when the level has no guide, the guides are reseeded, unless a new-player
    /// guide is running. Effects left by interrupted animations are destroyed.
    /// </summary>
    void OnEnable()
    {
        if (CGameWorld.MainRole() != null && !IcNewGuideManagerUI.Instance.IsInNewGuild)
        {
            int iLvl = CGameWorld.MainRole().GetLevel();
            if (iLvl > 20 || CGameWorld.GetRoleManager().GetButtonGuideBaseLvl(iLvl) == null)
            {
                CGameWorld.GetRoleManager().SetInitButtonGuide(iLvl);
            }
        }
        SetButtonBg(false);
        for (int iIndex = 0; iIndex < MAX_BUTTON_NUM; iIndex++)
        {
            if (m_buttonEffect[iIndex] != null)
            {
                CUtil.Destroy(m_buttonEffect[iIndex]);
            }
            if (m_buttonMoveEffect[iIndex] != null)
            {
                CUtil.Destroy(m_buttonMoveEffect[iIndex]);
            }
        }
        // A collapsed menu is reset to spread. ShrinkMenuEnable is cleared before SetInitState
        // reads it, so that call takes the spread branch.
        if (CGameWorld.GetUIDataManager().ShrinkMenuEnable)
        {
            CGameWorld.GetUIDataManager().ShrinkMenuEnable = false;
            StartCoroutine(SetInitStateNextFrame());
        }
        else
        {
            // Same spread placement as SetInitState, but the rotation, flags and m_allButtonVets
            // are left untouched.
            if (CGameWorld.IsGameOnline())
            {
                for (int i = 0; i < MAX_BUTTON_NUM; i++)
                {
                    m_allButtons[i].SetActive(false);
                }
            }
            int iBuntionCount = HoriontalButtonGuide.Count;
            for (int i = 0; i < iBuntionCount; i++)
            {
                m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].SetActive(true);
                m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].transform.localPosition = new Vector3(MainPos.x - Math.Abs(iBuntionCount - i) * HORIZONTAL_INTERVAL, MainPos.y, MainPos.z);
            }

            iBuntionCount = VerticalButtonGuide.Count;
            for (int i = 0; i < iBuntionCount; i++)
            {
                m_allButtons[VerticalButtonGuide[i].m_iButtonIndex].SetActive(true);
                m_allButtons[VerticalButtonGuide[i].m_iButtonIndex].transform.localPosition = new Vector3(MainPos.x, MainPos.y + Mathf.Abs(iBuntionCount - i) * VERTICAL_INTERVAL, MainPos.z);
            }
        }
    }


    void OnDisable()
    {

    }

    /// <summary>
    /// Both lists are read from the role manager on every access, so each loop sees the current
    /// counts.
    /// </summary>
    List<IcButtonGuide> HoriontalButtonGuide
    {
        get
        {
            return CGameWorld.GetRoleManager().HorizontalButtonGuides;
        }
    }
    List<IcButtonGuide> VerticalButtonGuide
    {

        get
        {
            return CGameWorld.GetRoleManager().VerticalButtonGuides;
        }

    }

    /// <summary>
    /// Toggle. While collapsed, guides are reseeded from the level before spreading, so newly
    /// unlocked entries get slots. While spread, it shrinks.
    /// </summary>
    void OnClick()
    {
        if (m_isClick)
        {
            if (CGameWorld.MainRole() != null)
            {
                int iLvl = CGameWorld.MainRole().GetLevel();
                CGameWorld.GetRoleManager().SetInitButtonGuide(iLvl);
            }
            SetSpreadButtons();

        }
        else
        {
            SetShrinkButtons();
        }
    }
    /// <summary>
    /// Each button's time is (count − i) × 0.05 s for a distance of (count − i) intervals, so all
    /// move at the same speed. With 3 horizontal entries, the farthest travels 285 units in 0.15 s.
    /// </summary>
    void SetSpreadButtons()
    {
        int iButtonCount = HoriontalButtonGuide.Count;
        for (int i = 0; i < iButtonCount; i++)
        {
            if (m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex] != null)
            {
                iTween.MoveTo(m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex], iTween.Hash("x", MainPos.x - Math.Abs(iButtonCount - i) * HORIZONTAL_INTERVAL, "time", Math.Abs(iButtonCount - i) * TIME_INTERVAL, "islocal", true, "easetype", iTween.EaseType.linear));
            }
        }
        iButtonCount = VerticalButtonGuide.Count;
        for (int i = 0; i < iButtonCount; i++)
        {
            if (m_allButtons[VerticalButtonGuide[i].m_iButtonIndex] != null)
            {
                iTween.MoveTo(m_allButtons[VerticalButtonGuide[i].m_iButtonIndex], iTween.Hash("y", MainPos.y + Math.Abs(iButtonCount - i) * VERTICAL_INTERVAL, "time", Math.Abs(iButtonCount - i) * TIME_INTERVAL, "islocal", true, "easetype", iTween.EaseType.linear));
            }
        }

        // iButtonCount now holds the vertical count, so the rotation lasts 0.05 s per vertical
        // guide. The onstart and oncomplete callbacks switch visibility and flags.
        iTween.RotateTo(m_rotateObj, iTween.Hash("z", 180f, "islocal", true, "time", TIME_INTERVAL * iButtonCount, "onstart", "OnStartTrueRotate", "onstarttarget", gameObject,
            "oncomplete", "OnCompleteTrueRotate", "oncompletetarget", gameObject));

        if (m_systemButton != null)
        {
            // At least one interval of time, so the system-button tween is not given zero duration
            // when there are no vertical guides.
            int iVel = iButtonCount == 0 ? 1 : iButtonCount;
            iTween.MoveTo(m_systemButton, iTween.Hash("y", MainPos.y, "time", iVel * TIME_INTERVAL, "islocal", true, "easetype", iTween.EaseType.linear));
        }
        for (int i = 0; i < MAX_THR_BUTTON_NUM; i++)
        {
            if (m_allThridButtons[i] != null)
            {
                int iFlag = MAX_THR_BUTTON_NUM;
                // Third buttons drop to MainPos.y. Button i starts after i × 0.05 s and moves for
                // (2 − i) × 0.05 s, so both finish at 0.1 s.
                iTween.MoveTo(m_allThridButtons[i], iTween.Hash("y", MainPos.y, "time", (iFlag - i) * TIME_INTERVAL, "delay", i * TIME_INTERVAL, "islocal", true, "easetype", iTween.EaseType.linear));
            }
        }
    }
    public bool IsClick
    {
        get
        {
            return m_isClick;
        }
    }

    private Vector3 MakePosition
    {
        get;
        set;
    }
    private BoxCollider MakeCollider
    {
        get;
        set;
    }
    private bool IsMakeClick
    {
        get;
        set;
    }

    /// <summary>
    /// The cover collider is on for the whole rotation. Guide buttons are shown now so they are
    /// visible while sliding out, and the system button is hidden.
    /// </summary>
    void OnStartTrueRotate()
    {
        m_covercollider.enabled = true;
        int iBuntionCount = HoriontalButtonGuide.Count;
        for (int i = 0; i < iBuntionCount; i++)
        {
            m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].SetActive(true);
        }
        iBuntionCount = VerticalButtonGuide.Count;
        for (int i = 0; i < iBuntionCount; i++)
        {
            m_allButtons[VerticalButtonGuide[i].m_iButtonIndex].SetActive(true);
        }

        if (m_systemButton != null)
        {
            m_systemButton.SetActive(false);
        }
    }

    /// <summary>
    /// Final spread state: flags cleared, rotation snapped to 180, cover collider off, operate tip
    /// refreshed, third buttons hidden.
    /// </summary>
    void OnCompleteTrueRotate()
    {


        m_isClick = false;
        IsMakeClick = m_isClick;

        // Index 2 is Button_Type.BT_QiangHua.
        MakePosition = m_allButtons[2].transform.localPosition;
        MakeCollider = m_allButtons[2].GetComponent<BoxCollider>();

        if (CGameWorld.GetUIDataManager() != null)
        {
            CGameWorld.GetUIDataManager().ShrinkMenuEnable = m_isClick;
        }
        m_rotateObj.transform.localEulerAngles = new Vector3(0, 0, 180);
        m_covercollider.enabled = false;
        if (IcCommonUIManager.Instance.CityHandUIManage != null)
        {
            IcCommonUIManager.Instance.CityHandUIManage.SetOperateTip();
        }
        for (int i = 0; i < MAX_THR_BUTTON_NUM; i++)
        {
            if (m_allThridButtons[i] != null)
            {
                m_allThridButtons[i].SetActive(false);
            }

        }
    }


    void OnStartFalseRotate()
    {
        m_covercollider.enabled = true;
    }

    /// <summary>
    /// Final collapsed state. SetThridShop runs after the loop that shows every third button, so it
    /// can hide the shop again when guide 5 is not shown.
    /// </summary>
    void OnCompleteFalseRotate()
    {
        m_isClick = true;
        IsMakeClick = m_isClick;
        if (CGameWorld.GetUIDataManager() != null)
        {
            CGameWorld.GetUIDataManager().ShrinkMenuEnable = m_isClick;
        }
        m_rotateObj.transform.localEulerAngles = new Vector3(0, 0, 0);
        int iBuntionCount = HoriontalButtonGuide.Count;
        for (int i = 0; i < iBuntionCount; i++)
        {
            m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].SetActive(false);
        }
        iBuntionCount = VerticalButtonGuide.Count;
        for (int i = 0; i < iBuntionCount; i++)
        {
            m_allButtons[VerticalButtonGuide[i].m_iButtonIndex].SetActive(false);
        }

        for (int i = 0; i < MAX_THR_BUTTON_NUM; i++)
        {
            if (m_allThridButtons[i] != null)
            {
                m_allThridButtons[i].SetActive(true);
            }

        }

        SetThridShop();
        if (m_systemButton != null)
        {
            m_systemButton.SetActive(true);
        }
        m_covercollider.enabled = false;
        if (IcCommonUIManager.Instance.CityHandUIManage != null)
        {
            IcCommonUIManager.Instance.CityHandUIManage.SetOperateTip();
        }
    }
    /// <summary>
    /// TriggerStrengthButton needs IsMakeClick set true first. With m_isClick false, as when
    /// spread, it hides m_strengthFortyLvlParent and flips IsMakeClick back to false.
    /// </summary>
    void SetShrinkButtons()
    {
        IsMakeClick = true;
        TriggerStrengthButton();
        int iButtonCount = HoriontalButtonGuide.Count;
        for (int i = 0; i < iButtonCount; i++)
        {
            if (m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex] != null)
            {
                // Delay i × 0.05 s plus time (count − i) × 0.05 s ends at count × 0.05 s for every
                // i. With 3 entries, i=0 runs 0 to 0.15 s and i=2 runs 0.1 to 0.15 s.
                iTween.MoveTo(m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex], iTween.Hash("x", MainPos.x, "time", Math.Abs(iButtonCount - i) * TIME_INTERVAL, "delay", i * TIME_INTERVAL, "islocal", true, "easetype", iTween.EaseType.linear));
            }
        }
        iButtonCount = VerticalButtonGuide.Count;
        for (int i = 0; i < iButtonCount; i++)
        {
            if (m_allButtons[VerticalButtonGuide[i].m_iButtonIndex] != null)
            {
                iTween.MoveTo(m_allButtons[VerticalButtonGuide[i].m_iButtonIndex], iTween.Hash("y", MainPos.y, "time", Math.Abs(iButtonCount - i) * TIME_INTERVAL, "delay", i * TIME_INTERVAL, "islocal", true, "easetype", iTween.EaseType.linear));
            }
        }
        // Duration here is 0.05 s per horizontal guide.
        iTween.RotateTo(m_rotateObj, iTween.Hash("z", 0f, "islocal", true, "time", TIME_INTERVAL * HoriontalButtonGuide.Count, "onstart", "OnStartFalseRotate", "onstarttarget", gameObject,
            "oncomplete", "OnCompleteFalseRotate", "oncompletetarget", gameObject));
        if (m_systemButton != null)
        {
            int iVel = iButtonCount == 0 ? 1 : iButtonCount;
            iTween.MoveTo(m_systemButton, iTween.Hash("y", VERTICAL_INTERVAL + MainPos.y, "time", iVel * TIME_INTERVAL, "islocal", true, "easetype", iTween.EaseType.linear));
        }
        for (int i = 0; i < MAX_THR_BUTTON_NUM; i++)
        {
            int iFlag = MAX_THR_BUTTON_NUM;
            if (m_allThridButtons[i] != null)
            {
                // Third buttons rise back to the collapsed stack: i=0 to 200 above MainPos.y and
                // i=1 to 100 above.
                iTween.MoveTo(m_allThridButtons[i], iTween.Hash("y", VERTICAL_INTERVAL * (iFlag - i) + MainPos.y, "time", (iFlag - i) * TIME_INTERVAL, "islocal", true, "easetype", iTween.EaseType.linear));
            }

        }


    }

    /// <summary>
    /// Checks formation servant slots 0, 1 and 2 in order and returns the first one whose
    /// IsCanStrength is true. pRole stays null when none qualifies.
    /// </summary>
    bool IsCanStrength(out IcRole pRole)
    {

        pRole = null;
        for (int i = 0; i < 3; i++)
        {
            IcRole role = CGameWorld.MainRole().GetZhenServant(i);
            if (role != null && role.IsCanStrength())
            {
                pRole = role;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Does nothing while collapsed. Otherwise m_strengthFortyLvlParent is shown exactly when
    /// IsMakeClick was false, and the flag is then inverted.
    /// </summary>
    void TriggerStrengthButton()
    {
        if (IsClick)
        {
            return;
        }
        if (m_strengthFortyLvlParent != null)
        {
            m_strengthFortyLvlParent.SetActive(!IsMakeClick);
        }
        IsMakeClick = !IsMakeClick;
    }


    /// <summary>
    /// Guide id 5 is passed as is. Only slot 0 (TBT_Shop) is affected.
    /// </summary>
    public void SetThridShop()
    {
        if (m_allThridButtons[0] != null)
        {
            bool bShow = CGameWorld.GetRoleManager().IsButtonGuideShow(5);
            m_allThridButtons[0].SetActive(bShow);
        }
    }
    [SerializeField]
    private GameObject m_systemButton;
    /// <summary>
    /// m_rotateObj is turned to z = 180 for spread and 0 for collapsed. m_covercollider is enabled
    /// only while a rotation is running.
    /// </summary>
    [SerializeField]
    private GameObject m_rotateObj;
    [SerializeField]
    private BoxCollider m_covercollider;
    [SerializeField]
    private GameObject m_dynamicButtonEffect;
    [SerializeField]
    private GameObject m_moveEffect;
    private bool m_isClick = false;
    private bool m_isMakeClick = false;


    [SerializeField]
    private GameObject m_strengthFortyLvlParent = null;

    /// <summary>
    /// 礼包倒计时
    /// </summary>
    [SerializeField]
    private UILabel m_timeOnlineGift;
    [SerializeField]
    private UILabel m_timeHeroGift;
    /// <summary>
    /// Runs every second. With no OnlineGift activity, the button is hidden and this timer cancels
    /// itself. If no gift exists for onlineGiftIndex, the button is hidden but the timer keeps
    /// running.
    /// </summary>
    private void TickOnlineGift()
    {
        if (m_timeOnlineGift == null)
        {
            return;
        }
        GameObject menu = m_allOthersButtons[(int)Other_Button_Type.OBT_OnlineGift];
        if (menu == null)
        {
            return;
        }
        if (!IcOpActivityData.HasActivity(eOperatingActivity.OnlineGift))
        {
            if (menu.activeSelf)
            {
                menu.SetActive(false);
            }
            CancelInvoke("TickOnlineGift");
            return;
        }
        string time = "00:00:00";
        stOnlineGift gift = CGameWorld.GetItemManager().GetOnlineGift(IcOpActivityData.onlineGiftIndex);
        if (gift != null)
        {
            if (!menu.activeSelf)
            {
                menu.SetActive(true);
            }
            // Remaining = iNeedTime − elapsed since onlineGiftGetTime. For iNeedTime 600, get time
            // 1000 and server time 1250: spend 250, left 350, shown in green.
            int spend = CGameWorld.GetApp().serverTime - IcOpActivityData.onlineGiftGetTime;
            // A server time earlier than the get time gives 0 elapsed, so left never exceeds
            // iNeedTime.
            spend = Mathf.Max(0, spend);
            int left = gift.iNeedTime - spend;
            left = Mathf.Max(0, left);
            if (left > 0)
            {
                m_timeOnlineGift.enabled = true;
                time = CUtil.GetFromTimeNum(left, false);
                m_timeOnlineGift.color = Color.green;
                m_timeOnlineGift.text = time;
            }
            else
            {
                // At zero the label is hidden but the button stays visible.
                m_timeOnlineGift.enabled = false;

            }
        }
        else if (menu.activeSelf)
        {
            menu.SetActive(false);
        }
    }

    /// <summary>
    /// Returns without changing the button while the seven-day UI is closed, IsNew7Day is false, or
    /// JiHuo is unset. Once LiBao_0 is set, the button is hidden and the timer stops for good.
    /// </summary>
    void TickHeroGift()
    {
        if (m_timeHeroGift == null) { return; }

        if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EQiRiActivity) || !CGameWorld.MainRole().IsNew7Day())
        { return; }

        if (!CGameWorld.MainRole().IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_JiHuo)) { return; }

        GameObject menu = m_allOthersButtons[(int)Other_Button_Type.OBT_HeroGift];
        if (null == menu) { return; }
        if (CGameWorld.MainRole().IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_0))
        {
            if (menu.activeSelf)
            {
                menu.SetActive(false);
            }
            CancelInvoke("TickHeroGift");
            return;
        }
        if (!menu.activeSelf)
        {
            menu.SetActive(true);
        }

        // With LiBao_0_Can set, the label is blanked. Otherwise it shows the
        // GetDistanceZeroTime(true) value, formatted.
        if (CGameWorld.MainRole().IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_0_Can))
        {
            m_timeHeroGift.text = string.Empty;
        }
        else
        {
            m_timeHeroGift.text = CUtil.GetFromTimeNum(CUtil.GetDistanceZeroTime(true), false);
        }
    }

    [SerializeField]
    private UISprite m_buttonBg;

    private void SetButtonBg(bool bShow)
    {
    }

}
