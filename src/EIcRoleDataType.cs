/// <summary>
/// Maps three role data kinds onto their CRoleDefine attribute indexes.
/// </summary>
public enum EIcRoleDataType
{
    EIRT_Level = CRoleDefine.ATTR_LEVEL_BASE,
    EIRT_Camp = CRoleDefine.ATTR_METIER_BASE,
    EIRT_Role_Quality = CRoleDefine.ATTR_QUALITY_LVL,
}
