/// <summary>
/// Bag and skill limits.
/// </summary>
public enum EBagTag
{
	EBT_MAX_SKILL_LEVEL = 10,
}
