/// <summary>
/// Attribute ids under the names of the role manager and the servant panels: role attributes are
/// CRoleDefine.ATTR_* ids, the ATTR_SAVE_ and ROLE_ATT_GOLD ids are saved attributes
/// (CRoleDefine.SAVE_ATTR_*). Ints, as the panels pass them to GetAttr without a cast.
/// </summary>
public static class RoleAttr
{
	public const int ATTR_Lvl = CRoleDefine.ATTR_LEVEL_BASE;
	public const int ROLE_ATT_LEVEL = CRoleDefine.ATTR_LEVEL_BASE;
	public const int eRA_Level = CRoleDefine.ATTR_LEVEL_BASE;
	public const int eRA_Exp = CRoleDefine.ATTR_EXP_BASE;
	public const int ATTR_Base_Metier = CRoleDefine.ATTR_METIER_BASE;
	public const int ATTR_Base_Star = CRoleDefine.ATTR_START_LVL;
	public const int ROLE_ATT_STAR_LEVEL = CRoleDefine.ATTR_START_LVL;
	public const int ATTR_Base_Pinzhi = CRoleDefine.ATTR_QUALITY_LVL;
	// A shown role (ranking, look) is no monster: these hold its equipment level, equipment
	// quality and servant status in slots that only monsters use.
	public const int ATTR_SERVANT_STATUS = CRoleDefine.ATTR_QIU_HEN;
	public const int ATTR_Equip_Pinzhi = CRoleDefine.ATTR_DROP_MONEY;
	public const int ATTR_Equip_Lvl = CRoleDefine.ATTR_NO_DROP_ITEM;
	public const int ATTR_SAVE_MONEY = CRoleDefine.SAVE_ATTR_TONGBI;
	public const int ROLE_ATT_GOLD = CRoleDefine.SAVE_ATTR_TONGBI;
	public const int ATTR_SAVE_PAODAN = CRoleDefine.SAVE_ATTR_ZHAN_XUN;
}
