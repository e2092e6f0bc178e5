/*
 * Shows one entry in the selection list: either a player's own servant or a guild mercenary, with
 * its portrait slot, name and power. Both UpdateInfo overloads first run UpdateInfoBase, which
 * clears all state. Afterwards each overload sets only its own reference, so at most one of
 * m_pNowRole and m_pMecenary is set. A click asks the owning selection UI to place the entry in
 * the fight list, and the UI later calls IsFighting or CancelFighting to sync the marker.
 */
using UnityEngine;

public class IcCourageSeaServant : MonoBehaviour
{
	[SerializeField]
	private GameObject m_slot;
	[SerializeField]
	private GameObject m_templateSlot;
	[SerializeField]
	private UILabel m_name;
	[SerializeField]
	private UILabel m_fightingCapacity;
	[SerializeField]
	private GameObject m_isFight;
	[SerializeField]
	private GameObject m_isMecenary;
	
	private IcRole m_pNowRole = null;
	private IcCourageSelectUI m_pNowSelectUI = null;
	public stGuildMecenary m_pMecenary = null;
	/// <summary>
	/// While true, clicks are ignored, so an entry cannot be placed twice.
	/// </summary>
	private bool m_bIsFighting = false;
	
	private void Clear()
	{
		CUtil.DeleteAllChildren(m_slot);
		m_name.text = string.Empty;
		m_fightingCapacity.text = string.Empty;
		m_isFight.SetActive(false);
		m_isMecenary.SetActive(false);
		
		m_pNowSelectUI = null;
		m_pNowRole = null;
		m_bIsFighting = false;
		m_pMecenary = null;
	}
	
	/// <summary>
	/// The power label is overwritten with the mercenary record's value, which also replaces the
	/// value UpdateInfoBase stored on the creature.
	/// </summary>
	public void UpdateInfo(IcCourageSelectUI pUI, stGuildMecenary pMecenary)
	{
		UpdateInfoBase(pUI, pMecenary.m_pCre);
		
		m_pMecenary = pMecenary;
		
		pMecenary.m_pCre.CourageFightingCapacity = pMecenary.m_iZhanLi;
		m_fightingCapacity.text = pMecenary.m_iZhanLi.ToString();
	}
	
	public void UpdateInfo(IcCourageSelectUI pUI, IcRole pRole)
	{
		if (pRole == null)
		{
			return;
		}
		
		UpdateInfoBase(pUI, pRole);
		
		m_pNowRole = pRole;
		
		// A servant that appears among the player's own mercenaries is marked as such and locked
		// against clicks.
		if (CGameWorld.GetGuildDataManage().FindMyMecenary(pRole.m_iDataId) != null)
		{
			m_isMecenary.SetActive(true);
			m_bIsFighting = true;
		}
	}
	
	/// <summary>
	/// Mercenary entries have no m_pNowRole and report -1, so the saved-id replay in the selection
	/// UI never matches them.
	/// </summary>
	public int DataId
	{
		get
		{
			if (m_pNowRole != null)
			{
				return m_pNowRole.m_iDataId;
			}
			
			return -1;
		}
	}
	
	private void UpdateInfoBase(IcCourageSelectUI pUI, CBaseCreature pRole)
	{
		Clear();
		
		if (pRole == null)
		{
			return;
		}
		
		m_pNowSelectUI = pUI;
		
		IcSlot pSlot = CUtil.AddChild(m_slot, m_templateSlot).GetComponent<IcSlot>();
		if (null != pSlot)
		{
			pSlot.ServedObj = pRole;
			pSlot.IsEnable = false;
		}
		
		m_name.text = pRole.GetName();
		
		pRole.CourageFightingCapacity = pRole.GetZhanLi();
		m_fightingCapacity.text = pRole.CourageFightingCapacity.ToString();
	}
	
	/// <summary>
	/// A mercenary entry must not exceed the player's level and its hire cost must be payable; it
	/// does not mark itself fighting here. A servant entry is marked only when the UI accepts it.
	/// </summary>
	public void OnClick()
	{
		if (m_bIsFighting || null == m_pNowSelectUI)
        {
            return;
        }
		
		if (m_pMecenary != null)
		{
			if (m_pMecenary.m_pCre.GetAttr(22) > CGameWorld.MainRole().GetLevel())
			{
				IcMessageQueue.PushMessage(Language.Get("TextMecenaryLvlError"));
				return ;
			}
			
			if (!CGameWorld.MainRole().TryUseTongBan(m_pMecenary.GetGuYongMoney()))
			{
				Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gold);
				return;
			}
			
			m_pNowSelectUI.ChangeMecenaryToFightList(m_pMecenary);
		}
		else
		{
			if (!m_pNowSelectUI.ChangeServantToFightList(m_pNowRole))
			{
				return;
			}
			
			IsFighting();
		}
	}
	
	public void IsFighting()
	{
		m_isFight.SetActive(true);
		m_bIsFighting = true;
	}
	
	public void CancelFighting(int iDataId)
	{
		// The id is matched against either the servant or the mercenary, so one removal call
		// clears whichever entry holds it.
		if ((m_pNowRole != null && iDataId == m_pNowRole.m_iDataId) ||
			(m_pMecenary != null && iDataId == m_pMecenary.m_iDataId))
		{
			m_isFight.SetActive(false);
			m_bIsFighting = false;
		}
	}
}
