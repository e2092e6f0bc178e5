/// <summary>
/// Names the CMapDefine.MAP_GUIDE_ID map id as an enum value.
/// </summary>
public enum EMapSpecialID
{
	EMap_New_Battle_1 = CMapDefine.MAP_GUIDE_ID,    // 新手战斗地图
}
