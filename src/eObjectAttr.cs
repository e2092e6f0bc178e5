/// <summary>
/// 物件属性下标：道具数据槽（eOA_）与角色属性（eOD_）。eOA_Max 为快照一次带的存档属性个数。
/// </summary>
public enum eObjectAttr
{
	eOA_Count = Macros.ItemAttribute.ATTR_DURABILITY,       // 堆叠数量
	eOA_Max = ESaveAttrType.ESaveType_Max,                  // 存档属性个数
	eOD_Exp = CRoleDefine.ATTR_EXP_BASE,                    // 经验
	eOD_HeadId = CRoleDefine.ATTR_TITLE_CHECK,              // 头像
	eOD_MingKeEffect = CRoleDefine.ATTR_QUALITY_LVL,        // 名刻效果
	eOD_Zhui = CRoleDefine.ATTR_ZHUHUN,                     // 注魂等级
}
