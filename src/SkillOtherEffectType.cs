/// <summary>
/// "Other event" values of a skill that change how its effect is shown; the clone is eOSC.OSC_CLONE_ROLE.
/// </summary>
public enum SkillOtherEffectType
{
	ESOET_CLONE = 6,
	ESOET_FIGHT_EFFECTED = 15,
	ESOET_THRUST = 16,
	ESOET_SUMMON = 17,
}
