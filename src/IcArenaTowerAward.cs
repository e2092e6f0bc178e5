/*
 * Fills the award panel for one floor. It clears the panel, then shows the floor label and that
 * floor's award in its own slot, and below them lists every tower award from the item manager in a
 * grid that is repositioned after filling.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcArenaTowerAward : MonoBehaviour
{
	[SerializeField]
	private GameObject			m_buttonClose	= null;
	[SerializeField]
	private UILabel				m_nowRank		= null;
	[SerializeField]
	private GameObject			m_nowAward		= null;
	[SerializeField]
	private GameObject			m_Items			= null;
	[SerializeField]
	private GameObject			m_templateItem	= null;

	void Start()
	{
		UIEventListener.Get(m_buttonClose).onClick = OnClickClose;
	}
	private void OnClickClose(GameObject go)
	{
		gameObject.SetActive(false);
	}
	public void UpdateInfo(int iNowCeng)
	{
		Clear();
		// Floors outside 1 to MAX_ARENA_TOWER_COUNT leave the panel empty, since Clear has already
		// run.
		if(iNowCeng < 1 || iNowCeng > IcArenaTower.MAX_ARENA_TOWER_COUNT)
		{
			return;
		}
		
		m_nowRank.text = string.Format(Language.Get("CurrentLevel"), iNowCeng);
		
		stArenaTowerAward pNowAward = CGameWorld.GetItemManager().GetArenaTowerAwardByRank(iNowCeng);
		if(pNowAward != null)
		{
			IcArenaAwardLookItem pItem = CUtil.AddChild(m_nowAward, m_templateItem).GetComponent<IcArenaAwardLookItem>();
			if(null != pItem)
			{
				pItem.UpdateInfo(pNowAward, true);
				pItem.HildLabel();
			}
		}
		
		List<stArenaTowerAward> pList = CGameWorld.GetItemManager().m_allArenaTowerAward;
		for(int i=0;i<pList.Count;i++)
		{
			IcArenaAwardLookItem pItem = CUtil.AddChild(m_Items, m_templateItem).GetComponent<IcArenaAwardLookItem>();
			if(null != pItem)
			{
				pItem.UpdateInfo(pList[i], true);
			}
		}
		m_Items.GetComponent<UIGrid>().Reposition();
	}
	private void Clear()
	{
		m_nowRank.text = string.Empty;
		CUtil.DeleteAllChildren(m_nowAward);
		CUtil.DeleteAllChildren(m_Items);
	}
}
