/// <summary>
/// Limits of the team: MAX_TEAM_MEMNUM players, the team's three slots (CmdDefine.MAX_TEAM_PLAYERNUM).
/// </summary>
public static class IcUtil
{
    public const int MAX_TEAM_MEMNUM = CmdDefine.MAX_TEAM_PLAYERNUM;
}
