/// <summary>
/// Attribute indexes by name: the role attributes (GetAttr) and saved counters (GetSaveAttr) of
/// CRoleDefine, and the two item data slots (CIsData.GetAttr) that count and strength use.
/// </summary>
public static class ERoleAttr
{
    //道具数据
    public const int ERA_Durability = 0;                                //耐久，堆叠物品为数量
    /// <summary>
    /// The item slot indexes are the literals 0 and 1 and can equal role or save indexes in value,
    /// so use each only with its own getter.
    /// </summary>
    public const int ERA_StrengthPoint = 1;                             //强化等级

    //角色属性
    public const int ERA_LEVEL = CRoleDefine.ATTR_LEVEL_BASE;
    public const int ERA_Level = CRoleDefine.ATTR_LEVEL_BASE;
    public const int ERA_EXPERIENCE = CRoleDefine.ATTR_EXP_BASE;
    public const int ERA_LevelExp = CRoleDefine.ATTR_EXP_BASE;
    public const int ERA_FACTION = CRoleDefine.ATTR_PHYLE_BASE;
    public const int ERA_Metier = CRoleDefine.ATTR_METIER_BASE;
    /// <summary>
    /// ERA_SKILL_POINT holds the level attribute index, the same value as ERA_LEVEL; the saved
    /// skill point counter is ERA_SkillPoint below.
    /// </summary>
    public const int ERA_SKILL_POINT = CRoleDefine.ATTR_LEVEL_BASE;
    public const int ERA_ATTR = CRoleDefine.ATTR_ATTACK_ELEMENT;
    public const int ERA_PINZHI = CRoleDefine.ATTR_QUALITY_LVL;
    public const int ERA_MAX = CRoleDefine.ATTR_MAX;
    public const int ERA_End = CRoleDefine.ATTR_MAX;

    //存档属性
    public const int ERA_Gold = CRoleDefine.SAVE_ATTR_TONGBI;
    /// <summary>
    /// Several names share each save index, so any of them reads the same counter, and changing one
    /// CRoleDefine constant moves all of its aliases together.
    /// </summary>
    public const int ERA_Money = CRoleDefine.SAVE_ATTR_TONGBI;
    public const int ROLE_ATT_GOLD = CRoleDefine.SAVE_ATTR_TONGBI;
    public const int ERA_Vigour = CRoleDefine.SAVE_ATTR_TILI;
    public const int ERA_TiLi = CRoleDefine.SAVE_ATTR_TILI;
    public const int ERA_TILI = CRoleDefine.SAVE_ATTR_TILI;
    public const int ERA_PhysicalStrength = CRoleDefine.SAVE_ATTR_TILI;
    public const int ERA_SkillPoint = CRoleDefine.SAVE_ATTR_SKILL;
    public const int ERA_Spirit = CRoleDefine.SAVE_ATTR_NAILI;
    public const int ERA_NaiLi = CRoleDefine.SAVE_ATTR_NAILI;
    /// <summary>
    /// ERA_Remain_Dur reads the same saved counter as ERA_NaiLi and ERA_Spirit.
    /// </summary>
    public const int ERA_Remain_Dur = CRoleDefine.SAVE_ATTR_NAILI;
    public const int ERA_GloryVal = CRoleDefine.SAVE_ATTR_SHENGWANG;
    public const int ERA_Honour = CRoleDefine.SAVE_ATTR_RONGYU;
    public const int ERA_WarExploit = CRoleDefine.SAVE_ATTR_ZHAN_XUN;
}
