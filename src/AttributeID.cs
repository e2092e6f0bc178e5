/// <summary>
/// Role attribute ids by name, on the numbers of CRoleDefine; ATTR_BINDINGYUANBAO is a saved counter.
/// </summary>
public enum AttributeID
{
    ATTR_HEALTH = CRoleDefine.ATTR_MAX_HP,
    ATTR_ATTACK = CRoleDefine.ATTR_FINAL_DAMAGE_MIN,
    ATTR_PHYSIC_DEFENCE = CRoleDefine.ATTR_RECOVERY,
    ATTR_MAGIC_DEFENCE = CRoleDefine.ATTR_MAGIC_RECOVERY,
    ATTR_LEVEL = CRoleDefine.ATTR_LEVEL_BASE,
    ATTR_METIER = CRoleDefine.ATTR_METIER_BASE,
    ATTR_EVOLUTION = CRoleDefine.ATTR_QUALITY_LVL,
    ATTR_ZHUHUN = CRoleDefine.ATTR_ZHUHUN,
    ATTR_BINDINGYUANBAO = CRoleDefine.SAVE_ATTR_TONGBI,
}
