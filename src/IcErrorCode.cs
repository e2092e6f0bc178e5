/// <summary>
/// Caps of the counters that can be bought.
/// </summary>
public static class IcErrorCode
{
    public const int MAX_VIGOUR = CRoleDefine.CONST_PLAYER_MAX_TILI;
    public const int MAX_SPIRIT = CRoleDefine.CONST_PLAYER_MAX_NAILI;
    public const int SKILL_LIMIT = CRoleDefine.CONST_PLAYER_MAX_SKILL;
}
