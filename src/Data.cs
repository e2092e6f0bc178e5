/// <summary>
/// Saved attribute names that the bag reads.
/// </summary>
public static class Data
{
    public enum ESaveAttr
    {
        ESASE_Attr_ExtraBag = CRoleDefine.SAVE_ATTR_BAG_COUNT,     //背包扩展格数
    }
}
