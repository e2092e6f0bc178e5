/*
 * Drives the panel for one land of the world map: its level nodes and the dotted paths between
 * them, star progress, three treasure boxes, two secret-realm entries, a normal/hard mode switch,
 * paging through groups of ten levels, and stepping to a neighbouring land. Callers enter through
 * OpenLandByDir, which stores land, mode and group, then routes through the easy or hard click
 * handler so that TriggerModeEvent and SetModeEvent redraw everything. m_landId, m_selMode and
 * m_group are the shared state every redraw reads, and IcWorldMap.instance supplies level lists,
 * unlock rules and box data. Click handlers are wired in Start, and UpdateFromServer repaints
 * after a box award.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcworldLandUI : MonoBehaviour 
{
    /// <summary>
    /// Each value equals a slot in m_allButtons and the index registered with UIEventListener, so
    /// TriggerButtonEvent can cast the click index straight back to this enum.
    /// </summary>
    enum ButtonType
    {
        BT_EasyButton = 0,      // 普通按钮
        BT_HardButton,          // 困难按钮
        BT_CloseButton,         // 关闭按钮
        BT_LeftButton,          // 左按钮
        BT_RightButton,         // 右按钮

        MAX_BT_NUM,             // 按钮个数
    }

    /// <summary>
    /// Matches the five ButtonType entries before MAX_BT_NUM; InitButtons and OnDestroy both loop
    /// up to it, so adding a button means raising this constant too.
    /// </summary>
    const int MAX_BUTTON_NUM = 5;                       // 按钮个数

    const string MODLE_SELECT_ICON = "bg_013";
    const string MODE_UNSELECT_ICON = "bg_014";
    
    const int RATE = 3;
    const string OPEN_BAOXIANG = "icon_010";
    const int TONG_BAOXIANG_INDEX = 0;
    const int YIN_BAOXIANG_INDEX = 1;
    const int JIN_BAOXIANG_INDEX = 2;
    const int MAX_BAOXIANG_INDEX = 3;

    /// <summary>
    /// Mode 0 is normal and 1 is hard; the mode picks the m_modeBg tint and which half of a land's
    /// level list gets drawn.
    /// </summary>
    const int MAP_NORMAL_MODE = 0;
    const int MAP_HARD_MODE = 1;
    const int MAX_MAP_MODE = 2;
	
    /// <summary>
    /// Level slots per page; m_group pages through a mode's levels in steps of this size.
    /// </summary>
    const int Max_LEVEL_NUM = 10;
    const int Max_Point_Num = 6;

    // 点点
    const string Point_Name = "icon_032";
	
    [SerializeField]
    private GameObject m_effectParent;
    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[(int)ButtonType.MAX_BT_NUM];  // 所有按钮
    [SerializeField]
    private GameObject m_leftButton;
    [SerializeField]
    private GameObject m_rightButton;
    [SerializeField]
    private UISprite[] m_modeBg = new UISprite[MAX_MAP_MODE];                // 模式背景图
    private int m_selMode = MAP_NORMAL_MODE;                                  // 选择模式
    [SerializeField]
    private UILabel m_landName;                                             // 当前地标名称
    [SerializeField]
    private string[] m_unOpenBaoXiang = new string[MAX_BAOXIANG_INDEX];        // 未开启宝箱图标
    [SerializeField]
    private UIButton m_tongBox;                                             // 铜宝箱按钮
    [SerializeField]
    private UIButton m_yinBox;                                              // 银宝箱按钮
    [SerializeField]
    private UIButton m_jinBox;                                              // 金宝箱按钮
    [SerializeField]
    private IcTreasureAwardUI m_treasureAwardUI = null;                     // 地图宝箱UI
    [SerializeField]
    private UISprite[] m_baoxiangIcons = new UISprite[MAX_BAOXIANG_INDEX];     // 宝箱图标
    [SerializeField]
    private GameObject[] m_baoxiangEffects = new GameObject[MAX_BAOXIANG_INDEX];     // 宝箱特效
    [SerializeField]
    private UILabel m_schedule = null;                                      // 5.2.2	地图星级进度（进度格式：已得/总数）
    [SerializeField]
    private UISprite m_scheduleRate = null;                                 // 5.2.2.1	地图进度条（X/Y 比值）
    [SerializeField]
    private UILabel m_tongNum = null;                                       // 铜数目
    [SerializeField]
    private UILabel m_yinNum = null;                                        // 银数目
    [SerializeField]
    private UILabel m_jinNum = null;                                        // 金数目
    /// <summary>
    /// Ten reusable level nodes; SetModeEvent moves and refills them for the current page.
    /// </summary>
    [SerializeField]
    private IcWorldLevelUI[] m_levels = new IcWorldLevelUI[Max_LEVEL_NUM];   // icWorldLevelUI

    private int m_landId = 0;                                               // 地标ID
    /// <summary>
    /// Kept so that stepping to a neighbouring land reopens it with the same flag.
    /// </summary>
    private bool m_isAssbundle = false;
    /// <summary>
    /// Page index of ten-level groups; OpenLandByDir sets it from its gp argument and the group
    /// paging buttons move it by one.
    /// </summary>
    private int m_group = 0;

    private int m_taskMapId = 0;                                            // 任务地图ID
    [SerializeField]
    private GameObject m_dotParent;
    [SerializeField]
    private UIAtlas m_mapUIAtlas = null;
    [SerializeField]
    private UITexture m_mapBg = null;
    private int MIJING_01 = 0;
    private int MIJING_02 = 1;
    private int MAX_MIJING_NUM = 2;
    [SerializeField]
    private GameObject[] m_miJing = new GameObject[2];
    [SerializeField]
    private IcMiJingUI m_miJingUI = null;                                   // 秘境数据UI

    /// <summary>
    /// Hooks up the land, mode and close buttons, the three box buttons and the two secret-realm
    /// buttons; nothing is drawn until OpenLandByDir is called.
    /// </summary>
    void Start()
    {
        InitButtons();
        InitBaoXiangButtons();

        InitMiJingButton();
    }

    public void OnDestroy()
    {
        // Removes only the indexed handlers that InitButtons added with +=; the onClick
        // assignments are not undone here.
        for (int iLoop = 0; iLoop < MAX_BUTTON_NUM; iLoop++)
        {
            if (m_allButtons[iLoop] != null) 
            {
                UIEventListener.Get(m_allButtons[iLoop], iLoop).onClickIndex -= TriggerButtonEvent;
            }
        }
    }

    /// <summary>
    /// Deletes every child under m_effectParent; the mode and box handlers call it after each
    /// click.
    /// </summary>
    public void DestroyEffect()
    {
        if (m_effectParent != null)
        {
            CUtil.DeleteAllChildren(m_effectParent);
        }
    }

    void InitButtons()
    {
        if (m_leftButton != null)
        {
            UIEventListener.Get(m_leftButton).onClick = OnTriggerLeftButton;
        }
        
        if (m_rightButton != null)
        {
            UIEventListener.Get(m_rightButton).onClick = OnTriggerRightButton;
        }

        for (int iLoop = 0; iLoop < MAX_BUTTON_NUM; iLoop++)
        {
            if (m_allButtons[iLoop] != null) 
            {
                // Passing iLoop registers the slot index that comes back as iIndex in
                // TriggerButtonEvent.
                UIEventListener.Get(m_allButtons[iLoop], iLoop).onClickIndex += TriggerButtonEvent;
            }
        }
    }

    void TriggerButtonEvent(GameObject go, int iIndex)
    {
        // Works because the registration index equals the ButtonType value; any other index falls
        // to the default branch.
        ButtonType eBtType = (ButtonType)iIndex;
        switch (eBtType)
        {
            case ButtonType.BT_EasyButton:
                OnTriggerEasyButton(m_allButtons[iIndex]);
                break;

            case ButtonType.BT_HardButton:
                OnTriggerHardButton(m_allButtons[iIndex]);
                break;

            case ButtonType.BT_CloseButton:
                OnTriggerCloseButton(null);
                break;

            case ButtonType.BT_LeftButton:
                {
                    // Land ids in this panel run from 1 to 12; at land 1 there is no previous
                    // land, so the click does nothing.
                    if (m_landId <= 1)
                    {
                        return;
                    }

                    int iLandId = m_landId;
                    iLandId--;
                    // A neighbour is entered only if both the land and the current mode are open
                    // there, so stepping keeps the selected difficulty; e.g. going left from land
                    // 5 in hard mode requires land 4 to allow hard mode.
                    if (IcWorldMap.instance.IsCanOpenLand(iLandId) && IcWorldMap.instance.IsCanOpenMode(iLandId, m_selMode))
                    {
                        m_landId = iLandId;
                        // Reopens with group 0 and task map 0, so paging restarts at the first ten
                        // levels of the new land.
                        OpenLandByDir(m_landId, m_isAssbundle, 0, 0, m_selMode);
                        SetLeftRightButton();
                    }    
                }
                break;

            case ButtonType.BT_RightButton:
                {
                    // 12 is the upper land bound, also used by IsShowRightMuButton.
                    if ( m_landId >= 12 )
                    {
                        return;
                    }

                    int iLandId = m_landId;
                    iLandId++;
                    if (IcWorldMap.instance.IsCanOpenLand(iLandId) && IcWorldMap.instance.IsCanOpenMode(iLandId, m_selMode))
                    {
                        m_landId = iLandId;
                        OpenLandByDir(m_landId, m_isAssbundle, 0, 0, m_selMode);
                        SetLeftRightButton();
                    }
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Shows the land-step arrows using the same tests the click handlers apply, so an arrow is
    /// visible exactly when its click would pass those checks at that moment.
    /// </summary>
    void SetLeftRightButton()
    {
        GameObject goPreMapButton = m_allButtons[(int)ButtonType.BT_LeftButton];                // 上一个地标按钮
        GameObject goNextMapButton = m_allButtons[(int)ButtonType.BT_RightButton];      // 下一个下标按钮
        if (goPreMapButton == null || goNextMapButton == null)
        {
            return;
        }
        
        goPreMapButton.SetActive(IsShowLeftMuButton());
        goNextMapButton.SetActive(IsShowRightMuButton());
    }

    /// <summary>
    /// Mirrors the BT_LeftButton branch of TriggerButtonEvent without changing m_landId.
    /// </summary>
    private bool IsShowLeftMuButton()
    {
        if (m_landId <= 1)
        {
            return false;
        }

        int iLandId = m_landId;
        iLandId--;

        if (IcWorldMap.instance.IsCanOpenLand(iLandId) && IcWorldMap.instance.IsCanOpenMode(iLandId, m_selMode))
        {
            return true;
        }

        return false;
    }

    private bool IsShowRightMuButton()
    {
        if ( m_landId >= 12 )
        {
            return false;
        }

        int iLandId = m_landId;
        iLandId++;
        if (IcWorldMap.instance.IsCanOpenLand(iLandId) && IcWorldMap.instance.IsCanOpenMode(iLandId, m_selMode))
        {
           return true;
        }

        return false;
    }

    void OnTriggerEasyButton(GameObject go)
    {
        // The mode is switched to normal before the check, so m_selMode is normal even when the
        // redraw is skipped.
        m_selMode = MAP_NORMAL_MODE;             // 普通
        if (IcWorldMap.instance.IsCanOpenMode(m_landId, m_selMode))
        {
            TriggerModeEvent(go);
        }
        DestroyEffect();
    }

    void OnTriggerHardButton(GameObject go)
    {
        // Unlike easy mode, m_selMode becomes hard only after IsCanOpenMode passes; otherwise the
        // unlock hint is pushed and m_selMode is left as it was.
        int iHardMode = MAP_HARD_MODE;         // 困难
        if (IcWorldMap.instance.IsCanOpenMode(m_landId, iHardMode))
        {
            m_selMode = MAP_HARD_MODE;
            TriggerModeEvent(go);
        }
        else
        {
            // 打开普通图的第七关直接打开困难难度入口开放条件提示语；
            IcMessageQueue.PushMessage(Language.Get("TextOpenByNomalGuan"));
        }
        DestroyEffect();
    }

    void TriggerModeEvent(GameObject go)
    {
        // Guards the m_modeBg index; with two modes only 0 and 1 pass.
        if (m_selMode < MAP_NORMAL_MODE || m_selMode >= MAX_MAP_MODE)
        {
            return;
        }

        for (int iLoop = 0; iLoop < MAX_MAP_MODE; iLoop++)
        {
            if (m_modeBg[iLoop] != null)
            {
                // The chosen mode's background is full white and the other is dimmed to half grey.
                m_modeBg[iLoop].color = (iLoop == m_selMode) ? Color.white : new Color(0.5f, 0.5f, 0.5f);
            }
        }

        SetModeEvent();
    }

    /// <summary>
    /// Replays the normal or hard click handler so tinting, the unlock check and the redraw follow
    /// the same path as a real click; the range test reads m_selMode, which OpenLandByDir has
    /// already set to mode.
    /// </summary>
    private void SetSelEffect(int mode)
    {
        if (m_selMode < MAP_NORMAL_MODE || m_selMode >= MAX_MAP_MODE)
        {
            return;
        }

        if (mode == MAP_NORMAL_MODE)
        {
            if (m_allButtons[0] != null)
            {
                OnTriggerEasyButton(m_allButtons[0]);
            }
        }
        else
        {
            if (m_allButtons[1] != null)
            {
                OnTriggerHardButton(m_allButtons[1]);
            }
        }
    }

    void OnTriggerCloseButton(GameObject go)
    {
        // closeType records which panel opened the map, and each branch returns to that panel.
        ECloseType type = CGameWorld.GetUIDataManager().closeType;
        switch (type)
        {
            case ECloseType.ECT_RolePanel:
                // Removes the map window and closes the world map, then reopens the attribute
                // panel, or the current map view from GetMapType when that panel does not exist.
                IcCommonUIManager.Instance.DeleteWindow("worldmapui");  
                IcWorldMap.instance.Close();

                if (CGameWorld.GetUIManager().IsHasWindow("attributepanel"))
                {
                    IcCommonUIManager.Instance.SetWindow("attributepanel", true);

                    if (IcCommonUIManager.Instance.AttributePanelManage != null)
                    {
                        IcCommonUIManager.Instance.AttributePanelManage.RefreshPlayerInfo();
                    }
                }
                else
                {
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
                }  

                break;

            case ECloseType.ECT_EquipPanel:
                IcCommonUIManager.Instance.DeleteWindow("worldmapui");
                IcWorldMap.instance.Close();

                if (CGameWorld.GetUIManager().IsHasWindow("equippanel"))
                {
                    IcCommonUIManager.Instance.SetWindow("equippanel", true);
                }
                else
                {
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
                }  

                break;

            case ECloseType.ECT_ShopPanel:
                IcCommonUIManager.Instance.DeleteWindow("worldmapui");
                IcWorldMap.instance.Close();

                if (CGameWorld.GetUIManager().IsHasWindow("shoppanel"))
                {
                    IcCommonUIManager.Instance.SetWindow("shoppanel", true);
                }
                else
                {
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
                }  
                break;

            default:
                // Default path returns to the world map view: reopens it if closed, clears the
                // death-return state and hides this land panel.
                if (!IcWorldMap.instance.isOpen)
                {
                    IcWorldMap.instance.Open();

                    // 如果是死亡回城
                    IcCommonUIManager.Instance.FightDeadChoose = null;
                    IcCommonUIManager.Instance.FightLandId = 0;
                }
                gameObject.SetActive(false);
                break;
        }

        // Reset after every branch so a later close with no new source takes the default path.
        CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_None;
    }

    void OnTriggerLeftButton(GameObject go)
    {
        // No bound is checked here; SetMapNumEffect hides the arrow when IsNeedChange returns
        // false for that direction.
        m_group--;
        SetMapNumEffect();
        SetModeEvent();
    }

    void OnTriggerRightButton(GameObject go)
    {
        m_group++;
        SetMapNumEffect();
        SetModeEvent();
    }

    string LandName
    {
        set
        {
            if (m_landName != null)
            {
                // Drops the first 8 and last 3 characters of the node name; e.g. a 20-character
                // name keeps characters 8 through 16. Names shorter than 11 characters make
                // Substring throw.
                m_landName.text = value.Substring(8, value.Length - 11);
            }
        }
    }

    void InitBaoXiangButtons()
    {
        // Box indices 0, 1 and 2 (copper, silver, gold per the field comments) all go through
        // OnTriggerBox.
        UIEventListener.Get(m_tongBox.gameObject).onClick = OnTriggerTongBox;
        UIEventListener.Get(m_yinBox.gameObject).onClick = OnTriggerYinBox;
        UIEventListener.Get(m_jinBox.gameObject).onClick = OnTriggerJinBox;
    }

    void OnTriggerTongBox(GameObject go)
    {
        OnTriggerBox(TONG_BAOXIANG_INDEX);
    }

    void OnTriggerYinBox(GameObject go)
    {
        OnTriggerBox(YIN_BAOXIANG_INDEX);
    }

    void OnTriggerJinBox(GameObject go)
    {
        OnTriggerBox(JIN_BAOXIANG_INDEX);
    }

    /// <summary>
    /// Needs at least one empty bag slot; with none, a full-bag float message appears and the award
    /// window stays closed. With room, the award UI opens for this land and box index, and the
    /// effects are cleared.
    /// </summary>
    void OnTriggerBox(int index)
    {
        // 17-1	宝箱领取 检查背包是否有空余栏位可用
        if (CGameWorld.MainRole().GetEmptyItemCount() < 1)
        {
            // 飘字提示
            if (IcCommonUIManager.Instance.TextEffectUIManage != null)
            {
                IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "worldmapui", EMaterialDefault.EMD_Back);
            }
            return;
        }

        if (m_treasureAwardUI != null)
        {
            m_treasureAwardUI.gameObject.SetActive(true);
            m_treasureAwardUI.SetBaoXiangData(m_landId, index);
        }
        DestroyEffect();
    }

    string Schedule
    {
        set
        {
            if (m_schedule != null)
            {
                m_schedule.text = value;
            }
        }
    }

    string TongNum
    {
        set
        {
            if (m_tongNum != null)
            {
                m_tongNum.text = value;
            }
        }
    }

    string YinNum
    {
        set
        {
            if (m_yinNum != null)
            {
                m_yinNum.text = value;
            }
        }
    }

    string JinNum
    {
        set
        {
            if (m_jinNum != null)
            {
                m_jinNum.text = value;
            }
        }
    }

    /// <summary>
    /// Paints the three boxes and the star labels for m_landId, returning early when the land has
    /// no level list. A claimed box shows the opened icon without effect; an unclaimed one shows
    /// its closed icon and glows once the finished star count reaches that box's threshold.
    /// </summary>
    void SetBaoXiangInfo()
    {
        if (!IcWorldMap.instance.nodeTrace.ContainsKey(m_landId))
        {
            return;
        }

        int iFinishStar = IcWorldMap.instance.GetFinishedStar(m_landId);

        // 宝箱图标
        for (int iIndex = 0; iIndex < MAX_BAOXIANG_INDEX; iIndex++)
        {
            if (m_baoxiangIcons[iIndex] != null && m_baoxiangEffects[iIndex] != null)
            {
                if (IcWorldMap.instance.IsGetChapterBox(m_landId, iIndex))
                {
                    m_baoxiangIcons[iIndex].spriteName = OPEN_BAOXIANG;
                    m_baoxiangEffects[iIndex].SetActive(false);
                }
                else
                {
                    // The glow uses IcWorldMap's finished star count, while the progress text
                    // below uses this class's GetFinishedStar sum.
                    if (iFinishStar >= IcWorldMap.instance.GetBaoXiangStarNum(m_landId, iIndex))
                    {
                        m_baoxiangEffects[iIndex].SetActive(true);
                    }
                    else
                    {
                        m_baoxiangEffects[iIndex].SetActive(false);
                    }
                    m_baoxiangIcons[iIndex].spriteName = m_unOpenBaoXiang[iIndex];
                }
            }
        }

        // 宝箱求解析信息
        List<int> levelTraces = IcWorldMap.instance.nodeTrace[m_landId];

        // 根据当前配置计算星星数
        int iTotalStar = levelTraces.Count * 3;
        // With three stars per entry, the labels read entries, twice entries and three times
        // entries: a list of 20 gives 20, 40 and 60, and the gold label equals the full star
        // total.
        int iTotal = iTotalStar / 3;
        TongNum = (iTotal).ToString();
        YinNum = (iTotal * 2).ToString();
        JinNum = (iTotalStar).ToString();

        // Example: 25 stars earned on that 20-entry list shows 25/60 and a fill of about 0.417.
        Schedule = string.Format("{0}/{1}", GetFinishedStar(), iTotalStar);
        
        if (m_scheduleRate != null)
        {
            // An empty list leaves the bar at its previous fill instead of dividing by zero.
            if (iTotalStar != 0)
            {
                m_scheduleRate.fillAmount = (float)GetFinishedStar() / (float)iTotalStar; 
            }
        }
    }

    /// <summary>
    /// Sums the player's stars over every entry in the land's list, which holds both modes' levels;
    /// it indexes nodeTrace without a ContainsKey test.
    /// </summary>
    private int GetFinishedStar()
    {
        List<int> levelTraces  = IcWorldMap.instance.nodeTrace[m_landId];

        int iCurrentStar = 0;
        for (int iIndex = 0; iIndex < levelTraces.Count; iIndex++)
        {
            iCurrentStar += CGameWorld.MainRole().GetGuanStar((short)levelTraces[iIndex]);
        }

        return iCurrentStar;
    }

    /// <summary>
    /// 需求：5.2	点击选择大地图地标选区按钮打开；
    ///       该地标下对应配置的小地图信息；
    /// </summary>
    /// <param name="landId"></param>
    /// <param name="mode"></param>
    public void OpenLandByMode(int landId, int mode = MAP_NORMAL_MODE)
    {
        if (mode < MAP_NORMAL_MODE || mode >= MAX_MAP_MODE)
        {
            return; 
        }

        List<int> levelTraces = IcWorldMap.instance.nodeTrace[landId];
    }

    /// <summary>
    /// Main public entry: records land, task map id, bundle flag, group and mode, then updates the
    /// group arrows, applies the mode through SetSelEffect (which triggers the full redraw), loads
    /// the background and sets the land arrows. An out-of-range mode returns before any state
    /// changes.
    /// </summary>
    public void OpenLandByDir(int landId, bool isAssbundle = false, int taskMapId = 0, int gp = 0, int mode = MAP_NORMAL_MODE)
    {
        if (mode < MAP_NORMAL_MODE || mode >= MAX_MAP_MODE)
        {
            return; 
        }

        m_landId = landId;

        m_taskMapId = taskMapId;
        m_isAssbundle = isAssbundle;

        m_group = gp;
        m_selMode = mode;

        // The group arrows read m_group, so it must be stored before this call.
        SetMapNumEffect();
        SetSelEffect(mode);

        SetMapBg();
        SetLeftRightButton();
    }

    /// <summary>
    /// Shows the group paging arrows only when IcWorldMap allows switching on this land; each side
    /// then follows IsNeedChange for the current group, false for the left side and true for the
    /// right.
    /// </summary>
    void SetMapNumEffect()
    {
        if (m_leftButton == null || m_rightButton == null)
        {
            return;
        }

        if (!IcWorldMap.instance.IsShowChange(m_landId))
        {
            m_leftButton.SetActive(false);
            m_rightButton.SetActive(false);
            return;
        }

        if (IcWorldMap.instance.IsNeedChange(m_landId, m_group, false))
        {
            m_leftButton.SetActive(true);
        }
        else
        {
            m_leftButton.SetActive(false);
        }

        if (IcWorldMap.instance.IsNeedChange(m_landId, m_group, true))
        {
            m_rightButton.SetActive(true);
        }
        else
        {
            m_rightButton.SetActive(false);
        }

    }

    /// <summary>
    /// Full redraw for the current land, mode and group. Order matters: ClearMiJing restores the
    /// boxes first, SetBaoXiangInfo writes the box labels, then SetMiJing may hide claimed boxes
    /// and overwrite their labels with secret-realm thresholds.
    /// </summary>
    void SetModeEvent()
    {
        // A land IcWorldMap cannot find stops the redraw before anything changes.
        CWorldNode node = IcWorldMap.instance.SearchLandData(m_landId);
        if (node == null)
        {
            return;
        }

        ClearMiJing();

        SetBaoXiangInfo();

        SetMiJing();

        SetLeftRightButton();

        gameObject.SetActive(true);

        LandName = node.name;

        if (!IcWorldMap.instance.nodeTrace.ContainsKey(m_landId))
        {
            return;
        }

        List<int> levelTraces = IcWorldMap.instance.nodeTrace[m_landId];

        int iLevelCount = levelTraces.Count;
        // The list holds normal levels in its first half and hard levels in its second; e.g. 14
        // entries give 7 per mode.
        int iLevelNum = iLevelCount / 2;

        // A level whose id equals this value is shown even when the player has no stars on it.
        int iTaskMapId = IcWorldMap.instance.GetNewMapId(m_landId, m_selMode);

        if (m_dotParent != null)
        {
            // Old dots are removed on each redraw because CreateSprite adds new ones every time.
            CUtil.DeleteAllChildren(m_dotParent);
        }

        for (int iLoop = 0; iLoop < Max_LEVEL_NUM; iLoop ++)
        {
            if (m_levels[iLoop].gameObject == null)
            {
                continue;
            }

            // Slot iLoop shows level m_group*10+iLoop within the mode; slots past the mode's level
            // count are skipped and keep their previous state, e.g. with 7 levels per mode, group
            // 0 skips slots 7 to 9.
            if (m_group * Max_LEVEL_NUM + iLoop >= iLevelNum)
            {
                continue;
            }

            // A negative group ends the level loop, since its index is always below the level
            // count and so reaches this test.
            if (m_group < 0)
            {
                return;
            }

            // 根据寻路ID从配置中找到位置， 配置的星星数；
           int id = 0 ;
           if(m_selMode == 0)
           {
               id = m_group * Max_LEVEL_NUM + iLoop;
           }
           else
           {
           		// Hard mode reads from the second half; e.g. with 7 levels per mode, group 0, slot
           		// 3 reads entry 10.
           		id = m_group * Max_LEVEL_NUM + iLoop + iLevelNum;
           }

            Vector3 lvPos = IcWorldMap.instance.GetLevelUIPos(m_landId, levelTraces[id]);
            // A zero position from GetLevelUIPos leaves the node where it already was.
            if (lvPos != Vector3.zero)
            {
                m_levels[iLoop].transform.localPosition = lvPos;
            }

            // The second argument is the 1-based number shown on the node, e.g. slot 2 of group 1
            // shows level 13.
            m_levels[iLoop].UpdateInfo(levelTraces[id], m_group * Max_LEVEL_NUM + iLoop + 1);

            // 显示闯关信息
            // 如果关卡星星数为零时无限开启下一关
            // 大于零时根据玩家通过星星数开启关卡
            if (CGameWorld.MainRole().GetGuanStar((short)levelTraces[id]) != 0 || iTaskMapId == levelTraces[id] )
            {
                // Reached when the player has any stars on the level or it is the GetNewMapId
                // level; other levels are hidden in the else branch.
                m_levels[iLoop].gameObject.SetActive(true);
                m_levels[iLoop].UpdateInfo(levelTraces[id], m_group * Max_LEVEL_NUM + iLoop + 1);
                
                // 连线
                if (iLoop % Max_LEVEL_NUM != 0)
                {
                    // 当前位置
                    Vector3 curPos = m_levels[iLoop].transform.localPosition;
                    // 上一个位置
                    Vector3 prePos = m_levels[iLoop - 1].transform.localPosition;

                    // 2Dt坐标
                    Vector2 curPos2 = new Vector2(curPos.x, curPos.y);
                    // Each visible node after the first on the page is joined to the previous
                    // slot's node by a bent dotted path, worked out in 2D from their local
                    // positions.
                    Vector2 prePos2 = new Vector2(prePos.x, prePos.y);

                    // 当前位置与上一个位置构成的等腰三角形顶点
                    Vector2 leftPos = CUtil.GetIsoscelesTrianglePointPostion(curPos2, prePos2, 135f);

                    // 左下点
                    for( int iLoop2 = 0; iLoop2 < 2; iLoop2++ )
                    {
                        // The apex leftPos comes from CUtil with a 135 degree angle; two dots go
                        // on the apex-to-current leg at 1/6 and 3/6 of its length (t = (1 + 2*i)/6
                        // for i = 0, 1).
                        UISprite leftDot = CreateSprite(iLoop2, Point_Name);
                        if (leftDot != null)
                        {
                            leftDot.cachedTransform.localPosition = Vector2.Lerp(leftPos, curPos2, (1 + iLoop2 * 2) / 6f);
                        }
                    }

                    // 右上
                    for ( int iLoop2 = 0; iLoop2 < 2; iLoop2++ )
                    {
                        // 右上
                        UISprite rightDot = CreateSprite(iLoop2, Point_Name);
                        if (rightDot != null)
                        {
                            // Same fractions measured from the apex toward the previous node, so
                            // the four dots form an elbow through the apex.
                            rightDot.cachedTransform.localPosition = Vector2.Lerp(leftPos, prePos2, (1 + iLoop2 * 2) / 6f);
                        }
                    }
                }
            }
            else
            {
                m_levels[iLoop].gameObject.SetActive(false);
            }

            // Both selection halves light up only on the level matching IcWorldMap.TaskMapId, a
            // value read separately from the GetNewMapId result above.
            if (levelTraces[id] == IcWorldMap.instance.TaskMapId)
            {
                m_levels[iLoop].SelLeftBgEnable = true;
                m_levels[iLoop].SelRightBgEnable = true;
            }
            else
            {
                m_levels[iLoop].SelLeftBgEnable = false;
                m_levels[iLoop].SelRightBgEnable = false;
            }
        }
    }

    /// <summary>
    /// 需求：5.1	点击选择大地图地标选区打开；
    /// </summary>
    /// <param name="landId"></param>
    /// <param name="mode"></param>
    /// <param name="lvl"></param>
    public void OpenLandByLvl(int landId, int mode = MAP_NORMAL_MODE, int lvl = -1)
    {
        if (mode < MAP_NORMAL_MODE || mode >= MAX_MAP_MODE)
        {
            return;
        }

        if (lvl > Max_LEVEL_NUM)
        {
            return;
        }

        gameObject.SetActive(true);

        // 获取地标数据
        // 名称获取
        CWorldNode node = IcWorldMap.instance.SearchLandData(landId);
        if (node == null)
        {
            return;
        }
        LandName = node.name;

        List<int> levelTraces = IcWorldMap.instance.nodeTrace[landId];

        // 获取锁位置
        int iLevel = -1;
        if(lvl==-1)
        {
            iLevel = 9;
        }
        else
        {
            iLevel = lvl;
        }

        for(int iLoop = 0 ; iLoop < Max_LEVEL_NUM; iLoop ++)
        {
            if (m_levels[iLoop].gameObject == null)
            {
                continue;
            }

            if (iLoop >= levelTraces.Count)
            {
                continue;
            }

            // 开启锁
            if (iLoop > iLevel)
            {
                 m_levels[iLoop].SetLockIcon();
            }
        }
    }

    // 更新
    public void UpdateFromServer()
    {
        // Lets the award window finish its claim, then redraws so the claimed box shows opened and
        // the secret-realm entries update.
        if (m_treasureAwardUI != null)
        {
            m_treasureAwardUI.AwardSuccess();
        }

        SetModeEvent();
    }

    /// <summary>
    /// Adds a dot under m_dotParent with the given sprite from m_mapUIAtlas at depth 9; the name is
    /// just the loop index, so names repeat across dots. Returns null without an atlas, and the
    /// callers check for that.
    /// </summary>
    UISprite CreateSprite(int index, string spriteName)
    {
        if (m_mapUIAtlas == null)
        {
            return null;
        }
        
        UISprite leftDot = NGUITools.AddWidget<UISprite>(m_dotParent.gameObject);
        leftDot.name = index.ToString();
        leftDot.atlas = m_mapUIAtlas;
        leftDot.spriteName = spriteName;
        leftDot.depth = 9;
        leftDot.MakePixelPerfect();
        return leftDot;
    }

    public void SetMapBg()
    {
        if (m_mapBg == null)
        {
            return;
        }

        // Presence is checked in nodeTrace, while the icon name is read from mapNodeTrace.
        if (!IcWorldMap.instance.nodeTrace.ContainsKey(m_landId))
        {
            return;
        }

        string mapIcon = IcWorldMap.instance.mapNodeTrace[m_landId].strMapIcon;

        string strIconPath = string.Format("ui/mapBg/{0}", mapIcon);

        // Loads ui/mapBg/<icon> from a Resources folder; a missing or non-texture asset results in
        // null being assigned, and the scale is fixed at 780 by 480 whatever the texture size.
        Texture2D texture2D = Resources.Load(strIconPath) as Texture2D;

        m_mapBg.mainTexture = (texture2D as Texture);
        m_mapBg.cachedTransform.localScale = new Vector3(780f, 480f, 1f);
    }

    /// <summary>
    /// Button 0 opens secret realm 0 and button 1 opens secret realm 1, each after a star check.
    /// </summary>
    void InitMiJingButton()
    {
        if (m_miJing[0] != null)
        {
            UIEventListener.Get(m_miJing[0]).onClick = TriggerMiJing01;
        }

        if (m_miJing[1] != null)
        {
            UIEventListener.Get(m_miJing[1]).onClick = TriggerMiJing02;
        }
    }

    /// <summary>
    /// Opens secret realm 0 only when this class's star sum for the land reaches CMapDefine's
    /// threshold for index 0; e.g. a threshold of 30 with 28 stars pushes the message instead.
    /// </summary>
    void TriggerMiJing01(GameObject go)
    {
        int iNum = CMapDefine.GetMiJingStarNum(0);

        if (GetFinishedStar() < iNum)
        {
            // 飘字显示： 
            IcMessageQueue.PushMessage(Language.Get("EToClientMsg_55"));
        }
        else
        {
            if( m_miJingUI != null )
            {
                m_miJingUI.gameObject.SetActive(true);
                m_miJingUI.SetBaseInfo(m_landId, 0);
            }
        }
    }

    /// <summary>
    /// Same check as TriggerMiJing01, using the threshold and realm for index 1.
    /// </summary>
    void TriggerMiJing02(GameObject go)
    {
        int iNum = CMapDefine.GetMiJingStarNum(1);

        if (GetFinishedStar() < iNum)
        {
            // 飘字显示： 
            IcMessageQueue.PushMessage(Language.Get("EToClientMsg_55"));
        }
        else
        {
            if( m_miJingUI != null )
            {
                m_miJingUI.gameObject.SetActive(true);
                m_miJingUI.SetBaseInfo(m_landId, 1);
            }
        }
    }

    // 工具栏秘境按键触发
    public void ClickMiJingIndex( int iIndex )
    {
        if (iIndex == 0)
        {
            TriggerMiJing01( null );
        }
        else
        {
            TriggerMiJing02( null );
        }
    }

    // 显示秘境
    void SetMiJing()
    {
        if (m_miJing[MIJING_01] == null || m_miJing[MIJING_02] == null)
        {
            return;
        }

        if (m_tongBox == null || m_yinBox == null)
        {
            return;
        }

        int iFinishStar = IcWorldMap.instance.GetFinishedStar(m_landId);

        if (IcWorldMap.instance.IsGetChapterBox(m_landId, 0))
        {
            // (一级， 二级)(1-3)迷境目前可以无限开启。
            int icurrentStar = CMapDefine.GetMiJingStarNum(0);
            m_miJing[0].SetActive(true);
            m_tongBox.gameObject.SetActive(false);

            TongNum = icurrentStar.ToString();
        }
        
        if (IcWorldMap.instance.IsGetChapterBox(m_landId, 1))
        {
            // (1-3)迷境目前可以无限开启。
            int icurrentStar = CMapDefine.GetMiJingStarNum(1);
            m_miJing[1].SetActive(true);
            m_yinBox.gameObject.SetActive(false);

            YinNum = icurrentStar.ToString();
        }
    }

    // 隐藏秘境
    void ClearMiJing()
    {
        if (m_miJing[MIJING_01] == null || m_miJing[MIJING_02] == null)
        {
            return;
        }

        if (m_tongBox == null || m_yinBox == null)
        {
            return;
        }

        m_tongBox.gameObject.SetActive(true);
        m_yinBox.gameObject.SetActive(true);
        m_miJing[MIJING_01].SetActive(false);
        m_miJing[MIJING_02].SetActive(false);
    }
}
