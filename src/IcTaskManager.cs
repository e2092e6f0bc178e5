/*
 * Keeps the client-side quest state: up to 1023 task definitions loaded from a CSV and indexed by
 * id, a 1024-bit completion mask, one active task copy per slot, and a short list of offered daily
 * task ids. Player actions such as accepting, cancelling, handing in or refreshing dailies are
 * checked locally and then sent as packets with opcode 1009 and a sub-command byte. Methods such
 * as StartTask, UpdateTaskFromServer, ReadTaskMask, ReadDailyTask and OnTaskAward apply server
 * data. Most of them then call UpdateRemainTasks, which rebuilds the list of available side tasks
 * and the per-slot "now doing" pointers used for navigation and NPC highlighting. Initialize must
 * run first, because it creates the slot objects that most methods read without null checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IcTaskManager
{
    private const float CHECK_ROUND_RANGE = 5.0f;
    /// <summary>
    /// Indexed directly by task id. LoadAllTask rejects id 0, so entry 0 stays null and valid ids
    /// are 1..1023.
    /// </summary>
    public IcTask[] m_allTasks = new IcTask[1024];
    /// <summary>
    /// Task id N lives in bit (N % 32) of word (N &gt;&gt; 5). For example, id 70 is bit 6 of word
    /// 2.
    /// </summary>
    public int[] m_taskMask = new int[32]; //一个int包含32bit，所以用32个int足够表示1024个任务
    /// <summary>
    /// Only the first TaskIndexMax entries are filled, each with an empty IcTask, by Initialize. A
    /// slot holds a copy of a definition plus its progress, and m_id 0 marks it empty.
    /// </summary>
    public IcTask[] m_nowTasks = new IcTask[4]; //当前的任务
    public List<IcTask> m_oRemainNormalTask = new List<IcTask>(); //还没做的支线任务
    /// <summary>
    /// Rebuilt by UpdateRemainTasks through UpdateTaskLink. It is the active task of each slot, or
    /// for slot 0 a fallback from the remaining side tasks.
    /// </summary>
    public IcTask[] m_pNowDoTask = new IcTask[(int)ETaskIndex.TaskIndexMax]; //0:推荐任务 1:日常任务 2:阵营任务 3:师徒任务
    /// <summary>
    /// AddDailyTask negates an entry when that daily task starts. IsTaskHistory then reports a
    /// negated id as not done, and GetEmptyTaskIndex only accepts positive entries.
    /// </summary>
    public int[] m_oNowDailyTask = new int[10]; //当前显示的日常任务，有负数象征着已完成
    /// <summary>
    /// Filled by InitDailyTaskStar with values 1 to 3, keyed by task id.
    /// </summary>
    private Dictionary<int, int> m_oDailyTaskStar = new Dictionary<int, int>(); //副墨任务等级
    /// <summary>
    /// True between BeginWait and either CloseWait or the EndWait callback.
    /// </summary>
    private bool m_bWaiting = false;

    public IcRole NowSelectNpc
    {
        get;
        set;
    }

    /// <summary>
    /// Rebuilds the remaining side-task list and then every slot pointer. It must run after any
    /// change to the slots or the mask, or navigation and NPC highlighting read stale data.
    /// </summary>
    public void UpdateRemainTasks()
    {
        m_oRemainNormalTask.Clear();
        int nLevel = CGameWorld.MainRole().GetLevel();
        // Only ids 0..511 are scanned, so ids from 512 up, which StartTask and OnTaskAward handle
        // as the daily range, never enter this list.
        for (int i = 0; i < 512; ++i)
        {
            IcTask task = m_allTasks[i];
            if (task != null && !IsNowTask(task.m_id) && !IsTaskHistory(task.m_id))
            {
                // A prerequisite below 1 means the task has none. Otherwise the prerequisite must
                // already be set in the mask.
                if (task.m_requireTask < 1 || IsTaskHistory(task.m_requireTask))
                {
                    m_oRemainNormalTask.Add(task);
                }
            }
        }

        // Orders by ascending category. List.Sort is not stable, so tasks of equal category may
        // not keep their id order.
        m_oRemainNormalTask.Sort(CompareByType); //根据任务标记来排序
        for (int i = 0; i < (int)ETaskIndex.TaskIndexMax; ++i)
        {
            m_pNowDoTask[i] = UpdateTaskLink(i);
        }
    }

    /// <summary>
    /// Returns the slot's active task when its m_id is positive. Only slot 0 falls back to the
    /// remaining list; an empty slot from 1 up yields null. Out-of-range indexes also return null.
    /// </summary>
    public IcTask UpdateTaskLink(int iIndex)
    {
        if (iIndex < 0 || iIndex >= (int)ETaskIndex.TaskIndexMax)
        {
            return null;
        }
        
        if(iIndex == 3)
        {
            int nVal = CGameWorld.MainRole().GetDoEven(35, 1);
            if (nVal < 1)
            {
                // The slot objects are read without a null check, so Initialize must have created
                // them.
                IcTask task1 = m_nowTasks[iIndex];
                if (task1.m_id > 0)
                {
                    return task1;
                }
            }
            else
            {
                IcTask task2 = m_nowTasks[iIndex];
                if(task2.m_id > 0)
                {
                    return task2;
                }
            }
        }
        else
        {
            IcTask task = m_nowTasks[iIndex];
            if (task.m_id > 0)
            {
                return task;
            }
        }
        

        if (iIndex == 0)
        {
            // After the sort in UpdateRemainTasks, this is the first remaining task of the lowest
            // category.
            foreach (IcTask task in m_oRemainNormalTask)
            {
                if (task != null)
				{
                    return task;//优先返回前任务
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Sorting comparison: null sorts before any task, and otherwise tasks order by ascending
    /// m_category. For example, categories 3 and 1 compare as 1, so the category-1 task comes
    /// first.
    /// </summary>
    static int CompareByType(IcTask x, IcTask y)
    {
        if (x == null)
        {
            if (y == null)
                return 0;
            else
                return -1;
        }
        else
        {
            if (y == null)
                return 1;
        }

        if (x.m_category > y.m_category)
        {
            return 1;
        }
        else if (x.m_category < y.m_category)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Returns the live list rather than a copy, and its contents are replaced on the next
    /// UpdateRemainTasks.
    /// </summary>
    public List<IcTask> GetRemainTasks()
    {
        return m_oRemainNormalTask;
    }

    /// <summary>
    /// Loads the task table and then the daily star table. If either fails it returns false before
    /// the slots are created, so the manager must not be used after a false result.
    /// </summary>
    public bool Initialize()
    {
        if (!LoadAllTask())
        {
            return false;
        }

        if (!InitDailyTaskStar())
        {
            return false;
        }


        for (int i = 0; i < 1024; ++i)
        {
            IcTask task = m_allTasks[i];
        }


        // Every slot gets an empty task object, so later code can read m_nowTasks[i].m_id
        // directly.
        for (int i = 0; i < (int)ETaskIndex.TaskIndexMax; ++i)
        {
            m_nowTasks[i] = new IcTask();
        }

        return true;
    }

    /// <summary>
    /// The CSV is scanned to the keyword, the next value is the row count, and each row then begins
    /// with the task id, followed by the fields LoadTask reads. Any bad row aborts the whole load,
    /// and rows already stored stay in m_allTasks.
    /// </summary>
    public bool LoadAllTask()
    {
        String path = "otherdata/attrres/task/taskList";
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile(path);
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int num = 0;
        // NEXTLINE moves to the first data row after the count has been read.
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int iIndex = 0;
        for (iIndex = 0; iIndex < num; ++iIndex)
        {
            int id = 0;
            if (!csv.TextGetInt(out id, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            int index = id;
            // Ids must fit the 1024-entry table and cannot be 0. One out-of-range id fails the
            // whole load.
            if (index < 1 || index >= 1024)
            {
                return false;
            }

            IcTask task = LoadTask(index, csv);
            if (task == null)
            {
                IcLog.LogError("Load task error: id = " + id, null);
                return false;
            }

            // A repeated id overwrites the earlier row.
            m_allTasks[index] = task;

            // LoadTask consumed the row's fields word by word, so this skips whatever is left of
            // the row before the next id.
            csv.NextLine();
        }

        return (iIndex == num);
    }

    /// <summary>
    /// Reads one row's fields in a fixed column order after the id. Each missing or unreadable
    /// field returns null, which LoadAllTask logs and treats as fatal. The order is: name,
    /// category, type, level, time, repeat count, prerequisite, map id, map x, map y, a discarded
    /// value, the fail flag, three groups of six award and goal values, the start and end NPC, exp,
    /// money, and six text fields.
    /// </summary>
    private IcTask LoadTask(int id, IcCSVFile csv)
    {
        if (csv == null) return null;
        IcTask task = new IcTask();
        task.m_id = id;

        string resResult = null;

        if (!csv.TextGetString(out resResult, IcCSVFile.NEXTWORD))
        {
            return null;
        }
        task.m_name = resResult;


        int result = 0;
        if (!csv.TextGetInt(out result, IcCSVFile.NEXTWORD))
        {
            return null;
        }
        task.m_category = result;

        if (!csv.TextGetInt(out result, IcCSVFile.NEXTWORD))
        {
            return null;
        }
        task.m_type = result;

        if (!csv.TextGetInt(out result, IcCSVFile.NEXTWORD))
        {
            return null;
        }
        task.m_level = result;

        if (!csv.TextGetInt(out result, IcCSVFile.NEXTWORD))
        {
            return null;
        }
        task.m_time = result;

        if (!csv.TextGetInt(out result, IcCSVFile.NEXTWORD))
        {
            return null;
        }
        task.m_repeatCount = result;

        if (!csv.TextGetInt(out result, IcCSVFile.NEXTWORD))
        {
            return null;
        }
        task.m_requireTask = result;

        if (!csv.TextGetInt(out result, IcCSVFile.NEXTWORD))
        {
            return null;
        }
        task.m_mapId = result;

        if (!csv.TextGetInt(out result, IcCSVFile.NEXTWORD))
        {
            return null;
        }
        task.m_mapX = result;

        if (!csv.TextGetInt(out result, IcCSVFile.NEXTWORD))
        {
            return null;
        }
        task.m_mapY = result;

        //作废掉的float值
        if (!csv.TextGetInt(out result, IcCSVFile.NEXTWORD))
        {
            return null;
        }

        // Reset so a failed read cannot leave the previous column's value behind.
        result = 0;
        if (!csv.TextGetInt(out result, IcCSVFile.NEXTWORD))
        {
            return null;
        }
        // Only the value 1 sets the flag; any other number clears it.
        task.m_bFail = ((result == 1) ? true : false);

        // Each of the three groups is interleaved in the row as kill id, kill count, item id, item
        // count, award item id and award count, so the columns for group i come before any of
        // group i+1.
        for (int i = 0; i < 3; ++i)
        {
            result = 0;
            if (!csv.TextGetInt(out result, IcCSVFile.NEXTWORD))
            {
                return null;
            }
            task.m_killTasks[i].m_killId = result;

            if (!csv.TextGetInt(out result, IcCSVFile.NEXTWORD))
            {
                return null;
            }
            task.m_killTasks[i].m_killCount = result;

            if (!csv.TextGetInt(out result, IcCSVFile.NEXTWORD))
            {
                return null;
            }
            task.m_itemTasks[i].m_itemId = result;

            if (!csv.TextGetInt(out result, IcCSVFile.NEXTWORD))
            {
                return null;
            }
            task.m_itemTasks[i].m_itemCount = result;

            if (!csv.TextGetInt(out result, IcCSVFile.NEXTWORD))
            {
                return null;
            }
            task.m_awardItemId[i] = result;

            if (!csv.TextGetInt(out result, IcCSVFile.NEXTWORD))
            {
                return null;
            }
            task.m_awardItemCount[i] = result;
        }


        if (!csv.TextGetInt(out result, IcCSVFile.NEXTWORD))
        {
            return null;
        }
        task.m_startNpc = result;

        if (!csv.TextGetInt(out result, IcCSVFile.NEXTWORD))
        {
            return null;
        }
        task.m_endNpc = result;

        if (!csv.TextGetInt(out result, IcCSVFile.NEXTWORD))
        {
            return null;
        }
        task.m_awardExp = result;

        if (!csv.TextGetInt(out result, IcCSVFile.NEXTWORD))
        {
            return null;
        }
        task.m_awardMoney = result;

        if (!csv.TextGetString(out resResult, IcCSVFile.NEXTWORD))
        {
            return null;
        }
        task.m_startNpcDialog = resResult;

        if (!csv.TextGetString(out resResult, IcCSVFile.NEXTWORD))
        {
            return null;
        }
        task.m_startedNpcDialog = resResult;

        if (!csv.TextGetString(out resResult, IcCSVFile.NEXTWORD))
        {
            return null;
        }
        task.m_unfinishedNpcDialog = resResult;

        if (!csv.TextGetString(out resResult, IcCSVFile.NEXTWORD))
        {
            return null;
        }
        task.m_finishedNpcDialog = resResult;

        if (!csv.TextGetString(out resResult, IcCSVFile.NEXTWORD))
        {
            return null;
        }
        task.m_description = resResult;

        if (!csv.TextGetString(out resResult, IcCSVFile.NEXTWORD))
        {
            return null;
        }
        task.m_detail = resResult;

        return task;
    }

    /// <summary>
    /// Accepts 1..1023: 0 is rejected, and so is 1024, which would overflow the table.
    /// </summary>
    public bool IsValidTask(int taskId)
    {
        if (taskId > 0 && taskId < 1024)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The slot comes from the task definition, not from where a copy currently sits. Ids with no
    /// definition give TaskIndexError.
    /// </summary>
    public ETaskIndex GetTaskIndex(int iTaskId)
    {
        IcTask task = FindTask(iTaskId);
        if (task != null)
        {
            return task.GetTaskIndex();
        }
        return ETaskIndex.TaskIndexError;
    }

    /// <summary>
    /// Returns the task's slot when that slot is free, otherwise -1. For the daily slot, the id
    /// must also be offered as a positive entry in m_oNowDailyTask. An index outside the slot range
    /// is returned unchanged.
    /// </summary>
    public int GetEmptyTaskIndex(int iTaskId)
    {
        int iTaskIndex = (int)GetTaskIndex(iTaskId);
        if (iTaskIndex > -1 && iTaskIndex < (int)ETaskIndex.TaskIndexMax)
        {
            // For example, if the daily slot is busy the index becomes -1, so the daily check
            // below is skipped and -1 is returned.
            if (m_nowTasks[iTaskIndex].m_id != 0)
            {
                iTaskIndex = -1;
            }

            // For example, with the list [37, -40, ...], id 37 is accepted, while id 40, already
            // started from the list, gets -1.
            if (iTaskIndex == (int)ETaskIndex.TaskDaily)
            {
                for (int i = 0; i < 10; ++i)
                {
                    if (m_oNowDailyTask[i] == iTaskId)
                    {
                        return iTaskIndex;
                    }
                }
                return -1;
            }
        }

        return iTaskIndex;
    }

    /// <summary>
    /// Replaces the whole mask with 32 ints read in order; a null packet leaves it untouched.
    /// </summary>
    public void ReadTaskMask(CG_CmdPacket cmd)
    {
        if (cmd == null)
        {
            return;
        }
        //服务器发送过来的任务序号，其中一个bit代表一个任务，所以32个int正好把所有的任务表示完
        for (int i = 0; i < 32; ++i)
        {
            int temp = cmd.ReadInt();
            m_taskMask[i] = temp;
        }
    }

    /// <summary>
    /// Reports whether a valid id is marked done. Invalid ids count as not done, which lets callers
    /// pass a prerequisite of 0 safely.
    /// </summary>
    public bool IsTaskHistory(int taskId)
    {
        if (!IsValidTask(taskId))
        {
            return false;
        }
        //日常任务在当前列表中标记为负数时视为未完成
        if (GetTaskIndex(taskId) == ETaskIndex.TaskDaily)
        {
            for (int i = 0; i < 10; i++)
            {
                if (m_oNowDailyTask[i] == -taskId)
                {
                    return false;
                }
            }
        }

        int iIndex = (taskId >> 5); //相当于除以32，用来读取第几个int段
        if (iIndex < 0 || iIndex >= 32)
        {
            return true;
        }

        // For example, id 70 gives word 2 and 1 << 6 = 64, so the result is true when bit 6 of
        // m_taskMask[2] is set.
        int nValy = (1 << (taskId % 32));   //除以32取余数代表当前int中的位偏移
        if ((m_taskMask[iIndex] & nValy) != 0)  //由于字节中的每一个bit位对应一个任务，在为1的时候都说明做过这个任务
        {
            return true;
        }
        return false;
    }

	/// <summary>
	/// 设置任务为完成
	/// </summary>
	/// <param name="taskId">设置的任务ID</param>
	/// <param name="bAdd">True设置为完成，FLASE取消该任务</param>
    public void SetTaskFinished(int taskId, bool bAdd)
    {
        //301任务非法
        if (taskId == 301)
        {
            return;
        }

        // There is no IsValidTask check here. A negative id shifts to a negative word index and is
        // rejected, while id 0 passes and touches bit 0 of word 0.
        int iIndex = (taskId >> 5);
        if (iIndex < 0 || iIndex >= 32)
        {
            return;
        }

        // For ids with remainder 31 this is int.MinValue, the sign bit, which the bitwise OR and
        // AND still handle correctly.
        int nValy = (1 << (taskId % 32));
        if (bAdd)
        {
            m_taskMask[iIndex] |= nValy;
        }
        else
        {
            // ANDing with the inverted bit clears only that task's bit. For example, ~64 keeps
            // every bit of the word except bit 6.
            nValy = ~nValy;
            m_taskMask[iIndex] &= nValy;
        }
    }

    /// <summary>
    /// Returns null for invalid ids and for valid ids that had no row in the CSV.
    /// </summary>
    public IcTask FindTask(int taskId)
    {
        if (!IsValidTask(taskId))
        {
            return null;
        }
        return m_allTasks[taskId];
    }

    /// <summary>
    /// Finds a task only in the slot its definition names. A copy that UpdateTaskFromServer placed
    /// in another slot is not found here.
    /// </summary>
    public int GetNowTask(int taskId)
    { 
        if (!IsValidTask(taskId))
        {
            return -1;
        }

        ETaskIndex taskIndex = GetTaskIndex(taskId);
        if ((int)taskIndex > - 1 && (int)taskIndex < (int)ETaskIndex.TaskIndexMax && m_nowTasks[(int)taskIndex].m_id == taskId)
        {
            return (int)taskIndex;
        }
        return -1;
    }

    public bool IsNowTask(int taskId)
    {
        return GetNowTask(taskId) != -1;
    }

    /// <summary>
    /// Clears the mask and empties every slot. The daily list, the remaining list and the slot
    /// pointers are left as they were until UpdateRemainTasks runs.
    /// </summary>
    public void ClearAllTask()
    {
        for (int i = 0; i < 32; ++i)
        {
            m_taskMask[i] = 0;
        }

        for (int i = 0; i < (int)ETaskIndex.TaskIndexMax; ++i)
        {
            m_nowTasks[i].ClearAllData();
        }
    }

    /// <summary>
    /// Local pre-check before asking the server to accept a task. In order, it requires a valid id
    /// and NPC, a matching definition, the task not done, its valid prerequisite done, the task not
    /// active, and a free slot. For gather tasks, the bag must also have room for GetItemMax(-1)
    /// items. Only the bag failure shows a message, and no state is changed.
    /// </summary>
    public bool TryAddTask(int taskId, long NpcId)
    {
        if (!IsValidTask(taskId) || NpcId < 1)
        {
            return false;
        }

        IcTask task = m_allTasks[taskId];
        if (task == null || task.m_id != taskId)
        {
            return false;
        }

        if (IsTaskHistory(taskId))
        {
            return false;
        }

        // A prerequisite outside 1..1023 is treated as none.
        if (IsValidTask(task.m_requireTask) && !IsTaskHistory(task.m_requireTask))
        {
            return false;
        }

        if (IsNowTask(taskId))
        {
            return false;
        }

        if (GetEmptyTaskIndex(taskId) == -1)
        {
            return false;
        }

        //如果接的是是随机产生的采集任务（有背包限制），则要消耗能导致背包不够的话就不接
        if (task.IsType(CIcStoryTask.TASK_TYPE_CAIJI))
        {
            CIsContainer pContainer = CGameWorld.MainRole().GetItemContainer(EItemContainer.ITEM_PACK);
            // The bag check uses a short cast of the item count.
            if (pContainer == null || !pContainer.TryAppendCount((short)task.GetItemMax(-1)))
            {
                if (IcCommonUIManager.Instance.TextEffectUIManage != null)
                {
                    IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "cityui", EMaterialDefault.EMD_Back);
                }
                else
                {
                    IcMessageBox.ShowMessage(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag));
                }
                
				return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Sends the accept request and starts a wait. The slot itself is filled later by StartTask,
    /// whose first step, CloseWait, ends this wait.
    /// </summary>
    public void AddTask(int taskId, long npcId)
    {
        if (!CGameWorld.CanClick)
        {
            return;
        }
        if (!TryAddTask(taskId, npcId))
        {
            return;
        }

        CG_CmdPacket packet = CGameWorld.GetApp().MapNet.BeginWrite();
        packet.WriteShort(1009);
        packet.WriteByte((sbyte)3);
        // The NPC id is sent as a 32-bit int, so the long value is truncated to its low 32 bits.
        packet.WriteInt((int)npcId);
        packet.WriteShort((short)taskId);
        CGameWorld.GetApp().MapNet.Send(packet);

        BeginWait();
    }

    /// <summary>
    /// Accepts a daily-list task without an NPC: the NPC field is fixed at 1. When GetDoEven(8, 3)
    /// is below 1, the request is only allowed if the daily slot already holds this task. At least
    /// one empty bag slot is also needed. No wait is started.
    /// </summary>
    public bool AddFuMoTask(int taskId)
    {
        int val = CGameWorld.MainRole().GetDoEven(8, 3);
        if (val < 1)
        {
            IcTask task = m_nowTasks[(int)ETaskIndex.TaskDaily];
            if (task == null || task.m_id != taskId)
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_NoAddDailyNum);
                return false;
            }
        }

        if (CGameWorld.MainRole().GetEmptyItemCount() < 1)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
            return false;
        }

        CG_CmdPacket packet = CGameWorld.GetApp().MapNet.BeginWrite();
        packet.WriteShort(1009);
        packet.WriteByte((sbyte)3);
        packet.WriteInt(1);
        packet.WriteShort((short)taskId);
        CGameWorld.GetApp().MapNet.Send(packet);

        return true;
    }

    /// <summary>
    /// Asks the server for a new daily list (sub-command 9, no payload), using the daily-task wait
    /// type rather than the one BeginWait uses.
    /// </summary>
    public void SendUpdateDaily()
    {
        int nVal = CGameWorld.MainRole().GetDoEven(8, 2);
        if (nVal < 1)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_NoUpdateDaily);
            return;
        }

        CG_CmdPacket packet = CGameWorld.GetApp().MapNet.BeginWrite();
        packet.WriteShort(1009);
        packet.WriteByte((sbyte)9);
        CGameWorld.GetApp().MapNet.Send(packet);

        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeUpdateDailyTask, null);
    }

    /// <summary>
    /// Fills a slot from the definition and reports success. CloseWait runs first, so a pending
    /// accept wait ends even if the start then fails. A task that is already active, or whose slot
    /// is taken, is refused.
    /// </summary>
    public bool StartTask(int taskId, bool bGM = false)
    {
        CloseWait();
        if (!IsValidTask(taskId))
        {
            return false;
        }

        IcTask task = m_allTasks[taskId];
        if (task != null && !IsNowTask(task.m_id))
        {
            // With bGM set, the task's own done bit is cleared and its prerequisite is marked
            // done, so GetEmptyTaskIndex and later checks do not block it.
            if(bGM)
            {
                if(IsTaskHistory(taskId))
                {
                    SetTaskFinished(taskId, false);
                }
                if(IsValidTask(task.m_requireTask) && !IsTaskHistory(task.m_requireTask))
                {
                    SetTaskFinished(task.m_requireTask, true);
                }
            }
            

            int emptyTaskIndex = GetEmptyTaskIndex(task.m_id);
            if(emptyTaskIndex != -1)
            {
                // Daily ids from 512 up must be an offered positive entry, which AddDailyTask
                // negates. If it is not, the start fails before the slot is touched.
                if (task.GetTaskIndex() == ETaskIndex.TaskDaily && task.m_id >= 512)
                {
                    if (!AddDailyTask(task.m_id))
                    {
                        return false;
                    }
                }
                m_nowTasks[emptyTaskIndex].Copy(task);
                // The start time is set on the slot copy, so the definition in m_allTasks keeps no
                // progress.
                m_nowTasks[emptyTaskIndex].m_beginTime = CUtil.UnixTime();
                UpdateRemainTasks();

                if (task.IsType(CIcStoryTask.TASK_TYPE_UI))
                {
                    // CheckIsFinishedUITask always inspects slot 0, whatever slot this task went
                    // into.
                    CheckIsFinishedUITask();
                }

                if (task.GetTaskIndex() == ETaskIndex.TaskDaily)
                {
                    IcCommonUIManager.Instance.DeleteWindow("activitypanel");
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
                    // These nested ifs have no braces, so InitTaskInfo(true) runs only when a map
                    // exists, it is a task map, and the fight UI manager exists.
                    if(CGameWorld.GetMap()!=null && CGameWorld.GetMap().IsTaskMap())
                    if (null != IcCommonUIManager.Instance.FightUIMessageManage)
                    IcCommonUIManager.Instance.FightUIMessageManage.InitTaskInfo(true);
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only sends the cancel request (sub-command 5). The local slot is left unchanged here.
    /// </summary>
    public void CancelTask(int taskId)
    {
        if (!IsValidTask(taskId))
        {
            return;
        }
        CG_CmdPacket packet = CGameWorld.GetApp().MapNet.BeginWrite();
        packet.WriteShort(1009);
        packet.WriteByte((sbyte)5);
        packet.WriteShort((short)taskId);
        CGameWorld.GetApp().MapNet.Send(packet);
    }

    /// <summary>
    /// Empties the slot only when the task is active in its own slot; otherwise nothing changes.
    /// </summary>
    public void RemoveTask(int taskId, bool bReset = false)
    {
        if (!IsValidTask(taskId))
        {
            return;
        }

        int taskIndex = GetNowTask(taskId);
        if (taskIndex != -1)
        {
            m_nowTasks[taskIndex].ClearAllData();
        }
    }

    /// <summary>
    /// Marks the task done and then empties its slot. Daily and GuildTuanZhan tasks get no done
    /// bit, so IsTaskHistory does not block them from being taken again.
    /// </summary>
    public void FinishTask(int taskId)
    {
        if (!IsValidTask(taskId))
        {
            return;
        }
        if(GetTaskIndex(taskId) !=  ETaskIndex.TaskDaily  && GetTaskIndex(taskId) != ETaskIndex.GuildTuanZhan)
        {
            SetTaskFinished(taskId, true);
        }
        
        RemoveTask(taskId);
    }

    /// <summary>
    /// Acts on every slot whose copy has this id. bClear finishes and removes the task; otherwise
    /// bSetMask only sets the done bit and keeps the slot. With both flags false, each kill counter
    /// is raised to its required count, so the kill goals count as met, and NPC markers are
    /// refreshed.
    /// </summary>
    public void FinishTask(int taskId, bool bClear, bool bSetMask)
    {
        if (!IsValidTask(taskId))
        {
            return;
        }
        for (int i = 0; i < (int)ETaskIndex.TaskIndexMax; ++i)
        {
            if (m_nowTasks[i].m_id == taskId)
            {
                if (bClear)
                {
                    FinishTask(taskId);
                }
                else if (bSetMask)
                {
                    SetTaskFinished(taskId, true);
                }
                else
                {
                    for (int j = 0; j < 3; ++j)
                    {
                        m_nowTasks[i].m_killTasks[j].m_killNow = m_nowTasks[i].m_killTasks[j].m_killCount;
                    }
                    CGameWorld.GetUIManager().GetNpcTaskManage().UpdateNpcStateByTask(taskId);
                }
            }
        }
    }

    /// <summary>
    /// Collects every defined task not marked done whose start NPC's position record lies on mapId.
    /// Level and prerequisites are not checked. The list is cleared first, and false is returned
    /// only for bad arguments.
    /// </summary>
    public bool GetMapTask(int mapId, List<IcTask> taskList)
    {
        if (mapId < 1 || taskList == null)
        {
            return false;
        }

        taskList.Clear();
        for (int i = 0; i < 1024; ++i)
        {
            IcTask task = m_allTasks[i];
            // The loop index equals the task id because m_allTasks is indexed by id.
            if (task != null && !IsTaskHistory(i))
            {
                int nStartNpc = task.m_startNpc;
                NPCPOSINFO info;
                if (CGameWorld.GetRoleManager().GetTaskNpcPos().Get(nStartNpc, out info) && info.mapId == mapId)
                {
                    taskList.Add(task);
                }
            }
        }
        return true;
    }

    /// <summary>
    /// True when some task starts at this NPC and needs a level at or below attribute 22 of the
    /// fight role. Unlike GetNPCTasksStart, it looks only at start NPC and level. Without a fight
    /// role it returns false.
    /// </summary>
    public bool NpcHasStartTask(int npcId)
    {
        if (npcId < 1)
        {
            return false;
        }
        for (int i = 0; i < 1024; ++i)
        {
            IcTask task = m_allTasks[i];
            IcRole pFightRole = CGameWorld.FightRole();
            if(pFightRole != null && task != null)
            {
                if(task.m_startNpc != npcId)
                {
                    continue;
                }
                int level = pFightRole.GetAttr(22);
                if (task.m_level > level)
                {
                    continue;
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first active slot copy whose task starts at this NPC. NPC ids below 1 are
    /// rejected.
    /// </summary>
    public IcTask NpcHasNowTask(int npcId)
    {
        if (npcId < 1)
        {
            return null;
        }
        for (int i = 0; i < (int)ETaskIndex.TaskIndexMax; ++i)
        {
            if (m_nowTasks[i].m_startNpc == npcId)
            {
                return m_nowTasks[i];
            }
        }
        return null;
    }

    //  npc是否是当前任务的相关npc，包括开始与结束都算，都适合用于特效中，如果是2029（酒馆）就不能是师徒任务
    public bool IsNowTaskNpc(int npcId)
    {
        if (npcId < 1)
        {
            return false;
        }
        // For NPC 2029, nIndex is 3, so only slots 0..2 are scanned. Because m_pNowDoTask[0] may
        // be a remaining task that is not yet accepted, its NPCs also count.
        int nIndex = npcId == 2029 ? 3 : (int)ETaskIndex.TaskIndexMax;
        for (int i = 0; i < nIndex; ++i)
        {
            if (m_pNowDoTask[i] != null)
            {
                if (m_pNowDoTask[i].m_startNpc == npcId || m_pNowDoTask[i].m_endNpc == npcId)
                {
                    return true;
                }
            }
        }
        return false;
    }

	/// <summary>
	/// 获得开始该任务的Npc的相关任务列表
	/// </summary>
	/// <param name="NPCid">Npcid(0为所有任务)</param>
	/// <param name="taskList">任务列表</param>
    public bool GetNPCTasksStart(int NPCid, List<IcTask> taskList,bool ignoreLevel)
    {
        // NPCid 0 means every start NPC. The list is cleared, and a task is added when it is not
        // done, its prerequisite is done, and its level fits unless ignoreLevel is set. True is
        // returned even when nothing matched, including when there is no fight role.
        if (NPCid < 0 || taskList == null)
        {
            return false;
        }
        taskList.Clear();
        for (int i = 0; i < 1024; ++i)
        {
            IcTask task = m_allTasks[i];
            IcRole pFightRole = CGameWorld.FightRole();
            if (pFightRole != null && task != null)
            {
                if (task.m_startNpc != NPCid && NPCid != 0)
                {
                    continue;
                }

                if (IsTaskHistory(task.m_id))
                {
                    continue;
                }

                int level = pFightRole.GetAttr(22);
                if (!ignoreLevel && task.m_level > level)
                {
                    continue;
                }

                int requireTaskId = task.m_requireTask;
                if (requireTaskId > 0 && !IsTaskHistory(requireTaskId))
                {
                    continue;
                }

                taskList.Add(task);
            }
        }
        return true;
    }

	/// <summary>
	/// 获得Npc的任务
	/// </summary>
	/// <param name="iNpcId">iNpcId npcId</param>
    public IcTask GetNPCTask(int iNpcId)
    {
        // Picks the task to show for an NPC, in three steps. First, an active task ending here
        // whose goals are met. Next, any active task ending here, lowest category first. Last, the
        // first remaining side task starting here. The first two return the definition from
        // m_allTasks rather than the slot copy, so the progress fields are not in the result.
        if (iNpcId < 0)
        {
            return null;
        }

        List<IcTask> result = new List<IcTask>();

        //查找是否有自己结束的完成任务，将其添加到一个list里面
        for (int i = 0; i < (int)ETaskIndex.TaskIndexMax; ++i)
        {
            IcTask task = m_nowTasks[i];
            if (task != null && task.m_endNpc == iNpcId)
            {
                result.Add(task);
            }
        }

        foreach (IcTask task in result)
        {
            if (task.CheckFinished())
            {
                return m_allTasks[task.m_id];
            }
        }

        // Without a null entry, the loop below simply returns the lowest-category task from this
        // sorted list.
        result.Sort(CompareByType);
        //对上面找到的自己结束的任务list来排序，再检测是否这个Npc有相关的多个任务，因为一个Npc可能有多个任务结束
        //再根据每个任务的杀怪/任务物品来检测有没有完成
        foreach (IcTask task in result)
        {
            if (task != null)
            {
                return m_allTasks[task.m_id];
            }
        }


        //再检查未完成的支线任务是否是自己开始的，返回自己开始的（注意：一般开始的任务的Npc和结束的任务的Npc是同一个Npc）
        foreach (IcTask task in m_oRemainNormalTask)
        {
            IcTask temp = task;
            if (task != null && task.m_startNpc == iNpcId)
            {
                return task;
            }
        }

        return null;
    }

	/// <summary>
	/// 取得Npc上完成的任务
	/// </summary>
	/// <param name="npcId"> npcId</param>
	/// <param name="taskList">结果容器</param>
    public bool GetFinishedTaskNpc(int npcId, List<IcTask> taskList)
    {
        // Appends active tasks that end at this NPC and have their goals met. The list is not
        // cleared, so items already in it also make the result true.
        if (npcId < 0 || taskList == null)
        {
            return false;
        }

        for (int i = 0; i < (int)ETaskIndex.TaskIndexMax; ++i)
        {
            IcTask task = m_nowTasks[i];
            if (task != null && task.m_endNpc == npcId && CheckFinished(task.m_id))
            {
                taskList.Add(task);
            }
        }

        return taskList.Count != 0;
    }


    /// <summary>
    /// Appends active tasks whose type passes IsType(typeMask) and whose goals are met. True is
    /// returned for any non-null list, even if nothing was added.
    /// </summary>
    public bool GetFinishedTask(List<IcTask> taskList, int typeMask)
    {
        if (taskList == null)
        {
            return false;
        }

        for (int i = 0; i < (int)ETaskIndex.TaskIndexMax; ++i)
        {
            IcTask task = m_nowTasks[i];
            if (task != null)
            {
                IcRoleInfo roleObject = GetNpcRole(task.m_endNpc);
                if (task.IsType(typeMask) && CheckFinished(task.m_id))
                {
                    taskList.Add(task);
                }
            }
        }
        return true;
    }

    /// <summary>
    /// For each active task with the kill-type bit set, adds count to the first of its three kill
    /// entries whose target matches. The break limits this to one entry per task. Non-positive ids
    /// or counts are ignored.
    /// </summary>
    public void CheckTaskKill(int roleTypeId, int count)
    {
        if (roleTypeId < 1 || count < 1)
        {
            return;
        }
        for (int i = 0; i < (int)ETaskIndex.TaskIndexMax; ++i)
        {
            IcTask task = m_nowTasks[i];
            if (task != null && ((task.m_type & CIcStoryTask.TASK_TYPE_KILL) != 0))
            {
                for (int j = 0; j < 3; ++j)
                {
                    stTaskKill kill = task.m_killTasks[j];
                    if (kill.m_killId == roleTypeId)
                    {
                        kill.m_killNow += count;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears output and fills it with every definition of category 1 to 4, whatever its progress.
    /// Other categories return false.
    /// </summary>
    public bool GetTaskOfCategory(int category, List<IcTask> output)
    {
        if (category < 1 || category > 4)
        {
            return false;
        }
        if (output == null)
        {
            return false;
        }
        output.Clear();
        for (int i = 0; i < 1024; ++i)
        {
            IcTask task = m_allTasks[i];
            if (task != null && task.m_category == category)
            {
                output.Add(task);
            }
        }
        return true;
    }

    /// <summary>
    /// Output starts with the non-empty active slots, followed by every definition that is not
    /// active, not done, and at or below attribute 22 of the main role. Prerequisites are not
    /// checked here.
    /// </summary>
    public bool GetTaskOfLevel(List<IcTask> output)
    {
        if (output == null)
        {
            return false;
        }
        output.Clear();

        int level = CGameWorld.MainRole().GetAttr(22);
        //放进来现有的任务
        for (int i = 0; i < (int)ETaskIndex.TaskIndexMax; ++i)
        {
            IcTask task = m_nowTasks[i];
            if(task != null && task.m_id != 0)
            {
                output.Add(task);
            }
        }

        // 放进来等级足够的任务
        for (int i = 0; i < 1024; ++i)
        {
            IcTask task = m_allTasks[i];
            if(task != null && !IsNowTask(task.m_id) && !IsTaskHistory(task.m_id))
            {
                if(task.m_level <= level)
                {
                    output.Add(task);
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Strict distance test: with a distance of exactly 5.0 and a range of 5.0, the result is
    /// false. Null roles, and a range below float.Epsilon, including zero or negative, also return
    /// false.
    /// </summary>
    public bool CheckRound(IcRole lhs, IcRole rhs, float range)
    {
        if (lhs == null || rhs == null || range < float.Epsilon)
        {
            return false;
        }
        Vector3 vLhsPos = lhs.GetPosition();
        Vector3 vRhsPos = rhs.GetPosition();
        float distance = Vector3.Distance(vLhsPos, vRhsPos);
        return (distance < range);
    }

	/// <summary>
	/// 检查任务是否已经完成，主要是针对杀死了多少怪，捡到了多少物品来检查是否完成
	/// </summary>
	/// <param name="iTaskId">任务id</param>
	/// <returns>是否完成</returns>
    public bool CheckFinished(int iTaskId)
    {
        if (iTaskId == 0)
        {
            return false;
        }
        int index = GetNowTask(iTaskId);
        if (index == -1)
        {
            return false;
        }

        IcTask task = m_nowTasks[index];
        if (task == null)
        {
            return false;
        }

        return task.CheckFinished();
    }

    /// <summary>
    /// For each slot in order, the packet carries a short task id and, for ids 1..1023, that slot's
    /// progress read by ReadInfo. Other ids carry no data and leave the slot as it was, without
    /// clearing it. A failed ReadInfo returns at once, before the rebuild and the UI refresh.
    /// </summary>
    public bool UpdateTaskFromServer(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        for (int i = 0; i < (int)ETaskIndex.TaskIndexMax; ++i)
        {
            short taskId = pPacket.ReadShort();
            if (taskId > 0 && taskId < 1024)
            {
                m_nowTasks[i].Copy(m_allTasks[taskId]);
                if (!m_nowTasks[i].ReadInfo(pPacket))
                {
                    return false;
                }
            }
        }

        UpdateRemainTasks();

        if (IcCommonUIManager.Instance.GetCityUIManager() != null)
        {
            IcCommonUIManager.Instance.GetCityUIManager().UpdateTaskShow();
        }
        if (IcCommonUIManager.Instance.CityHandUIManage != null)
        {
            IcCommonUIManager.Instance.CityHandUIManage.InitDailyTask();
        }


        return true;
    }

    /// <summary>
    /// Sends sub-command 8 with the NPC id and task id, without local checks or a wait, and returns
    /// the result of Send.
    /// </summary>
    public bool ChangeTaskState(int taskId, int overNpcId)
    {
        CG_CmdPacket packet = CGameWorld.GetApp().MapNet.BeginWrite();
        packet.WriteShort(1009);
        packet.WriteByte((sbyte)8);
        packet.WriteInt(overNpcId);
        packet.WriteShort((short)taskId);
        return CGameWorld.GetApp().MapNet.Send(packet);
    }

    /// <summary>
    /// Local check before handing in. The task must exist, not be done, have its valid prerequisite
    /// done, and be active. Bag space is then needed only for award entries with a negative item id
    /// and a positive count.
    /// </summary>
    public bool TryAwardTask(int taskId, bool message)
    {
        if (!IsValidTask(taskId))
        {
            return false;
        }

        IcTask task = m_allTasks[taskId];
        if (task == null)
        {
            return false;
        }

        if (IsTaskHistory(taskId))
        {
            return false;
        }

        if (IsValidTask(task.m_requireTask) && !IsTaskHistory(task.m_requireTask))
        {
            return false;
        }

        if (!IsNowTask(taskId))
        {
            return false;
        }
        short itemCnt = 0;
        for (int i = 0; i < 3; ++i)
        {
            int itemId = task.m_awardItemId[i];
            int itemCount = task.m_awardItemCount[i];
            // For example, award ids {-5, 7, 0} with counts {1, 2, 3} give itemCnt 1, so one empty
            // bag slot is needed.
            if (itemId == 0 || itemCount < 1)
            {
                continue;
            }

            if (itemId < 0)
            {
                ++itemCnt;
            }
        }

        if (itemCnt < 1)
        {
            // With no such entries, the bag is not consulted at all.
            return true;
        }

        CIsContainer pContainer = CGameWorld.MainRole().GetItemContainer(EItemContainer.ITEM_PACK);
        if (pContainer == null)
        {
            return false;
        }

        if (pContainer.GetEmptyItemCount() < itemCnt)
        {
            if (IcCommonUIManager.Instance.TextEffectUIManage != null)
            {
                IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "cityui", EMaterialDefault.EMD_Back);
            }
            else
            {
                IcMessageBox.ShowMessage(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag));
            }
			return false;
        }

        return true;
    }

    /// <summary>
    /// Sends the hand-in (sub-command 4 with an extra byte 1) and waits only when Send succeeds. If
    /// either the check or the send fails, the NPC task indicators are refreshed and false is
    /// returned.
    /// </summary>
    public bool AwardTask(int taskId, long overNpcId)
    {
        if (TryAwardTask(taskId, true))
        {
            CG_CmdPacket packet = CGameWorld.GetApp().MapNet.BeginWrite();
            packet.WriteShort(1009);
            packet.WriteByte((sbyte)4);
            packet.WriteByte((sbyte)1);
            packet.WriteInt((int)overNpcId);
            packet.WriteShort((short)taskId);
            if (CGameWorld.GetApp().MapNet.Send(packet))
            {
                BeginWait();
                return true;
            }
        }
        
        //表示由于某些原因不能交任务，所以就用此方法来更新相关指示
        CGameWorld.GetUIManager().GetNpcTaskManage().UpdateTaskOtherState();
        return false;
    }

    /// <summary>
    /// Only slot 0 is examined. When it holds a UI-type task whose goals are not met, sub-command
    /// 14 is sent. m_type must equal the UI constant exactly; IsType is not used here.
    /// </summary>
    public void CheckFinishedUITask()
    {
        int index = 0;
        if (m_nowTasks[index].m_id > 0 && m_nowTasks[index].m_type == CIcStoryTask.TASK_TYPE_UI && !m_nowTasks[index].CheckFinished())
        {
            CG_CmdPacket packet = CGameWorld.GetApp().MapNet.BeginWrite();
            packet.WriteShort(1009);
            packet.WriteByte((sbyte)14);
            packet.WriteShort((short)m_nowTasks[index].m_id);
            CGameWorld.GetApp().MapNet.Send(packet);
        }
    }


    /// <summary>
    /// Sends the same sub-command 14 for slot 0, but when the main role reports the UI condition
    /// met. There is no m_id check here.
    /// </summary>
    public void CheckIsFinishedUITask()
    {
        int index = 0;
        if (m_nowTasks[index].m_type == CIcStoryTask.TASK_TYPE_UI && CGameWorld.MainRole().CheckIsFinishedUI(m_nowTasks[index]))
        {
            CG_CmdPacket packet = CGameWorld.GetApp().MapNet.BeginWrite();
            packet.WriteShort(1009);
            packet.WriteByte((sbyte)14);
            packet.WriteShort((short)m_nowTasks[index].m_id);
            CGameWorld.GetApp().MapNet.Send(packet);
        }
    }

    /// <summary>
    /// Like AwardTask but with the NPC id fixed at 1. It returns true once the checks pass, even if
    /// Send fails, and it skips the indicator refresh on failure.
    /// </summary>
    public bool AwardFuMoTask(int taskId)
    {
        if (TryAwardTask(taskId, true))
        {
            CG_CmdPacket packet = CGameWorld.GetApp().MapNet.BeginWrite();
            packet.WriteShort(1009);
            packet.WriteByte((sbyte)4);
            packet.WriteByte((sbyte)1);
            packet.WriteInt(1);	//副摄特殊处理
            packet.WriteShort((short)taskId);
            if (CGameWorld.GetApp().MapNet.Send(packet))
            {
                BeginWait();
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Applies a completed hand-in: it finishes the task, plays a sound, rebuilds the lists,
    /// refreshes NPC markers and, for ids from 512 up, schedules a daily UI refresh. An invalid id
    /// or null packet returns false before anything changes.
    /// </summary>
    public bool OnTaskAward(int iTaskId, CG_CmdPacket pPacket)
    {
        if (pPacket == null || !IsValidTask(iTaskId))
        {
            return false;
        }

        // This short is read at the start of the payload, before anything else is applied.
        short prevTaskId = pPacket.ReadShort();

        FinishTask(iTaskId);

        IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("taskok"), 1.0f, false, eAudioType.SoundUI);


        UpdateRemainTasks();

        CGameWorld.GetUIManager().GetNpcTaskManage().UpdateTaskFinishState(iTaskId);

        // InitDailyTask is an iterator, so it is run through the coroutine manager.
        if (iTaskId >= 512)
        {
            CGameWorld.GetCoroutineManager().StartCoroutine(InitDailyTask());
        }

        //奖池 begin
        IcTask task = m_allTasks[iTaskId];
        if (task != null)
        {
            bool isValid = false;
            for (int i = 0; i < 3; ++i)
            {
                if (task.m_awardItemId[i] != 0)
                {
                    isValid = true;
                    break;
                }
            }

            if (isValid)
            {
                IcGetSingerAward singerAward = IcGetSingerAward.CreateInstance();
                if (singerAward != null)
                {
                    // Only the first non-zero award entry is shown because of the break. For
                    // example, award ids {0, 12, 30} lead to SetAward(1, 12, count[1]).
                    for (int i = 0; i < 3; ++i)
                    {
                        if (task.m_awardItemId[i] != 0)
                        {
                            singerAward.SetAward(i, task.m_awardItemId[i], task.m_awardItemCount[i]);
                            break;
                        }
                    }
                    singerAward.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f, false);
                }
            }
        }
        //奖池 end

        return true;
    }

    /// <summary>
    /// Waits 2 seconds and then refreshes the fight and city daily-task views. The unbraced if
    /// covers only the InitTaskInfo line.
    /// </summary>
    IEnumerator InitDailyTask()
    {
        yield return new WaitForSeconds(2f);
        if (null != IcCommonUIManager.Instance.FightUIMessageManage)
        IcCommonUIManager.Instance.FightUIMessageManage.InitTaskInfo(false);
        if (IcCommonUIManager.Instance.CityHandUIManage != null)
        {
            IcCommonUIManager.Instance.CityHandUIManage.InitDailyTask();
        }
    }

    //判断点其相关任务的处理(传入前任务，走向任务描述里面的npcID)
    public bool OnTaskType(IcTask task)
    {
        // Chooses where to send the player for an active task. Tasks with met goals, and gather
        // tasks, go to their end NPC. Kill tasks and type 64 go to the teleport NPC for the task's
        // map, and UI tasks open a window. The switch compares m_type exactly, so other values
        // return false.
        if (task == null)
        {
            return false;
        }

        if (task.CheckFinished())//如果任务已经完成（杀怪或者捡物品任务），则直接找其上交任务的NPC
        {
            return GoToNpc(task, false);
        }

        switch (task.m_type)
        {
            case CIcStoryTask.TASK_TYPE_CAIJI:      //找齐所有的X个Y（杀怪/收集物）
                {
                    return GoToNpc(task, false);
                }
            case CIcStoryTask.TASK_TYPE_KILL:      //杀死所有的X个Y（杀怪/收集物）
                {
					//直接进入副本，虽然副本类型有扫荡图、讨伐图、探索图（每日开启，不一定和副本制度一样时间开启）
					//后三者客户端都可以通过扣除一定的行动力后直接到达副本
					return GoToFuBenMap(task);
                }
            case 64:
                {
					//直接进入副本
					return GoToFuBenMap(task);
                }
            case CIcStoryTask.TASK_TYPE_UI:        //新手引导
                {
                    return GoToOpenUI(task);
                }
            default: break;
        }

        return false;
    }

    //处理方式参考日常任务UI
    private bool GoToOpenUI(IcTask task)
    {
        // Returns false while the new-player guide is running.
        if (IcNewGuideManagerUI.Instance.IsInNewGuild)
        {
            return false;
        }

        if (task == null)
        {
            return false;
        }

        // The window to open is read from the first kill entry's target id, reinterpreted as
        // EOpenUIType. Unknown values return false.
        switch ((EOpenUIType)task.m_killTasks[0].m_killId)
        {
            case EOpenUIType.EOpenUIType_BeiZhan:
                {
                    IcCommonUIManager.Instance.ConnectPreparing();
                    break;
                }
            case EOpenUIType.EOpenUIType_UseItem:
                {
                    IcCommonUIManager.Instance.g_goToUiRole = CGameWorld.MainRole().GetZhenServant(1);
                    IcCommonUIManager.Instance.ConnectBackPack();
                    break;
                }
            case EOpenUIType.EOpenUIType_StrengtuItem:
                {
                    IcCommonUIManager.Instance.ConnectMake();
                    CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_StrengthEquip, Guide_State.EGS_None);
                    break;
                }
            default:
                return false;
        }

        return true;
    }

    /// <summary>
    /// Passes the task's m_mapId to GetChuansongNpc as the destination map, then navigates to the
    /// teleport NPC that was found.
    /// </summary>
    private bool GoToFuBenMap(IcTask task)
    {
        int nTaskId = task.m_mapId;
        int nType = 0;

        if (GetChuansongNpc(nTaskId, out nType))
        {
            return GoToChuanSongMen(nType, nTaskId);
        }
        return false;
    }

    /// <summary>
    /// Acts on the recommended slot pointer, which may be an accepted task or a remaining one not
    /// yet taken. Nothing happens below the task's level. An active task is routed through
    /// OnTaskType; an inactive one leads to its start NPC.
    /// </summary>
    public void GoToNpc()
    {
        IcTask task = m_pNowDoTask[0];
        if (task == null)
        {
            return;
        }

        int nLevel = CGameWorld.MainRole().GetLevel();
        if (nLevel < task.m_level)
        {
            return;
        }
        if (IsNowTask(task.m_id))//如果已经开始任务（任务描述的npc不应该设定为-1，否则则只走到过渡地图的传送门）
        {
            if (task.IsType(92))
            {
                // For this type, the main role's star count on the map one id below the task's map
                // must be non-zero. Map 1011 skips the check; otherwise the player gets a message
                // and no route.
                int iTaskMapId = task.m_mapId - 1;
                if (task.m_mapId != 1011 && CGameWorld.MainRole().GetGuanStar((short)iTaskMapId) == 0)
                {
                    IcMessageQueue.PushMessage(Language.Get("TextMapNoOpen"));
                    return;
                }
            }

            OnTaskType(task);
        }
        else
        {
            GoToNpc(task, true);//如果是还没开始的任务需要先去接任务，自带状态前往传送门
        }
    }

    /// <summary>
    /// Sets the navigation target to the start NPC when start is true, otherwise to the end NPC. It
    /// returns false when the position table or task is missing or the NPC has no position record.
    /// </summary>
    public bool GoToNpc(IcTask task, bool start = false)
    {
        NpcPosInfoData gcObj = CGameWorld.GetRoleManager().GetTaskNpcPos();
        if (gcObj !=  null && task !=  null)
        {
            NPCPOSINFO info = new NPCPOSINFO();
            int nTempType = 0;
            if (start)
            {
                nTempType = task.m_startNpc;
            }
            else
            {
                nTempType = task.m_endNpc;
            }

            if(gcObj.Get(nTempType,out info))
            {
                IcNavigationSystem.SetTarget(info);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Navigates to the NPC with typeId and records mapId and the world-map flag for the UI to use.
    /// </summary>
    public bool GoToChuanSongMen(int typeId, int mapId)
    {
        NpcPosInfoData infoData = CGameWorld.GetRoleManager().GetTaskNpcPos();
        NPCPOSINFO info = new NPCPOSINFO();
        if (infoData != null && infoData.Get(typeId, out info))
        {
            IcNavigationSystem.SetTarget(info);
            IcCommonUIManager.Instance.TaskMapId = mapId;
            IcCommonUIManager.Instance.IsOpenWorldMap = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the first position record, in dictionary enumeration order, whose teleport can reach
    /// mapId. That order is not defined by Dictionary, so with several matches the one chosen is
    /// not fixed. pType is 0 when none match.
    /// </summary>
    public bool GetChuansongNpc(int mapId, out int pType)
    {
        NpcPosInfoData infoData = CGameWorld.GetRoleManager().GetTaskNpcPos();

        foreach(KeyValuePair<int,NPCPOSINFO> item in infoData.npcPosInfoDict)
        {
            IcSceneManager sceneManager = CGameWorld.GetSceneManager();
            IcTeleport pTeleport;

            NPCPOSINFO info = item.Value;
            if (sceneManager.GetTeleport(info.id, out pTeleport))
            {
                stTransferData data;
                if (pTeleport.Search(mapId, out data))
                {
                    NPCPOSINFO infotemp = item.Value;
                    pType = infotemp.id;
                    return true;
                }
            }
        }
        pType = 0;
        return false;
    }

    /// <summary>
    /// Linear search of the role manager's NPC list for the first role whose type id equals the
    /// record's id.
    /// </summary>
    private IcRole GetCurrentRole(NPCPOSINFO info)
    {
        List<IcRole> roleList = CGameWorld.GetRoleManager().GetNpcRole();
        foreach (IcRole role in roleList)
        {
            if (role.GetTypeId() == info.id)
            {
                return role;
            }
        }
        return null;
    }

    /// <summary>
    /// Searches only the current map's shown NPC list by type id, returning null when there is no
    /// map or no match.
    /// </summary>
    public IcRoleInfo GetNpcRole(int typeId)
    {
        CBaseMap pMap = CGameWorld.GetSceneManager().GetCurrentMap();
        if (pMap != null)
        {
            List<IcNpcListData> pRoles = pMap.GetNpcShowList();
            foreach (IcNpcListData item in pRoles)
            {
                if (item.role.GetTypeId() == typeId)
                {
                    return item.role;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Appends the non-empty slots of the manager returned by CGameWorld.GetTaskManager(). The list
    /// is not cleared first, so existing items also make the result true.
    /// </summary>
    public bool IsHasNowTask(List<IcTask> taskList)
    {
        if (taskList == null)
        {
            return false;
        }

        foreach (IcTask item in CGameWorld.GetTaskManager().m_nowTasks)
        {
            if (item.m_id != 0)
            {
                taskList.Add(item);
            }
        }
        if (taskList.Count > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Records one kill of typeId on each slot and refreshes NPC markers for every task whose
    /// KillEnemy reports a positive result.
    /// </summary>
    public void UpdateTaskNum(int typeId)
    {
        if (typeId < 1)
        {
            return;
        }
        IcTask pTask = null;
        for (int i = 0; i < (int)ETaskIndex.TaskIndexMax; i++)
        {
            pTask = m_nowTasks[i];
            if (pTask != null && pTask.KillEnemy(typeId, 1) > 0)
            {
                CGameWorld.GetUIManager().GetNpcTaskManage().UpdateNpcStateByTask(pTask.m_id);
            }
        }
    }

    /// <summary>
    /// Refreshes NPC markers for every active task that IsItemTask reports as using this item.
    /// </summary>
    public void UpdateItemTask(int iItemId)
    {
        if (iItemId < 1)
        {
            return;
        }
        IcTask pTask = null;
        for (int i = 0; i < (int)ETaskIndex.TaskIndexMax; ++i)
        {
            pTask = m_nowTasks[i];
            if (pTask != null && pTask.IsItemTask(iItemId))
            {
                CGameWorld.GetUIManager().GetNpcTaskManage().UpdateNpcStateByTask(pTask.m_id);
            }
        }
    }

    /// <summary>
    /// Replaces all 10 daily entries with shorts read in order, keeping their signs, then refreshes
    /// the panel. The packet is not null-checked.
    /// </summary>
    public void ReadDailyTask(CG_CmdPacket cmd)
    {
        for (int i = 0; i < 10; ++i)
        {
            m_oNowDailyTask[i] = cmd.ReadShort();
        }
        if (IcCommonUIManager.Instance.GetTaskPanelManager() != null)
        {
            IcCommonUIManager.Instance.GetTaskPanelManager().UpdateFuMoTaskList();
        }
    }

    /// <summary>
    /// Empties only the daily slot; the offered list and the mask stay as they were.
    /// </summary>
    public void ResetDailyTask()
    {
        m_nowTasks[(int)ETaskIndex.TaskDaily].ClearAllData();
        UpdateRemainTasks();

        if (IcCommonUIManager.Instance.CityHandUIManage != null)
        {
            IcCommonUIManager.Instance.CityHandUIManage.InitDailyTask();
        }
    }

    /// <summary>
    /// Marks an offered daily task as started by negating its entry. For example, with [37, -40],
    /// AddDailyTask(37) gives [-37, -40] and returns true, while AddDailyTask(40) returns false.
    /// </summary>
    public bool AddDailyTask(int iId)
    {
        for (int i = 0; i < 10; ++i)
        {
            if (m_oNowDailyTask[i] == iId)
            {
                m_oNowDailyTask[i] = -iId;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Uses the same CSV layout as LoadAllTask: each row is an id in 1..1023 and a star of 1 to 3.
    /// Any bad row returns false, and entries already added remain. A repeated id makes
    /// Dictionary.Add throw ArgumentException.
    /// </summary>
    public bool InitDailyTaskStar()
    {
        String path = "otherdata/attrres/task/dailytask";
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile(path);
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int num = 0;
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int id = 0;
        int star = 0;
        for (int i = 0; i < num; ++i)
        {
            if (!csv.TextGetInt(out id, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (id < 1 || id >= 1024)
            {
                return false;
            }

            if (!csv.TextGetInt(out star, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (star < 1 || star > 3)
            {
                return false;
            }

            m_oDailyTaskStar.Add(id, star);

            csv.NextLine();
        }

        return true;
    }

    /// <summary>
    /// TryGetValue leaves 0 for an unknown id, so 0 means no star entry.
    /// </summary>
    public int GetDailyTaskStar(int iTaskId)
    {
        int iStar = 0;
        m_oDailyTaskStar.TryGetValue(iTaskId, out iStar);

        return iStar;
    }

    /// <summary>
    /// Sets the flag and starts the task wait, passing EndWait as its callback.
    /// </summary>
    public void BeginWait()
    {
        m_bWaiting = true;
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeTask, EndWait);
    }

    /// <summary>
    /// WaitClose is called only when a wait is pending; the flag is cleared either way.
    /// </summary>
    public void CloseWait()
    {
        if (m_bWaiting)
        {
            CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeTask);
        }
        m_bWaiting = false;
    }

    /// <summary>
    /// Callback given to WaitStart: it clears the flag and shows the failure text, without touching
    /// any slot.
    /// </summary>
    public void EndWait()
    {
        m_bWaiting = false;
        IcMessageQueue.PushMessage(Language.Get("TextAddTaskFail"));
    }
};
