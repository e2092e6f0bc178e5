public enum EItemContainer
{
    /// <summary>
    /// Negative values are client-side placeholder containers; real containers start at 0.
    /// </summary>
    ITEM_FANPAI = -10,              //翻牌界面Item
    ITEM_SELCHONGEQUIP = -9,        //重铸界面Item
    ITEM_NULLVIPITEM_TRY = -8,      //NullViPItem_try
    ITEM_NULLMAILITEM = -7,         //NullMailItem
    ITEM_NULLVIPITEM_HOT = -6,      //NullViPItem_hot
    ITEM_NULLVIPITEM = -5,          //NullViPItem
    ITEM_NULLSHANGPUITEM = -4,      //NullShangpuItem
    ITEM_NULLTEAMITEM = -3,          //NullTeamItem
    ITEM_NULLFIX = -2,              //没有修理Item
    ITEM_NULL = -1,                 //没有任何容器Item

    /// <summary>
    /// Values 0 and up name real containers; 12 is never assigned.
    /// </summary>
    ITEM_EQUIP = 0,                 //装备容器Item，举例：身上的武器，铠甲，项链，戒指等等
    ITEM_PACK = 1,                  //背包容器Item，举例：板子(白板，红板，黄板，绿板，蓝板，紫板)
    ITEM_STORAGE = 2,               //仓库容器
    ITEM_EXCHANGE = 3,              //交易
    ITEM_SHOP = 4,                  //铁匠店容器
    ITEM_VIPSTORAGE = 5,            //VIP仓库容器 obsolete
    ITEM_SELL = 6,                  //拖进去出售的容器
    ITEM_DEBRIS = 7,                //拖进去分解的容器
    ITEM_GEMS = 8,                  //拖进去打孔 宝石的容器
    ITEM_OTHEREQUIP = 9,            //查看别人使用的容器
    ITEM_SKILL = 10,                //技能技能容器
    ITEM_BASEACTION = 11,           //基本态Item
    ITEM_GUILDSTORAGE = 13,         //弓殿贡献市场容器
    ITEM_PETEQUIP = 14,				// 宠物装备
    ITEM_PETEQUIPOTHER = 15,		//宠物装备对比

    // 服务器消息里的容器名
    EIC_DEBRIS = ITEM_DEBRIS,
    EIC_GEMS = ITEM_GEMS,
}
