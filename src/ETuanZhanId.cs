/// <summary>
/// Team battle (tuan zhan) ids (CMapDefine.TUANZHAN_*).
/// </summary>
public enum ETuanZhanId
{
	ETZ_JueRenZhiGuoZhan = CMapDefine.TUANZHAN_ACTIVITY_PVP_ID,
	ETZ_WorldBoss = CMapDefine.TUANZHAN_ACTIVITY_TEAM_ID,
	ETZ_ZhanZheng = CMapDefine.TUANZHAN_CRYSTAL_CONTENTION,
}
