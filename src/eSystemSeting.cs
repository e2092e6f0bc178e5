/// <summary>
/// System settings; ESystemSeting_ShowStarEvent, at 0, is the only member.
/// </summary>
public enum eSystemSeting
{
	ESystemSeting_ShowStarEvent = 0,
}
