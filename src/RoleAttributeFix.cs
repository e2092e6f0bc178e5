/// <summary>
/// Maps the rank attribute onto the role's quality level attribute id.
/// </summary>
public enum RoleAttributeFix
{
    RLA_RANK = CRoleDefine.ATTR_QUALITY_LVL,
}
