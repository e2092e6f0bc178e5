/// <summary>
/// One task of the daily activity (huo yue): how often it was done today, how often it counts, and
/// the points each time gives.
/// </summary>
public class stHuoYueInfo
{
    public int m_iId;
    public int m_iNowCount;
    public int m_iMaxCount;
    public int m_iFen;

    //已完成
    public bool IsFinished()
    {
        return m_iNowCount >= m_iMaxCount;
    }
}
