using System.Collections.Generic;

/// <summary>
/// A floor of the trial: its number, the role level it needs, the recommended power, its picture, and its
/// awards as (key, value) pairs: gold, then experience, then items (a negative key is an item
/// id with its sign turned).
/// </summary>
public struct stTrialLvl
{
    public int level;
    public int minLvl;
    public int recommand;
    public int picId;
    public KeyValuePair<int, int>[] m_award;

    /// <summary>
    /// The number of awards that take a bag slot: with a negative index all the items after gold
    /// and experience, else 1 if award iIndex is such an item, 0 if not.
    /// </summary>
    public int GetAwardCount(int iIndex)
    {
        if (m_award == null)
        {
            return 0;
        }
        if (iIndex >= 0)
        {
            return (iIndex >= 2 && iIndex < m_award.Length) ? 1 : 0;
        }
        return m_award.Length > 2 ? m_award.Length - 2 : 0;
    }
}
