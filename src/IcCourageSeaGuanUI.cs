/*
 * Fills in the detail popup for one stage and gates entry to the selection step. UpdateInfo takes
 * a stage record, stores it as the current stage, and writes the level requirement, progress text,
 * map description, award slots and monster icons. The stored record is what the attack button
 * checks: the player's level must reach the stage's open level and the bag must have a free cell.
 * Only then is the record passed on to the panel's selection screen.
 */
using UnityEngine;

public class IcCourageSeaGuanUI : MonoBehaviour
{
	[SerializeField]
	private GameObject m_closeButton;
	[SerializeField]
	private GameObject m_chuZhengButton;
	[SerializeField]
	private UILabel m_bossName;
	[SerializeField]
	private UILabel m_mapInfo;
	[SerializeField]
	private UILabel m_needLvl;
	[SerializeField]
	private UILabel m_schedule;
	[SerializeField]
	private UISprite[] m_monsterIcons = new UISprite[4];
	[SerializeField]
	private GameObject m_awardParent;
	[SerializeField]
	private GameObject m_awardSlot;
	
	/// <summary>
	/// Null until UpdateInfo succeeds, and reset by Clear, so the attack button does nothing before
	/// a stage is shown.
	/// </summary>
	private stCourageInfo m_pNowInfo = null;
	
	void Start ()
	{
		InitButtons();
	}

	private void InitButtons()
	{
		if (m_closeButton != null)
		{
			UIEventListener.Get(m_closeButton).onClick = TriggerCloseButton;
		}
		
		if (m_chuZhengButton != null)
		{
			UIEventListener.Get(m_chuZhengButton).onClick = TriggerChuZhengButton;
		}
	}

	private void TriggerCloseButton(GameObject go)
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// The level check runs before the bag check, so a player failing both sees only the level
	/// message.
	/// </summary>
	private void TriggerChuZhengButton(GameObject go)
	{
		if (m_pNowInfo == null)
		{
			return;
		}
		
		if (CGameWorld.MainRole().GetLevel() < m_pNowInfo.m_iOpenLvl)
		{
			Language.ShowToClientMsg(EToClientMsg.Msg_Err_Lvl);
			return ;
		}
		
		if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < 1)
		{
			Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
			return;
		}
		
		IcCommonUIManager.Instance.CourageSea.ShowSelectUI(m_pNowInfo);
	}

	private string BossName
	{
		set
		{
			if (m_bossName != null)
			{
				m_bossName.text = value;
			}
		}
	}

	private string MapInfo
	{
		set
		{
			if (m_mapInfo != null)
			{
				m_mapInfo.text = value;
			}
		}
	}

	private string NeedLvl
	{
		set
		{
			if (m_needLvl != null)
			{
				m_needLvl.text = value;
			}
		}
	}

	private string LvlSchedule
	{
		set
		{
			if (m_schedule != null)
			{
				m_schedule.text = value;
			}
		}
	}

	private void Clear()
	{
		m_pNowInfo = null;
		CUtil.DeleteAllChildren(m_awardParent);
	}
	
	/// <summary>
	/// Nothing changes if any award object or the record is null, so the previous stage's contents
	/// stay on screen.
	/// </summary>
	public void UpdateInfo(stCourageInfo pInfo)
	{
		if (m_awardParent == null || m_awardSlot == null || pInfo == null)
		{
			return;
		}
		
		Clear();
		
		m_pNowInfo = pInfo;
		
		int iNowLvl = CGameWorld.MainRole().GetLevel();
		// The requirement is coloured green when the level is met and red otherwise; the same open
		// level drives the attack check.
		if (iNowLvl >= pInfo.m_iOpenLvl)
		{
			NeedLvl = string.Format("{0} [00ff00]Lv.{1}[-]", Language.Get("FormatNeedLvl"), pInfo.m_iOpenLvl);
		}
		else
		{
			NeedLvl = string.Format("{0} [ff0000]Lv.{1}[-]", Language.Get("FormatNeedLvl"), pInfo.m_iOpenLvl);
		}
		
		// The stage id and a literal 20 are the two format arguments.
		LvlSchedule = string.Format(Language.Get("FormatJinDu"), pInfo.m_iId, 20);
		
		IcMapSetting pSetting = CGameWorld.GetSceneManager().GetMapSetting((int)pInfo.m_iMapId);
		if (pSetting != null)
		{
			MapInfo = pSetting.mapDesc;
		}
		
		IcSlot pSlot = null;
		// Each of the four award entries gets a slot only if its type is nonzero and its value
		// positive; for example types {1,0,3,2} with values {5,9,0,4} give slots for entries 0 and
		// 3 only.
		for (int i = 0; i < 4; i++)
		{
			if (pInfo.m_iAwardType[i] != 0 && pInfo.m_iAwardValue[i] > 0)
			{
				pSlot = CUtil.AddChild(m_awardParent, m_awardSlot).GetComponent<IcSlot>();
				if (pSlot != null)
				{
					pSlot.SetAwardSlot((EAwardType)pInfo.m_iAwardType[i], pInfo.m_iAwardValue[i], true);
				}
			}
		}
		
		// The grid lays out the new slots again because their count varies with the awards.
		m_awardParent.GetComponent<UIGrid>().Reposition(); 

		IcRoleInfo pRole;
		// Icons whose monster lookup fails keep their previous sprite, and the name of the monster
		// at index 3 becomes the boss name.
		for (int i = 0; i < 4; i++)
		{
			pRole = CGameWorld.GetRoleManager().FindCreatureTP(pInfo.m_iMonsterId[i]);
			if (pRole != null && m_monsterIcons[i] != null)
			{
				m_monsterIcons[i].spriteName = pRole.IconSprite;
				if (i == 3)
				{
					BossName = pRole.GetName();
				}
			}
		}
	}
}
