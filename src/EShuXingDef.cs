/// <summary>
/// Attribute ids (CRoleDefine.ATTR_*) under the names of the help-servant panel.
/// </summary>
public enum EShuXingDef
{
	Strong = CRoleDefine.ATTR_MAX_HP,
	PhyCrit = CRoleDefine.ATTR_ATTACK_ZHIMING,
	MagicCrit = CRoleDefine.ATTR_GEDANG_RATE,
	CritResis = CRoleDefine.ATTR_DODGE,
	Tenacity = CRoleDefine.ATTR_NICETY,
}
