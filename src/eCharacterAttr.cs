/// <summary>
/// Creature attribute ids, the indexes of the attribute array (see CRoleDefine).
/// </summary>
public enum eCharacterAttr
{
	CA_HP_TOP = 1,
	CA_HIT_RATE = 2,
	CA_DODGE_RATE = 3,
	CA_HP = 14,
	CA_HIT_RECOVER = 15,
	CA_MIN_ATTACK = 20,
	CA_MAX_ATTACK = 21,
	CA_ROLELEVEL = 22,
	CA_CAMP = 24,
	CA_LEVEL = 26,
	CA_MISS = 27,
	CA_TRIGGING_SKILL_NUM = 28,
	CA_FA_DM_TIMES = 30,
	CA_ARMOR = 31,
	CA_AVOID_DMG_RATE = 32,
	CA_AILIFE_RATE = 33,
	CA_GW_ATTACK = 10,
	CA_PLAYER_ATTACK_ADD = 35,
	CA_SHIELD_VALUE = 36,
	CA_DISHANG_RATE = 36,
	CA_GW_RATE = 6,
	CA_PVP_ATTACK = 39,
	CA_PLAYER_DEFENSE_ADD = 42,
	CA_SH_JiANMIAN_RATE = 47,
	CA_CLONE_DAMAGE = 49,
	CA_CLONE_LIFE = 50,
}
