/*
 * Lets the player pick servants of one type to spend on advancing the current hero.
 * UpdateServantData is the entry point: it stores the hero and the required count, and InitData
 * loads same-type servants from the main role, drops the hero itself, counts pages, sorts and
 * wires the buttons before the first page is drawn. Selections arrive through IcCommonUIManager's
 * OnObjSel event, which is subscribed in Start and removed in OnDestroy. Each selection updates
 * m_servantSelectList and the need label. Paging redraws six slots from the shared list and marks
 * entries already selected.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class IcHeroAdvanceSelect : MonoBehaviour {

	private const int MAX_NUM_ONE_PAGE = 6;
	
	private int m_iNeedMax = 1;
	private int m_iMaxPage = 1;	

	private CBaseCreature m_pNowServant = null;
	private List<IcRole>  m_servantList = null;
	private List<IcRole> m_servantSelectList = new List<IcRole>();

	[SerializeField]
	private IcFenJieServantUI[] m_Servants = new IcFenJieServantUI[6];
	[SerializeField]
	private UILabel m_needLable = null;

	private int iNowPage = 0;
	[SerializeField]
	private UILabel m_pageLab = null;

	[SerializeField] private GameObject m_closeButton = null;		//关闭按钮
	[SerializeField] private GameObject m_advanceButton = null;		//进阶按钮
	[SerializeField] private GameObject m_nextPageButton = null;	//下一页
	[SerializeField] private GameObject m_frontPageButton = null;
	// Use this for initialization
	void Start () {
		IcCommonUIManager.Instance.OnObjSel += OnSelectedServant;
	}

	void OnDestroy(){
		IcCommonUIManager.Instance.OnObjSel -= OnSelectedServant;
	}

	private void InitData (int iTypeId){
		m_servantList = CGameWorld.MainRole ().GetServantListByTypeId (iTypeId);
		GetServantsExceptOwn (m_servantList);
		// Ceiling of Count / 6: 13 servants give 2 + 1 = 3 pages, 12 give 3 - 1 = 2, and an empty
		// list gives 0.
		m_iMaxPage = m_servantList.Count / 6 + 1;
		if((m_servantList.Count % 6) == 0) {
			m_iMaxPage --;
		}
		// Sorting happens after counting. The highest attribute 22 comes first, and equal values
		// keep their earlier order because OrderByDescending is stable.
		var pSortRoleList = m_servantList.OrderByDescending(role => role.GetAttr(22));
		m_servantList = pSortRoleList.ToList ();
		InitButton ();
	}

	private void GetServantsExceptOwn(List<IcRole>list){
		if (list == null) {
			return;
		}
		for (int i=0; i<list.Count; i++) {
			// Only the first entry with the hero's id is removed, from the very list passed in.
			// m_pNowServant must be set before this runs.
			if(m_pNowServant.m_iId == list[i].m_iId) {
				list.RemoveAt(i);
				break;
			}
		}
	}

	public void UpdateServantData(CBaseCreature pNowRole, int iTypeId, int iNeedNum){
		if (pNowRole == null || iTypeId < 1) {
			return;
		}
		m_pNowServant = pNowRole;
		m_iNeedMax = iNeedNum;
		InitData(iTypeId);
		if (m_servantList == null) {
			return;
		}
		// Earlier selections are dropped so the need label starts from the full required count.
		m_servantSelectList.Clear ();
		UpdateSelectServants ();
		UpdateNeedLable ();
	}

	private string PageLab {
		set {
			if(m_pageLab != null)
			{
				m_pageLab.text = value;
			}
		}
	}

	private void UpdateSelectServants(){
		PageLab = string.Format(Language.Get("FormatPage"), iNowPage+1, m_iMaxPage);
		
		
		for (int i=0; i<MAX_NUM_ONE_PAGE; i++) {
			
			if(m_Servants[i]==null){
				break;
			}
			
			// Position in the whole list: slot 2 on page 1 is 1 * 6 + 2 = 8. Slots past the end of
			// the list are hidden.
			int realIndex = iNowPage*MAX_NUM_ONE_PAGE+i;
			if(m_servantList.Count > realIndex) {
				m_Servants[i].gameObject.SetActive(true);
				m_Servants[i].UpdatServantInfo(m_servantList[realIndex], m_servantSelectList.Contains(m_servantList[realIndex]));
			}else {
				m_Servants[i].gameObject.SetActive(false);
			}
		}
	}

	private void InitButton(){
		if (m_closeButton != null) {
			UIEventListener.Get (m_closeButton).onClick = TriggerCloseButton;
		}
		if (m_advanceButton != null) {
			UIEventListener.Get (m_advanceButton).onClick = TriggerAdvanceButton;
		}
		
		if (m_nextPageButton != null) {
			UIEventListener.Get (m_nextPageButton).onClick = TriggerNextPageButton;
		}
		
		if (m_frontPageButton != null) {
			UIEventListener.Get (m_frontPageButton).onClick = TriggerFrontPageButton;
		}
	}

	private void TriggerCloseButton(GameObject go){
		CUtil.Destroy (gameObject);
	}

	private void TriggerNextPageButton(GameObject go){
		if(iNowPage >= m_iMaxPage - 1){
			return;
		}
		
		iNowPage++;
		UpdateSelectServants();
	}
	
	private void TriggerFrontPageButton(GameObject go){
		if(iNowPage <= 0){
			return;
		}
		
		iNowPage--;
		UpdateSelectServants();
	}

	private void TriggerAdvanceButton(GameObject go){
		if (m_servantSelectList.Count < m_iNeedMax) {
			IcMessageQueue.PushMessage(Language.Get("TextClickEnoughHero"));
			return;
		}
		if (m_pNowServant == null) {
			return;
		}
		// The selected servants gate this request only through the count check above. The request
		// itself is built from the servant found by the hero's born type id.
		CGameWorld.GetRoleManager().SendHeroLvlQuality(CGameWorld.MainRole().FindServantByTypeId(m_pNowServant.m_iBornTypeId));
	}
	
	private void OnSelectedServant(object obj,bool selected){
		IcRole pServant = obj as IcRole;
		if (selected) {
			// The Contains checks keep the selection free of duplicates and make deselecting an
			// unselected entry harmless.
			if(!m_servantSelectList.Contains(pServant))
				m_servantSelectList.Add (pServant);
		} else {
			if(m_servantSelectList.Contains(pServant))
				m_servantSelectList.Remove (pServant);
		}
		UpdateNeedLable ();
	}

	private void UpdateNeedLable(){
		// With 3 needed and 1 selected, the label asks for 2 more and the slots stay addable. At 3
		// or more selected, it shows the ready text and each slot gets SetCanAdd(false), with the
		// loop stopping at the first empty slot.
		int iNeed = m_iNeedMax - m_servantSelectList.Count;
		if(iNeed > 0) {
			m_needLable.text = string.Format(Language.Get("FormatClickHeroNum"), iNeed);
			SetCanAdd(true);
		}else{
			m_needLable.text = Language.Get("TextCanAdvance");
			SetCanAdd(false);
		}
	}

	private void SetCanAdd(bool bCanAdd){
		for (int i=0; i<MAX_NUM_ONE_PAGE; i++) {
			if(m_Servants[i]==null){
				break;
			}
			m_Servants[i].SetCanAdd(bCanAdd);
		}
	}
}
