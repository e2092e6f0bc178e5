/// <summary>
/// Attribute sub-commands of ECMDT_C2G_ATTRCTRL.
/// </summary>
public enum ECLIAttrCmd
{
	EACMT_NONE = 0,
	EACMT_SKILLLVUP = 1,
}
