/*
 * Lists every achievement as name and progress lines in one label. Awake registers the panel with
 * the common UI manager and wires the close button to delete this window and restore the current
 * map's window. Start fills the list, and OnDestroy unregisters only if the manager still points
 * at this panel.
 */
using UnityEngine;

/// <summary>
/// 成就界面（achievementpanel）：列出成就与进度
/// </summary>
public class IcAchievementPanelManager : MonoBehaviour
{
	[SerializeField]
	UILabel m_list;
	[SerializeField]
	GameObject m_closeButton;                       //关闭，回到主城

	void Awake()
	{
		IcCommonUIManager.Instance.AchievementPanelManage = this;
		if (m_closeButton != null)
		{
			UIEventListener.Get(m_closeButton).onClick = go =>
			{
				IcCommonUIManager.Instance.DeleteWindow("achievementpanel");
				IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
			};
		}
	}

	void Start()
	{
		TriggerFromServer();
	}

	void OnDestroy()
	{
		if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.AchievementPanelManage == this)
		{
			IcCommonUIManager.Instance.AchievementPanelManage = null;
		}
	}

	//服务器更新后刷新
	public void TriggerFromServer()
	{
		if (m_list == null)
		{
			return;
		}
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		// The pages up to MaxChengJiuPage, the page the libao panel lists too.
		for (int page = 0; page <= (int)emChengJiuPage.MaxChengJiuPage; ++page)
		{
			foreach (ChengJiuInfo info in CGameWorld.GetChengJiuData().GetChengJiuList((emChengJiuPage)page))
			{
				// Progress here is not capped, unlike the row view, so 12 of 10 shows "12/10".
				sb.AppendLine(string.Format("{0} {1}/{2}", info.m_szName, info.m_iNowNum, info.m_iNeedNum));
			}
		}
		m_list.text = sb.ToString();
	}
}
