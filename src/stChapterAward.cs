/// <summary>
/// One reward chest of a world-map chapter: money, VIP money and four item id/count pairs.
/// </summary>
public struct stChapterAward
{
    public int m_iMoney;
    public int m_vipMoney;
    public stItemInfo[] m_pItems;

    /// <summary>
    /// An empty chest with its own item array.
    /// </summary>
    public static stChapterAward Default
    {
        get
        {
            stChapterAward award = new stChapterAward();
            award.m_pItems = new stItemInfo[CMapDefine.MAX_ITEM_AWARD];
            return award;
        }
    }
}
