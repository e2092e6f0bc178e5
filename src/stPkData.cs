using System.Collections.Generic;

/// <summary>
/// A row of the cross-server (kua guo, kua fu) rankings: the player, his power and honour points,
/// and his heroes, the first of which is shown.
/// </summary>
public class stPkData
{
    public class stPkJiang
    {
        public int iTypeId;
        public int iLvl;
    }

    public string m_iName = string.Empty;
    public int m_iZhanLi;
    public int m_iShengDian;
    public List<stPkJiang> m_iPkJiangInfo = new List<stPkJiang>();
}
