/// <summary>
/// Named slots of CIsData.m_attr.
/// </summary>
public enum EM_ITEM_ATTR_INDEX
{
    EM_ItemAttr_Strength = 1,
}
