/// <summary>玩家计时器类型</summary>
public enum EPlayerTime
{
    /// <summary>玩家体力计时器刷新</summary>
    EPlayerTime_TiLi = 0,

    /// <summary>玩家技能计时器刷新</summary>
    EPlayerTime_Skill,
    /// <summary>玩家随将计时器刷新</summary>
    EPlayerTime_Rand_Jiang,
    /// <summary>玩家天梯pk次数刷新</summary>
    EPlayerTime_Pvp,
    /// <summary>攻城耐久</summary>
    EPlayerTime_NaiLi,
    /// <summary>奇遇购买刷新计时器</summary>
    EPlayerTime_QiYuan,
    /// <summary>奇遇购买刷新 每周计时器</summary>
    EPlayerTime_QiYuanWeek,
    /// <summary>随机垃圾物品修改计时器 每2分钟 随机未鉴定物品的绑定状态一次</summary>
    EPlayerTime_Rand_Item,
    /// <summary>
    /// Not a timer; its value 8 equals the number of timers.
    /// </summary>
    EPlayerTime_Max,
}
