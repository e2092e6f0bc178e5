/// <summary>
/// Ids the new-player guide checks.
/// </summary>
public static class IcEnumDefine
{
	public enum MapID
	{
		GuideMap = CMapDefine.MAP_GUIDE_ID,
	}
}
