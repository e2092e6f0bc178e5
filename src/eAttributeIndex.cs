/// <summary>
/// Maps the VIP level index onto a CRoleDefine attribute id.
/// </summary>
public enum eAttributeIndex
{
    AI_VIP_LEVEL = CRoleDefine.ATTR_VIP_6_CHOUJIANG,
}
