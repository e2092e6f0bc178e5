/// <summary>
/// Maps the activities send the player to, by level tier (the map ids of CMapDefine); EMT_MAINCITY_MAP is the map type of the main city (eMapType).
/// </summary>
public enum EMapType
{
	EMT_MAINCITY_MAP = (int)eMapType.eMapType_city,
	EMT_Normal0 = CMapDefine.MAP_BAOXIANG_ID,
	EMT_Normal2 = CMapDefine.MAP_BAOXIANG_ID2,
	EMT_Normal3 = CMapDefine.MAP_BAOXIANG_ID3,
	EMT_HuSong0 = CMapDefine.MAP_HUSONG_ID,
	EMT_HuSong2 = CMapDefine.MAP_HUSONG_ID2,
	EMT_HuSong3 = CMapDefine.MAP_HUSONG_ID3,
}
