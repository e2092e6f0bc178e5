/// <summary>
/// The attribute ids of the guild's mercenaries: role attributes (CRoleDefine.ATTR_*) and saved
/// attributes (CRoleDefine.SAVE_ATTR_*), as ints.
/// </summary>
public static class CCreature
{
	public static class SaveAttrId
	{
		public const int HP1 = CRoleDefine.ATTR_MAX_HP;
		public const int HP = CRoleDefine.ATTR_HP;
		public const int LV = CRoleDefine.ATTR_LEVEL_BASE;
		public const int PVP_TYPE = CRoleDefine.ATTR_TITLE_CHECK;
		public const int SMONEY2 = CRoleDefine.SAVE_ATTR_TONGBI;
		public const int MERCENARY_LAND_WAR_ID = CRoleDefine.SAVE_ATTR_MECENARY_INFO;
		public const int MERCENARY_TRIAL_ID = CRoleDefine.SAVE_ATTR_MECENARY_SHILIAN;
		public const int MERCENARY_COURAGE_SEA_ID = CRoleDefine.SAVE_ATTR_MECENARY_COURATE;
	}
}
