/// <summary>
/// Holds an EHeroHuoYueType with its finished count and an award flag.
/// </summary>
public class stHeroHuoYueInfo
{
    public EHeroHuoYueType m_eType;
    public int m_iFinishedCount;
    public bool m_bIsAward;
}
