public class IcItemSlot : IcSlot
{
    /// <summary>
    /// Shows pObj when given, else pItem; both null clears the slot.
    /// </summary>
    public void SetItemData(CIsItem pItem, CIsObject pObj)
    {
        if (pObj != null)
        {
            ServedObj = pObj;
        }
        else
        {
            ServedObj = pItem;
        }
    }
}
