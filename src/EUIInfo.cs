/// <summary>
/// Sub-commands of ECommand.ECMD_UIINFO.
/// </summary>
public enum EUIInfo
{
    EUI_MONTHCARD = 5,         //月卡 (1114's 0 to 4 are the 7-day requests, EQiRiCmd)
}
