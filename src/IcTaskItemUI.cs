/*
 * Displays one daily-task row. UpdateTaskInfo clears the row, stores the task id, shows the task
 * name and lights between one and three stars. A click passes the stored id and this GameObject to
 * the onIndexObj callback when one is set.
 */
using UnityEngine;

public class IcTaskItemUI : MonoBehaviour {

    [SerializeField]
    UILabel m_dailyTaskName;

    [SerializeField]
    GameObject m_dailyObj;

    /// <summary>
    /// Star i is lit when i is below the task's star count.
    /// </summary>
    [SerializeField]
    UISprite[] m_taskStars = new UISprite[3];

    /// <summary>
    /// -1 means no task is shown, and Clear sets it back to -1.
    /// </summary>
    private int m_taskId = -1;

    string DailyTaskName
    {
        set
        {
            if (m_dailyTaskName != null)
            {
                m_dailyTaskName.text = value;
            }
        }
    }

	public void UpdateTaskInfo(ETaskIndex index,int id) 
    {
        Clear();
        m_taskId = id;
        // The row is activated before the null check, so an id with no task shows an empty,
        // cleared row.
        IcTask task = CGameWorld.GetTaskManager().m_allTasks[id];
        m_dailyObj.SetActive(true);
        if (null == task)
        {
            return;
        }
        DailyTaskName = task.m_name;

        int iLevel = CGameWorld.GetTaskManager().GetDailyTaskStar(id);
        // A star count outside 1 to 3 leaves every star off. A count of 2 lights stars 0 and 1.
        if (iLevel <= 3 && iLevel > 0)
        {
            for (int i = 0; i < 3; i++)
            {
                if (i < iLevel)
                {
                    if ((m_taskStars[i]) != null)
                    {
                        m_taskStars[i].enabled = true;
                    }
                }
            }
        }
	}

    void Clear()
    {
        m_taskId = -1;
        DailyTaskName = string.Empty;
        for (int i = 0; i < 3; i++)
        {
            if (m_taskStars[i] != null)
            {
                m_taskStars[i].enabled = false;
            }
        }
    }

    public void OnClick()
    {
        if (IcCommonUIManager.Instance.onIndexObj != null)
        {
            // Passes -1 if the row was never filled.
            IcCommonUIManager.Instance.onIndexObj(m_taskId, this.gameObject);
        }
    }
}
