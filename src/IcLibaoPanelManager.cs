/*
 * Runs a four-tab reward window for daily activity, daily login, level gifts and achievements.
 * Start registers the component with IcCommonUIManager so row views can reach it, wires the
 * buttons, opens the tab named by gotoTarget and draws the tab tips, which Update then redraws
 * each time m_tipRegulator is ready. Each tab handler sets classifyIndex and then calls
 * OnTriggerClassifyButton, which moves the highlight and activates that tab's root in
 * m_classifyPanel. After that the handler rebuilds the tab's rows from game data. Claim requests
 * go out as network packets, and public Update methods let other code redraw a single row or a
 * whole list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 天天有礼
/// </summary>
public class IcLibaoPanelManager : MonoBehaviour
{
    #region Serialize fields

    [SerializeField] private GameObject m_closeButton;

    /// <summary>
    /// Indices match the *_INDEX constants below; null entries are allowed, and InitButtons gives
    /// them no click handler.
    /// </summary>
    [SerializeField] private GameObject[] m_classifyButtons = new GameObject[4]; // 0:每日活跃 1:每日登陆 2:等级 3:成就

    /// <summary>
    /// Reparented under whichever tab button is selected and placed at effectPos.
    /// </summary>
    [SerializeField] private UISprite m_effect;

    /// <summary>
    /// Selection background; OnTriggerClassifyButton moves it under the chosen button with a fixed
    /// offset and scale.
    /// </summary>
    [SerializeField] private UISprite m_selBg;

    /// <summary>
    /// Grid parent for the daily login rows; UpdateMeiRi clones m_meiRiTemplate under it, one clone
    /// per configured day.
    /// </summary>
    [SerializeField] private GameObject m_meiRiItems;

    [SerializeField] private GameObject m_meiRiTemplate;

    /// <summary>
    /// m_heroName, m_heroSlot, m_templateSlot and m_stars together show the hero taken from the
    /// seventh-day award (see SetHero).
    /// </summary>
    [SerializeField] private UILabel m_heroName;

    [SerializeField] private GameObject m_heroSlot;

    [SerializeField] private GameObject m_templateSlot;

    /// <summary>
    /// Clicking this object opens the attribute panel for m_heroId (OnSelectedSlot).
    /// </summary>
    [SerializeField] private GameObject m_viewHero;

    [SerializeField] private UISprite[] m_stars;

    #endregion



    /// <summary>
    /// Tab currently chosen, or -1 before any tab has been chosen; IsTrigger and IsChengJiuPanel
    /// read it.
    /// </summary>
    private int classifyIndex = -1;

    /// <summary>
    /// Last tab actually switched to; when classifyIndex equals it, OnTriggerClassifyButton returns
    /// early and leaves the highlight and panels as they are, but the caller still rebuilds its
    /// list.
    /// </summary>
    private int comPareIndex = -1;
    // 模板奖励
    private IcMeiRiDengLuItem[] meiRiItemsList;

    /// <summary>
    /// Tab content roots, indexed like m_classifyButtons; after a switch only the chosen one is
    /// active.
    /// </summary>
    [SerializeField] private GameObject[] m_classifyPanel = new GameObject[4];

    [SerializeField] private GameObject m_lvlItems;

    [SerializeField] private GameObject m_lvlTemplate;

    private Vector3 effectPos = new Vector3(0f, 5f, 0f);

    /// <summary>
    /// Creature type id set by SetHero and read by OnSelectedSlot; it stays 0 until a hero has been
    /// set.
    /// </summary>
    private int m_heroId;

    private List<ChengJiuInfo> m_achievementList;


    // 模板奖励
    private IcLvlAwardItem[] lvlItemsList;

    [SerializeField] private GameObject m_huoyueItems;


    [SerializeField] private GameObject m_huoyueTemplate;

    [SerializeField] private UILabel m_currentHuoYue;


    [SerializeField] private UISlider m_huoYueProgress;

    [SerializeField] private GameObject m_box20;

    [SerializeField] private GameObject m_box60;

    [SerializeField] private GameObject m_box100;

    /// <summary>
    /// Activity rows in list order; UpdateHuoYue allocates 18 slots, and entries stay null wherever
    /// a row was skipped.
    /// </summary>
    private IcHuoYueTaskDisplay[] m_huoyueList;

    /// <summary>
    /// Glow objects for the three boxes, where index 0, 1 and 2 go with m_box20, m_box60 and
    /// m_box100.
    /// </summary>
    [SerializeField] private GameObject[] m_boxEffects = new GameObject[3] { null, null, null };


    /// <summary>
    /// Box reward popup; OnClickBox opens it and UpdateOnReceiveHuoYueAward hides it.
    /// </summary>
    [SerializeField] private IcHuoYueTreasureAward m_treasureTake;

    [SerializeField] private GameObject m_achievementParent = null;

    [SerializeField] private GameObject m_achievementPrefab = null;

    [SerializeField] private UIGrid m_achievementGrid = null;
    // 带TriggerUpdate的提示
    [SerializeField] private UISprite[] m_liBaoTips = new UISprite[4]; // 0:每日活跃 1:每日登陆 2:等级 3:成就

    /// <summary>
    /// Throttles tip updates: Update calls SetTip only when IsReady returns true. It is built with
    /// 0.6f in Start.
    /// </summary>
    private IcRegulator m_tipRegulator;

    public const int MEIRI_HUOYUE_INDEX = 0;

    public const int MEIRI_DENGLU_INDEX = 1;

    public const int DENGJI_LIBAO_INDEX = 2;

    public const int CHENGJIU_JIANGLI_INDEX = 3;

    /// <summary>
    /// Tab count; it bounds classifyIndex in OnTriggerClassifyButton and the panel toggle loop.
    /// </summary>
    public const int MAX_CLASSIFY_NUM = 4;

    //=============================================================================
    // Unity callback function
    //=============================================================================

    void Start()
    {
        // Lets row views such as IcLvlAwardItem call back through LiBaoManage; OnDestroy clears it
        // again.
        IcCommonUIManager.Instance.LiBaoManage = this;

        // Buttons are wired first, then the opening tab is chosen, then the tips are drawn.
        this.InitButtons();
        this.InitTrigger();
        this.SetTip();

        m_tipRegulator = new IcRegulator(0.6f);
    }

    void OnDestroy()
    {
        // Callers of LiBaoManage now get null instead of this destroyed component.
        IcCommonUIManager.Instance.LiBaoManage = null;
    }

    #region Private methods

    private void OnTriggerCloseButton(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow("libaopanel");

        CGameWorld.GetUIDataManager().CloseShowPanel("libaopanel");
    }

    private void InitTrigger()
    {
        // gotoTarget picks the opening tab. Any value not matched below, EMD_None included, opens
        // the activity tab.
        EMaterialDefault iMat = IcCommonUIManager.Instance.gotoTarget;

        switch (iMat)
        {
            case EMaterialDefault.EMD_LibaoDengLu:
                this.OnTriggerDengLuButton(this.m_classifyButtons[1]);
                break;
            case EMaterialDefault.EMD_HuoYue:
                this.OnTriggerHuoYueButton(this.m_classifyButtons[0]);
                break;
            case EMaterialDefault.EMD_DengJi:
                this.OnTriggerLiBaoButton(this.m_classifyButtons[2]);
                break;
            default:
                this.OnTriggerHuoYueButton(this.m_classifyButtons[0]);
                break;
        }
        // Reset, so the next opening without a target starts on the activity tab.
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
    }

    private void InitButtons()
    {
        // A button that is null gets no listener, and that tab can then only be opened from code.
        if (this.m_classifyButtons[1] != null)
        {
            UIEventListener.Get(this.m_classifyButtons[1]).onClick = this.OnTriggerDengLuButton;
        }

        if (this.m_classifyButtons[0] != null)
        {
            UIEventListener.Get(this.m_classifyButtons[0]).onClick = this.OnTriggerHuoYueButton;
        }
        if (this.m_classifyButtons[2] != null)
        {
            UIEventListener.Get(this.m_classifyButtons[2]).onClick = this.OnTriggerLiBaoButton;
        }
        if (this.m_classifyButtons[3] != null)
        {
            UIEventListener.Get(this.m_classifyButtons[3]).onClick = this.OnTriggerChengJiuButton;
        }
        if (this.m_closeButton != null)
        {
            UIEventListener.Get(this.m_closeButton).onClick = this.OnTriggerCloseButton;
        }

        if (this.m_viewHero != null)
        {
            UIEventListener.Get(this.m_viewHero).onClick = this.OnSelectedSlot;
        }
    }
    #endregion

    #region Dailly login
    /// <summary>
    /// Public entry so other code can switch to the login tab without holding the button.
    /// </summary>
    public void OnTriggerDengLuButton()
    {
        if (this.m_classifyButtons[1] != null)
        {
            this.OnTriggerDengLuButton(this.m_classifyButtons[1]);
        }
    }

    private void OnTriggerDengLuButton(GameObject go)
    {
        this.classifyIndex = 1;
        this.OnTriggerClassifyButton(go);
        this.UpdateMeiRi();
    }
    #endregion

    #region Huoyue
    private void OnTriggerHuoYueButton(GameObject go)
    {
        // The activity tab is level-locked. Below the limit a message is queued and nothing
        // changes; when this runs from InitTrigger, classifyIndex stays -1 and no tab is opened.
        var limitLvl = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HuoYue);

        if (CGameWorld.MainRole().GetLevel() < limitLvl)
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("Open_HuoYue_Level"), limitLvl));
            return;
        }

        this.classifyIndex = 0;
        this.OnTriggerClassifyButton(go);
        this.UpdateHuoYue();
    }


    #endregion

    #region Level gift
    private void OnTriggerLiBaoButton(GameObject go)
    {
        this.classifyIndex = 2;
        this.OnTriggerClassifyButton(go);
        this.UpdateLvlAward();
    }
    #endregion


    /// <summary>
    /// Returns false while no tab is chosen, and otherwise tells whether the given tab is the
    /// chosen one.
    /// </summary>
    public bool IsTrigger(int classifyIndex)
    {
        if (this.classifyIndex < 0)
            return false;
        return (this.classifyIndex == classifyIndex);
    }

    private void OnTriggerClassifyButton(GameObject go)
    {
        // Out-of-range indices do nothing; only 0..3 can switch panels.
        if ((this.classifyIndex < 0) || (this.classifyIndex >= MAX_CLASSIFY_NUM))
            return;
        if (this.comPareIndex == this.classifyIndex)
            return;
        this.comPareIndex = this.classifyIndex;

        Transform parentTransform = go.transform;

        if (this.m_effect != null)
        {
            // Reparenting moves the effect along with the chosen button; localPosition must be set
            // after the parent change, because it is relative to the new parent.
            this.m_effect.cachedTransform.parent = parentTransform;
            this.m_effect.cachedTransform.localPosition = effectPos;
        }
        if (this.m_selBg != null)
        {
            this.m_selBg.cachedTransform.parent = go.transform;
            this.m_selBg.cachedTransform.localPosition = new Vector3(0, -39, -1);
            this.m_selBg.cachedTransform.localScale = new Vector3(100, 32, 1);
        }

        // Only panels whose active state differs are toggled, so calling SetActive again on a
        // panel already in the right state is avoided.
        for (int i = 0; i < MAX_CLASSIFY_NUM; i++)
        {
            if (i == this.classifyIndex)
            {
                if ((this.m_classifyPanel[i] != null) && !this.m_classifyPanel[i].activeSelf)
                    this.m_classifyPanel[i].SetActive(true);
            }
            else
            {
                if ((this.m_classifyPanel[i] != null) && this.m_classifyPanel[i].activeSelf)
                    this.m_classifyPanel[i].SetActive(false);
            }
        }
    }

    #region daily login

    public void UpdateMeiRi()
    {
        // Old rows are deleted and meiRiItemsList is dropped before the rebuild.
        this.ClearMeiRi();

        if ((null == this.m_meiRiTemplate) || (null == this.m_meiRiItems))
            return;

        CItemManager Mng = CGameWorld.GetItemManager();
        int count = Mng.GetDayAwardCount();

        // Array length is the configured day count. Row i holds day i+1, and a day with no award
        // leaves its entry null.
        this.meiRiItemsList = new IcMeiRiDengLuItem[count];
        for (int i = 0; i < count; i++)
        {
            stDayAward stDayAward = Mng.GetDayAward(i + 1); //the id in configuration file should be equal to index in the list!!
            if (null == stDayAward)
                continue;
            GameObject go = NGUITools.AddChild(this.m_meiRiItems, this.m_meiRiTemplate);
            IcMeiRiDengLuItem item = go.GetComponent<IcMeiRiDengLuItem>();
            if (item == null)
            {
                IcLog.LogError("IcMeiRiDengLu component can not be found in the template.");
                // Returns from the whole method, so the grid is not repositioned and the hero and
                // scroll are not set.
                return;
            }

            item.UpdateInfo(i + 1, stDayAward);
            this.meiRiItemsList[i] = item;
        }

        // The second reward of day 7 picks the showcased hero. If its value is a creature type id,
        // that hero is used. If not, the negated award type is looked up as an item, e.g. type -5
        // searches item 5, and the item's m_iVNum0 is used as the creature id.
        stDayAward seventDayAward = Mng.GetDayAward(7);
        if (seventDayAward != null)
        {
            IcRoleInfo info = CGameWorld.GetRoleManager().FindCreatureTP(seventDayAward.m_iAwardValue[1]);
            if (info)
            {
                this.SetHero(seventDayAward.m_iAwardValue[1]);
            }
            else
            {
                CIsItem item = CGameWorld.GetItemManager().Search(-seventDayAward.m_iAwardType[1]);
                if (item != null)
                {
                    this.SetHero(item.m_iVNum0);
                }
            }
        }

        UIGrid Grid = this.m_meiRiItems.GetComponent<UIGrid>();
        if (Grid != null)
            Grid.Reposition();

        // Scrolls to the first unclaimed day: i is zero-based for day i+1, and the clamp stops the
        // scroll at row totalCount-3. With 7 days and day 6 first unclaimed, i=5 and
        // Clamp(5,0,4)=4, so the view moves 4 cell heights. If every day is claimed, it does not
        // move.
        UIDraggablePanel Panel = this.m_meiRiItems.GetComponent<UIDraggablePanel>();
        if (Panel != null)
        {
            Panel.ResetPosition();
            int totalCount = CGameWorld.GetItemManager().GetDayAwardCount();
            for (int i = 0; i < totalCount; i++)
            {
                if (!CGameWorld.MainRole().IsDayAward(i + 1))
                {
                    int moveIndex = Mathf.Clamp(i, 0, totalCount - 3);
                    Panel.MoveRelative(new Vector3(0f, moveIndex * Grid.cellHeight));
                    break;
                }
            }
        }
    }

    /// <summary>
    /// index is zero-based, so it is one less than the day number.
    /// </summary>
    public void UpdateMeiRiItem(int index)
    {
        if (this.meiRiItemsList != null)
        {
            if ((index < 0) || (index >= this.meiRiItemsList.Length))
                return;
            this.meiRiItemsList[index].UpdateOnReceive();
        }
    }

    private void ClearMeiRi()
    {
        CUtil.DeleteAllChildren(this.m_meiRiItems.gameObject);
        this.meiRiItemsList = null;
    }

    /// <summary>
    /// Packet layout: short 1009, the daily-gift subcommand byte, then the day byte. Only a
    /// successful Send starts the daily award wait state.
    /// </summary>
    public void SendGetDayAward(sbyte iDay)
    {
        CNet Net = CGameWorld.GetApp().MapNet;

        if (Net != null)
        {
            CG_CmdPacket packet = Net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort((short)1009);
                packet.WriteByte((sbyte)CMD_EC.CMD_EC_DAYLIBAO);
                packet.WriteByte(iDay);
            }
            if (Net.Send(packet))
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDailyAward);
        }
    }

    /// <summary>
    /// Builds a creature from m_heroId's template and stores it as SelectCreature. MatStruct
    /// records that this panel is the one to close and attributepanel the one to open. It then
    /// shows the attribute window and hides this window.
    /// </summary>
    private void OnSelectedSlot(GameObject go)
    {
        IcRoleInfo tp = CGameWorld.GetRoleManager().FindCreatureTP(m_heroId);
        if (null == tp)
            return;

        CBaseCreature creature = new CBaseCreature();
        creature.Init(tp);

        CGameWorld.GetUIDataManager().SelectCreature = creature;

        stMaterialStruct mats = stMaterialStruct.Default;
        mats.strClosePanel = "libaopanel";
        mats.strDesPanel = "attributepanel";

        CGameWorld.GetUIDataManager().MatStruct = mats;
        IcCommonUIManager.Instance.ShowWindow("attributepanel", EWindowOpenType.EWT_None, false);
        IcCommonUIManager.Instance.SetWindow("libaopanel", false);
    }

    private void SetHero(int typeId)
    {
        IcRoleInfo pTP1 = CGameWorld.GetRoleManager().FindCreatureTP(typeId);
        if (pTP1)
        {
            this.m_heroId = typeId;
            if (this.m_heroName != null)
            {
                this.m_heroName.text = pTP1.QualityName;
            }

            // The previous hero slot is removed before a new one is cloned, so repeated calls
            // never stack slots.
            CUtil.DeleteAllChildren(this.m_heroSlot);

            if ((this.m_heroSlot != null) && (null != this.m_templateSlot))
            {
                IcSlot slot = CUtil.AddChild(this.m_heroSlot, this.m_templateSlot).GetComponent<IcSlot>();
                if (null != slot)
                {
                    slot.SetAwardSlot(EAwardType.eAward_Hero, typeId, false);
                    slot.HileStar();
                }
            }

            // Every star is hidden first, so a hero with fewer stars leaves no old stars lit.
            if (this.m_stars != null && this.m_stars.Length > 0)
            {
                // The attribute is zero-based, so 1 is added to get the count of stars to show.
                int star = pTP1.GetAttr((int)CREATURE_ATTRIBUTE.CA_StarLevel) + 1;

                int maxLen = this.m_stars.Length;
                for (int i = 0; i < maxLen; ++i)
                {
                    UISprite sprite = this.m_stars[i];
                    if (sprite != null)
                    {
                        sprite.enabled = false;
                    }
                }


                // Stars are 30 units apart and centred on x=4. With star=3, flagLen=1 and
                // flagX=-26, giving -26, 4, 34. With star=4, flagX=-30*1-11=-41, giving -41, -11,
                // 19, 49.
                if (star > 0)
                {
                    int flagLen = star / 2;
                    float flagX = 0f;
                    if ((star & 1) != 0)
                    {
                        flagX = (4f - (float)flagLen * 30f);
                    }
                    else
                    {
                        flagX = (-30f * Mathf.Max(flagLen - 1, 0) - 11f);
                    }

                    for (int i = 0; i < star; ++i)
                    {
                        UISprite sprite = this.m_stars[i];
                        if (sprite != null)
                        {
                            sprite.enabled = true;
                            
                            Vector3 pos = sprite.cachedTransform.localPosition;
                            pos.x = flagX + i * 30f;
                            sprite.cachedTransform.localPosition = pos;
                        }
                    }
                }

            }
        }
    }
    #endregion

    #region Level gift

    /// <summary>
    /// Rebuilds the level rows. Unlike the login list, row i is passed the zero-based index i, and
    /// both IsLevelAward and the claim request use that same index.
    /// </summary>
    public void UpdateLvlAward()
    {
        this.ClearLvlAward();

        if ((null == this.m_lvlItems) || (null == this.m_lvlTemplate))
            return;

        CItemManager Mng = CGameWorld.GetItemManager();
        int iLen = Mng.GetLvlAwardCount();
        // With no configured levels the list stays cleared and nothing else happens.
        if (iLen < 1)
            return;

        this.lvlItemsList = new IcLvlAwardItem[iLen];

        for (int i = 0; i < iLen; ++i)
        {
            stLevelAward stLevelAward = Mng.m_pLvlAwardList[i];
            if (null == stLevelAward)
                continue;

            GameObject AddNewGameObject = NGUITools.AddChild(this.m_lvlItems, this.m_lvlTemplate);
            IcLvlAwardItem item = AddNewGameObject.GetComponent<IcLvlAwardItem>();
            if (item == null)
            {
                IcLog.LogError("IcLvlAwardItem component can not be found in the template.");
                return;
            }

            item.UpdateInfo(i, stLevelAward);

            this.lvlItemsList[i] = item;
        }

        UIGrid Grid = this.m_lvlItems.GetComponent<UIGrid>();
        if (Grid != null)
            Grid.Reposition();

        UIDraggablePanel Panel = this.m_lvlItems.GetComponent<UIDraggablePanel>();
        if (Panel != null)
        {
            // Scrolls to the first unclaimed level, clamped to totalCount-5. With 10 levels and
            // i=8 first unclaimed, Clamp(8,0,5)=5 cell heights.
            Panel.ResetPosition();
            int totalCount = CGameWorld.GetItemManager().GetLvlAwardCount();
            for (int i = 0; i < totalCount; i++)
            {
                if (!CGameWorld.MainRole().IsLevelAward(i))
                {
                    int moveIndex = Mathf.Clamp(i, 0, totalCount - 5);
                    Panel.MoveRelative(new Vector3(0f, moveIndex * Grid.cellHeight));
                    break;
                }
            }
        }
    }

    /// <summary>
    /// index is the row's position in lvlItemsList, which equals the zero-based level award index.
    /// </summary>
    public void UpdateAwardItem(int index)
    {
        if (this.lvlItemsList != null)
        {
            if ((index < 0) || (index >= this.lvlItemsList.Length))
                return;
            this.lvlItemsList[index].UpdateOnReceive();
        }
    }

    private void ClearLvlAward()
    {
        CUtil.DeleteAllChildren(m_lvlItems.gameObject);
        lvlItemsList = null;
    }

    /// <summary>
    /// Same packet header as SendGetDayAward, but the subcommand is GETLVLAWARD and a short index
    /// follows; IcLvlAwardItem calls this after its own TryLevelAward check.
    /// </summary>
    public void SendGetLvlAward(short iIndex)
    {
        CNet Net = CGameWorld.GetApp().MapNet;

        if (Net != null)
        {
            CG_CmdPacket packet = Net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort((short)1009);
                packet.WriteByte((sbyte)CMD_EC.CMD_EC_GETLVLAWARD);
                packet.WriteShort(iIndex);
            }
            if (Net.Send(packet))
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLevelAward);
        }
    }
    #endregion

    #region Huoyue

    /// <summary>
    /// Rows are rebuilt in GetHuoYueList order, and null infos leave gaps. The method then updates
    /// the score, rebinds box clicks, redraws the box sprites, hides the popup and refreshes the
    /// glows. Because onClick is assigned, not added to, rebuilding never stacks handlers.
    /// </summary>
    public void UpdateHuoYue()
    {
        ClearHuoYue();

        if ((null == m_huoyueItems) || (null == m_huoyueTemplate))
            return;

        m_huoyueList = new IcHuoYueTaskDisplay[18];

        List<stHuoYueInfo> huoYueList = CGameWorld.GetHuoYueData().GetHuoYueList();

        for (int i = 0; i < huoYueList.Count; i++)
        {
            stHuoYueInfo info = huoYueList[i];
            if (info == null)
                continue;
            GameObject go = NGUITools.AddChild(m_huoyueItems, m_huoyueTemplate);
            m_huoyueList[i] = (go != null) ? go.GetComponent<IcHuoYueTaskDisplay>() : null;

            if (m_huoyueList[i] != null)
            {
                m_huoyueList[i].UpdateInfo(info);
            }
        }

        UIGrid grid = m_huoyueItems.GetComponent<UIGrid>();
        if (grid != null)
            grid.Reposition();


        UpdateCurrentHuoYue();

        if (m_box20 != null)
        {
            UIEventListener.Get(m_box20).onClick = OnClickBox;
        }
        if (m_box60 != null)
        {
            UIEventListener.Get(m_box60).onClick = OnClickBox;
        }
        if (m_box100 != null)
        {
            UIEventListener.Get(m_box100).onClick = OnClickBox;
        }

        UpdateOnReceiveHuoYueAward();

        // Update the box effect.
        UpdateBoxEffect();
    }


    /// <summary>
    /// Box i glows only while it is unclaimed and the score has reached its need. With a score of
    /// 65 and an unclaimed box 1 needing 60, box 1 glows.
    /// </summary>
    private void UpdateBoxEffect()
    {
        IcHuoYueDataManage dataManage = CGameWorld.GetHuoYueData();
        if (dataManage == null)
            return;

        for (int i = 0; i < 3; ++i)
        {
            if (m_boxEffects[i] == null)
                continue;

            bool bShow = false;

            if (dataManage.IsHuoYueAward(i) == false)
            {
                int huoyueFen = dataManage.GetHuoYueFen();
                int awardNeed = dataManage.GetAwardNeedFen(i);

                if (huoyueFen >= awardNeed)
                {
                    bShow = true;
                }
            }

            m_boxEffects[i].SetActive((bShow) ? true : false);
        }
    }

    /// <summary>
    /// Maps the clicked box to index 0, 1 or 2 and opens the popup for it; the score is not checked
    /// here. An object that matches no box falls back to index 0.
    /// </summary>
    void OnClickBox(GameObject go)
    {
        int currentYue = CGameWorld.GetHuoYueData().GetHuoYueFen();

        // Check the need fen
        int needYue = 0;
        short index = 0;

        if (go == m_box20)
        {
            needYue = 20;
            index = 0;
        }
        else if (go == m_box60)
        {
            needYue = 60;
            index = 1;
        }
        else if (go == m_box100)
        {
            needYue = 100;
            index = 2;
        }

        if (m_treasureTake != null)
        {
            m_treasureTake.gameObject.SetActive(true);

            m_treasureTake.SetBaoXiangData(index);
        }
    }

    /// <summary>
    /// The shown maximum is capped at 100. With current 45 and max 150, the label reads "45/100"
    /// and the slider is at 0.45.
    /// </summary>
    public void UpdateCurrentHuoYue()
    {
        int current = CGameWorld.GetHuoYueData().GetHuoYueFen();
        int max = CGameWorld.GetHuoYueData().GetHuoYueMaxFen();
        if (max > 100)
            max = 100;

        if (m_currentHuoYue != null)
        {
            m_currentHuoYue.text = string.Format("{0}/{1}", current, max);
        }

        if (m_huoYueProgress != null)
        {
            m_huoYueProgress.sliderValue = (float)current / (float)max;
        }
    }

    /// <summary>
    /// index is the row position in m_huoyueList, i.e. its place in GetHuoYueList.
    /// </summary>
    public void UpdateHuoYueItem(int index)
    {
        if (this.m_huoyueList != null)
        {
            if ((index < 0) || (index >= this.m_huoyueList.Length))
                return;
            this.m_huoyueList[index].UpdateInfo();
        }
    }

    private void ClearHuoYue()
    {
        CUtil.DeleteAllChildren(this.m_huoyueItems.gameObject);
        this.m_huoyueList = null;
    }

    /// <summary>
    /// Any index other than 0..2 leaves pBoxObj null, and nothing changes.
    /// </summary>
    private void UpdateHuoYueBox(int index)
    {
        GameObject pBoxObj = null;
        int spriteIndex = 0;                // Normal: 7,8,9 Received: 10
        if (index == 0)
        {
            pBoxObj = m_box20;
            spriteIndex = 7;
        }
        else if (index == 1)
        {
            pBoxObj = m_box60;
            spriteIndex = 8;
        }
        else if (index == 2)
        {
            pBoxObj = m_box100;
            spriteIndex = 9;
        }

        if (pBoxObj != null)
        {
            // The first UISprite found on the box or its children is the one relabelled.
            UISprite itemSprite = pBoxObj.GetComponentInChildren<UISprite>();
            if (itemSprite != null)
            {
                bool bReceived = CGameWorld.GetHuoYueData().IsHuoYueAward(index);
                itemSprite.spriteName = (bReceived == false) ? string.Format("icon_00{0}", spriteIndex) : "icon_010";
            }
        }
    }

    /// <summary>
    /// Public so other code can redraw all three boxes, close the popup and reset the glows after a
    /// claim.
    /// </summary>
    public void UpdateOnReceiveHuoYueAward()
    {
        for (int i = 0; i < 3; ++i)
        {
            UpdateHuoYueBox(i);
        }

        if (m_treasureTake != null)
        {
            m_treasureTake.gameObject.SetActive(false);
        }

        UpdateBoxEffect();
    }
    #endregion

    #region Achievement

    private void OnTriggerChengJiuButton(GameObject go)
    {
        this.classifyIndex = 3;
        this.OnTriggerClassifyButton(go);
        this.UpdateAchievement();
    }

    /// <summary>
    /// Always lists the MaxChengJiuPage page.
    /// </summary>
    private void UpdateAchievement()
    {
        SetAchievementList(emChengJiuPage.MaxChengJiuPage);
    }

    private void SetAchievementList(emChengJiuPage iPage)
    {
        if (m_achievementParent == null || m_achievementPrefab == null)
            return;

        // Rows are cleared and then rebuilt with one clone per entry; a clone without
        // IcAchievementItemUI stays blank.
        CUtil.DeleteAllChildren(m_achievementParent);
        m_achievementList = CGameWorld.GetChengJiuData().GetChengJiuList(iPage);

        for (int i = 0; i < m_achievementList.Count; ++i)
        {
            GameObject go = CUtil.AddChild(m_achievementParent, m_achievementPrefab);
            IcAchievementItemUI itemInfo = go.GetComponent<IcAchievementItemUI>();
            if (itemInfo != null)
            {
                itemInfo.SetAchInfo(m_achievementList[i]);
            }
        }

        if (m_achievementGrid != null)
        {
            m_achievementGrid.Reposition();
        }
    }

    /// <summary>
    /// Rebuilds the achievement list whichever tab is showing.
    /// </summary>
    public void TriggerFromServer()
    {
        UpdateAchievement();
    }

    public bool IsChengJiuPanel()
    {
        return (classifyIndex == 3) ? true : false;
    }

    #endregion
    //=============================================================================
    // TriggerUpdate tips functions
    //=============================================================================
    void Update()
    {
        // Runs only after Start has created the regulator, and then only when it reports ready.
        if (m_tipRegulator != null && m_tipRegulator.IsReady())
        {
            this.SetTip();
        }
    }

    /// <summary>
    /// Each tip sprite is shown or hidden from the game data at that moment; tip slots that are
    /// null are skipped.
    /// </summary>
    private void SetTip()
    {
        SetHuoYueTip();
        SetLvlTip();
        SetDailyTip();
        SetChengJiuTip();
    }

    private void SetHuoYueTip()
    {
        if (this.m_liBaoTips[0] != null)
        {
            this.m_liBaoTips[0].enabled = (CGameWorld.GetHuoYueData().IsHasNoTakeHuoYue());
        }
    }

    private void SetLvlTip()
    {
        if (null != this.m_liBaoTips[2])
        {
            this.m_liBaoTips[2].enabled = (CGameWorld.MainRole().IsContainLevelTip());
        }
    }

    private void SetDailyTip()
    {
        if (this.m_liBaoTips[1] != null)
        {
            this.m_liBaoTips[1].enabled = (CGameWorld.MainRole().IsContainDailyTip());
        }
    }

    private void SetChengJiuTip()
    {
        if (this.m_liBaoTips[3] != null)
        {
            this.m_liBaoTips[3].enabled = (CGameWorld.GetChengJiuData().IsHasFinishedChengJiu());
        }
    }
    //=============================================================================
}
