/// <summary>
/// A level award of the promotion panel: item iId given at level iLvl; iIndex is its row.
/// </summary>
public struct stInviteAwardB
{
    public int iIndex;
    public int iLvl;
    public int iId;

    public static stInviteAwardB Default
    {
        get
        {
            stInviteAwardB defaultSt = new stInviteAwardB();
            defaultSt.iIndex = -1;
            return defaultSt;
        }
    }
}
