/// <summary>
/// Sub-commands of NetCmdPackage.C2G_UPFAVOURITE.
/// </summary>
public enum EC2G_UpFavourite
{
	E_ReqpUpFavourite = 0,
}
