/// <summary>
/// Attribute ids (CRoleDefine.ATTR_*) under the names of the challenge and title data.
/// </summary>
public enum CreatureAttribKey
{
	CHA_PhysicalAttcMin = CRoleDefine.ATTR_FINAL_DAMAGE_MIN,
	CHA_PhysicalAttcMax = CRoleDefine.ATTR_FINAL_DAMAGE_MAX,
	BG_EntityTypeIndex = CRoleDefine.ATTR_PHYLE_BASE,
	BG_ZhanLi = CRoleDefine.ATTR_QUALITY_LVL,
	ekAttrMax = CRoleDefine.ATTR_MAX,
}
