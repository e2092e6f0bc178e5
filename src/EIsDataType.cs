/// <summary>
/// Named slots of CIsData.m_attr, as the slot view reads them.
/// </summary>
public enum EIsDataType
{
    EISDT_Item_Num = 0,
    EISDT_StrengThenLvl = 1,
    EISDT_Wing_XingJi = 6,
}
