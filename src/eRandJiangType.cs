/// <summary>
/// Draws of the hero lottery, as the server sends them.
/// </summary>
public enum eRandJiangType
{
    ERandJiangType_One = 0,
    ERandJiangType_Ten,
    ERandJiangType_Max,
}
