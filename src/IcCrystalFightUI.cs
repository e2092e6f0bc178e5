/*
 * In-battle screen for the crystal contest. It runs a 3-second progress bar for collecting a
 * crystal or upgrading its buff, and when the bar fills it sends the chosen action to the server.
 * CollectCrystal and TiShengPinZhi start the bar and set m_iState, which Update later sends.
 * ShowTask refreshes the task panel whenever the regulator reports ready. The rank button toggles
 * a guild panel: opening it requests data, and SetPaiHangData fills it. ShowFlag turns the task
 * state computed by ShowTask into the role's indicator.
 */
using System;
using UnityEngine;

/// <summary>
/// 圣晶争霸 战斗界面
/// </summary>
public class IcCrystalFightUI : MonoBehaviour
{
    [SerializeField]
    private GameObject m_colCrystal;
    [SerializeField]
    private UISprite m_slider;
    [SerializeField]
    private UILabel m_crystalTip;//提示
    /// <summary>
    /// Seconds elapsed on the progress bar. It only advances while m_startCollect is true.
    /// </summary>
    float m_time = 0.0f;
    bool m_startCollect = false;
    [SerializeField]
    private GameObject m_taskObj;
    [SerializeField]
    private UILabel m_taskDesc;
    /// <summary>
    /// Built with 1.5f in Start and polled every frame. ShowTask runs whenever IsReady returns
    /// true.
    /// </summary>
    IcRegulator m_regulator;
    IcTask m_task = null;

    /// <summary>
    /// 帮派排行榜
    /// </summary>
    [SerializeField]
    private GameObject m_rankButton;
    [SerializeField]
    private GameObject m_rankObj;
    private bool m_RankClick = false;
    [SerializeField]
    private UILabel m_myGuildScore;
    /// <summary>
    /// Five slots, matching the fixed bound of 5 in SetPaiHangData.
    /// </summary>
    [SerializeField]
    private UILabel[] m_guildName = new UILabel[5];
    [SerializeField]
    private UILabel[] m_guildScore = new UILabel[5];

    void Start()
    {
        IcCommonUIManager.Instance.CrystalFightUI = this;
        m_regulator = new IcRegulator(1.5f);
        InitButtons();
    }
    void OnDestroy()
    {
        IcCommonUIManager.Instance.CrystalFightUI = null;
    }

    private bool ColCrystalEnable
    {
        set
        {
            if (m_colCrystal != null)
            {
                m_colCrystal.SetActive(value);
            }
        }
    }

    public void CollectCrystal()
    {
        if (!CGameWorld.GetTaskManager().IsNowTask(301))//进入进度条读条之前 玩家身上必须已接取且尚未完成【圣晶争霸】任务
        {
            IcMessageQueue.PushMessage(Language.Get("Text_NoTask_CaiJi"));//"先接取任务";
            return;
        }
        if (IsHasCrystalBuffer())//玩家身上拥有圣晶Buffer 提示玩家身上已有Buffer，无法重复领取
        {
            IcMessageQueue.PushMessage(Language.Get("Text_HasBuffer_CaiJi"));//"已有圣晶Buffer，无法采集";
            return;
        }
        // A bar already running blocks a restart, so its pending action is not replaced.
        if (m_startCollect)
        {
            return;
        }
        // Action code 1 is kept until the bar ends and is then passed to SendToServer.
        m_iState = 1;
        ColCrystalEnable = true;
        CrystalTip = Language.Get("Text_CaiJiing");//"正在采集..";
        m_startCollect = true;
        m_time = 0;
        SliderVal = 0f;
    }

    private bool IsHasCrystalBuffer()
    {
        // Returns true at the first buff in the set that the role carries.
        for (int i = 0, num = CSkillDefine.SKILL_CRYSTAL_BUFFERS.Length; i < num; i++)//遍历buffer数组(玩家身上最多携带一个圣晶Buffer)
        {
            CBaseSkill skill = CGameWorld.FightRole().FindBufByTypeId(CSkillDefine.SKILL_CRYSTAL_BUFFERS[i]);//查找当前身上的Buffer列表里是否含有该集合元素
            if (skill != null)
            {
                return true;
            }
        }
        return false;
    }

    private bool IsCrystalBufferMax()//是否拥有最高级别的圣晶buff
    {
        // The last entry of SKILL_CRYSTAL_BUFFERS is treated as the highest level, so the array
        // must not be empty.
        int iLen = CSkillDefine.SKILL_CRYSTAL_BUFFERS.Length;
        int iBuffId = CSkillDefine.SKILL_CRYSTAL_BUFFERS[iLen-1];
        CBaseSkill skill = CGameWorld.FightRole().FindBufByTypeId(iBuffId);
        if (skill != null)
        {
            return true;
        }
        return false;
    }

