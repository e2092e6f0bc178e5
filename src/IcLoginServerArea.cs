/*
 * Shows one server area in the login list and relays clicks on it. UpdateInfo stores the area's
 * index, its server list and the panel manager, then draws the label unselected. ShowClick
 * switches between the orange selected style and the gray unselected one. OnClick passes this area
 * and its list back to the manager.
 */
using UnityEngine;
using System.Collections.Generic;

// 区 组
public class IcLoginServerArea : MonoBehaviour
{
	[SerializeField] private UILabel m_AreaNamelabel;
	[SerializeField] private UISprite m_selectBg; 
	
	
	private int m_iNowIndex;
	List<AccountData> m_serverList = new List<AccountData>();
	IcLoginPanelManager m_pManage;
	private bool m_bShow;
	
	void Clear()
	{
		m_pManage = null;
		m_iNowIndex = -1;
		m_serverList.Clear();
		m_bShow = true;        
	}
	
	public void UpdateInfo(IcLoginPanelManager pManage, int iIndex, List<AccountData> list)
	{
		Clear();
		m_iNowIndex = iIndex;
		m_serverList = list;
		m_pManage = pManage;
		// Clear has just set m_bShow to true, so this is always ShowClick(false): a refreshed area
		// starts gray with its background hidden.
		ShowClick(!m_bShow);
	}
	
	public void ShowClick(bool bShow)
	{
		if (m_bShow == bShow)
			return;
		
		if (bShow)
		{
			m_AreaNamelabel.color = IcColorDB.orange;
			// The area number is shown one-based, so index 0 is formatted as 1; the selected style
			// also indents the text by four spaces.
			m_AreaNamelabel.text = "    " + string.Format(Language.Get("FormatAreaServer"), m_iNowIndex + 1);
		}
		else
		{
			m_AreaNamelabel.color = IcColorDB.gray;
			m_AreaNamelabel.text = string.Format(Language.Get("FormatAreaServer"), m_iNowIndex + 1);
		}
		
		m_selectBg.enabled = bShow;
		m_bShow = bShow;
	}
	
	public void OnClick()
	{
		if (null != m_pManage)
		{
			
			m_pManage.UpdateServerList(this,m_serverList);
		}
	}
}
