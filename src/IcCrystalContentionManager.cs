/*
 * Window for a crystal contest activity that lets the player take its daily task, open a map
 * selection panel and join one of two camps. Each button's index maps to a Button_type value, and
 * TriggerButtonEvent dispatches on it. Taking the task sends a request packet for task 301.
 * Joining first checks the task, then the level limits and the activity time for map 103, and only
 * then asks the scene manager to enter. Start wires the buttons, sets the tip text and shows the
 * remaining daily count once.
 */
using UnityEngine;

/// <summary>
/// 圣晶争霸
/// </summary>


public class IcCrystalContentionManager : MonoBehaviour
{
    /// <summary>
    /// Equals the number of real buttons, 6, and bounds both the button array and the subscription
    /// loops.
    /// </summary>
    private const int MAX_BT_NUM = (int)Button_type.BT_Max_Num;

    /// <summary>
    /// Each value is also the index of its button in m_allButtons and the index passed back by
    /// UIEventListener, so the order must match the inspector assignment.
    /// </summary>
    private enum Button_type
    {
        BT_TakeTask = 0,//接取任务
        BT_ChuanSong,   //传送
        BT_Close,       //关闭界面
        BT_IntoA,       //进入战斗阵营A
        BT_IntoB,
        BT_MapClose,
        BT_Max_Num,

    }
    [SerializeField]
    private UILabel m_tip;//提示;
    [SerializeField]
    private GameObject m_mapSelection;//地图选择;
    private int m_iphyle;
    [SerializeField]
    private UILabel m_leftTime;
    /// <summary>
    /// Both loops index this array up to MAX_BT_NUM, so it must hold at least that many entries.
    /// Null entries are skipped.
    /// </summary>
    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[MAX_BT_NUM];
    void Start()
    {
        
        InitButtons();
        SetLeftTime();
        Tip = Language.Get("TextCrystalContentionTip");
    }

    private string Tip
    {
        set
        {
            if (m_tip != null)
            {
                m_tip.text = value;
            }
        }
    }

