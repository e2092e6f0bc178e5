/// <summary>
/// Holds one achievement's progress and award state; it counts as finished once the current count
/// reaches the needed count.
/// </summary>
public class ChengJiuInfo
{
    public int m_iId;
    public string m_szName = string.Empty;
    public string m_szDesc = string.Empty;
    public int m_iNowNum;                   //当前进度
    public int m_iNeedNum;                  //需要达到的进度
    public bool m_bTakeAward;               //奖励已领取
    public int m_iAwardType;                //EAwardType，物品时为负的物品ID
    public int m_iAwardNum;

    //已完成
    public bool IsFinished()
    {
        return m_iNowNum >= m_iNeedNum;
    }
}
