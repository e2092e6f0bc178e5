/// <summary>
/// Map ids of the arena copies.
/// </summary>
public enum ECopyMap
{
	ECopyMap_PvpLueDuo = CMapDefine.LUEDUO_MAP_ID,
	ECopyMap_LuanZhan = CMapDefine.LUANZHAN_MAP_ID,
}
