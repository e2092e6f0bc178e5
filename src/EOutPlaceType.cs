/// <summary>
/// Named slots of CIsData.m_attr, as the wing fusion reads them.
/// </summary>
public enum EOutPlaceType
{
    EPT_Attr1Num = 2,
    EPT_GrowUp = 4,
    EPT_TypeQl = 1,
}
