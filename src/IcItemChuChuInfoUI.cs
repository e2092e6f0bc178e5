/*
 * Fills a prop's info popup with its quality name, description and source text, and puts the prop
 * in a slot. The close button destroys the whole popup.
 */
using UnityEngine;

/// <summary>
/// The info popup of a prop: name, description and where it comes from (CIsItem.ChuChuDescribe).
/// </summary>
public class IcItemChuChuInfoUI : MonoBehaviour
{
    [SerializeField] private GameObject m_closeButton = null;

    [SerializeField] private UILabel m_itemName = null;

    [SerializeField] private UILabel m_itemDesc = null;

    [SerializeField] private UILabel m_chuChuDesc = null;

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
        // The whole popup is destroyed rather than hidden, so each showing needs a new instance.
        CUtil.Destroy(gameObject);
    }

    public void SetChuChuInfo(CIsItem pItem)
    {
        if (pItem == null)
        {
            // A null item leaves the popup with whatever the scene shows.
            return;
        }
        if (m_itemName != null)
        {
            m_itemName.text = pItem.QualityName;
        }
        if (m_itemDesc != null)
        {
            m_itemDesc.text = pItem.Description;
        }
        if (m_chuChuDesc != null)
        {
            m_chuChuDesc.text = pItem.ChuChuDescribe;
        }
        if (m_slot != null && m_templateSlot != null)
        {
            // Each call adds another slot under m_slot without clearing earlier ones, so this
            // should be called once per popup.
            IcSlot oSlot = CUtil.AddChild(m_slot, m_templateSlot).GetComponent<IcSlot>();
            if (oSlot != null)
            {
                oSlot.ServedObj = pItem;
                // The slot shows the item with IsEnable turned off.
                oSlot.IsEnable = false;
            }
        }
    }
}
