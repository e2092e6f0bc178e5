/// <summary>
/// Item kinds are grouped in numbered bands starting at 0, 32, 64, 96, 112, 136, 140 and up; a new
/// member takes the next number after the one above it, so inserting one in the middle shifts every
/// later implicit value.
/// </summary>
public enum EIsType
{
    // 不限类型，用作查找的缺省值
    EIS_Null = -1,
    EIS_Error = 0,
    /// <summary>
    /// Implicitly 1, so the weapon band is only 0 and 1 before armor jumps to 32.
    /// </summary>
    EIS_Weapon,
    /// <summary>
    /// Armor band runs from 32 up to EIS_Huiji at 54; each member counts up by one from here.
    /// </summary>
    EIS_Armor = 32,
    EIS_Cap,
    EIS_Shoulder,
    EIS_Cloth,
    EIS_Belt,
    EIS_Glove,
    EIS_Mantle,
    EIS_Shiled,
    EIS_Kuzi,
    EIS_Shoe,
    EIS_Ride,
    EIS_SZ_Armor,
    EIS_Wing,
    EIS_PET_EGG,
    EIS_ZS_Weapon,
    EIS_ZS_Necklace,
    EIS_PET4,
    EIS_PET5,
    EIS_Life,
    EIS_Necklace,
    EIS_Amulets,
    EIS_Ring,
    EIS_Huiji,

    /// <summary>
    /// Potion and consumable band starts at 64 and counts on to EIS_USE_FENGMOSHI at 93.
    /// </summary>
    EIS_Potion = 64,
    EIS_SLOW_HP,
    EIS_ONE_HP,
    EIS_SLOW_MP,
    EIS_ONE_MP,
    EIS_SLOW_HP_PER,
    EIS_ONE_HP_PER,
    EIS_SLOW_MP_PER,
    EIS_ONE_MP_PER,
    EIS_PET_SLOW_HP,
    EIS_PET_ONE_HP,
    EIS_PET_SLOW_HP_PER,
    EIS_PET_ONE_HP_PER,
    EIS_ITEM_DEBRIS,
    EIS_SEVANT_DEBRIS,
    EIS_FAVOR,
    EIS_STRENGTH,
    EIS_POLISHED,
    EIS_SEVANT_QUALITY,
    EIS_USE_EXP,
    EIS_USE_TILI,
    EIS_USE_MONEY,
    EIS_USE_VIP_MONEY,
    EIS_USE_GUAN_KA_STAR,
    EIS_USE_SKILL_POINT,
    EIS_USE_GUILD_GONGXIAN,
    EIS_USE_SHENGWANG,
    EIS_USE_NAILI,
    EIS_USE_RONGYU,
    EIS_USE_FENGMOSHI,

    // 终极碎片
    EIS_ALMIGHTY_DEBRIS = 96,

    /// <summary>
    /// Fixed at 97 so it follows the single value 96; the members below run on to EIS_USE_RENAMW at
    /// 108.
    /// </summary>
    EIS_Stuff_UP = 97,
    EIS_Stuff_ATTR,
    EIS_Baolie_ATTR,
    EIS_Baolie_BASE,
    EIS_Baolie_FM,
    EIS_Baolie_PSTONE,
    EIS_PET_PSTONE,
    EIS_Baolie_ATTRNBASE,
    EIS_FuWen,
    EIS_ZhaoMuEye,
    EIS_Player,
    EIS_USE_RENAMW,

    /// <summary>
    /// Misc band starts at 112; the implicit members after it reach EIS_PaoShang at 134.
    /// </summary>
    EIS_Other = 112,
    EIS_XuYuan,	// 具有许愿功能
    EIS_Mstuff,		// 材料
    EIS_Money, //货币
    EIS_Task,   //任务物品
    EIS_Shoudi, //建筑图纸
    EIS_Homejuan, //建造建筑材料
    EIS_SkillBook, //技能书
    EIS_Homebook, //家园说明书
    EIS_BaoMap, //宝藏地图
    EIS_KeyBox, //需要钥匙的宝箱
    EIS_Key, //钥匙
    EIS_Script,   //剧本
    EIS_TeShu,//特殊道具用于某些事件
    EIS_FightHome, //玩家家园
    EIS_QiangHuan,// 强化的材料
    EIS_XianSuo,     //玩家寻人线索
    EIS_ThrowDanYao,//一次性投掷药品 投掷物品按鈕可見
    EIS_Resource,   // 玩家资源
    EIS_MonsterBot,// 怪物BOT(装备1,2代表来源文件在bot0,怪物有限随机使用某个bot,使用后会加bot加入到玩家身上，怪物已有bot不会发生改变)
    EIS_ALL_Info,//酒馆消息全服
    EIS_Liuyan,//留言信息 		
    EIS_PaoShang, // 跑商
    /// <summary>
    /// Explicit 136 leaves 135 unused; the three members after it take 137 to 139, just before
    /// EIS_PET_FOOD at 140.
    /// </summary>
    EIS_COMPOSITE_PEIFANG = 136,   //物品合成需要的配方物品
    EIS_DuiZa,   // 物品堆砸信息
    EIS_ChangeBook, //物品转换说明書
    EIS_BianPao,       //开炮

