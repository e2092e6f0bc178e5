/// <summary>
/// Whether a skill hurts or heals.
/// </summary>
public enum eSkillEffectType
{
	None = 0,
	Damage,
	Cure,
	DoubleEdge,
}
