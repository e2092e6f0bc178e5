public static class IcSkillConstant
{
	public const float SKILL_USE_ANGLE_360 = 360.0f;

	/// <summary>
	/// Hit results of a skill, the HIT_ values of CmdDefine that the hp events carry. Hit_JinDun plus
	/// the element index (0 fire .. 3 lightning) gives HIT_ELE_ATT_FIRE .. HIT_ELE_ATT_LEI.
	/// </summary>
	public enum NHitState
	{
		Hit_Null = CmdDefine.HIT_MISS,
		Hit_Normal = CmdDefine.HIT_DAMAGE,
		Hit_Normal_Damage = CmdDefine.HIT_DAMAGE,
		Hit_FixedNormal = CmdDefine.HIT_DAMAGE,
		Hit_Critical = CmdDefine.HIT_DOUBLE,
		Hit_Dead = CmdDefine.HIT_DEAD,
		Hit_Normal_Stun = CmdDefine.HIT_SKILL_STATE,
		Hit_Critical_Stun = CmdDefine.HIT_SKILL_DOUBLE_STATE,
		Hit_Cure = CmdDefine.HIT_SKILL_GOOD,
		Hit_Cure_Critical = CmdDefine.HIT_SKILL_GOOD_DOUBLE,
		Hit_Zhangzhen = CmdDefine.HIT_XISHOU,
		Hit_Buduiwu = CmdDefine.HIT_IMMUNE_PHYSICS,
		Hit_Buduimf = CmdDefine.HIT_IMMUNE_MAGIC,
		Hit_Buduidi = CmdDefine.HIT_IMMUNE,
		Hit_JinDun = CmdDefine.HIT_ELE_ATT_FIRE,
	}

	public enum NSkillCheck
	{
		STATION_OK = 0,
		STATION_NULL,
		STATION_NONE,
		STATION_NOT_COOL,
	}

	/// <summary>
	/// Kinds of role by level; a rested role takes no damage.
	/// </summary>
	public enum RoleLevelType
	{
		NORMAL = 0,
		RESTED,
	}

	public enum CaculateConstant
	{
		/// <summary>
		/// Resistance a level adds against an attack value.
		/// </summary>
		HD_Factory_N = 10,
	}
}
