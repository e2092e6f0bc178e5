/// <summary>
/// Holds one member, ESS_COUNT, with value four.
/// </summary>
public enum EServantSkill
{
	ESS_COUNT = 4,
}
