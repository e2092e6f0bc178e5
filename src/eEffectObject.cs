/// <summary>
/// Targets of a skill's effect.
/// </summary>
public enum eEffectObject
{
	EFFECT_SELF = 0,
	EFFECT_ENEMY,
	EFFECT_SINGLE_FRIEND,
	EFFECT_TEAM,
	EFFECT_PET,
	EFFECT_HOST,
	EFFECT_HOSTANDPETS,
	EFFECT_SCENE,
	EFFECT_CENTER,
	EFFECT_LINE,
	EO_NUM,
}
