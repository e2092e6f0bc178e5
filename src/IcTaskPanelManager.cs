/*
 * Builds the daily task panel: a text label that lists every daily task with a finished mark, and
 * a grid with one clickable row for each task not yet taken. The panel listens to
 * IcCommonUIManager's onIndexObj from Start until OnDestroy. A click on one of its own rows asks
 * the task manager to accept that task.
 */
using UnityEngine;

/// <summary>
/// 任务界面（taskpanel）：伏魔任务列表，活动界面的伏魔任务入口也打开它；点选一行（IcTaskItemUI）接该任务
/// </summary>
public class IcTaskPanelManager : MonoBehaviour
{
	[SerializeField]
	UILabel m_fuMoTasks;

	[SerializeField]
	UIGrid m_taskGrid;

	[SerializeField]
	GameObject m_taskTemplate;

	void Start()
	{
		IcCommonUIManager.Instance.onIndexObj += AcceptFuMoTask;
		UpdateFuMoTaskList();
	}

	void OnDestroy()
	{
		IcCommonUIManager.Instance.onIndexObj -= AcceptFuMoTask;
	}

	//点选本列表中的一行：接这个伏魔任务
	void AcceptFuMoTask(int id, GameObject go)
	{
		// onIndexObj is shared with other lists, so only clicks on direct children of this grid
		// count.
		if (m_taskGrid != null && go.transform.parent == m_taskGrid.transform)
		{
			CGameWorld.GetTaskManager().AddFuMoTask(id);
		}
	}

	//伏魔（日常）任务列表：已接的编号为负，未接的各占一行
	public void UpdateFuMoTaskList()
	{
		if (m_fuMoTasks == null)
		{
			return;
		}
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		IcTaskManager manager = CGameWorld.GetTaskManager();
		CUtil.DeleteAllChildren(m_taskGrid.gameObject);
		IcTask held = manager.m_nowTasks[(int)ETaskIndex.TaskDaily];
		foreach (int id in manager.m_oNowDailyTask)
		{
			// An id of 0 marks an empty slot and is skipped; FindTask takes the absolute value
			// because taken tasks are stored negative.
			IcTask task = id != 0 ? manager.FindTask(System.Math.Abs(id)) : null;
			// Example: -7 while the held daily task is 7 and unfinished shows only the name; -7
			// while the held task is 3 shows it as finished; 7 shows the name and also gets a grid
			// row.
			if (task != null)
			{
				//已接的编号为负：还在做时未完成，目标达成或已交付才算完成
				sb.AppendLine(id < 0 && (held.m_id != -id || held.CheckFinished()) ? task.m_name + " " + Language.Get("TextFinished") : task.m_name);
			}
			if (task != null && id > 0)
			{
				NGUITools.AddChild(m_taskGrid.gameObject, m_taskTemplate).GetComponent<IcTaskItemUI>().UpdateTaskInfo(ETaskIndex.TaskDaily, id);
			}
		}
		m_fuMoTasks.text = sb.ToString();
		m_taskGrid.Reposition();
	}
}
