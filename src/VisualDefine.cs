/// <summary>
/// Limits of what a map shows: a map's award list (IcMapSetting.m_awardItemId) holds
/// MAX_DROP_ITEM_IN_MAP item ids.
/// </summary>
public static class VisualDefine
{
	public const int MAX_DROP_ITEM_IN_MAP = 4;
}
