/*
 * Rebuilds a grid of every tower award from the item manager each time UpdateInfo runs, passing
 * false for each item's flag, and hides the panel when the close button is clicked.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcArenaTowerLook : MonoBehaviour
{
	[SerializeField]
	private GameObject			m_buttonClose	= null;
	[SerializeField]
	private GameObject			m_items			= null;
	[SerializeField]
	private GameObject			m_templateItem	= null;
	void Start()
	{
		UIEventListener.Get(m_buttonClose).onClick = OnClickClose;
	}
	public void UpdateInfo()
	{
		Clear();
		
		List<stArenaTowerAward> pList = CGameWorld.GetItemManager().m_allArenaTowerAward;
		for(int i=0;i<pList.Count;i++)
		{
			IcArenaAwardLookItem pItem = CUtil.AddChild(m_items, m_templateItem).GetComponent<IcArenaAwardLookItem>();
			if(null != pItem)
			{
				pItem.UpdateInfo(pList[i], false);
			}
		}
		m_items.GetComponent<UIGrid>().Reposition();
	}
	private void Clear()
	{
		CUtil.DeleteAllChildren(m_items);
	}
	private void OnClickClose(GameObject go)
	{
		gameObject.SetActive(false);
	}
}
