/// <summary>
/// Saved counters (GetSaveAttr) that the shops spend, on the numbers of CRoleDefine.
/// </summary>
public enum ERAData
{
    ERA_Gold = CRoleDefine.SAVE_ATTR_TONGBI,
    ERA_YuanZheng_XP = CRoleDefine.SAVE_ATTR_YUANZHENG_MONEY,
    ERA_Heart = CRoleDefine.SAVE_ATTR_COURAGE_MONEY,
    ERA_HeiShi_XP = CRoleDefine.SAVE_ATTR_GONGXIAN,
}
