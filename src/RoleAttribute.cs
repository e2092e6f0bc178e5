/// <summary>
/// Attribute indexes by name: role attributes (GetAttr) and saved counters (GetSaveAttr) on the
/// numbers of CRoleDefine, and RA_ItemColor, a slot of CIsData.m_attr.
/// </summary>
public static class RoleAttribute
{
    public const int Max_HP = CRoleDefine.ATTR_MAX_HP;
    public const int Cur_HP = CRoleDefine.ATTR_HP;
    public const int Level = CRoleDefine.ATTR_LEVEL_BASE;
    public const int RA_LEVEL = CRoleDefine.ATTR_LEVEL_BASE;
    public const int RA_CAREER = CRoleDefine.ATTR_METIER_BASE;
    public const int RA_COLOR = CRoleDefine.ATTR_QUALITY_LVL;      //品质，见ERColor
    public const int RA_Gold = CRoleDefine.SAVE_ATTR_TONGBI;
    public const int RA_ItemColor = 6;                              //道具星级，同EIsDataType.EISDT_Wing_XingJi
}
