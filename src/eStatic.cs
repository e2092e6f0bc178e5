/// <summary>
/// Kinds of statistics kept by IcStatistics, one log folder each.
/// </summary>
public enum eStatic
{
    fight,
}
