/// <summary>
/// Type byte that starts a link record in a chat message; a role link writes 1 (CBaseCreature)
/// and the world-team invitation link follows the item link.
/// </summary>
public enum eLinkTp
{
    eLinkTp_WorldTeam = 3,
}
