/// <summary>
/// Creature attribute indexes as int constants, each equal to one of CRoleDefine's ATTR_ ids, so
/// they need no cast.
/// </summary>
public static class eCreatureAttr
{
    public const int Level = CRoleDefine.ATTR_LEVEL_BASE;
    public const int Quality = CRoleDefine.ATTR_QUALITY_LVL;
    public const int AddStar = CRoleDefine.ATTR_START_LVL;
    // The look panel's max HP, defence and attack.
    public const int ECA_HP = CRoleDefine.ATTR_MAX_HP;
    /// <summary>
    /// Defence reads the recovery attribute slot.
    /// </summary>
    public const int ECA_Def = CRoleDefine.ATTR_RECOVERY;
    /// <summary>
    /// Attack reads only the minimum final damage.
    /// </summary>
    public const int ECA_Att = CRoleDefine.ATTR_FINAL_DAMAGE_MIN;
}
