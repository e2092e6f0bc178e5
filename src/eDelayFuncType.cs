/// <summary>
/// 延时回调类型（IcGameHandler.AddDelayFunc）
/// </summary>
public enum eDelayFuncType
{
	eVerfiyRoleAlive,               // 确认角色存活
}
