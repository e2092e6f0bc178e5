/// <summary>
/// Role attributes that an item raises (CIsItem.m_iRoleAttr1/2).
/// </summary>
public enum EM_ITEM_ROLE_ATTR
{
    EM_ITEM_Role_Str = CRoleDefine.ATTR_MAX_HP,
    EM_ITEM_Role_Agi = CRoleDefine.ATTR_RECOVERY,
}
