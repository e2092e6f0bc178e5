/// <summary>
/// How a skill's effect travels on the client.
/// </summary>
public enum eEffectObjectClient
{
	EFFECT_NONE = 0,
	EFFECT_NORMAL,
	EFFECT_MISSILE,
	EFFECT_LINEAR_CHASE,
	EFFECT_ROTATE_AROUND,
	EFFECT_THROW_AT,
	EFFECT_TARGET_CENTER,
	EFFECT_EMISSION,
	EFFECT_SPLIT_SHOT,
	EFFECT_VAMPIRE,
	EOC_NUM,
}