    private float SliderVal
    {
        set
        {
            if (m_slider != null)
            {
                m_slider.fillAmount = value;
            }
        }
    }

    private string CrystalTip
    {
        set
        {
            if (m_crystalTip != null)
            {
                m_crystalTip.text = value;
            }
        }
    }

    void Update()
    {
        if (m_startCollect)
        {
            // Fill is elapsed time over 3, so at 1.5 s the bar is half full. The first frame past
            // 3 s stops the bar, hides it and sends m_iState.
            if (m_time <= 3)
            {
                SliderVal = m_time / 3f;
                m_time += Time.deltaTime;
            }
            else
            {
                m_startCollect = false;
                m_time = 0;
                ColCrystalEnable = false;
                SendToServer(m_iState);
            }
        }
        if (m_regulator != null && m_regulator.IsReady())
        {
            ShowTask();
        }
        // The Z key starts collecting in the same way as the button.
        if (UnityEngine.Input.GetKeyDown(KeyCode.Z))
        {
            CollectCrystal();
        }
    }
    //DoType 1采集圣晶, 2提升品质
    private void SendToServer(int iDoType)
    {
        // The bar is already hidden by the time this runs, so a null MapNet drops the action
        // without any message.
        CMapNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            packet.WriteShort(1025);
            packet.WriteByte(13);//主类型
            packet.WriteByte((sbyte)(iDoType));//次类型
            net.Send(packet);
        }
    }

    /// <summary>
    /// Cancels a running bar without sending anything to the server. m_iState keeps its value.
    /// </summary>
    public void ByDaDuan()
    {
        m_startCollect = false;
        m_time = 0;
        ColCrystalEnable = false;
    }

    /// <summary>
    /// Upgrading requires a crystal buff that is not yet at the highest level. It then runs the
    /// same bar with action code 2.
    /// </summary>
    public void TiShengPinZhi()
    {
        if (!IsHasCrystalBuffer())
        {
            IcMessageQueue.PushMessage(Language.Get("Text_CanNotTiShengPinZhi"));//"先采集圣晶";
            return;
        }
        if (IsCrystalBufferMax())
        {
            IcMessageQueue.PushMessage(Language.Get("Text_ShengJiMax"));//"已经达到最高级";
            return;
        }
        if (m_startCollect)
        {
            return;
        }
        m_iState = 2;
        ColCrystalEnable = true;
        CrystalTip = Language.Get("Text_ShengJiing");//"正在升级..";
        m_startCollect = true;
        m_time = 0;
        SliderVal = 0f;

    }

    /// <summary>
    /// FS_Tmp serves only as the starting value of m_tmpState, so the first ShowFlag call always
    /// sees a change.
    /// </summary>
    private enum FlagState
    {
        FS_HasTaskFinish = 0,
        FS_HasTaskNoFinish = 1,
        FS_NoTaskHasTime = 2,
        FS_None = 3,
        FS_Tmp = 4,
    }

    /// <summary>
    /// Set by ShowTask, which only ever assigns the two task values.
    /// </summary>
    private FlagState m_state = FlagState.FS_None;
    private FlagState m_tmpState = FlagState.FS_Tmp;

    private bool TaskObjEnable
    {
        set
        {
            if (m_taskObj != null)
            {
                m_taskObj.SetActive(value);
            }
        }
    }

    private string TaskDesc
    {
        set
        {
            if (m_taskDesc != null)
            {
                m_taskDesc.text = value;
            }
        }
    }

    private void ShowTask()
    {
        if (CGameWorld.GetTaskManager().IsNowTask(301))//当前有圣晶争霸任务
        {
            TaskObjEnable = true;
            m_task = CGameWorld.GetTaskManager().FindTask(301);
            // A task that IsNowTask reports but FindTask cannot return hides the panel again.
            if (m_task == null)
            {
                TaskObjEnable = false;
            }
            else
            {
                if (IsHasCrystalBuffer())
                {
                    m_state = FlagState.FS_HasTaskFinish;
                    // The task name fills {0} of TextCurrentTask, followed by " 1/1" when the buff
                    // is held and " 0/1" when it is not.
                    TaskDesc = string.Format(Language.Get("TextCurrentTask") + " 1/1", m_task.m_name);
                }
                else
                {
                    m_state = FlagState.FS_HasTaskNoFinish;
                    TaskDesc = string.Format(Language.Get("TextCurrentTask") + " 0/1", m_task.m_name);
                }
            }
        }
        else//当前没有圣晶争霸任务
        {
            TaskObjEnable = false;
        }
    }

    private void InitButtons()
    {
        if (m_rankButton != null)
        {
            // Assigns onClick rather than adding to it, so any earlier handler on this button is
            // replaced.
            UIEventListener.Get(m_rankButton, -1).onClick = TriggerRankButtonEvent;
        }
    }

    private bool RankObjEnable
    {
        set
        {
            if (m_rankObj != null)
            {
                m_rankObj.SetActive(value);
            }
        }
    }

    private void TriggerRankButtonEvent(GameObject go)
    {
        // Each click flips the panel. Data is only requested when it opens.
        m_RankClick = !m_RankClick;
        RankObjEnable = m_RankClick;
        if (m_RankClick)
        {
            SetPaiHang();
        }
    }

    private void SetPaiHang()
    {
            SendToServerForRank();
    }

    private void SendToServerForRank()
    {
        // Ranking requests go over LoginNet as a short 1091 and a byte 33, unlike the action
        // packets, which go over MapNet.
        CNet net = CGameWorld.GetApp().LoginNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            packet.WriteShort(1091);
            packet.WriteByte(33);
            net.Send(packet);

        }
    }
    private string MyGuildScore
    {
        set
        {
            if (m_myGuildScore != null)
            {
                m_myGuildScore.text = value;
            }
        }
    }

    public void SetPaiHangData()
    {
        int iGuildScore = CGameWorld.GetGuildDataManage().m_iMyGuildJiFen;
        MyGuildScore = string.Format(Language.Get("TextGuildintegral"), iGuildScore);
        // m_allCrystalRank must hold at least five entries. An entry whose guild id is 0 hides its
        // row. A null label ends the loop early and leaves the later rows unchanged.
        stGuildCrystal[] allGuild = CGameWorld.GetGuildDataManage().m_allCrystalRank;
        for (int i = 0; i < 5; i++)
        {
            if (m_guildName[i] == null || m_guildScore[i] == null)
            {
                return;
            }
            if (allGuild[i].m_iGuildId == 0)
            {
                m_guildName[i].enabled = false;
                m_guildScore[i].enabled = false;
            }
            else
            {
                m_guildName[i].enabled = true;
                m_guildScore[i].enabled = true;
                m_guildName[i].text = string.Format("{0}. {1}", (i + 1), allGuild[i].m_strGuildName);
                m_guildScore[i].text = allGuild[i].m_iGuildScore.ToString();
                Debug.LogError("m_allGuildCrystal[i].m_strGuildName");
            }
        }
    }

    private void TriggerTaskEvent(GameObject go)
    {
        RunToNpc();
    }
    /// <summary>
    /// Points passed to IcNavigationSystem.SetTarget on map 531 as x and y.
    /// </summary>
    private Vector2[] m_crystalV2 = 
    {
        new Vector2(170, 174),
        new Vector2(25, 40)
    };
    private Vector2[] m_npcV2 = 
    {
        new Vector2(177, 23),
        new Vector2(24, 170)
    };
    private void RunToNpc()//给角色设置寻路目标
    {
        Vector2 v2 = Vector2.zero;
        if (IsHasCrystalBuffer())
        {
            v2 = m_npcV2[UnityEngine.Random.Range(0, m_npcV2.Length)];
        }
        else
        {
            // The index is drawn from m_npcV2.Length. Both arrays hold two points, so it is also
            // in range for m_crystalV2.
            v2 = m_crystalV2[UnityEngine.Random.Range(0, m_npcV2.Length)];
        }
        IcNavigationSystem.SetTarget(531, v2.x, v2.y);
    }
    private IcRole m_role = null;
    IcRole m_tmpRole;
    private int m_iState = 1;

    public void ShowFlag()
    {
        if (m_role == null)
        {
            return;
        }
        // The indicator changes only when m_state differs from the last applied state. FS_None
        // sets None without recording it in m_tmpState.
        if (m_tmpState == m_state)
        {
            return;
        }
        if (m_state == FlagState.FS_None)
        {
            m_role.indictor = eIndictor.None;
            return;
        }
        m_tmpState = m_state;
        if (m_state == FlagState.FS_HasTaskFinish)
        {
            m_role.indictor = eIndictor.Question;
        }
        else if (m_state == FlagState.FS_HasTaskNoFinish)
        {
            m_role.indictor = eIndictor.Question_Gray;
        }
        else if (m_state == FlagState.FS_NoTaskHasTime)
        {
            m_role.indictor = eIndictor.Exclamation;
        }
        else
        {
            m_role.indictor = eIndictor.None;
        }
    }
}
