/*
 * Fills the box popup from a bag object or a bare item. It shows the name and a count, uses the
 * last description segment as the description and the earlier segments, one per line, as the
 * contents, and puts a display-only icon in the slot.
 */
using UnityEngine;

/// <summary>
/// The info popup of a special item (box): name, count, and its description, whose segments
/// before the last CItemDefine.SPLIT list what the box holds.
/// </summary>
public class IcFixedBoxItemInfo : MonoBehaviour
{
    [SerializeField] private GameObject m_closeButton = null;

    [SerializeField] private UILabel m_itemName = null;

    [SerializeField] private UILabel m_itemNum = null;

    [SerializeField] private UILabel m_itemDesc = null;

    [SerializeField] private UILabel m_boxContent = null;

    [SerializeField] private GameObject m_templateSlot = null;

    [SerializeField] private GameObject m_slot = null;

    void Start()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnClickClose;
        }
    }

    void OnClickClose(GameObject go)
    {
        CUtil.Destroy(gameObject);
    }

    //背包里的道具，数量在属性0
    public void SetInfo(CIsObject cObj)
    {
        // An object without data is ignored, since its count comes from that data.
        if (cObj == null || cObj.QueryItem() == null || cObj.QueryData() == null)
        {
            return;
        }
        SetInfo(cObj.QueryItem(), cObj.QueryData().GetAttr(EDataAttr.EDA_PreUse));
    }

    public void SetInfo(CIsItem pItem, int num = 1)
    {
        if (pItem == null)
        {
            return;
        }
        if (m_itemName != null)
        {
            m_itemName.text = pItem.QualityName;
        }
        // A count of 1 is hidden, as in IcPropItemUI.
        if (m_itemNum != null)
        {
            // Counts of 0 or below are hidden as well.
            m_itemNum.text = num > 1 ? num.ToString() : string.Empty;
        }
        // A null description becomes one empty segment, so the array always has at least one
        // element for the indexing below.
        string[] figs = (pItem.Description ?? string.Empty).Split(CItemDefine.SPLIT);
        if (m_itemDesc != null)
        {
            // Example: segments "A", "B" and "desc" give the description "desc" and the contents
            // "A" and "B" on two lines; a description with no separator leaves the contents empty.
            m_itemDesc.text = figs[figs.Length - 1];
        }
        if (m_boxContent != null)
        {
            m_boxContent.text = string.Join("\n", figs, 0, figs.Length - 1);
        }
        if (m_slot != null && m_templateSlot != null)
        {
            // The icon shows the item definition and cannot be used.
            IcSlot oSlot = CUtil.AddChild(m_slot, m_templateSlot).GetComponent<IcSlot>();
            if (oSlot != null)
            {
                oSlot.ServedObj = pItem;
                oSlot.IsEnable = false;
            }
        }
    }
}
