/// <summary>
/// Rank lists of the arena data.
/// </summary>
public enum ERankType
{
	RT_ZuDui = 0,
}
