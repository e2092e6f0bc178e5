/// <summary>
/// Plunder pages: page 0 counts the ranks down from EPN_second.
/// </summary>
public enum EPlunderNum
{
	EPN_first = 0,
	EPN_second,
}
