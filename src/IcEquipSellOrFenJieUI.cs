/*
 * Lists the equipment in the main role's bag that can be sold (type 0) or broken down (any other
 * type), one name per line. Sure hands each listed item to the shared OnCisObjected callback, then
 * opens the sell info panel with that list. SetItemsDone rebuilds the list with the stored role
 * and type.
 */
using UnityEngine;

/// <summary>
/// 装备出售/分解界面：列出角色背包中可出售（type 0）或可分解的装备
/// </summary>
public class IcEquipSellOrFenJieUI : MonoBehaviour
{
	[SerializeField]
	UILabel m_items;
	[SerializeField]
	GameObject m_sureButton;
	[SerializeField]
	IcItemSellInfoUi m_sellInfo;

	IcRole m_role;
	int m_type;
	System.Collections.Generic.List<CIsObject> m_list = new System.Collections.Generic.List<CIsObject>();

	void Start()
	{
		if (m_sureButton != null)
		{
			UIEventListener.Get(m_sureButton).onClick = OnClickSure;
		}
	}

	//确定：列出的装备交给出售（分解）确认界面
	void OnClickSure(GameObject go)
	{
		if (m_sellInfo != null && m_list.Count > 0)
		{
			// 选中的装备记入行囊的选择，出售返回逐件计数后刷新行囊
			foreach (CIsObject obj in m_list)
			{
				if (IcCommonUIManager.Instance.OnCisObjected != null)
				{
					IcCommonUIManager.Instance.OnCisObjected(obj, true);
				}
			}
			m_sellInfo.gameObject.SetActive(true);
			// A copy is passed, so rebuilding m_list later does not change the list the panel
			// holds.
			m_sellInfo.UpdateSellingInfo(new System.Collections.Generic.List<CIsObject>(m_list), m_type);
		}
	}

	public void UpdateSellItems(IcRole role, int type)
	{
		m_role = role;
		m_type = type;
		// Role and type are stored before this check, so SetItemsDone can build the list later.
		if (m_items == null || CGameWorld.MainRole() == null)
		{
			return;
		}
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		m_list.Clear();
		CIsContainer bag = CGameWorld.MainRole().GetBackPack();
		if (bag != null)
		{
			// What the bag holds (a worn or moved item keeps its old slot in GetItem's slots).
			foreach (CIsObject obj in m_type == 0 ? bag.GetCanSellItems() : bag.GetCanDecomposeItems())
			{
				// Items without a definition, or not of an equipment type, are left out.
				if (obj.QueryItem() != null && CItemDefine.IsEquipType(obj.QueryItem().m_eType))
				{
					m_list.Add(obj);
					sb.AppendLine(obj.QueryItem().QualityName);
				}
			}
		}
		m_items.text = sb.ToString();
	}

	//出售或分解完成：刷新列表
	public void SetItemsDone()
	{
		UpdateSellItems(m_role, m_type);
	}
}
