/// <summary>
/// Extra attribute slots of an item (CIsData.m_endAttr), from AT_Str.
/// </summary>
public enum EAttType
{
    AT_Str = 0,
    AT_MaxCount = 4,
}
