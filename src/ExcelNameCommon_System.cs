/// <summary>
/// Three enums, each closed by a count member: 3, 2 and 2.
/// </summary>
internal enum EGameType
{
	EGAME_NULL,
	EGAME_MWO,
	EGAME_12SX,
	EGAME_MAX
}

public enum Delegate_Type
{
	DT_Normal,
	DT_Seconde,
	DT_Max
}

public enum EEncType
{
	EEnc_UTF8,
	EEnc_GBK,
	Max
}
