/// <summary>
/// Map ids of the activity panels.
/// </summary>
public enum EMaplD
{
	EMAP_CITY = 101,
	EMAP_CITY_510 = 510,
	EMAP_LUEDUO = CMapDefine.LUEDUO_MAP_ID,
}
