/// <summary>
/// Colour grades of a servant (RA_COLOR), from white up.
/// </summary>
public enum ERColor
{
    ERC_White = 0,
    ERC_Green,
    ERC_Blue,
    ERC_Purple,
    ERC_Orange,
}
