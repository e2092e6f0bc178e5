/// <summary>
/// Tips shown on the loading screen for a level range.
/// </summary>
public class stLogingData
{
    public int iCount;
    public string[] contents;
}
