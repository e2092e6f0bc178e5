/*
 * Shows one backpack item as an icon, the number of it the main role carries, and a favor bonus
 * label taken from the item's m_iVNum0. SetItem fills the widgets, and a click passes the held
 * item to callFunc.
 */
using System.Text;
using UnityEngine;

public class IcItemDisplay : MonoBehaviour
{
    [SerializeField]
    private UISprite    m_itemIcon;
    [SerializeField]
    private UILabel     m_description;
    [SerializeField]
    private UILabel     m_count;

    public delegate void    RequestAddFavor(CIsObject pItem);

    public RequestAddFavor  callFunc;
    private CIsObject       m_item;
    private StringBuilder   sb = new StringBuilder(32);

    public void SetItem(CIsObject pItem)
    {
        // A null item, or the object already shown, changes nothing, so the count is read again
        // only when the item changes.
        if (pItem == null || pItem == m_item) { return; }
        CIsItem _Item = pItem.QueryItem();
        if (_Item != null)
        {
            SetIcon(_Item.DisplayPic);
            SetCount(CGameWorld.MainRole().GetBackPack().Count(_Item.m_iItemID));
            SetDescription(_Item.m_iVNum0);
        }
        // The object is stored even when QueryItem gives no item, and the widgets then keep their
        // old contents.
        m_item = pItem;
    }

    private void SetIcon(string spriteName)
    {
        if (m_itemIcon != null)
        {
            m_itemIcon.spriteName = spriteName;
        }
    }

    private void SetCount(int iCount)
    {
        if (m_count != null)
        {
            m_count.text = iCount.ToString();
        }
    }

    private void SetDescription(int iAddNum)
    {
        if (m_description != null)
        {
            sb.Length = 0;
            sb.Append(Language.Get("FavorNum")).Append("[00FF00]+").Append(iAddNum);
            m_description.text = sb.ToString();
        }
    }

    /// <summary>
    /// Passes the stored item to callFunc, or passes null if SetItem has never taken one.
    /// </summary>
    void OnClick()
    {
        if (callFunc != null)
        {
            callFunc(m_item);
        }
    }
}
