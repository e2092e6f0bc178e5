public enum ENameType 
{
	/// <summary>
	/// 0 means neither a role nor an item.
	/// </summary>
	ENT_None = 0,
	ENT_Role,	// 角色
	ENT_Item,   // 物品
}
