/// <summary>
/// Saved attributes (CRoleDefine.SAVE_ATTR_*) of the arena.
/// </summary>
public enum ERoleSaveAttr
{
	ERSA_JinJi = CRoleDefine.SAVE_ATTR_RONGYU,
	ERSA_JinJiMax = CRoleDefine.SAVE_ATTR_PVP_MAX,
	ERSA_NAI = CRoleDefine.SAVE_ATTR_NAILI,
}
