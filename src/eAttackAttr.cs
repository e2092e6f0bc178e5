/// <summary>
/// Attack attributes of a skill; 1..4 are the elements (the ATTACK_ATTR_ values of CRoleDefine).
/// </summary>
public enum eAttackAttr
{
	AA_COMMON = 0,
	AA_FIRE,
	AA_FROZEN,
	AA_POISON,
	AA_LIGHTNING,
	ATTACK_ATTR_PHYSICS_HPRATE,
	ATTACK_ATTR_PHYSICS_MPRATE,
	ATTACK_ATTR_PHYSICS_HPTOHP,
	ATTACK_ATTR_PHYSICS_MPTOHP,
	ATTACK_ATTR_SY_HP_TO_HP,
	AA_NUM,
}
