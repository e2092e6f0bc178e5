/// <summary>
/// Sub-command of NetCmd.MSG_ASK_RUN_SCRIPT.
/// </summary>
public enum RunScriptCommand
{
    RSC_PickItem,
}
