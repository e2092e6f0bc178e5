/// <summary>
/// Star objective of a map, read as an integer from the star event table. EventMax marks an unset
/// objective.
/// </summary>
public enum eStarEventType
{
    EventPassMap = 0,       // 通关
    EventKillMonster,       // 击杀怪物
    EventKillBox,           // 击破宝箱
    EventHeroDead,          // 英雄死亡不超过
    EventJiGuanDamage,      // 机关伤害不超过
    EventNpc,               // 保护NPC
    EventHeroZhen,          // 使用英雄上阵
    EventPlayerHp,          // 血量不低于
    EventFriend,            // 使用好友助战
    EventNoFriend,          // 不使用好友助战
    EventUseHero,           // 使用指定位置英雄
    EventBossTime,          // 限时击杀Boss
    EventLastDead,          // 最后一个死亡
    EventMax,
}
