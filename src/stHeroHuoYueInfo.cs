/// <summary>
/// The player's progress in a task of the hero activity: how often it was done and whether its
/// award was taken.
/// </summary>
public class stHeroHuoYueInfo
{
    public EHeroHuoYueType m_eType;
    public int m_iFinishedCount;
    public bool m_bIsAward;
}
