using UnityEngine;

/// <summary>
/// 装备出售/分解界面：列出角色背包中可出售（type 0）或可分解的装备
/// </summary>
public class IcEquipSellOrFenJieUI : MonoBehaviour
{
	[SerializeField]
	UILabel m_items;

	IcRole m_role;
	int m_type;

	public void UpdateSellItems(IcRole role, int type)
	{
		m_role = role;
		m_type = type;
		if (m_items == null || CGameWorld.MainRole() == null)
		{
			return;
		}
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		CIsContainer bag = CGameWorld.MainRole().GetBackPack();
		if (bag != null)
		{
			for (int i = 0; i < bag.maxCount; ++i)
			{
				CIsObject obj = bag.GetItem(i);
				if (obj != null && obj.QueryItem() != null && (m_type == 0 ? obj.QueryItem().m_bSell : obj.QueryItem().m_bDecompose))
				{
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
