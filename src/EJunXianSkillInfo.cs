/// <summary>
/// Columns of a rank (jun xian) skill's level table, as CRoleManager reads them.
/// </summary>
public enum EJunXianSkillInfo
{
	EJI_NeedZhanXun = ValueName.PASSIVE0_CONDITION_VAL0,
	EJI_Dignity = ValueName.PASSIVE0_CONDITION_VAL1,
	EJI_NeedMoney = ValueName.PASSIVE0_CONDITION_VAL4,
}
