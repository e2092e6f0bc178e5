/// <summary>
/// Map type, read as an integer from the map list (mapList column mapType). Several spellings of
/// the same type are used by the code and share one value.
/// </summary>
public enum eMapType
{
    eMapType_undefined = 0,
    eMapType_city = 1,              // 主城/野外
    eMapType_dungeon = 2,           // 单人副本
    eMapType_dungeon_team = 3,      // 组队副本
    eMapType_World = 4,             // 世界地图

    eMapType_None = eMapType_undefined,
    eMapType_City = eMapType_city,
    eMapType_Normal = eMapType_city,
}

/// <summary>
/// Map sub-type, read as an integer from the map list (mapList column subType). None and Normal
/// both mean a plain map of its type.
/// </summary>
public enum eMapTypeSub
{
    eMapTypeSub_None = 0,
    eMapTypeSub_Dungeon,            // 主线副本
    eMapTypeSub_Box,                // 地宫宝箱
    eMapTypeSub_Escort,             // 护送
    eMapTypeSub_Random,             // 随机副本
    eMapTypeSub_Arena,              // 竞技场
    eMapTypeSub_ArenaTower,         // 爬塔
    eMapTypeSub_Challenge,          // 挑战
    eMapTypeSub_ChuangLou,          // 闯楼
    eMapTypeSub_CourageSea,         // 勇气之海
    eMapTypeSub_FuMuo,              // 伏魔
    eMapTypeSub_Guild,              // 公会
    eMapTypeSub_LuanZhan,           // 乱斗
    eMapTypeSub_ShiLian,            // 试炼
    eMapTypeSub_SkillShow,          // 技能展示
    eMapTypeSub_TiaoZhan_Demon,     // 挑战魔族
    eMapTypeSub_TiaoZhan_Hero,      // 挑战勇者
    eMapTypeSub_World,              // 世界
    eMapTypeSub_WorldBoss,          // 世界Boss
    eMapTypeSub_YuanZheng,          // 远征

    eMapTypeSub_Normal = eMapTypeSub_None,
}
