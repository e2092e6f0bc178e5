/// <summary>
/// EAS_SD is a bit of a skill's event mask (IsEven) beside those of eOSC; EAS_SM_CD_NUM is the count of cool-down skill ids in the skill table.
/// </summary>
public enum eActionState
{
	EAS_SD = 0x10,
	EAS_SM_CD_NUM = 4,
}
