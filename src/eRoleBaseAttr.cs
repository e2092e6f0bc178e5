/// <summary>
/// Role attribute ids (see CRoleDefine).
/// </summary>
public enum eRoleBaseAttr
{
	ROLEBASE_MAXHP = 1,
	ROLEBASE_HP = 14,
	RELATION_CAMP = 24,
}
