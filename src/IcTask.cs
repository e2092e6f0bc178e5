using System.Text;

/// <summary>
/// A task of the task table (IcTaskManager.LoadTask fills it) or, copied from it, one of the
/// player's current tasks with its progress: up to three monsters to kill and three items to
/// gather, and up to three award items besides money and experience.
/// </summary>
public class IcTask
{
    public const int TASK_TAKE_COUNT = (int)ETaskIndex.TaskIndexMax;
    public const int MAX_TASK_TARGET = 3;

    public class stItemTask
    {
        public int m_itemId;
        public int m_itemCount;
    }

    public int m_id;
    public string m_name = string.Empty;
    public int m_category;
    public int m_type;
    public int m_level;
    public int m_time;
    public int m_repeatCount;
    public int m_requireTask;
    public int m_mapId;
    public int m_mapX;
    public int m_mapY;
    public bool m_bFail;
    public stTaskKill[] m_killTasks = new stTaskKill[MAX_TASK_TARGET];
    public stItemTask[] m_itemTasks = new stItemTask[MAX_TASK_TARGET];
    public int[] m_awardItemId = new int[MAX_TASK_TARGET];
    public int[] m_awardItemCount = new int[MAX_TASK_TARGET];
    public int m_startNpc;
    public int m_endNpc;
    public int m_awardExp;
    public int m_awardMoney;
    public string m_startNpcDialog = string.Empty;
    public string m_startedNpcDialog = string.Empty;
    public string m_unfinishedNpcDialog = string.Empty;
    public string m_finishedNpcDialog = string.Empty;
    public string m_description = string.Empty;
    public string m_detail = string.Empty;
    public int m_beginTime;

    public IcTask()
    {
        for (int i = 0; i < MAX_TASK_TARGET; ++i)
        {
            m_killTasks[i] = new stTaskKill();
            m_itemTasks[i] = new stItemTask();
        }
    }

    public bool IsType(int typeMask)
    {
        return (m_type & typeMask) != 0;
    }

    /// <summary>
    /// The slot of the task, by category: 1 normal, 2 daily (fu mo), 3 team battle, 4 and 5 the
    /// guild's team battle (5 pays by level); any other category has no slot.
    /// </summary>
    public ETaskIndex GetTaskIndex()
    {
        switch (m_category)
        {
            case 1: return ETaskIndex.TaskNormal;
            case 2: return ETaskIndex.TaskDaily;
            case 3: return ETaskIndex.TaskTuanZhan;
            case 4:
            case 5: return ETaskIndex.GuildTuanZhan;
            default: return ETaskIndex.TaskIndexError;
        }
    }

    public void Copy(IcTask task)
    {
        if (task == null)
        {
            ClearAllData();
            return;
        }
        m_id = task.m_id;
        m_name = task.m_name;
        m_category = task.m_category;
        m_type = task.m_type;
        m_level = task.m_level;
        m_time = task.m_time;
        m_repeatCount = task.m_repeatCount;
        m_requireTask = task.m_requireTask;
        m_mapId = task.m_mapId;
        m_mapX = task.m_mapX;
        m_mapY = task.m_mapY;
        m_bFail = task.m_bFail;
        for (int i = 0; i < MAX_TASK_TARGET; ++i)
        {
            m_killTasks[i].m_killId = task.m_killTasks[i].m_killId;
            m_killTasks[i].m_killCount = task.m_killTasks[i].m_killCount;
            m_killTasks[i].m_killNow = 0;
            m_itemTasks[i].m_itemId = task.m_itemTasks[i].m_itemId;
            m_itemTasks[i].m_itemCount = task.m_itemTasks[i].m_itemCount;
            m_awardItemId[i] = task.m_awardItemId[i];
            m_awardItemCount[i] = task.m_awardItemCount[i];
        }
        m_startNpc = task.m_startNpc;
        m_endNpc = task.m_endNpc;
        m_awardExp = task.m_awardExp;
        m_awardMoney = task.m_awardMoney;
        m_startNpcDialog = task.m_startNpcDialog;
        m_startedNpcDialog = task.m_startedNpcDialog;
        m_unfinishedNpcDialog = task.m_unfinishedNpcDialog;
        m_finishedNpcDialog = task.m_finishedNpcDialog;
        m_description = task.m_description;
        m_detail = task.m_detail;
        m_beginTime = 0;
    }

