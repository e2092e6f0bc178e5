/// <summary>
/// Tells an ordinary Pvp fight, 0, from a LuanZhan fight, 1.
/// </summary>
public enum EPvpFightType
{
	Pvp = 0,
	LuanZhan,
}
