/// <summary>
/// Four crystal buff ids counting up from 291, so CB_Purple is 294.
/// </summary>
internal enum Crystal_Buff
{
	CB_Write = 291,
	CB_Green,
	CB_Blue,
	CB_Purple
}
