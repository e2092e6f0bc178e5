/// <summary>
/// Skill effect kinds, from None at 0 to DoubleEdge at 3.
/// </summary>
public enum eSkillEffectType
{
	None = 0,
	Damage,
	Cure,
	DoubleEdge,
}
