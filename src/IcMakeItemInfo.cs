/*
 * Shows one equipment row: InitData fills the colored name, the ZhanLi line and an icon slot from
 * an item, and OnClick reports the row and its item to the shared OnItemSelected delegate.
 */
using UnityEngine;

public class IcMakeItemInfo : MonoBehaviour
{
	[SerializeField] private UILabel m_ItemName = null;
	[SerializeField] private UILabel m_StrengLvl = null;
	[SerializeField] private GameObject m_templateSlot = null;
	[SerializeField] private GameObject m_slot = null;

    /// <summary>
    /// Kept so OnClick can pass it on. A null InitData leaves the previous item in place.
    /// </summary>
    CIsObject m_pItem = null;

	string Name
	{
		set 
		{
			if (null != m_ItemName)
			{
				m_ItemName.text = value;
			}
		}
	}

    public string StrengLvl
    {
		set 
		{
			if (null != m_StrengLvl)
			{
				m_StrengLvl.text = value;
			}
		}
    }

    public void InitData(CIsObject pItem)
    {
        if (pItem == null)
        {
            return;
        }

        m_pItem = pItem;

        EIsQuality eQuality = pItem.QueryItem().m_eQLvl;
        Name = CItemDefine.GetColorFormatByQuality(eQuality, pItem.Name);

        int iAddLvl = pItem.QueryData().GetAttr((int)EIsAttrType.EIAT_StrengthenLvl);
        int iLvlMax = CGameWorld.GetStrengthMaxlvl();
		
		StrengLvl = string.Format("{0}：{1}", Language.Get("ZhanLi"), pItem.GetZhanLi());

        // The slot is emptied before one icon child is added, so repeated InitData calls keep a
        // single icon.
        CUtil.DeleteAllChildren(m_slot);
        GameObject pObj = NGUITools.AddChild(m_slot, m_templateSlot);
        IcSlot slot = pObj.GetComponent<IcSlot>();
        if (null != slot)
        {
            slot.ServedObj = pItem;
        }
    }

    private void OnClick()
    {
        // A row that never received an item stays silent. Otherwise the click is forwarded to
        // OnItemSelected, which IcMakeItemManage subscribes to with SetClickItemEffect.
        if (m_pItem != null)
        {
            if (IcCommonUIManager.Instance.OnItemSelected != null)
            {
                IcCommonUIManager.Instance.OnItemSelected(gameObject, m_pItem);
            }
        }
    }

}
