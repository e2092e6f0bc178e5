/// <summary>
/// Role attribute ids by name, on the numbers of CRoleDefine.
/// </summary>
public enum eAttributeIndex
{
    AI_VIP_LEVEL = CRoleDefine.ATTR_VIP_6_CHOUJIANG,
}