    // 宠物物品
    EIS_PET_FOOD = 140,
    EIS_PET_CHENGTIFOOD,
    EIS_PET_YOUTI_XIAOHUAJI,
    EIS_PET_YOUTI_CHONGSHENG,
    EIS_PET_CHENGTI_CHONGSHENG,
    EIS_PET_ZUODANFUHUAQI,
    EIS_PET_UPITEM,

    /// <summary>
    /// 146 and 148 are never given to any member here.
    /// </summary>
    EIS_MINGKE = 147,//铭刻词条
    EIS_GET_BUF = 149, //  获得buf
    // 怪物掉落道具
    EIS_MON_PIC = 153,
    EIS_MON_HUN = 155,
    EIS_PLANT_SEED = 156,

    // VIP物品
    EIS_VIP = 158,
    EIS_VIP_LUCK,
    EIS_VIP_LINGHUN,
    EIS_VIP_RANDATTR,
    EIS_VIP_LIFESTONE,
    EIS_VIP_RUNSCRIPT,
    EIS_VIP_CLEARATTR,
    EIS_VIP_MOONBOX_UP,
    EIS_VIP_XISHOU_ENDATTR,
    EIS_VIP_NO_DELETE,
    EIS_VIP_BANGDING,
    EIS_VIP_XIUFUYOU,
    EIS_GET_TAOZHUANG, // GM用的物品

    EIS_VIP_SHENGQI_JINGYAN,
    EIS_VIP_FENGHUO, //打开随即获得魔晶
    EIS_VIP_LINHUN_SHUIJING, //洗幸运继承灵魂属性
    EIS_VIP_RUNLUA, //洗升级继承灵魂属性
    EIS_LIWU, //礼物
    EIS_YOUPIAO, //优票
    EIS_JIEHUN, //结魂
    /// <summary>
    /// Jumps to 181; the implicit run before it ends at EIS_JIEHUN 177, so 178 to 180 stay unused.
    /// </summary>
    EIS_YANHUA = 181, //烟花
    EIS_CAIFEN, //彩粉
    EIS_6KANG, //6抗
    EIS_GIANBIAN_6KANG, //6抗变幻玉
    EIS_JUN_XIAN, //俊仙结晶
    EIS_JINGHUA, //精华
    EIS_UPDATA_ENDATTR, // 开孔精华 随机调整孔属性
    EIS_UPDATA_ENDATTR_ONE, // 开孔精华 指定槽位重制孔属性
    EIS_CAIFEN_ZHUOQI, //桌气彩粉
    EIS_PLANT_ACTIVATOR, //锄头
    EIS_VIP_NO_MONEY, // 行动物品，不消耗物品或货币的行动取消(例如：福星之锤灭火，孔属性归零)
    EIS_VIP_NO_FAILDOWNLEVEL, // 行动物品，不消耗物品或货币洗孔属性失败不降级
    EIS_HUODONG_SUIPIAN, // 活动碎片
    EIS_KAOGU, // 考古道具
    EIS_VIP_XISHOU_INLAYATTR, // 有概率鑲嵌属性的洗首
    EIS_INJECT_ENDATTR, // 属性转移保护
    EIS_VIP_XISHOU_FUWEN, // 洗首功能(继承伏魔词条属性)
    EIS_VIP_CHANGE_GEM_ATTR,
    EIS_VIP_ADD_INLAYATTR,
    /// <summary>
    /// Resets to 200; the VIP run before it ends at EIS_VIP_ADD_INLAYATTR 199, so no value clashes.
    /// </summary>
    EIS_USE_ID = 200, // 腳色改名 
    /// <summary>
    /// 201 stays unused; the members below count on from 202.
    /// </summary>
    EIS_PEUMA_GET = 202,//扑买卡
    EIS_WABAO_CHANZI, // 挖宝铲子
    EIS_ELF_TEAR,// 精灵之泪

    EIS_SPECIFY_ENDATTR_INDEX_XISHOU, // 指定孔洗首(兼具保护)
    EIS_SPECIFY_ENDATTR_INDEX_ENJECT, // 指定孔转移 (兼具保护)
    EIS_ADD_ENDATTR_ENJECT, // 增加开孔转移

    EIS_INHERIT_STUFF, // 继承材料
    EIS_CHEATS_REBIRTH_VIP, //重生孔

    EIS_PetSkillBook,//宠物技能书
    EIS_RideSkillBook,//坐骑技能书
    EIS_VIP_LUCK_SOULATTR, // 洗幸运孔不会被洗到灵魂属性
    EIS_VIP_NO_FAILDOWNLEVEL_SOULATTR, //  洗孔属性失败会降级但是不会破坏灵魂属性

    EIS_RIDE_SOUL,//坐骑赋魂
    EIS_SKILLBOOK_SHENGQI,
    EIS_VIP_LUCK_AND_PROTECT, // 使用该物品，洗出的属性会增加幸运孔位属性和灵魂词条不会消失
    EIS_CHONG_RELIVE, //重生石 复活神器随机属性
    EIS_ZHANSHOU_ATTR, // 斗神徽 战兽属性

    EIS_Role_Quality, // 斗神徽 玩家品质

    // 装备与道具的分界：小于药品的都是装备
    EIS_Drug = EIS_Potion,
    EIS_YaoPin = EIS_Potion,
    EIS_Shop = EIS_Potion,
    EIS_ZuoJi = EIS_Huiji, // 最后一种装备
}
