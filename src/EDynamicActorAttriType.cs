/// <summary>
/// Columns of a skill's level table (the skill's attributes, see eBufferAttr); each _TMP column holds the growth per level of the column before it.
/// </summary>
public enum EDynamicActorAttriType
{
	LEVEL = 0,
	ALIVETIME,
	ATTACK_STATE,
	TARGET_ID,
	SPELL_EFFECT_ID,
	SKILL_LAST_TIME,
	EFFECT_HIT_CHANGE,
	KONG_GU_RENES,
	HIT_COUNT,
	HIT_COUNT_TMP,
	DAMAGE_LOW,
	DAMAGE_LOW_TMP,
	FIGHTLIFE_DIRECT,
	FIGHTLIFE_DIRECT_TMP,
	FIGHTLIFE_STEAL,
	FIGHTLIFE_STEAL_TMP,
	FIGHTMANA_DIRECT,
	FIGHTMANA_DIRECT_TMP,
	FIGHTMANA_STEAL,
	FIGHTMANA_STEAL_TMP,
	EDA_TYPE_COUNT = (int)eBufferAttr.EBUFFERATTRMAX,
}
