/// <summary>
/// Save attribute indexes of the role's base properties (CRoleDefine.SAVE_ATTR_TILI is 1).
/// </summary>
public enum stPtyBaseInfo
{
    RA_Tili = 1,        // 体力
}
