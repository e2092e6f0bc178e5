/*
 * Runs the team selection screen for one stage: a scrolling list of candidates on the left and
 * five fight slots. UpdateInfo resets the slots, shows the hero list, then replays the ids saved
 * from the last attempt. It re-adds the hired mercenary or clicks the matching list entries. The
 * mercenary tab asks the guild manager for candidates and fills the list in CallbackUI. Hiring
 * goes through a confirmation box and ends in GetCourateSeaMecenaryOk, which places the mercenary
 * role in a slot. The fight button copies the slot roles onto the main role, saves their ids for
 * the next replay and changes map.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcCourageSelectUI : MonoBehaviour
{
	const int MAX_BUTTON_NUM = 4;
	/// <summary>
	/// Size of the fight slot array; every slot scan uses it.
	/// </summary>
	const int MAX_FIGHT_NUM = 5;
	
	enum EBtnType
	{
		Mecenary = 0,
		Hero = 1,
		Fighting = 2,
		Close = 3,
		Max = 4
	}
	
	[SerializeField]
	private GameObject m_allServants;
	[SerializeField]
	private GameObject m_templateServant;
	[SerializeField]
	private UISprite m_BtnBg_Hero;
	[SerializeField]
	private UISprite m_BtnBg_Mecenary;
	[SerializeField]
	private UILabel m_lableAllFightingCapaCity;
	[SerializeField]
	private UILabel m_lableTip;
	
	[SerializeField]
	private GameObject[] m_buttons = new GameObject[MAX_BUTTON_NUM];
	[SerializeField]
	private IcCourageSeaFightServant[] m_allFightServants = new IcCourageSeaFightServant[MAX_FIGHT_NUM];
	
	private stCourageInfo m_pNowInfo = null;
	private List<IcCourageSeaServant> m_pCourageSetServantList = new List<IcCourageSeaServant>();
	/// <summary>
	/// Starts as Close and becomes the index of the last button handled, even when that handler did
	/// nothing.
	/// </summary>
	private EBtnType m_eNowType = EBtnType.Close;
	/// <summary>
	/// Non-null while a mercenary occupies a slot, which limits the team to one mercenary.
	/// </summary>
	private IcRole m_pMecenaryRole = null;
	private stGuildMecenary m_pGuildMecenary = null;
	
	void Start ()
	{
		for (int i = 0; i < MAX_BUTTON_NUM; i++)
		{
			if (null != m_buttons[i])
			{
				// Handlers are added with += and removed in OnDestroy, so only one copy stays
				// attached per button.
				UIEventListener.Get(m_buttons[i], i).onClickIndex += OnTriggerClick;
			}
		}
	}
	
	void OnDestroy()
	{
		for (int i = 0; i < MAX_BUTTON_NUM; i++)
		{
			if (null != m_buttons[i])
			{
				UIEventListener.Get(m_buttons[i], i).onClickIndex -= OnTriggerClick;
			}
		}
	}
	
	private void Clear()
	{
		m_pNowInfo = null;
		
		for (int i = 0; i < MAX_FIGHT_NUM; i++)
		{
			if (null != m_allFightServants[i])
			{
				m_allFightServants[i].Clear();
			}
		}
		
		m_lableAllFightingCapaCity.text = "0";
		
		m_pMecenaryRole = null;
		m_pGuildMecenary = null;
	}
	
	public void UpdateInfo(stCourageInfo pInfo)
	{
		Clear();
		
		m_pNowInfo = pInfo;
		
		// The hero list must be built first, because the replay below looks up entries in
		// m_pCourageSetServantList.
		OnTriggerClick(null, (int)EBtnType.Hero);
		
		int iMecenaryId = CGameWorld.MainRole().GetSaveAttr(38);
		
		List<int> allData = CGameWorld.GetUIDataManager().GetSaveCourageSeaDataId();
		for (int i = 0; i < allData.Count; i++)
		{
			// A saved id equal to the hired mercenary re-adds that mercenary; other ids click the
			// matching hero entry, which places it through the normal click path.
			if (iMecenaryId > 0 && iMecenaryId == allData[i])
			{
				ChangeMecenaryToFightList(null);
			}
			else
			{
				for (int j = 0; j < m_pCourageSetServantList.Count; j++)
				{
					if (allData[i] == m_pCourageSetServantList[j].DataId)
					{
						m_pCourageSetServantList[j].OnClick();
						break;
					}
				}
			}
		}
	}
	
	public void OnTriggerClick(GameObject go, int iIndex)
	{
		switch ((EBtnType)iIndex)
		{
		case EBtnType.Mecenary:
		{
			// The tab visuals switch only when a mercenary list was requested; with no guild, or
			// with a mercenary already hired, they stay as they were.
			if (UpdateMecenaryServants())
			{
				m_BtnBg_Mecenary.spriteName = "bg_013";
				m_BtnBg_Hero.spriteName = "bg_014";
				m_lableTip.text = Language.Get("TextSelectMecenary");
			}
			
			break;
		}

		case EBtnType.Hero:
		{
			UpdateHeroServants();
			m_BtnBg_Mecenary.spriteName = "bg_014";
			m_BtnBg_Hero.spriteName = "bg_013";
			m_lableTip.text = string.Format(Language.Get("TextJoinCourageSea"), 30);
			
			break;
		}
			
		case EBtnType.Fighting:
		{
			SendBeginFight();
			break;
		}
			
		case EBtnType.Close:
		{
			gameObject.SetActive(false);
			break;
		}
		};
		
		m_eNowType = (EBtnType)iIndex;
	}
	
	private void ClearAllServants()
	{
		m_pCourageSetServantList.Clear();
		CUtil.DeleteAllChildren(m_allServants);
		// Scroll position is reset so the new list starts from the top.
		m_allServants.GetComponent<UIDraggablePanel>().ResetRelative();
	}
	
	private void UpdateHeroServants()
	{
		ClearAllServants();
		
		List<IcRole> pServants = CGameWorld.MainRole().GetServantRoleListByMecenary();
		for (int i = 0; i < pServants.Count; i++)
		{
			IcRole pRole = pServants[i];
			// Roles whose attribute 22 is below 30 are left out, matching the 30 passed to the tip
			// text.
			if (pRole == null || pRole.GetAttr(22) < 30)
			{
				continue;
			}
			
			IcCourageSeaServant pItem = CUtil.AddChild(m_allServants, m_templateServant).GetComponent<IcCourageSeaServant>();
			if (null != pItem)
			{
				pItem.UpdateInfo(this, pRole);
				
				// Rebuilding the list would otherwise lose the marker for roles already in a slot.
				if (IsInFightList(pRole))
				{
					pItem.IsFighting();
				}
				
				m_pCourageSetServantList.Add(pItem);
			}
		}
		
		m_allServants.GetComponent<UIGrid>().Reposition();
	}
	
	private bool UpdateMecenaryServants()
	{
		// Returns true only when the list is requested and CallbackUI is registered. With no
		// guild, or a mercenary already hired, it returns false; in the hired case that mercenary
		// is added directly.
		if (CGameWorld.MainRole().m_iGuildId < 1)
		{
			IcMessageQueue.PushMessage(Language.Get("TextYouDontAddGuild"));
			return false;
		}
		
		int iMecenaryId = CGameWorld.MainRole().GetSaveAttr(38);
		if (iMecenaryId < 1)
		{
			CGameWorld.GetGuildDataManage().SendShowAllMecenary();
			CGameWorld.GetUIDataManager().CallBackUI(CallbackUI);
		}
		else
		{
			ChangeMecenaryToFightList(null);
			return false;
		}
		
		return true;
	}
	
	private void CallbackUI(params object[] args)
	{
		ClearAllServants();

		int iMyRoleId = CGameWorld.MainRole().m_iDataId;
		List<stGuildMecenary> allMecenarys = CGameWorld.GetGuildDataManage().GetAllMecenary();
		for (int i = 0; i < allMecenarys.Count; i++)
		{
			stGuildMecenary pMecenary = allMecenarys[i];
			// The player's own mercenaries are skipped, as are those whose attribute 22 is below
			// 30.
			if (pMecenary == null || pMecenary.m_iRoleDataId == iMyRoleId || pMecenary.m_pCre.GetAttr(22) < 30)
			{
				continue;
			}
			
			IcCourageSeaServant pItem = CUtil.AddChild(m_allServants, m_templateServant).GetComponent<IcCourageSeaServant>();
			if (null != pItem)
			{
				pItem.UpdateInfo(this, pMecenary);
				m_pCourageSetServantList.Add(pItem);
			}
		}
		
		m_allServants.GetComponent<UIGrid>().Reposition();
	}
	
	public void ChangeMecenaryToFightList(stGuildMecenary pMecenary)
	{
		// A free slot is checked before the single-mercenary rule, so a full team shows only the
		// full message.
		if (!TryAddRoleToFightList())
		{
			return;
		}
		
		if (m_pMecenaryRole != null)
		{
			IcMessageQueue.PushMessage(Language.Get("TextMecenaryHaveFight"));
			return;
		}
		
		int iMecenaryId = CGameWorld.MainRole().GetSaveAttr(38);
		if (iMecenaryId > 0)
		{
			// A cached mercenary role is placed at once; otherwise its info is requested from the
			// server.
			IcRole pRole = CGameWorld.GetGuildDataManage().m_pCourageSeaMecenary;
			if (pRole == null)
			{
				CGameWorld.GetGuildDataManage().SendGetMecenaryInfo(iMecenaryId, ESelectMecenaryType.Type_CourageSea);
			}
			else
			{
				GetCourateSeaMecenaryOk(pRole);
			}
		}
		else
		{
			if (pMecenary == null)
			{
				return ;
			}
			
			// Kept for the confirmation callback, which sends the hire request for it.
			m_pGuildMecenary = pMecenary;
			IcMessageBox.ShowMessage(string.Format(Language.Get("FormatAskSelectMecenary"), pMecenary.GetGuYongMoney()), MsgCallBackSendHireMecenary);
		}
	}
	
	private void MsgCallBackSendHireMecenary(params object[] arg)
	{
		CGameWorld.GetGuildDataManage().SendHireMecenary(m_pGuildMecenary, ESelectMecenaryType.Type_CourageSea);
	}
	
	public void GetCourateSeaMecenaryOk(IcRole pRole)
	{
		if (ChangeServantToFightList(pRole, true))
		{
			m_pMecenaryRole = pRole;
			
			// After placement the view returns to the hero tab, which rebuilds the list with fight
			// markers.
			if (m_eNowType != EBtnType.Hero)
			{
				OnTriggerClick(null, (int)EBtnType.Hero);
			}
		}
	}
	
	private bool TryAddRoleToFightList()
	{
		// Reports whether any slot is empty and shows the full-team message when none is.
		for (int i = 0; i < MAX_FIGHT_NUM; i++)
		{
			if (null != m_allFightServants[i] && m_allFightServants[i].IsEmpty())
			{
				return true;
			}
		}
		
		IcMessageQueue.PushMessage(Language.Get("Msg_HeroIsFullAtList"));
		return false;
	}
	
	public bool ChangeServantToFightList(IcRole pRole, bool bMecenary = false)
	{
		if (pRole == null || !TryAddRoleToFightList())
		{
			return false;
		}
		
		// The role goes into the first empty slot that accepts it, then the total power is
		// recalculated.
		for (int i = 0; i < MAX_FIGHT_NUM; i++)
		{
			if (null != m_allFightServants[i] && m_allFightServants[i].IsEmpty())
			{
				if (m_allFightServants[i].UpdateInfo(this, pRole, bMecenary))
				{
					UpdateAllFightingCapacity();
					return true;
				}
			}
		}
		
		return false;
	}
	
	private bool IsInFightList(IcRole pRole)
	{
		for (int i = 0; i < MAX_FIGHT_NUM; i++)
		{
			if (null != m_allFightServants[i] && !m_allFightServants[i].IsEmpty() &&
				m_allFightServants[i].m_pNowRole == pRole)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public void RemoveServantFromFightList(int iDataId, bool bIsMecenary)
	{
		// Every list entry holding that id drops its fight marker; the mercenary lock is released
		// only when the flag says so.
		for (int i = 0; i < m_pCourageSetServantList.Count; i++)
		{
			if (null != m_pCourageSetServantList[i])
			{
				m_pCourageSetServantList[i].CancelFighting(iDataId);
			}
		}
		
		UpdateAllFightingCapacity();
		if (bIsMecenary)
		{
			m_pMecenaryRole = null;
		}
	}
	
	private void UpdateAllFightingCapacity()
	{
		int iAll = 0;
		
		for (int i = 0; i < MAX_FIGHT_NUM; i++)
		{
			if (null != m_allFightServants[i])
			{
				// Each slot's m_iFightingCapacity is added in, without checking whether the slot
				// is empty.
				iAll += m_allFightServants[i].m_iFightingCapacity;
			}
		}
		
		m_lableAllFightingCapaCity.text = iAll.ToString();
	}
	
	private void SendBeginFight()
	{
		if (m_pNowInfo == null)
		{
			return;
		}
		
		var pMainPlayer = CGameWorld.MainRole();
		
		if (pMainPlayer.GetBackPack().GetEmptyItemCount() < 1)
		{
			Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
			return;
		}
		
		// The main role's fight list is cleared before the count check, so with no selection it
		// stays empty.
		pMainPlayer.ClearFightServant();

		List<int> allDataId = new List<int>();
		for (int i = 0; i < MAX_FIGHT_NUM; i++)
		{
			if (null != m_allFightServants[i] && m_allFightServants[i].m_pNowRole != null)
			{
				pMainPlayer.AddServantToFightList(m_allFightServants[i].m_pNowRole);
				allDataId.Add(m_allFightServants[i].m_pNowRole.m_iDataId);
			}
		}
		
		if (allDataId.Count < 1)
		{
			IcMessageQueue.PushMessage(Language.Get("TextSelectFightHero"));
			return;
		}
		
		// The saved ids drive the replay in UpdateInfo the next time this screen opens.
		CGameWorld.GetUIDataManager().SaveCourageSeaDataId(allDataId);
		CGameWorld.GetSceneManager().ChangeToMapServer(m_pNowInfo.m_iMapId);
	}
}
