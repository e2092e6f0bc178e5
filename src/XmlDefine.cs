/// <summary>
/// Plain records of public fields with no behavior; each item ID array pairs by index with a count
/// array of the same fixed length.
/// </summary>
public class stQualityLvlInfo
{
    public int m_iOpenLvl = 0;
    public int m_iNeedMoney = 0;
    public int[] m_iItemId = new int[2];
    public int[] m_iItemNum = new int[2];
}
public class stDecomposeInfo
{
    public int m_iMoney = 0;
    public int m_iFengMoShi = 0;
    public int[] m_iItemId = new int[3];
    public int[] m_iItemNum = new int[3];
}
public class stJunXianInfo
{
    /// <summary>
    /// Unlike the records above, these fields have no initializers, so the ints start at zero and
    /// the strings at null.
    /// </summary>
    public int iId;
    public int iNeedShengWang;
    public string strName;
    public int iSkillId;
    public string strInfo;
}
