/// <summary>
/// One row of the gem purchase table (gem_buy): the gem price and the amount got for each of ten
/// purchases of the day.
/// </summary>
public class stGemBuyInfo
{
    public EGemBuyType m_iType;
    public string m_szName = string.Empty;
    public int[] m_iNeedGem = new int[10];
    public int[] m_iAddNum = new int[10];
    public string m_szDesc = string.Empty;
    public string m_szIcon = string.Empty;
    public EAwardType m_iAwardType;
}
