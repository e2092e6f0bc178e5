/*
 * Builds one shop row per entry of the YuanZheng shop data each time it is enabled, keeping the
 * rows in a list whose positions match the data indexes. UpdateBuySuccess refreshes a single row
 * by that index after a purchase. OnSlotSelectedEvent shows the picked item's name, count and
 * price, and opens a buy window for it.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcActivityYuanZhengShopUI : MonoBehaviour
{
	[SerializeField]
	GameObject m_itemParent;
	[SerializeField]
	GameObject m_itemPrefab;
	[SerializeField]
	UILabel m_selectInfo;
	[SerializeField]
	GameObject m_propChild;

	List<IcActivityYZShopItemUI> m_items = new List<IcActivityYZShopItemUI>();

	void OnEnable()
	{
		SetShopInfo();
	}

	public void SetShopInfo()
	{
		CUtil.DeleteAllChildren(m_itemParent);
		m_items.Clear();
		List<stYuanZhengShopData> list = CGameWorld.GetYZShopDataManage().GetAllYuanZhengList();
		for (int i = 0; i < list.Count; ++i)
		{
			GameObject go = CUtil.AddChild(m_itemParent, m_itemPrefab);
			IcActivityYZShopItemUI item = go != null ? go.GetComponent<IcActivityYZShopItemUI>() : null;
			if (item != null)
			{
				item.SetInfo(list[i], i, this);
			}
			// Null rows are still added so list positions keep matching data indexes for
			// UpdateBuySuccess.
			m_items.Add(item);
		}
	}

	public void UpdateBuySuccess(int index, stYuanZhengShopData data)
	{
		// Out-of-range indexes and rows without the component are ignored.
		if (index >= 0 && index < m_items.Count && m_items[index] != null)
		{
			m_items[index].SetInfo(data, index, this);
		}
	}

	public void OnSlotSelectedEvent(CIsItem item, EHeiShiType eType, sbyte index, stYuanZhengShopData data)
	{
		if (m_selectInfo != null && item != null && data != null)
		{
			m_selectInfo.text = string.Format("{0} X{1} {2}", item.QualityName, data.m_iItemNum, data.m_iPrice);
		}
		// The row's buy window: IcPropItemUI sends the buy of the shop's row by its index.
		if (m_propChild != null && item != null && data != null)
		{
			IcPropItemUI propItemUI = CUtil.AddChild(gameObject, m_propChild).GetComponent<IcPropItemUI>();
			if (propItemUI != null)
			{
				propItemUI.SetInfo(item, data.m_iItemNum, eType, index, data);
			}
		}
	}
}
