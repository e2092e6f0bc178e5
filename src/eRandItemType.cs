/// <summary>
/// Draws of the item lottery, as the server sends them.
/// </summary>
public enum eRandItemType
{
    ERandItemType_One = 0,
    ERandItemType_Ten,
    ERandItemType_Max,
}
