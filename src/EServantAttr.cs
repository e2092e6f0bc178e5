/// <summary>
/// Servant attributes that equipment adds as a pair (金刚, 魔封): the damage range of CRoleDefine.
/// </summary>
public enum EServantAttr
{
    ESA_CF_Value = CRoleDefine.ATTR_FINAL_DAMAGE_MIN,
    ESA_PF_Value = CRoleDefine.ATTR_FINAL_DAMAGE_MAX,
}
