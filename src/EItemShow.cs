/// <summary>
/// Shown equipment slots, in the SHOW_ order of CRoleDefine.
/// </summary>
public enum EItemShow
{
	EIS_Weapon = 0,
	EIS_Shiled,
	EIS_Cloth,
	EIS_ShiZhuang,
	EIS_FaBao,
	EIS_Ride,
	EIS_Wing,
	EIS_Max,
}
