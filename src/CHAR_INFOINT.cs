/// <summary>
/// Attribute ids (CRoleDefine.ATTR_*) of a team member's info.
/// </summary>
public enum CHAR_INFOINT
{
	CHAR_INFOINT_NIMBUS = CRoleDefine.ATTR_LEVEL_BASE,
}
