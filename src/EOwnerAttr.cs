/// <summary>
/// Role attributes that an item raises (CIsItem.m_iRoleAttr1/2).
/// </summary>
public enum EOwnerAttr
{
    ROLEATTR_HP = CRoleDefine.ATTR_MAX_HP,
    ROLEATTR_ENERGY = CRoleDefine.ATTR_RECOVERY,
}
