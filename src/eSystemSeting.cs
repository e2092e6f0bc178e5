/// <summary>
/// System setting bits.
/// </summary>
public enum eSystemSeting
{
	ESystemSeting_ShowStarEvent = 0,
}
