/*
 * Tracks which tasks each NPC offers and which marker floats over it. m_oAllTask maps an NPC
 * instance id to its task list; InitRoleTask fills it from the task manager, and RemoveRoleTask
 * prunes it when a task is taken or handed in. m_roleTaskIndictor maps an NPC type id to its
 * marker and is kept in step with role.indictor by ShowFlag and ClearFlag. ShowFlag uses slot 0 of
 * m_pNowDoTask, or slot 3 on map 531, and marks the start NPC of an unaccepted task, the end NPC
 * of an accepted one, or clears the marker. The take and finish handlers refresh the common UI,
 * resync NPC task lists and, for category 3 tasks, scale the experience award.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// Npc任务
/// </summary>
public class IcTaskForNpc
{
    /// <summary>
    /// Keyed by role.m_iId; each list holds distinct IcTask references.
    /// </summary>
    public Dictionary<long, List<IcTask>> m_oAllTask = new Dictionary<long, List<IcTask>>();
    IcTask currentTask = null;

    /// <summary>
    /// Keyed by type id, so NPC instances sharing a type share one entry.
    /// </summary>
    private Dictionary<int, eIndictor> m_roleTaskIndictor = new Dictionary<int, eIndictor>();

    public void InitRoleTask(IcRole pNpc)
    {
        // Only one task per NPC type is fetched. The method returns when there is none, and skips
        // a task already in the list by reference.
        var task = CGameWorld.GetTaskManager().GetNPCTask(pNpc.GetTypeId());
        if (task == null)
        {
            return;
        }

        List<IcTask> tasks = null;
        if (m_oAllTask.ContainsKey(pNpc.m_iId))
        {
            tasks = m_oAllTask[pNpc.m_iId];
            foreach (var item in tasks)
            {
                if (item == task)
                    return;
            }
            m_oAllTask[pNpc.m_iId].Add(task);
        }
        else
        {
            tasks = new List<IcTask>();
            tasks.Add(task);
            m_oAllTask.Add(pNpc.m_iId, tasks);
        }
    }

    /// <summary>
    /// Returns the first match in dictionary enumeration order. task is set even when the role is
    /// no longer found, in which case the return is null.
    /// </summary>
    IcRole GetRoleTaskByTaskId(int iTaskId, out IcTask task)
    {
        task = null;
        foreach (var item in m_oAllTask)
        {
            foreach (var oitem in item.Value)
            {
                if (oitem.m_id == iTaskId)
                {
                    task = oitem;
                    var role = CGameWorld.GetRoleManager().GetRole(item.Key);
                    if (role != null)
                    {
                        return role;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 角色 完成任务后移除 npc任务显示
    /// </summary>
    /// <param name="iId"></param>
    public void RemoveRoleTask(long iId, int taskId = 0)
    {
        if (m_oAllTask.ContainsKey(iId))
        {
            List<IcTask> tasks = m_oAllTask[iId];
            // With fewer than two tasks, or the default taskId of 0, the whole entry goes.
            // Otherwise only the first task with that id is removed, and the method returns
            // straight away because continuing a foreach over a modified List throws.
            if (tasks.Count < 2 || taskId < 1) 
            {
                m_oAllTask[iId].Clear();
                m_oAllTask.Remove(iId);
            }
            else 
            {
                foreach (var item in tasks)
                {
                    if (item.m_id == taskId)
                    {
                        tasks.Remove(item);
                        return;
                    }
                }

            }
        }
    }

    /// <summary>
    /// 在刷新npc出现时
    /// </summary>
    /// <param name="role"></param>
    public void ShowFlag(IcRole role)
    {
        // Outside map 531, the current task in slot 0 decides the marker; NPCs that are neither
        // its start nor end NPC are cleared.
        if (CGameWorld.GetMap().m_iId != 531)
        {
            currentTask = CGameWorld.GetTaskManager().m_pNowDoTask[0];
            if (currentTask == null)
            {
                return;
            }
            else if (role.GetTypeId() != currentTask.m_startNpc && role.GetTypeId() != currentTask.m_endNpc)
            {
                ClearFlag(role);
                return;
            }
            ShowFlag(role, currentTask);
        }
        else
        {
            currentTask = CGameWorld.GetTaskManager().m_pNowDoTask[3];
            if (currentTask == null)
            {
                // With slot 3 empty, a GetDoEven(35, 1) value of at least 1 gives this NPC an
                // exclamation marker; otherwise its marker is cleared.
                int val = CGameWorld.MainRole().GetDoEven(35, 1);
                if (val < 1)
                {
                    ClearFlag(role);
                    return;
                }

                role.indictor = eIndictor.Exclamation;
                UpdateRoleTaskIndictor(role);
                return;
            }
            else if (role.GetTypeId() != currentTask.m_startNpc && role.GetTypeId() != currentTask.m_endNpc)
            {
                ClearFlag(role);
                return;
            }
            ShowFlag(role, currentTask);
        }
    }

    public void ShowFlag(IcRole role, IcTask pTask)
    {
        if (pTask == null)
        {
            return;
        }
        // Accepted task: its end NPC gets Question if finished, Question_Gray if not. Unaccepted
        // task: its start NPC gets Exclamation. Any other NPC is cleared.
        if (CGameWorld.GetTaskManager().IsNowTask(pTask.m_id))
        {
            if (role.GetTypeId() == pTask.m_endNpc)
            {
                if (pTask.CheckFinished())
                {
                    role.indictor = eIndictor.Question;
                    UpdateRoleTaskIndictor(role);
                }
                else
                {
                    role.indictor = eIndictor.Question_Gray;
                    UpdateRoleTaskIndictor(role);
                }
            }
            else
            {
                ClearFlag(role);
                return;
            }
        }
        else
        {
            if (role.GetTypeId() == pTask.m_startNpc)
            {
                role.indictor = eIndictor.Exclamation;
                UpdateRoleTaskIndictor(role);
            }
            else
            {
                ClearFlag(role);
                return;
            }
        }
    }

    public void ClearFlag(IcRole role)
    {
        //判断含有任务且为任务标志
        if (role != null && role.indictor != eIndictor.None)
        {
            role.indictor = eIndictor.None;
            ClearRoleTaskIndictor(role);
        }
    }

    public IcTask GetTaskByNpc(IcRole role)
    {
        List<IcTask> taskList;
        // Returns the first task listed for this NPC instance, or null when there is none.
        if (m_oAllTask.TryGetValue(role.m_iId, out taskList) && taskList.Count > 0)
        {
            return taskList[0];
        }
        return null;
    }

    public void UpdateNpcStateByTask(int iTaskId)
    {
        IcTask task = null;
        var role = CGameWorld.GetUIManager().GetNpcTaskManage().GetRoleTaskByTaskId(iTaskId, out task);
        if (role == null || task == null)
        {
            return;
        }
    }

    public void ClickRoleByTask(IcRole role, IcTask task)
    {
        if (role == null || task == null)
        {
            // When either argument is missing, the queued message joins the role name and task id,
            // using empty text for the missing part.
            IcMessageQueue.PushMessage((role != null ? role.GetName() : string.Empty) + (task != null ? task.m_id.ToString() : string.Empty));
            return;
        }
        // Not yet accepted: request to accept it. Accepted: request the award and clear this NPC's
        // marker.
        if (!CGameWorld.GetTaskManager().IsNowTask(task.m_id))
        {
            CGameWorld.GetTaskManager().AddTask(task.m_id, role.m_iId);
            Debug.Log("未接取");
        }
        else
        {
            CGameWorld.GetTaskManager().AwardTask(task.m_id, role.m_iId);
            ClearFlag(role);
            Debug.Log("完成");
        }
    }

    public void UpdateTaskTakeState(int taskId)
    {
        // The icon, the dialog panel state and the TaskStarted flag are set before the NPC lists
        // and remaining tasks are resynced.
        IcCommonUIManager.Instance.SetTaskStateUIIconState("city_icon_task_take");
        if (IcCommonUIManager.Instance.TaskDialogUIManage != null)
        {
            IcCommonUIManager.Instance.TaskDialogUIManage.SetTaskPanelState();
        }
        IcCommonUIManager.Instance.TaskStarted = true;

        UpdateNpcGetTask(taskId);
        CGameWorld.GetTaskManager().UpdateRemainTasks();
    }

    public void UpdateTaskFinishState(int taskId)
    {
        IcCommonUIManager.Instance.SetTaskStateUIIconState("city_icon_task_finish");
        if (IcCommonUIManager.Instance.TaskDialogUIManage != null)
        {
            IcCommonUIManager.Instance.TaskDialogUIManage.SetTaskPanelState();
        }
        IcCommonUIManager.Instance.TaskFinished = true;

        UpdateNpcAwardTask(taskId);
        CGameWorld.GetTaskManager().UpdateRemainTasks();

        // Category 3 tasks multiply the base experience by the born servant's level, e.g. 50 at
        // level 20 gives 1000. The fight-dead choice is also enabled, and the player goes to the
        // activity panel when the black-city daily value is above 0, or back to the city
        // otherwise.
        var task = CGameWorld.GetTaskManager().m_allTasks[taskId];
        if (task != null)
        {
            int val = task.m_awardExp;
            if (task.m_category == 3)
            {
                val *= CGameWorld.MainRole().GetBornServant().GetAttr((int)ERoleAttr.ERA_LEVEL);
                if (IcCommonUIManager.Instance.OnString != null)
                {
                    IcCommonUIManager.Instance.OnString( null);
                }
                IcCommonUIManager.Instance.FightDeadChooseEnable = true;

                int va = CGameWorld.MainRole().GetDoEven((int)EFunctionType.EFT_DailyEvent, (int)EDailyEventType.EDET_BlackCity);
                if (va > 0)
                {
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                    IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None, false);
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_Task;
                }
                else
                {
                    CGameWorld.GetSceneManager().ReturnToCity();
                }
            }
            IcCommonUIManager.Instance.SetAwardEffect(val);
        }
    }

    public void UpdateTaskOtherState()
    {
        // Removes the task dialog and shows the map-type window again.
        IcCommonUIManager.Instance.DeleteWindow("taskdialogpanel");
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
    }
    /// <summary>
    /// 接取任务后同步npc状快
    /// </summary>
    /// <param name="iTaskId"></param>
    public void UpdateNpcGetTask(int iTaskId)
    {
        IcTask task = null;
        var role = GetRoleTaskByTaskId(iTaskId, out task);
        if (role == null || task == null)
            return;
        // The NPC's list is rebuilt after the taken task is removed. Then the last scene role
        // whose type matches the end NPC is found and its list is filled too; without a match, the
        // start NPC is passed again and the duplicate is skipped.
        RemoveRoleTask(role.m_iId,iTaskId);
        InitRoleTask(role);

        // 判断是否有下一个任务
        IcRoleInfo info = CGameWorld.GetTaskManager().GetNpcRole(task.m_endNpc);

        List<IcRole> roles = CGameWorld.GetRoleManager().GetSceneRole(true);

        if (null != roles && roles.Count > 0)
        {
            for (int i = 0, count = roles.Count; i < count; ++i)
            {
                var oitem = roles[i];
                if (null != oitem && oitem.GetTypeId() == info.GetTypeId())
                {
                    role = oitem; 
                }
            }
        }

        if (null != role)
        {
            InitRoleTask(role);
        }
    }
    /// <summary>
    /// 提交任务 同步npc状快
    /// </summary>
    /// <param name="iTaskId"></param>
    public void UpdateNpcAwardTask(int iTaskId)
    {
        IcTask task = null;
        var role = GetRoleTaskByTaskId(iTaskId, out task);
        if (role == null || task == null)
            return;
        // Same resync as UpdateNpcGetTask, but without looking up the end NPC.
        RemoveRoleTask(role.m_iId, iTaskId);
        InitRoleTask(role);
    }

    void UpdateRoleTaskIndictor(IcRole role)
    {
        // Inserts a new type or updates an existing one, so repeated ShowFlag calls never add
        // duplicate keys.
        if (m_roleTaskIndictor.ContainsKey(role.GetTypeId()))
        {
            m_roleTaskIndictor[role.GetTypeId()] = role.indictor;
        }
        else
        {
            m_roleTaskIndictor.Add(role.GetTypeId(), role.indictor);
        }
    }

    void ClearRoleTaskIndictor(IcRole role)
    {
        m_roleTaskIndictor.Remove(role.GetTypeId());
    }

    public Dictionary<int, eIndictor> GetRoleTaskIndictor()
    {
        return m_roleTaskIndictor;
    }

    public eIndictor GetIndictorByTypeId(int typeId)
    {
        var indictor = eIndictor.None;
        // On a miss, TryGetValue sets the out value to default(eIndictor), the enum's zero value,
        // replacing the preset.
        m_roleTaskIndictor.TryGetValue(typeId,out indictor);
        return indictor;
    }
}
