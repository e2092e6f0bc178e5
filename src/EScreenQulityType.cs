/// <summary>
/// Quality filter of the shop, from white up.
/// </summary>
public enum EScreenQulityType
{
    ESQT_White = 0,
    ESQT_Green,
    ESQT_Blue,
    ESQT_Purple,
    ESQT_Orange,
}
