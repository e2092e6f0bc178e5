/// <summary>
/// Columns of a skill's level table: the money that each level of an upgrade costs (CSkillDefine.SATTR_NEED_MONEY).
/// </summary>
public enum EProp
{
	ECreatureProp_SkillMaxLevelMul = CSkillDefine.SATTR_NEED_MONEY,
}
