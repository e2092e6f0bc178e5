/// <summary>
/// Stores gold and three role level and experience records.
/// </summary>
public struct stRoleLvlExp
{
    public int Lvl { get; set; }

    public int Exp { get; set; }
}

public class stOldFightData
{
    public int m_iOldGold;
    public stRoleLvlExp[] m_oRoles = new stRoleLvlExp[3];
}
