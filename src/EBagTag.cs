/// <summary>
/// Holds one named integer constant, EBT_MAX_SKILL_LEVEL, equal to ten.
/// </summary>
public enum EBagTag
{
	EBT_MAX_SKILL_LEVEL = 10,
}
