/// <summary>
/// Seven-day activity sub-commands written as a byte.
/// </summary>
public enum EQiRiCmd
{
	EQiRiCmd_LiBao = 0,
	EQiRiCmd_HuoYue,
	EQiRiCmd_LianGouLiBao,
}