    private void InitButtons()
    {
        for (int i = 0; i < MAX_BT_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                // The index i given to Get is passed back to TriggerButtonEvent, which turns it
                // into a Button_type.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButtonEvent;
            }
        }
    }

    private void OnDestroy()
    {
        for (int i = 0; i < MAX_BT_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                // Removes the same handler that InitButtons added, using the same index.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButtonEvent;
            }
        }
    }

    private void TriggerButtonEvent(GameObject go,int iIndex)
    {
        switch ((Button_type)iIndex)
        {
            case Button_type.BT_TakeTask:
                // GetDoEven(35, 1) is read as the number of tries left today. Below 1 means no
                // task can be taken.
                int iNumTaks = CGameWorld.MainRole().GetDoEven(35, 1);
                if (iNumTaks < 1)
                {
                    IcMessageQueue.PushMessage(Language.GetToClientMsg(EToClientMsg.Msg_Err_DayNoNum));//"每天只能领取一次任务";
                    return;
                }
                if (CGameWorld.GetTaskManager().IsNowTask(301))
                {
                    IcMessageQueue.PushMessage(Language.Get("Text_HasTakeTask"));//"已经领取任务";
                    return;
                }
                TakeTask();
                // Away from map 531 the map selection panel opens next. On map 531 the window
                // closes and the map's own window is restored.
                if (CGameWorld.GetMap().m_iId != 531)
                {
                    BMapSelectionShow = true;
                }
                else
                {
                    IcCommonUIManager.Instance.DeleteWindow("crystalContention");
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
                }
                break;
            case Button_type.BT_ChuanSong:
                // On map 531 the teleport button does nothing.
                if(CGameWorld.GetMap().m_iId == 531)
                {
                    return;
                }
                BMapSelectionShow = true;
                break;
            case Button_type.BT_Close:
                IcCommonUIManager.Instance.DeleteWindow("crystalContention");
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
                break;
            case Button_type.BT_IntoA:
                // The camp is also stored in m_iphyle so that MesCancle can later enter with the
                // same camp.
                m_iphyle = 0;
                JugeIntoTuanZhan(m_iphyle);
                break;
            case Button_type.BT_IntoB:
                m_iphyle = 1;
                JugeIntoTuanZhan(m_iphyle);
                break;
            case Button_type.BT_MapClose:
                BMapSelectionShow = false;
                break;
            default:
                break;
        }
    }
    private bool BMapSelectionShow
    {
        set
        {
            if (m_mapSelection != null)
            {
                m_mapSelection.SetActive(value);
            }
        }
    }
    /// <summary>
    /// Every branch ends by entering map 103 with the given camp. The task is taken automatically
    /// first only when none is active and tries remain.
    /// </summary>
    private void JugeIntoTuanZhan(int iPhyle)
    {
        if (!CGameWorld.GetTaskManager().IsNowTask(301))//没有做水晶争霸任务
        {
            int iNumTaks = CGameWorld.MainRole().GetDoEven(35, 1);
            if (iNumTaks > 0)//有水晶争霸任务次数
            {
                TakeTask();//自动接水晶争霸任务
                int iMapId = 103;
                TriggerIntoTuanZhan(iMapId, m_iphyle);
            }
            else//没有水晶争霸任务次数
            {
                int iMapId = 103;
                TriggerIntoTuanZhan(iMapId, iPhyle);
            }
        }
        else//已做水晶争霸任务
        {
            int iMapId = 103;
            TriggerIntoTuanZhan(iMapId, iPhyle);
        }
    }
    /// <summary>
    /// Message-box callbacks: OK takes the task, while cancel enters map 103 with the stored camp.
    /// </summary>
    private void MesBoxOk(object[] args)
    {
        TakeTask();
    }
    private void MesCancle(object[] args)
    {
        int iMapId = 103;
        TriggerIntoTuanZhan(iMapId, m_iphyle);
    }
    private void TriggerIntoTuanZhan(int iMapId, int iPhyle)
    {
        stTuanZhanInfo tuanzhan = CGameWorld.GetSceneManager().FindTuanZhanInfo(iMapId);
        if (tuanzhan != null)
        {
            int iRoleLevel = CGameWorld.MainRole().GetLevel();
            // The role must meet all three minimum levels. With minimums 30, 40 and 50, level 45
            // fails at the third one.
            for (int i = 0; i < 3; i++)
            {
                if (iRoleLevel < tuanzhan.iMinLvl[i])
                {
                    IcMessageQueue.PushMessage(Language.GetToClientMsg(EToClientMsg.Msg_Err_Lvl));//"等级不够哦！";
                    return;
                }
            }
            int iLeftTime = 0;
            // When outside the activity window, the remaining time from IsInLimitTime is shown as
            // a message instead of entering.
            if (CUtil.IsInLimitTime(tuanzhan.iBeginTime, tuanzhan.iEndTime, out iLeftTime))//在活动时间
            {
                CGameWorld.GetSceneManager().IntoTuanZhan(iMapId, iPhyle);
            }
            else
            {
                IcMessageQueue.PushMessage(string.Format(Language.Get("TextLeftTime"), CUtil.GetChineseTime(iLeftTime, false)));//"活动开启还需要{0}秒";
            }
        }
    }
    private void TakeTask()
    {
        CMapNet net = CGameWorld.GetApp().MapNet;
        if (net == null)
        {
            return;
        }
        // Packet layout is a short 1009, a byte 3, an int 1 and a short 301. The last value is the
        // same task id checked by IsNowTask(301). Nothing is sent if MapNet is null.
        CG_CmdPacket packet = net.BeginWrite();
        packet.WriteShort(1009);
        packet.WriteByte(3);
        packet.WriteInt(1);
        packet.WriteShort(301);
        net.Send(packet);
    }
    private string LeftTime
    {
        set
        {
            if (m_leftTime != null)
            {
                m_leftTime.text = value;
            }
        }
    }

    /// <summary>
    /// Called only from Start, so the label is not refreshed after TakeTask.
    /// </summary>
    private void SetLeftTime()
    {
        int iLeftNum = CGameWorld.MainRole().GetDoEven(35, 1);
        if (iLeftNum < 1)
        {
            LeftTime = Language.GetToClientMsg(EToClientMsg.Msg_Err_DayNoNum);
        }
        else
        {
            LeftTime =  string.Format(Language.Get("FormatDaySurplus"),iLeftNum);
        }
    }
}