    /// <summary>
    /// Empties the slot: an id of 0 is no task.
    /// </summary>
    public void ClearAllData()
    {
        Copy(new IcTask());
    }

    /// <summary>
    /// Reads the progress of a current task: when it began, then the kills of each target.
    /// </summary>
    public bool ReadInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        m_beginTime = pPacket.ReadInt();
        for (int i = 0; i < MAX_TASK_TARGET; ++i)
        {
            int iNow = pPacket.ReadShort();
            m_killTasks[i].m_killNow = iNow < m_killTasks[i].m_killCount ? iNow : m_killTasks[i].m_killCount;
        }
        return true;
    }

    /// <summary>
    /// Counts num kills of monster typeId against the targets still open; returns how many
    /// targets it counted for.
    /// </summary>
    public int KillEnemy(int typeId, int num)
    {
        int iChanged = 0;
        for (int i = 0; i < MAX_TASK_TARGET; ++i)
        {
            stTaskKill kill = m_killTasks[i];
            if (kill.m_killId == typeId && kill.m_killNow < kill.m_killCount)
            {
                kill.m_killNow = System.Math.Min(kill.m_killNow + num, kill.m_killCount);
                ++iChanged;
            }
        }
        return iChanged;
    }

    /// <summary>
    /// The server decided the task's random outcome: its kill targets count as done.
    /// </summary>
    public void ChangeState()
    {
        for (int i = 0; i < MAX_TASK_TARGET; ++i)
        {
            m_killTasks[i].m_killNow = m_killTasks[i].m_killCount;
        }
    }

    public bool IsItemTask(int iItemId)
    {
        for (int i = 0; i < MAX_TASK_TARGET; ++i)
        {
            if (m_itemTasks[i].m_itemId == iItemId && m_itemTasks[i].m_itemCount > 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The count of gathered item iIndex, or with a negative index of all of them: the bag room
    /// that the task needs.
    /// </summary>
    public int GetItemMax(int iIndex)
    {
        if (iIndex >= 0)
        {
            return iIndex < MAX_TASK_TARGET ? m_itemTasks[iIndex].m_itemCount : 0;
        }
        int iMax = 0;
        for (int i = 0; i < MAX_TASK_TARGET; ++i)
        {
            if (m_itemTasks[i].m_itemId > 0)
            {
                iMax += m_itemTasks[i].m_itemCount;
            }
        }
        return iMax;
    }

    public bool CheckFinished()
    {
        if (m_id < 1)
        {
            return false;
        }
        for (int i = 0; i < MAX_TASK_TARGET; ++i)
        {
            if (m_killTasks[i].m_killId > 0 && m_killTasks[i].m_killNow < m_killTasks[i].m_killCount)
            {
                return false;
            }
            if (m_itemTasks[i].m_itemId > 0 && m_itemTasks[i].m_itemCount > 0
                && CGameWorld.MainRole().GetItemCount(m_itemTasks[i].m_itemId) < m_itemTasks[i].m_itemCount)
            {
                return false;
            }
        }
        return true;
    }

    public string GetTaskState()
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < MAX_TASK_TARGET; ++i)
        {
            stTaskKill kill = m_killTasks[i];
            if (kill.m_killId < 1 || kill.m_killCount < 1)
            {
                continue;
            }
            IcRoleInfo info = CGameWorld.GetRoleManager().FindCreatureTP(kill.m_killId);
            if (builder.Length > 0)
            {
                builder.Append(' ');
            }
            builder.AppendFormat("{0} {1}/{2}", info != null ? info.GetName() : string.Empty, kill.m_killNow, kill.m_killCount);
        }
        return builder.ToString();
    }

    public int GetAwardCount()
    {
        int iCount = 2;
        for (int i = 0; i < MAX_TASK_TARGET; ++i)
        {
            if (m_awardItemId[i] != 0 && m_awardItemCount[i] != 0)
            {
                iCount = 3 + i;
            }
        }
        return iCount;
    }
}
