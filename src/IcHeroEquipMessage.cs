/*
 * Pages through the children of m_pageTras one at a time and shows "current/total" in m_pageText.
 * Start fills the base labels and collects the pages. count is the zero-based index of the shown
 * page.
 */
using UnityEngine;
using System.Collections.Generic;
public class IcHeroEquipMessage : IcHeroBaseMessage 
{
		
	int count = 0;

	/// <summary>
	/// 切页的父级 页数显示
	/// </summary> 
	public Transform m_pageTras;
	
	/// <summary>
	/// 页数
	/// </summary>
	public UILabel m_pageText;

	List<Transform> list = new List<Transform>();
	void Start () 
	{
		IcPlayer m_role = GetMainRole();//从父级类里取得角色
		if(m_role !=null)
		{
			SetHeroBaseMsg(m_role);
		}
		
		AddList();

    }

	/// <summary>
	/// 下一页(带表情做页数的)
    /// </summary>
    void TurnToNext()
	{
		// With 3 pages and count 0, count becomes 1, page 0 is hidden, page 1 is shown, and the
		// text reads "2/3".
		if(count<list.Count-1)
		{
			
			count ++;
			NGUITools.SetActive(list[count-1].gameObject, false);
			NGUITools.SetActive(list[count].gameObject, true);
			m_pageText.text = (count+1).ToString() + "/" + list.Count.ToString();
		}

    }


	/// <summary>
	/// 上一页
	/// </summary>
    void TurnToPrevious()
	{
		// Stops at the first page; otherwise it steps back and shows the previous page in the same
		// way.
		if(count>=1)
		{
			count --;

			NGUITools.SetActive(list[count+1].gameObject, false);
			NGUITools.SetActive(list[count].gameObject, true);
			m_pageText.text = (count+1).ToString() + "/" + list.Count.ToString();
		}
    }

	void AddList()
	{
		// If either reference is missing, the list stays empty and both turn methods do nothing.
		if(m_pageTras==null||m_pageText==null)
		{
			return;
		}
		foreach(Transform m_t in m_pageTras)
		{
			list.Add(m_t);
		}
		
	}
	
	
}
