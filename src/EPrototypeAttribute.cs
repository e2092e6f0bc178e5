/// <summary>
/// Saved attributes (CRoleDefine.SAVE_ATTR_*) of the guild panel.
/// </summary>
public enum EPrototypeAttribute
{
	ePA_Copper = CRoleDefine.SAVE_ATTR_TONGBI,
	ePA_CorpsContribution = CRoleDefine.SAVE_ATTR_GONGXIAN,
}
