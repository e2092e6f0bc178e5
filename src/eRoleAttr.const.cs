/// <summary>
/// Role attribute ids, the indexes of the creature's attribute array (CRoleDefine.ATTR_*). Ints,
/// as callers pass them to GetAttr and SetTmpAttr without a cast.
/// </summary>
public static class eRoleAttr
{
	public const int eRA_maxhp = CRoleDefine.ATTR_MAX_HP;
	/// <summary>
	/// eRA_hp and HP are the same id, so either name reads and writes one slot.
	/// </summary>
	public const int eRA_hp = CRoleDefine.ATTR_HP;
	public const int HP = CRoleDefine.ATTR_HP;
	public const int eRA_minjie = CRoleDefine.ATTR_DODGE;
	/// <summary>
	/// eRA_constitution and eRA_PhysicalDefense share ATTR_RECOVERY, so changing one changes the
	/// other.
	/// </summary>
	public const int eRA_constitution = CRoleDefine.ATTR_RECOVERY;
	/// <summary>
	/// eRA_mp and eRA_MagicDefense both point to ATTR_MAGIC_RECOVERY.
	/// </summary>
	public const int eRA_mp = CRoleDefine.ATTR_MAGIC_RECOVERY;
	public const int eRA_FormWuli = CRoleDefine.ATTR_FINAL_DAMAGE_MIN;
	public const int eRA_FormMofa = CRoleDefine.ATTR_FINAL_DAMAGE_MAX;
	public const int SIGHT_RANGE = CRoleDefine.ATTR_SIGHT_RANGE;
	/// <summary>
	/// eRA_level and eRA_alllevel are one id, ATTR_LEVEL_BASE.
	/// </summary>
	public const int eRA_level = CRoleDefine.ATTR_LEVEL_BASE;
	public const int eRA_NowExe = CRoleDefine.ATTR_EXP_BASE;
	public const int eRA_Defense = CRoleDefine.ATTR_GEDANG_RATE;
	public const int eRA_PhysicalDefense = CRoleDefine.ATTR_RECOVERY;
	public const int eRA_defendpercent = CRoleDefine.ATTR_REBOUND_DAMAGE;
	public const int TriggerAlert = CRoleDefine.ATTR_ATTACK_RANGE;
	public const int eRA_alldefend = CRoleDefine.ATTR_GONGJI_ADD_RATE;
	public const int eRA_MagicDefense = CRoleDefine.ATTR_MAGIC_RECOVERY;
	public const int eRA_QiuLi = CRoleDefine.ATTR_QIU_HEN;
	/// <summary>
	/// Has the same id as RoleAttributeFix.RLA_RANK.
	/// </summary>
	public const int eRA_Quenlily = CRoleDefine.ATTR_QUALITY_LVL;
	public const int eRA_alllevel = CRoleDefine.ATTR_LEVEL_BASE;
}
