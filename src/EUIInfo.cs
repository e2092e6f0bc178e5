/// <summary>
/// Sub-commands of ECommand.ECMD_UIINFO.
/// </summary>
public enum EUIInfo
{
    EUI_MONTHCARD = 0,         //月卡
}
