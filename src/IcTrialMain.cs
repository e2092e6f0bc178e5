/*
 * Drives the trial tower main panel. It shows the player's fight power, best floor, remaining
 * resets and a five-slot window of floors, and turns button clicks into server requests or map
 * changes. Most reads come from one packed save attribute: its value modulo 1000 is used as the
 * current floor and its value divided by 1000 as the recorded maximum, so 12005 reads as floor 5
 * with maximum 12. Awake registers the instance and the button handlers, OnEnable refreshes the
 * role info and Start draws the floor window. UpdateRemainChance and SetQuickShiLianEffect are the
 * public entry points that redraw that window afterwards, and resets and sweeps are sent as
 * special-attribute packets on the map connection.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcTrialMain : IcMoneyInfoUI
{
    /// <summary>
    /// Height in panel units of one IcTrialDesc row; UpdateLevelInfo scrolls the list by this
    /// amount per row.
    /// </summary>
    private const float DESC_HEIGHT = 145;
    /// <summary>
    /// Number of floor slots shown at once; it sizes m_trialDescs and m_lvlArray and bounds the
    /// scroll window.
    /// </summary>
    private const int MAX_LEVL_NUM = 5;

    //战斗力
    [SerializeField]
    private UILabel m_attackValue;
    //记录         
    [SerializeField]
    private UILabel m_record;

    [SerializeField]
    private UILabel m_resetLable;
    //剩余次数
    [SerializeField]
    private UILabel m_remainChance;

    //规则说明
    [SerializeField]
    private UIButton m_ruleButton;
    //排行榜
    [SerializeField]
    private UIButton m_rankButton;
    //重新开始
    [SerializeField]
    private UIButton m_resetButton;
    //开始扫荡
    [SerializeField]
    private UIButton m_fastButton;
    //下一层
    [SerializeField]
    private UIButton m_nextButton;
    //关闭
    [SerializeField]
    private UIButton m_closeButton;

    [SerializeField]
    private IcTrialQuickTip m_quickTip;
    [SerializeField]
    private GameObject m_quickTipRoot;

    [SerializeField]
    private UIDraggablePanel m_descPanel;
    [SerializeField]
    private UIGrid m_descGrid;
    [SerializeField]
    private IcTrialDesc m_descTemplate;

    /// <summary>
    /// Rows built by UpdateLevelInfo; UpdateLevelTrigger re-marks them in place without rebuilding.
    /// </summary>
    private IcTrialDesc[] m_descArray;

    public static IcTrialMain mInstance = null;

    [SerializeField]
    private IcTrialDesc[] m_trialDescs = new IcTrialDesc[MAX_LEVL_NUM];
    /// <summary>
    /// Floor index shown in each slot, filled by UpdateNewLevelInfo as minIndex plus the slot
    /// number.
    /// </summary>
    private int[] m_lvlArray = new int[MAX_LEVL_NUM];
    //我的战力
    [SerializeField]
    private UILabel m_myFight;
    //对手战力
    [SerializeField]
    private UILabel m_enemyFight;
    //还有多少层可以领奖
    [SerializeField]
    private UILabel m_leftAward;

    [SerializeField]
    private UISprite m_currectTrialEffect;

    [SerializeField]
    private IcTrialQuickAwardJieSuan m_quickShiLian;

    public int m_mapId = 2002;

    public static IcTrialMain instance { get { return mInstance; } }

    /// <summary>
    /// The singleton is set first, then each assigned button gets its handler; unassigned buttons
    /// are skipped.
    /// </summary>
    private void Awake()
    {
        mInstance = this;

        if (null != m_ruleButton)
        {
            UIEventListener.Get(m_ruleButton.gameObject).onClick = OnClickRule;
        }
        if (null != m_rankButton)
        {
            UIEventListener.Get(m_rankButton.gameObject).onClick = OnClickRank;
        }
        if (null != m_resetButton)
        {
            UIEventListener.Get(m_resetButton.gameObject).onClick = OnClickReset;
        }
        if (null != m_fastButton)
        {
            UIEventListener.Get(m_fastButton.gameObject).onClick = OnClickFast;
        }
        if (null != m_nextButton)
        {
            UIEventListener.Get(m_nextButton.gameObject).onClick = OnClickNext;
        }
        if (null != m_closeButton)
        {
            UIEventListener.Get(m_closeButton.gameObject).onClick = OnClosePanel;
        }
    }

    void OnDestroy()
    {
        // The identity check keeps a newer panel's registration if an older panel is destroyed
        // after it.
        if (mInstance == this)
        {
            mInstance = null;
        }
    }

    void OnEnable()
    {
        // Runs on every activation, so fight power, record and reset counts are refreshed each
        // time the panel is shown.
        UpdateRoleInfo();        
    }

    void Start()
    {
        // The floor window is drawn once here; later redraws come through UpdateRemainChance or
        // SetQuickShiLianEffect.
        UpdateNewLevelInfo();
        UpdateMoney();
    }

    private void UpdateRoleInfo()
    {
        IcPlayer player = CGameWorld.MainRole();
        if (player != null)
        {
            MyFight = string.Format("{0}: {1}", Language.Get("Dungeon_MyFight"), player.GetAllZhanLi());

            if (null != m_record)
            {
                // The record is the high part of the packed attribute plus one, e.g. 12005 gives
                // 12 + 1 = 13.
                string str = string.Format(Language.Get("MaxTrialFloor"), player.GetSaveAttr((int)eSaveAttr.eSave_NowTrial_Wave) / 1000 + 1);
                m_record.text = str;
            }


            UpdateRemainChance(false);
        }
    }

    /// <summary>
    /// Free resets are checked first: a positive flag count is shown in green with the free-reset
    /// label. Otherwise the paid count is the VIP daily cap minus today's uses, floored at 0 (cap
    /// 3, used 1 gives 2 in green), and 0 is shown in red with the paid-reset label. Money is
    /// refreshed in every case.
    /// </summary>
    public void UpdateRemainChance(bool updateLevel = true)
    {
        if (null != m_remainChance)
        {
            int remainChance = CGameWorld.MainRole().GetDoEven((int)EPlayerFlag.EPF_ShiLIanNum, (int)EUseNumType.RestartShiLian);
            if (remainChance > 0)
            {
                m_remainChance.text = string.Format(Language.Get("TrialFreeChance"), string.Format("[00ff00]{0}[-]", remainChance));
                m_resetLable.text = Language.Get("TrialFreeReset");
            }
            else
            {
                int vipMaxNum = CGameWorld.MainRole().GetMaxUseNumByVipLvl(EUseNumType.RestartShiLian);
                int dayDo = CGameWorld.MainRole().GetUseNumByDay(EUseNumType.RestartShiLian);
                remainChance = Mathf.Max(0, vipMaxNum - dayDo);
                if (remainChance > 0)
                {
                    m_remainChance.text = string.Format(Language.Get("TrialBuyChance"), string.Format("[00ff00]{0}[-]", remainChance));
                }
                else
                {
                    m_remainChance.text = string.Format(Language.Get("TrialBuyChance"), "[ff0000]0[-]");
                }
                m_resetLable.text = Language.Get("TrialBuyReset");
            }
        }

        if (updateLevel)
        {
            UpdateNewLevelInfo();
        }
        UpdateMoney();
    }    

    /// <summary>
    /// Rebuilds a scrolling list from the template. It deletes every child under the panel, then
    /// makes one row per floor up to five past the current one, capped at the floor count, and
    /// marks rows below the current index as triggered. Example: current 10 of 100 floors gives 15
    /// rows, with rows 0 to 9 triggered.
    /// </summary>
    private void UpdateLevelInfo()
    {
        // Returns before touching the panel if any of the three references is missing, so existing
        // rows stay as they are.
        if (m_descTemplate == null || m_descPanel == null || m_descGrid == null)
        {
            return;
        }
        CUtil.DeleteAllChildren(m_descPanel.gameObject);
        int nowShiLiWave = 1;
        stTrialLvl[] levelInfo = CGameWorld.GetTrialManager().GetTrialInfo();
        if (levelInfo != null)
        {
            Transform parent = m_descPanel.transform;
            nowShiLiWave = CGameWorld.MainRole().GetSaveAttr((int)eSaveAttr.eSave_NowTrial_Wave) % 1000;
            int len = Mathf.Clamp(nowShiLiWave + MAX_LEVL_NUM, 1, levelInfo.Length);

            m_descArray = new IcTrialDesc[len];
            for (int i = 0; i < len; i++)
            {
                GameObject go = Instantiate(m_descTemplate.gameObject) as GameObject;
                if (go != null)
                {
                    CUtil.AddChild(parent, go.transform, false);
                    IcTrialDesc desc = go.GetComponent<IcTrialDesc>();
                    if (null != desc)
                    {
                        desc.trigger = i < nowShiLiWave;
                    }
                    m_descArray[i] = desc;
                }
            }

            m_descGrid.Reposition();

            // The panel is moved by begin rows: current 10 gives begin 9, or 9 * 145 = 1305 units.
            // The upper clamp keeps at least five rows from begin onward.
            int begin = Mathf.Clamp(nowShiLiWave - 1, 0, levelInfo.Length - MAX_LEVL_NUM);
            // Resetting first makes the relative move start from the panel's reset position rather
            // than from the previous scroll.
            m_descPanel.ResetPosition();
            m_descPanel.MoveRelative(new Vector3(0, begin * DESC_HEIGHT));

        }
    }

    /// <summary>
    /// Re-marks the existing rows without rebuilding. Unlike UpdateLevelInfo, it reads the high
    /// part of the attribute (divided by 1000), so rows below the recorded maximum are the ones
    /// triggered.
    /// </summary>
    private void UpdateLevelTrigger()
    {
        if(m_descArray != null && m_descArray.Length > 0)
        {
            int nowShiLiWave = CGameWorld.MainRole().GetSaveAttr((int)eSaveAttr.eSave_NowTrial_Wave) / 1000;
            for (int i = 0; i < m_descArray.Length; i++)
            {
                if(m_descArray[i] != null)
                {
                    m_descArray[i].trigger = i < nowShiLiWave;
                }
            }
        }
    }

    private void OnClickRule(GameObject go)
    {
        IcRuleCheck ruleUi = IcRuleCheck.CreateInstance();
        if (null != ruleUi)
        {
            CGameWorld.GetUIDataManager().ruleType = ERule_Type.ERT_FuMoTa;
        }
    }

    private void OnClickRank(GameObject go)
    {
        CGameWorld.GetArenaDataManage().ShowRankIndex = 3;
        IcCommonUIManager.Instance.DeleteWindow("activitypanel");
        IcCommonUIManager.Instance.ShowWindow("rankingpanel", EWindowOpenType.EWT_None, false);
    }

    /// <summary>
    /// Three outcomes. Either part of the packed attribute below 1 means there is nothing to reset.
    /// When free resets are used up, a paid reset is refused at the daily VIP cap and is otherwise
    /// priced by today's use count and confirmed through CheckBuyReset. In all other cases a free
    /// reset is sent at once.
    /// </summary>
    private void OnClickReset(GameObject go)
    {
        int nowShiLianWave = CGameWorld.MainRole().GetSaveAttr((int)eSaveAttr.eSave_NowTrial_Wave) % 1000;
        int maxSHiLianWave = CGameWorld.MainRole().GetSaveAttr((int)eSaveAttr.eSave_NowTrial_Wave) / 1000;
        if (nowShiLianWave < 1 || maxSHiLianWave < 1)
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("No_Need_Reset_Trial"), 1));
        }
        else if (CGameWorld.MainRole().GetDoEven((int)EPlayerFlag.EPF_ShiLIanNum, (int)EUseNumType.RestartShiLian) < 1)
        {
            int vipMaxNum = CGameWorld.MainRole().GetMaxUseNumByVipLvl(EUseNumType.RestartShiLian);
            int dayDo = CGameWorld.MainRole().GetUseNumByDay(EUseNumType.RestartShiLian);
            if (dayDo >= vipMaxNum)
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_DayNoNum);
                return;
            }

            int vipItemCostMoney = CGameWorld.GetItemManager().GetUseNeedVipMoney(EUseNumType.RestartShiLian, dayDo);
            IcMessageBox.ShowMessage(string.Format(Language.Get("TrialAskBuy"), vipItemCostMoney), CheckBuyReset);
        }
        else
        {
            SendResetLou();
        }
    }

    /// <summary>
    /// Runs after the player confirms. The price is looked up again from today's count rather than
    /// reusing the shown one, and nothing is sent when TryUseVipMoney fails.
    /// </summary>
    private void CheckBuyReset(params object[] ps)
    {
        int dayDo = CGameWorld.MainRole().GetUseNumByDay(EUseNumType.RestartShiLian);
        int vipItemCostMoney = CGameWorld.GetItemManager().GetUseNeedVipMoney(EUseNumType.RestartShiLian, dayDo);
        if (!CGameWorld.MainRole().TryUseVipMoney(vipItemCostMoney))
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gem);
            return;
        }
        SendResetLou();
    }

    /// <summary>
    /// Writes the command short, then the restart sub-command byte. The activity panel's wait
    /// starts only when Send returns true; a missing connection or packet ends silently.
    /// </summary>
    private void SendResetLou()
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort((short)GameCmd.ENET_CMD_SPECIALATTR);
                packet.WriteByte((sbyte)ESpecialAttr.ESPE_RestartTrial);
                if (net.Send(packet) == true)
                {
                    IcActivityPanelManager panelManager = IcCommonUIManager.Instance.ActivityManage;
                    if (null != panelManager)
                    {
                        panelManager.BeginWait();
                    }
                }
            }
        }

    }

    /// <summary>
    /// A sweep needs at least one empty backpack slot and a current floor below the recorded
    /// maximum: 12005 gives current 5 and maximum 12, which passes.
    /// </summary>
    private void OnClickFast(GameObject go)
    {
        IcPlayer player = CGameWorld.MainRole();
        if (player != null)
        {
            if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < 1)
            {
                if (null != IcCommonUIManager.Instance.TextEffectUIManage)
                {
                    IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "activitypanel",
                        EMaterialDefault.EMD_Back);
                }
                return;
            }
            int nowTrialFloor = player.GetSaveAttr((int)eSaveAttr.eSave_NowTrial_Wave) % 1000;
            int maxTrialFloor = player.GetSaveAttr((int)eSaveAttr.eSave_NowTrial_Wave) / 1000;

            if (nowTrialFloor >= maxTrialFloor)
            {
                IcMessageQueue.PushMessage(Language.Get("IsTrialRecord"));
                return;
            }

            //保存旧数据
            IcCommonUIManager.Instance.SaveOldFightData(false);
            // Item-change display stays off until the sweep result panel's close button turns it
            // back on.
            IcCommonUIManager.Instance.IsShowItemChange = false;

            CNet net = CGameWorld.GetApp().MapNet;
            if (net != null)
            {
                CG_CmdPacket packet = net.BeginWrite();
                if (packet != null)
                {
                    packet.WriteShort((short)GameCmd.ENET_CMD_SPECIALATTR);
                    packet.WriteByte((sbyte)ESpecialAttr.ESPE_LaunchShiLianSaoDang);
                    net.Send(packet);
                    // Unlike SendResetLou, the wait starts whether or not Send succeeded.
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeActivity, null);
                }
            }
        }
    }

    /// <summary>
    /// Entering the next floor is refused at floor index 99 or above, when the player's level is
    /// below the floor's minimum, or when empty slots are fewer than the floor's award count.
    /// Otherwise the client switches to map 2002 through the map server.
    /// </summary>
    private void OnClickNext(GameObject go)
    {
        int nowShiLianWave = CGameWorld.MainRole().GetSaveAttr((int)eSaveAttr.eSave_NowTrial_Wave) % 1000;
        if (nowShiLianWave >= 99)
        {
            IcMessageQueue.PushMessage(Language.Get("IsTrialMax"));
        }
        else
        {
            int level = CGameWorld.MainRole().GetLevel();
            stTrialLvl info;
            if (CGameWorld.GetTrialManager().GetTrialLevel(nowShiLianWave, out info))
            {
                if (level < info.minLvl)
                {
                    IcMessageQueue.PushMessage(string.Format(Language.Get("FormatShiLianNeed"), info.minLvl));
                    return;
                }
                if (CGameWorld.MainRole().GetEmptyItemCount() < info.GetAwardCount(-1))
                {
                    if (null != IcCommonUIManager.Instance.TextEffectUIManage)
                    {
                        IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "activitypanel",
                            EMaterialDefault.EMD_Back);
                    }
                    return;
                }
                CGameWorld.GetSceneManager().ChangeToMapServer(2002);
            }
            else
            {
                IcLog.LogError(string.Format("Trial info not found, floor index = {0}", nowShiLianWave));
            }
        }

    }

    private void OnClosePanel(GameObject go)
    {
        CUtil.Destroy(gameObject);

        IcActivityPanelManager panelManage = IcCommonUIManager.Instance.ActivityManage;
        if (null != panelManage)
        {
            panelManage.SetTip();
        }
    }

    /// <summary>
    /// Write-only label setters; each one ignores the value when its label is not assigned.
    /// </summary>
    private string MyFight
    {
        set
        {
            if (null != m_myFight)
            {
                m_myFight.text = value;
            }
        }
    }

    private string EnemyFight
    {
        set
        {
            if (null != m_enemyFight)
            {
                m_enemyFight.text = value;
            }
        }
    }

    private string LeftAward
    {
        set
        {
            if (null != m_leftAward)
            {
                m_leftAward.text = value;
            }
        }
    }

    private Vector3 CurrectTrialEffectV3
    {
        set
        {
            if (null != m_currectTrialEffect)
            {
                m_currectTrialEffect.cachedTransform.localPosition = value;
            }
        }
    }
    
    /// <summary>
    /// Chooses which five floors the slots show and which slot is highlighted. A low of 0 means the
    /// saved current floor is used, and any other value replaces it. The floor becomes a 1-based
    /// nowShiLiWave clamped to the floor count, and lastWaveIndex ends as the 0-based floor in the
    /// highlighted slot.
    /// </summary>
    private void UpdateNewLevelInfo(int low = 0)
    {
        int nowShiLiWave = 1;
        stTrialLvl[] levelInfo = CGameWorld.GetTrialManager().GetTrialInfo();
        if (levelInfo != null)
        {
            int newWaveIndex = low == 0 ? CGameWorld.MainRole().GetSaveAttr((int)eSaveAttr.eSave_NowTrial_Wave) % 1000 : low;
            nowShiLiWave = Mathf.Clamp(newWaveIndex + 1, 1, levelInfo.Length);
            int minIndex = 0;
            int effectIndex = 0;
            int lastWaveIndex = 0;
            // With more than five floors, the first two and last three floors pin the window to
            // one end and move the highlight. Any other floor keeps the highlight in slot 1, with
            // the window starting one floor before it. Example with 100 floors and saved index 10:
            // nowShiLiWave is 11, minIndex 9, the slots show 9 to 13, and slot 1 holds floor 10.
            if (levelInfo.Length > MAX_LEVL_NUM)
            {
                if (nowShiLiWave == 1)
                {
                    minIndex = 0;
                    effectIndex = 0;
                }
                else if (nowShiLiWave == 2)
                {
                    minIndex = 0;
                    effectIndex = 1;
                }
                else if (nowShiLiWave == levelInfo.Length - 2)
                {
                    minIndex = levelInfo.Length - MAX_LEVL_NUM;
                    effectIndex = 2;
                }
                else if (nowShiLiWave == levelInfo.Length - 1)
                {
                    minIndex = levelInfo.Length - MAX_LEVL_NUM;
                    effectIndex = 3;
                }
                else if (nowShiLiWave == levelInfo.Length)
                {
                    minIndex = levelInfo.Length - MAX_LEVL_NUM;
                    effectIndex = 4;
                }
                else
                {
                    minIndex = newWaveIndex - 1;
                    effectIndex = 1;
                }
            }
            else
            {
                // With five floors or fewer the highlight slot equals the saved floor index, capped
                // at the last floor, with the window starting at zero.
                effectIndex = nowShiLiWave - 1;
            }
            // Slots are 180 units apart starting at x = -360, so slot 1 sits at -180 and slot 4 at
            // 360.
            CurrectTrialEffectV3 = new Vector3(-360 + effectIndex * 180, 160, 0);

            for (int i = 0; i < MAX_LEVL_NUM; i++)
            {
                m_lvlArray[i] = minIndex + i;
                if (effectIndex == i)
                {
                    lastWaveIndex = m_lvlArray[i];
                }
            }

            // A slot whose floor index is past the end of the table is left unchanged, which can
            // only happen with fewer than five floors.
            for (int i = 0; i < MAX_LEVL_NUM; i++)
            {
                if (m_trialDescs[i] != null)
                {
                    int index = m_lvlArray[i];
                    if (levelInfo.Length > index)
                    {
                        m_trialDescs[i].Set(m_lvlArray[i], lastWaveIndex, levelInfo[m_lvlArray[i]].picId);
                    }
                }
            }

            // Counts down in blocks of five floors: index 10 gives 5 - 0 = 5, and index 12 gives 5
            // - 2 = 3.
            LeftAward = string.Format(Language.Get("AwardRemainFloor"), 5 - lastWaveIndex % 5);
            EnemyFight = string.Format("{0} :{1}", Language.Get("Trial_TuiJian_Fight"), levelInfo[lastWaveIndex].recommand);
        }
    }

    /// <summary>
    /// Called with a floor index after a sweep. It hides the quick tip, shows the result panel with
    /// the trial manager's award list, and redraws the five-slot window at that floor; a low of 0
    /// falls back to the saved floor.
    /// </summary>
    public void SetQuickShiLianEffect(int low)
    {
        if (m_quickShiLian != null)
        {
            if (m_quickTipRoot != null)
            {
                m_quickTipRoot.SetActive(false);
            }
            m_quickShiLian.gameObject.SetActive(true);
            List<stSaoDangAwardInfo> itemList = CGameWorld.GetTrialManager().GetAwardItem();
            m_quickShiLian.SetHuaDongEffect(itemList);
        }
        UpdateNewLevelInfo(low);
    }
}
