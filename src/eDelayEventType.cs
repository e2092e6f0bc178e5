/// <summary>
/// 延时事件类型（IcGameHandler.AddDelayEvent）
/// </summary>
public enum eDelayEventType
{
	eDelayEventScript,              // 延时执行脚本
	eDelayEventCreateRole,          // 延时创建角色
	eDelayEventCallFunc,            // 延时回调
	eDelaySkill_NoCasterAction,     // 延时技能（施法者无动作）
	eDelayAccumulation,             // 蓄力
	eDelayAccumulationDamage,       // 蓄力伤害
}
