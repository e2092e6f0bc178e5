/// <summary>
/// Client command types written as a short.
/// </summary>
public enum ECLICmdType
{
	ECMDT_NONE = 0,
	ECMDT_C2G_ATTRCTRL = CmdDefine.c2r_use_attrpoint,
}
