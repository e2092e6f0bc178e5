/// <summary>
/// Item quality steps.
/// </summary>
public static class EM_ITEM_EQUAL_LEVEL
{
    public const EIsQuality EM_ITEM_EQUAL_LEVEL4 = EIsQuality.EIS_Purple;
}
