/// <summary>
/// Aliases three CRoleDefine attribute indexes under numbered EFighterAttrValue names.
/// </summary>
public enum EFighterAttrValue
{
	EFighterAttrValue_22 = CRoleDefine.ATTR_LEVEL_BASE,
	EFighterAttrValue_26 = CRoleDefine.ATTR_METIER_BASE,
	EFighterAttrValue_43 = CRoleDefine.ATTR_START_LVL,
}
