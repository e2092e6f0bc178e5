/// <summary>
/// Sub-commands of GameCmd.ENET_CMD_SPECIALATTR.
/// </summary>
public enum ESpecialAttr
{
	ESPE_RestartTrial = 0,
	ESPE_LaunchShiLianSaoDang,
}
