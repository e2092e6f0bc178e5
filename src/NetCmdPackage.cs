/// <summary>
/// Hero (mercenary) commands of the hero panels.
/// </summary>
public enum NetCmdPackage
{
	C2G_MERCE_OPERATE = 1122,
	C2G_UPFAVOURITE = 1123,
}
