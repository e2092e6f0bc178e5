/// <summary>
/// Shown equipment slots (the SHOW_ ids of CRoleDefine).
/// </summary>
public enum EItemShow
{
	EIS_Weapon = CRoleDefine.SHOW_Weapon,
	EIS_Shiled = CRoleDefine.SHOW_Shiled,
	EIS_Cloth = CRoleDefine.SHOW_Cloth,
	EIS_ShiZhuang = CRoleDefine.SHOW_ShiZhuang,
	EIS_FaBao = CRoleDefine.SHOW_FaBao,
	EIS_Ride = CRoleDefine.SHOW_Ride,
	EIS_Wing = CRoleDefine.SHOW_Wing,
	EIS_Max,
}
