/// <summary>
/// Attribute ids read from a role's fight-info packet (IcRole.ReadDbFightInfo), the indexes of the
/// creature's attribute array (CRoleDefine.ATTR_*). Ints, as the reader passes them to SetAttr
/// without a cast.
/// </summary>
public static class eAttributeType
{
	public const int MaxHp = CRoleDefine.ATTR_MAX_HP;
	public const int MiAttPoint = CRoleDefine.ATTR_QUALITY_LVL;
	public const int Dodge = CRoleDefine.ATTR_DODGE;
	public const int MaxMp = CRoleDefine.ATTR_RECOVERY;
	public const int Wit = CRoleDefine.ATTR_FAVOR_LVL;
	public const int MaxMagicDamage = CRoleDefine.ATTR_FIRE_GONG;
	public const int MaxAgi = CRoleDefine.ATTR_ZHUHUN;
	public const int Agility = CRoleDefine.ATTR_START_LVL;
	public const int MiPower = CRoleDefine.ATTR_FINAL_DAMAGE_MIN;
	public const int MaxPhysicDamage = CRoleDefine.ATTR_FINAL_DAMAGE_MAX;
	public const int MiLV = CRoleDefine.ATTR_LEVEL_BASE;
	public const int MaPower = CRoleDefine.ATTR_GONGJI_ADD_RATE;
}
