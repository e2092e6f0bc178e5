/*
 * Hooks up a button that hides this tip and sends the player on according to the current guide's
 * id. Ids up to 1 open the aide info. Ids 22 and 23 replace the lottery panel with the zhen panel.
 * Any other id, when a current task exists, closes the equipment, making and attribute panels and
 * opens the world map aimed at that task's map.
 */
using UnityEngine;

// 引导信息提示UI
public class IcGuideTipUI : MonoBehaviour 
{
	[SerializeField]
	private UnityEngine.GameObject m_intoButton;
	
	void Start()
	{
		InitButtons();
	}
	
	private void InitButtons()
	{
		if (m_intoButton != null)
		{
			UIEventListener.Get(m_intoButton).onClick = this.OnTriggerIntoButton;
		}
	}
	
	private void OnTriggerIntoButton(GameObject go)
	{
		
		stGuide fGuide = CGameWorld.GetGuideManager().StGuide;
		if (fGuide == null)
		{
			gameObject.SetActive(false);
			return;
		}
		// 如果是学习技能
		if (fGuide.m_iId <= 1)
		{
			IcNewGuideManagerUI.Instance.SetAideInfo();
		}
        else if (fGuide.m_iId == 22 || fGuide.m_iId == 23)
        {
			IcCommonUIManager.Instance.DeleteWindow ("lotterypanel");
			IcCommonUIManager.Instance.ShowWindow ("zhenpanel", EWindowOpenType.EWT_None, false);
        }
		else
		{
			// Only the first entry of m_pNowDoTask is used; if it is null nothing opens, but the
			// tip still hides.
			IcTask fTask = CGameWorld.GetTaskManager().m_pNowDoTask[0];
			if (fTask != null)
			{
				if (CGameWorld.GetUIManager().IsHasWindow("equippanel"))
				{
					IcCommonUIManager.Instance.DeleteWindow ("equippanel");
				}
                if (CGameWorld.GetUIManager().IsHasWindow("makenewpanel"))
                {
					IcCommonUIManager.Instance.DeleteWindow ("makenewpanel");
                }
				if (CGameWorld.GetUIManager().IsHasWindow("attributepanel"))
				{
					IcCommonUIManager.Instance.DeleteWindow ("attributepanel");
				}
				IcCommonUIManager.Instance.ShowWindow ("worldmapui",EWindowOpenType.EWT_None, false);
				IcCommonUIManager.Instance.TaskMapId = fTask.m_mapId;	// 设置要跳入的任务场景ID
				IcCommonUIManager.Instance.IsOpenWorldMap = true;  //开始更换世界地图开启状态
				IcWorldMap.instance.Open ();
			}
		}

		gameObject.SetActive(false);
	}
}
