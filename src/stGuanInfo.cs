/// <summary>
/// Holds a star count and a win count, both starting at zero.
/// </summary>
public class stGuanInfo
{
    public int m_iStar;
    public int m_WinNum;
    public stGuanInfo()
    {
        m_iStar = 0;
        m_WinNum = 0;
    }
}
