namespace Macros
{
    /// <summary>
    /// Slots of CIsData.m_attr. The durability slot holds the count for stacked items; the slots
    /// from ATTR_SLOTNUM up are read from the packet in order.
    /// </summary>
    public enum ItemAttribute
    {
        ATTR_DURABILITY = 0,        //耐久，容器里为数量
        ATTR_LEVEL,                 //强化等级
        ATTR_SLOTNUM,               //附加属性起点
        ITEM_ATTR_Max = 8,
    }
}
