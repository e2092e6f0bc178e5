/*
 * Shows guide dialogs through one static Instance, with ShowGuide as the only method that updates
 * the dialog and the skip button. The new-guide flow resumes with SetGuildId, advances with
 * HandleGuild and ends with SkipNewGuide. The function-guide flow reads and clears ids kept in the
 * UI data manager. IsInNewGuild gates the new-guide methods and the skip button.
 */
using UnityEngine;

/// <summary>
/// 新手引导与功能引导界面：显示当前引导步骤的对话，处理下一步、跳过与功能引导的开关
/// The steps come from CGameWorld.GetGuideManager() (new_guide and function guide tables).
/// </summary>
public class IcNewGuideManagerUI : MonoBehaviour
{
	static IcNewGuideManagerUI m_instance;

	public static IcNewGuideManagerUI Instance
	{
		get { return m_instance; }
	}

	[SerializeField]
	UILabel m_dialog;           //引导对话
	[SerializeField]
	GameObject m_skipButton;    //跳过
	[SerializeField]
	GameObject m_pathfinding;   //寻路点击区域

	public bool IsInNewGuild = false;       //处于新手引导中

	public bool PathfingingColliderEnable
	{
		get { return m_pathfinding != null && m_pathfinding.activeSelf; }
		set
		{
			if (m_pathfinding != null)
			{
				m_pathfinding.SetActive(value);
			}
		}
	}

	void Awake()
	{
		// The last instance to wake becomes Instance, and OnDestroy clears it only if it still
		// points here.
		m_instance = this;
		if (m_skipButton != null)
		{
			UIEventListener.Get(m_skipButton).onClick = OnTriggerSkipButton;
		}
		// Starts with the dialog and the skip button hidden.
		ShowGuide(null);
	}

	void OnDestroy()
	{
		if (m_instance == this)
		{
			m_instance = null;
		}
	}

	void ShowGuide(stGuide guide)
	{
		string text = guide != null ? guide.m_strDialog : string.Empty;
		if (m_dialog != null)
		{
			m_dialog.text = text;
			// The dialog object is hidden whenever the step's text is empty.
			m_dialog.gameObject.SetActive(!string.IsNullOrEmpty(text));
		}
		if (m_skipButton != null)
		{
			// The skip button appears only while a new guide is running and a step is shown.
			m_skipButton.SetActive(guide != null && IsInNewGuild);
		}
	}

	//登录后按存档的引导进度继续
	public void SetGuildId()
	{
		IcGuideManager manager = CGameWorld.GetGuideManager();
		manager.SetId();
		manager.KeyId = 0;
		//存档的引导已过引导表（走完或跳过）时新手引导已结束
		IsInNewGuild = IsInNewGuild && manager.GetGuideById(CGameWorld.MainRole().GetSaveAttr((int)ERoleYinDao.ERY_YinDao)) != null;
		if (IsInNewGuild)
		{
			ShowGuide(manager.StGuide);
		}
	}

	//完成当前一步，进入下一步；引导表走完（没有当前或下一步）时新手引导结束，如同跳过
	public void HandleGuild()
	{
		if (!IsInNewGuild)
		{
			return;
		}
		stGuide last = CGameWorld.GetGuideManager().StGuide;
		stGuide guide = null;
		if (last != null)
		{
			CGameWorld.GetGuideManager().SetNextStep(out guide);
		}
		// The guide ends when no next step is returned or when the same step comes back.
		if (guide == null || guide == last)
		{
			SkipNewGuide();
			return;
		}
		ShowGuide(guide);
	}

	public void SkipNewGuide()
	{
		IsInNewGuild = false;
		CGameWorld.GetGuideManager().GuideStep = EGuideStep.EGS_NONE;
		ShowGuide(null);
	}

	//跳过：如同引导走完，把引导表之后的编号告诉服务器，下次登录不再引导
	public void OnTriggerSkipButton(GameObject go)
	{
		int end = 0;
		// Counts up from 0 to the first id with no guide. If ids 0 to 11 exist, end becomes 12.
		while (CGameWorld.GetGuideManager().GetGuideById(end) != null)
		{
			end++;
		}
		CGameWorld.MainRole().SendYinDaoData(end);
		SkipNewGuide();
	}

	//功能引导：按 INewFunctionId 与 INewFunctionKeyId 显示当前一步，没有则结束
	public void SetNewFunctionGuide()
	{
		IcUIDataManager data = CGameWorld.GetUIDataManager();
		stGuide guide;
		if (!CGameWorld.GetGuideManager().IsExistFunctionGuide(data.INewFunctionId, data.INewFunctionKeyId, out guide))
		{
			DeleteFunctionGuide(true);
			return;
		}
		// The step's m_isButtonGuideIndex is cast to select the current function-guide type.
		data.FunctionGuideType = (EFunctionGuideType)guide.m_isButtonGuideIndex;
		ShowGuide(guide);
	}

	public void HideFunctionGuide()
	{
		ShowGuide(null);
	}

	//结束功能引导：bAll 为真或类型是当前功能引导时
	public void DeleteFunctionGuide(bool bAll = true, EFunctionGuideType type = EFunctionGuideType.EFT_None)
	{
		IcUIDataManager data = CGameWorld.GetUIDataManager();
		// With bAll false, the guide ends only if the given type matches the current one.
		if (!bAll && data.FunctionGuideType != type)
		{
			return;
		}
		data.FunctionGuideType = EFunctionGuideType.EFT_None;
		data.INewFunctionKeyId = 0;
		CGameWorld.GetGuideManager().BExistFunctionGuide = false;
		ShowGuide(null);
	}

	//助手（学技能）引导：显示助手的引导对话
	public void SetAideInfo()
	{
		ShowGuide(CGameWorld.GetGuideManager().StGuide);
	}
}
