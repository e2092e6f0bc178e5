/// <summary>
/// Sub-commands of NetCmdPackage.C2G_MERCE_OPERATE.
/// </summary>
public enum EC2G_MERCE_OPERATE
{
	Mer_Decompose = 0,
}
