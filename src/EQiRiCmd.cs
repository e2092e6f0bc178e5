/// <summary>
/// Seven-day activity sub-commands written as a byte.
/// </summary>
public enum EQiRiCmd
{
	EQiRiCmd_LiBao = 0,
	EQiRiCmd_HuoYue,
	// 2 and 3, the sign-in of a day and a sign-in box, are written as numbers (IcPlayer); the
	// replies (eStaticR2CLibao) answer each request with its own number.
	EQiRiCmd_LianGouLiBao = 4,
}
