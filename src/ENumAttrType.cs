/// <summary>
/// 道具数据的数值下标（CIsData.GetAttr）与角色等级属性
/// </summary>
public enum ENumAttrType
{
	ENAT_Count = ERoleAttr.ERA_Durability,          // 数量/耐久
	ENAT_Streng = ERoleAttr.ERA_StrengthPoint,      // 强化等级
	ENAT_BaseAST = Macros.ItemAttribute.ATTR_SLOTNUM, // 基础属性值
	ENAT_Level = ERoleAttr.ERA_Level,               // 角色等级
}
