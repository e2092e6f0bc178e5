/// <summary>
/// Actor attribute ids (see CRoleDefine).
/// </summary>
public enum enumACTOR_ATTRIBUTE
{
	ATTRIBUTE_MAX_HP = 1,
	ATTRIBUTE_HP = 14,
	ATTRIBUTE_CUR_HP = 14,
}
