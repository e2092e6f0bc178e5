using UnityEngine;

/// <summary>
/// 任务界面（taskpanel）：伏魔任务列表
/// </summary>
public class IcTaskPanelManager : MonoBehaviour
{
	[SerializeField]
	UILabel m_fuMoTasks;

	void Start()
	{
		UpdateFuMoTaskList();
	}

	//伏魔（日常）任务列表：已完成的编号为负
	public void UpdateFuMoTaskList()
	{
		if (m_fuMoTasks == null)
		{
			return;
		}
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		IcTaskManager manager = CGameWorld.GetTaskManager();
		foreach (int id in manager.m_oNowDailyTask)
		{
			IcTask task = id != 0 ? manager.FindTask(System.Math.Abs(id)) : null;
			if (task != null)
			{
				sb.AppendLine(id < 0 ? task.m_name + " " + Language.Get("TextFinished") : task.m_name);
			}
		}
		m_fuMoTasks.text = sb.ToString();
	}
}
