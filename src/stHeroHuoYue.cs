/// <summary>
/// A task of the hero activity (huo yue): what to do, how often, and how many debris of the shown
/// hero it gives.
/// </summary>
public class stHeroHuoYue
{
    public EHeroHuoYueType m_eType;
    public string m_szDesc = string.Empty;
    public int m_iNeedCount;
    public int m_iAwardCount;
}
