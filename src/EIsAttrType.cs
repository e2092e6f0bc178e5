/// <summary>
/// Named slots of CIsData.m_attr, as the making panel reads them.
/// </summary>
public enum EIsAttrType
{
    EIAT_StrengthenLvl = 1,
}
