/// <summary>
/// Fixed limits of the game; a team holds three members (IcTeam).
/// </summary>
public enum GameLimitValue
{
    TeamMemberMaxSize = 3,
}
