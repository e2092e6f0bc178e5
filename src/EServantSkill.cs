/// <summary>
/// Skills a servant has.
/// </summary>
public enum EServantSkill
{
	ESS_COUNT = 4,
}
