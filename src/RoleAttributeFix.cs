/// <summary>
/// Role attribute ids by name, on the numbers of CRoleDefine.
/// </summary>
public enum RoleAttributeFix
{
    RLA_RANK = CRoleDefine.ATTR_QUALITY_LVL,
}
