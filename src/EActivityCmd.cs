/// <summary>
/// Activity sub-commands written as a byte.
/// </summary>
public enum EActivityCmd
{
	EActivityCmd_QiYuan = 0,
	EActivityCmd_SetDownTime,
	EActivityCmd_BuyAwardLimit,
}
