/// <summary>
/// Sub-commands of EMessage.
/// </summary>
public enum EMacroButtonType
{
	MBT_TiaoZhanReq = 0,
}
