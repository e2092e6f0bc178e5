/*
 * Loads the client's item prototypes and dozens of item, shop, VIP, award and gem configuration
 * tables from text resources into lists, arrays and dictionaries, then answers lookups against
 * them. InitAll loads the item tables and item-related configuration, and InitAward loads the
 * award and activity tables. Each runs its loaders in a fixed order and stops at the first one
 * that returns false, logging which step failed. Item prototypes must be loaded before anything
 * that checks item ids through Search, and object attributes must be loaded before the suit and
 * enhance-extra tables resolve attribute ids. Beyond lookups, the class sums enhancement costs
 * over level ranges, checks and sends item-use requests, and builds VIP shop purchase packets that
 * carry the shop version last read from the server.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CItemManager
{
    public const float DropItem_ProtectedTime = 31f;
    public const float DropItem_ExistTime = 59f;
    public const int S_SHILIAN_MENG_DAY_PER_NUM = 1;   // fixed daily count of the trials other than zhan xi and gong xi

    /// <summary>
    /// Built by InitQiRiHuoYue from the first two rows of its table: slot j holds the award type
    /// from row 1 and the matching amount from row 2. A fresh object replaces this one each time
    /// that loader runs.
    /// </summary>
    public stQiRiHuoYueAward m_qiriHuoYueAward;

    /// <summary>
    /// Debris items are gathered here while LoadGeneralData runs. Once the whole general table has
    /// been read, each target id in their V0 field can be checked against the loaded prototypes.
    /// </summary>
    List<CIsItem> m_tmpDebris = new List<CIsItem>();

    /// <summary>
    /// Holds one EIS_ZS_Weapon prototype per metier value. When the weapon table lists several for
    /// the same metier, only the first row read is kept, because later rows are skipped by the
    /// ContainsKey check.
    /// </summary>
    public Dictionary<int, CIsItem> m_allZSWeapon = new Dictionary<int, CIsItem>();
    /// <summary>
    /// Holds every item prototype from the five item tables, keyed by item id. SortedList keeps the
    /// ids in ascending order, and Append refuses a second prototype with an id that is already
    /// stored.
    /// </summary>
    SortedList<int, CIsItem> m_oItems = new SortedList<int, CIsItem>();//物品Id_物品对象
    /// <summary>
    /// Maps each type to its probability from hecheng_probability. GetHeChengProbablity returns -1
    /// for a type that has no row.
    /// </summary>
    public Dictionary<int, stHeChengProbablity> m_ohechengPro = new Dictionary<int, stHeChengProbablity>();
    /// <summary>
    /// Object attributes from all four is_attr files are merged into this one table, keyed by the
    /// attribute id narrowed to short. An id repeated in any of the files aborts InitObjectAttr.
    /// </summary>
    public SortedList<short, CIsObjectAttr> m_ObjectAttr = new SortedList<short, CIsObjectAttr>();//物品属性id,对应属性对象
    public SortedList<int, stTaoZhuang> m_oTaoZhuang = new SortedList<int, stTaoZhuang>();//套装信息
    /// <summary>
    /// Maps a suit id to the items registered through AddTmpTaoZhuang. LoadTaoZhuangInfo later
    /// points each of these items at its loaded suit, and GetTaoZhuangItem groups them into slot
    /// buckets.
    /// </summary>
    Dictionary<short, List<CIsItem>> m_oTmpTaoZhuang = new  Dictionary<short,List<CIsItem>>();//临时用来记录套装信息//Id,List<CIsItem>
    public List<stEquipTuiJian> m_equipTuiJianItems = new List<stEquipTuiJian>();//装备推荐表

    /// <summary>
    /// Indexed as [level - 1, enhance type]: 100 levels by 6 types. InitNewEnhanceInfo fills every
    /// cell because it insists on exactly 100 rows of six groups each.
    /// </summary>
    stNewEnhanceInfo[,] m_oNewEnhanceInfo = new stNewEnhanceInfo[100, 6];//新装备强化表
    /// <summary>
    /// Indexed as [equipment part, quality - 1]. Only the cells named by polishedinfo rows are
    /// filled; the others stay null, and GetPolishedInfo returns them as null.
    /// </summary>
    stPolishedInfo[,] m_oPolishedInfo = new stPolishedInfo[9, 6];//装备打磨信息 
    /// <summary>
    /// Maps an item id to up to four extra attributes per table row. Each attribute opens at a
    /// given enhancement level, and the entries are kept in table order.
    /// </summary>
    Dictionary<int, List<stOtherAttr>> m_oEnhanceOther = new Dictionary<int, List<stOtherAttr>>(); //装备强化附加表,物品ID，物品附加属性
    //VIP商店
    public Dictionary<int, stVipShopData> m_VipShopItem = new Dictionary<int, stVipShopData>(); //原始的索引，对应到shopIndex
    /// <summary>
    /// Replaced as a whole on each ReadLimitShopData call. It holds the time-limited entries sent
    /// by the server, not rows read from a table.
    /// </summary>
    List<stVipShopData> m_allLimitShopDatas = new List<stVipShopData>();//商城限时上架数据
    public List<stPvpAwardInfo> m_allPvpAward = new List<stPvpAwardInfo>();//装备竞技奖励
    public List<stArenaTowerAward> m_allArenaTowerAward = new List<stArenaTowerAward>();//爬塔排名奖励
    /// <summary>
    /// Slot n holds the award for day n + 1. InitDayAward requires exactly 30 rows, so every slot
    /// is filled after a successful load.
    /// </summary>
    public stDayAward[] m_pDayAwardList = new stDayAward[30];//连续登陆奖励
    /// <summary>
    /// Slot i holds level-award row i. The rows must be ordered by rising need level, because
    /// GetMaxLvlAwardIndex stops at the first row above the level it is asked about.
    /// </summary>
    public stLevelAward[] m_pLvlAwardList = new stLevelAward[20];//成长奖励
    /// <summary>
    /// Maps a product id to its charge data. InitVipCharge fills it in its sorted order: higher
    /// type first, then higher product id.
    /// </summary>
    public Dictionary<int, stVipChargeData> m_pVipChargeDict = new Dictionary<int, stVipChargeData>();
    /// <summary>
    /// Slot n describes VIP level n, for levels 0 to 15, as checked by InitVipPower.
    /// </summary>
    public stVipLevel[] m_pVipPowerLevel = new stVipLevel[16];//新Vip系统的等级
    /// <summary>
    /// Slot n is the gift package for VIP level n, for levels 0 to 15, as checked by InitVipLvlPkg.
    /// </summary>
    public stVipLvlPkg[] m_vipLvlPkg = new stVipLvlPkg[16];//新Vip礼包
    public Dictionary<int, stMaterialDefault> m_pMaterialDefaultList = new Dictionary<int, stMaterialDefault>();
    Dictionary<int, stLueDuoInfo> m_allLueDuoInfo = new Dictionary<int, stLueDuoInfo>();//掠夺试炼表
    Dictionary<int, stHeroShiLianInfo> m_allShiLianInfo = new Dictionary<int, stHeroShiLianInfo>();//试炼表
    public Dictionary<int, stHeiShiConfig> m_allHeiShi = new Dictionary<int, stHeiShiConfig>();//黑市配置表
    /// <summary>
    /// Maps the key column of pet_egg to a list of ride item ids, one for each EPetEggIndex value,
    /// in index order.
    /// </summary>
    Dictionary<int, List<int>> m_allPetEggInfo = new Dictionary<int, List<int>>();
    Dictionary<int, stItemAdvance> m_allItemAdvance = new Dictionary<int, stItemAdvance>();//物品进阶表
    List<stOnlineGift> m_onlineGiftList = new List<stOnlineGift>();
    List<stConsumeAwardData> m_dayConsumeDataList = new List<stConsumeAwardData>();
    /// <summary>
    /// Maps a charge type to the four integers that follow it on its chargeItem row.
    /// </summary>
    Dictionary<int,List<int>> m_dictChargeItems = new Dictionary<int,List<int>>();
    List<int> m_chargeItems = new List<int>();
    /// <summary>
    /// Slot i holds the package whose day column is i + 1.
    /// </summary>
    stQiRiLiBao[] m_qiriLiBao = new stQiRiLiBao[3];
    List<stConsumeAwardData> m_7dayConsumeDataList = new List<stConsumeAwardData>();
    public List<stQiRiHuoYueInfo> m_qiriHuoYueInfo = new List<stQiRiHuoYueInfo>();
    List<stConsumeAwardData> m_dailyChargetList = new List<stConsumeAwardData>();
    public List<stItemInfo> m_qiriQianDaoDay = new List<stItemInfo>();
    public List<stQiRiQianDao> m_qiriQianDaoAward = new List<stQiRiQianDao>();
    public List<stConsumeAwardData> m_growthPlanDataList = new List<stConsumeAwardData>();
    List<stHotSellingBonusData> m_7dayHotSellingBonusList = new List<stHotSellingBonusData>();
    public List<stConBuyInfo> m_conBuyItems = new List<stConBuyInfo>();
    public List<stCollExchangeInfo> m_collExchangeItems = new List<stCollExchangeInfo>();
    List<stAideInfo> m_aideInfos = new List<stAideInfo>();
    /// <summary>
    /// Slot i holds the gem_buy row whose type column equals i.
    /// </summary>
    stGemBuyInfo[] m_allGemBuyInfo = new stGemBuyInfo[3];
    /// <summary>
    /// Maps each equipment part to its four gem slot descriptions, which are keyed by slot index 0
    /// to 3.
    /// </summary>
    public Dictionary<EEquipPart, stGemHolePriceInfo> m_GemSlotDic = new Dictionary<EEquipPart, stGemHolePriceInfo>();
    /// <summary>
    /// Keyed by need level. A row is stored only if at least one of its attribute values is
    /// positive.
    /// </summary>
    public Dictionary<int, stGemExtraAttr> m_GemExtraAttrDic = new Dictionary<int, stGemExtraAttr>();
    /// <summary>
    /// Indexed as [EUseNumType, index]: the first four gem_use rows, ten values each.
    /// </summary>
    int[,] m_allGemUseNeed = new int[4,10];

    //往物品列表中新增物品
    public CIsObject CreateItemObject(int itemId, long ownerDataId)
    {
        CIsObject item = null;
        // The prototype must already be loaded. An unknown id, or an id below 1, logs a warning
        // and yields null rather than an empty object.
        CIsItem proto = Search(itemId);
        if (proto == null)
        {
            IcLog.LogWarning(string.Format("CreateItemObject failed, itemId={0} not found.", itemId));
            return null;
        }

        item = new CIsObject();
        // Each new object gets a fresh id from the application. The prototype itself is shared by
        // reference among all objects of that item id, so it must not be changed through one
        // object.
        item.m_oId = CGameWorld.GetApp().CreateId();
        item.m_pItem = proto;
        // The owner id is written both on the object and on its data record, so code that reads
        // either one sees the same host.
        item.m_iHostDataID = ownerDataId;
        item.QueryData().m_HostId = ownerDataId;
        return item;
    }

    public bool InitAll()
    {
        // The item tables load first, in this order. Later steps such as InitEnhanceOther and
        // LoadPetEggInfo look item ids up through Search, and LoadGeneralData links debris to
        // targets from earlier tables, so moving these steps down would make those checks fail.
        if (!LoadWeaponData())
        {
            IcLog.LogError("LoadWeaponData error.");
            return false;
        }
        if (!LoadArmorData())
        {
            IcLog.LogError("LoadArmorData error.");
            return false;
        }
        if (!LoadPotionData())
        {
            IcLog.LogError("LoadPotionData error.");
            return false;
        }
        if (!LoadStuffData())
        {
            IcLog.LogError("LoadStuffData error.");
            return false;
        }
        if (!LoadGeneralData())
        {
            IcLog.LogError("LoadGeneralData error.");
            return false;
        }

        // The enhance and polish tables fill fixed-size arrays and need no other table.
        if (!InitNewEnhanceInfo())
        {
            IcLog.LogError("LoadEnhanceData error.");
            return false;
        }
        if (!InitPolishedInfo())
        {
            IcLog.LogError("LoadPolished error.");
            return false;
        }
        // Object attributes must load before LoadTaoZhuangInfo and InitEnhanceOther, because both
        // resolve attribute ids through FindObjectAttr and fail when an id is missing.
        if (!InitObjectAttr())
        {
            IcLog.LogError("InitObjectAttr error");
            return false;
        }

        if (!InitEnhanceOther())
        {
            IcLog.LogError("InitEnhanceOther error.");
            return false; 
        }
        // Besides reading the suit rows, this step binds every item registered through
        // AddTmpTaoZhuang to its suit. It fails if any registered suit id has no row in the table.
        if (!LoadTaoZhuangInfo())
        {
            IcLog.LogError("InitTaoZhuang error.");
            return false;
        }
        if (!LoadHeChengProbablity())
        {
            IcLog.LogError("InitHeChengProbablity error.");
            return false;
        }
        if (!LoadEquipTuiJian())
        {
            IcLog.LogError("InitEquipTuiJian error");
            return false;
        }
        if (!InitVipShopData())
        {
            IcLog.LogError("InitVipShopData error.");
            return false;
        }
        if (!InitVipPower())
        {
            IcLog.LogError("InitVipPower error.");
            return false;
        }
        if (!InitVipCharge())
        {
            IcLog.LogError("InitVipCharge error.");
            return false;
        }
        if (!InitMaterialDefault())
        {
            IcLog.LogError("MaterialDefault Error.");
            return false;
        }
        if (!LoadLueDuoInfo())
        {
            IcLog.LogError("LoadLueDuo Error.");
            return false;
        }
        if (!LoadHeroShiLianInfo())
        {
            IcLog.LogError("LoadShiLian Error.");
            return false;
        }
        if (!InitHeiShi())
        {
            IcLog.LogError("LoadHeiSHi Error");
            return false;
        }
        if (!LoadPetEggInfo())
        {
            IcLog.LogError("LoadPetEggInfo Error");
            return false;
        }
        if (!LoadItemAdvance())
        {
            IcLog.LogError("evolutionitem Error");
            return false;
        }
        //7日热销
        if (!Init7DayHotSellingBonus())
        {
            IcLog.LogError("Init7DayHotSellingBonus Error");
            return false;
        }
        if (!LoadGemSlotData())
        {
            IcLog.LogError("InitGemData Error");
            return false;
        }
        if (!LoadGemExtraAddData())
        {
            IcLog.LogError("InitGemExtraAttrData Error");
            return false;
        }

        // Reached only when every loader succeeded. A failure ends the chain early, so every table
        // after the failing one stays empty.
        return true;
    }

    /// <summary>
    /// Award and activity tables are loaded apart from InitAll. The day, level and VIP package
    /// loaders treat negative award types as item ids and check them with Search, so the item
    /// prototypes must already be loaded. They also check hero awards against creature templates
    /// through the role manager's FindCreatureTP. Like InitAll, the first failure ends the chain.
    /// </summary>
    public bool InitAward()
    {
        if (!InitPvpAward())
        {
            IcLog.LogError("InitPvpAward error.");
            return false;
        }

        if (!InitDayAward())
        {
            IcLog.LogError("InitDayAward error.");
            return false;
        }

        if (!InitLvlAward())
        {
            IcLog.LogError("InitLevelAward error.");
            return false;
        }

        if (!InitVipLvlPkg())
        {
            IcLog.LogError("InitVipLvlPkg error.");
            return false;
        }

        if (!InitOnlineGift())
        {
            IcLog.LogError("InitOnlineGift error.");
            return false;
        }

        if(!InitDayConsumeData())
        {
            IcLog.LogError("InitDayConsumeData error.");
            return false;
        }
        if (!InitDailyChargeData())
        {
            IcLog.LogError("InitDailyChargeData error.");
            return false;
        }
        if (!InitGrowthPlanData())
        {
            IcLog.LogError("InitGrowthPlanData error.");
            return false;
        }
        if (!InitChargeItems())
        {
            IcLog.LogError("InitChargeItme error.");
            return false;
        }

        if (!Init7DayConsumeData())
        {
            IcLog.LogError("Init7DayConsumeData error.");
            return false;
        }
        if (!InitQiRiLiBao())
        {
            IcLog.LogError("Init QiTian LiBao Error");
            return false;
        }
        if (!InitQiRiHuoYue())
        {
            IcLog.LogError("Init QiTian huoyue Error");
            return false;
        }
        if (!InitQiriQianDao())
        {
            IcLog.LogError("Init QiTian qiandao Error");
            return false;
        }
        if (!InitConBuy())
        {
            IcLog.LogError("InitConBuy Error");
            return false;
        }
        if (!InitCollExchange())
        {
            IcLog.LogError("InitCollExchange Error");
            return false;
        }
        if (!InitGameAide())
        {
            IcLog.LogError("GameAide Error");
            return false;
        }
        //竞斗塔
        if (!InitArenaTowerAward())
        {
            IcLog.LogError("InitArenaTowerAward Error");
            return false;
        }
        if (!InitGemBuyTable())
        {
            IcLog.LogError("Gem_buy Error");
            return false;
        }
        if (!InitGemUseTable())
        {
            IcLog.LogError("Gem_use Error");
            return false;
        }
        return true;
    }

    bool LoadWeaponData()
    {
        // Only the EIS_ZS_Weapon index is reset here. Prototypes go through Append, which refuses
        // an id that is already stored.
        m_allZSWeapon.Clear();
        string szFileName = "otherdata/attrres/item/is_weapon";
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile(szFileName);
        if (csv == null)
        {
            return false;
        }
        // Every table loader starts the same way. It skips to the keyword "yinku", reads the
        // integer after it with NEXTLINE as the row count, and then loops for exactly that many
        // rows. A missing file, a missing keyword or an unreadable count returns false.
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        if (!csv.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int i = 0, tmp = 0;
        string szTmp;
        for (i = 0; i < iCount; ++i)
        {
            CIsItem pItem = new CIsItem();

            // Columns are read one value per call in a fixed order, so the column layout of
            // is_weapon must match this sequence exactly. Any value that cannot be read aborts the
            // whole load, not just the row.
            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))		//物品编号
            {
                return false;
            }
            // Item ids are stored as short, so table ids must fit that type to be found again
            // through Search, which takes an int.
            pItem.m_iItemID = (short)tmp;

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))//物品名字
            {
                return false;
            }
            pItem.Name = szTmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))		//使用等级
            {
                return false;
            }
            pItem.m_iUseLvl = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))		//物品类型
            {
                return false;
            }
            pItem.m_eType = (EIsType)tmp;
            // Only EIS_Weapon and EIS_ZS_Weapon rows are accepted. Any other type stops the load
            // with a warning rather than being skipped.
            if (pItem.m_eType != EIsType.EIS_Weapon && pItem.m_eType != EIsType.EIS_ZS_Weapon)
            {
                IcLog.LogWarning(string.Format("item {0} is not weapon.", pItem.m_iItemID));
                return false;
            }

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))		//物品品质
            {
                return false;
            }
            // Weapons set quality through SetQLvl, while the armor and general loaders assign
            // m_eQLvl directly from the column.
            pItem.SetQLvl(tmp);

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))		//装备位置
            {
                return false;
            }
            pItem.m_iZhuangBeiType = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//搜刮等级
            {
                return false;
            }
            pItem.m_iDropType = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//是否可以分解
            {
                return false;
            }
            pItem.m_bDecompose = tmp != 0 ? true : false;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//可否买
            {
                return false;
            }
            pItem.m_bShop = tmp != 0 ? true : false;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//可否卖
            {
                return false;
            }
            pItem.m_bSell = tmp != 0 ? true : false;

            pItem.m_bUseable = false;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//出售钱
            {
                return false;
            }
            pItem.m_iPrice = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//容量
            {
                return false;
            }
            // A capacity below 1 is raised to 1 and then multiplied by 300 to form the durability
            // range. Capacity 0 or 1 gives 0..300, and capacity 2 gives 0..600.
            if (tmp < 1)
            {
                tmp = 1;
            }
            tmp *= 300;
            pItem.m_oDurability.Range(0, tmp);

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//Role属性1
            {
                return false;
            }
            // Role attribute indexes must lie in [0, ERA_MAX). A value outside that range aborts
            // the load rather than being clamped.
            if (tmp < 0 || tmp >= (int)ERoleAttr.ERA_MAX)
            {
                IcLog.LogWarning(string.Format("item {0}, RoleAttr1 = {1} outOfRange.", pItem.m_iItemID, tmp));
                return false;
            }
            pItem.m_iRoleAttr1 = (short)tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//Role属性2
            {
                return false;
            }
            if (tmp < 0 || tmp >= (int)ERoleAttr.ERA_MAX)
            {
                IcLog.LogWarning(string.Format("item {0}, RoleAttr2 = {1} outOfRange.", pItem.m_iItemID, tmp));
                return false;
            }
            pItem.m_iRoleAttr2 = (short)tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//属性数1
            {
                return false;
            }
            pItem.m_iAttrNum1 = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//属性数2
            {
                return false;
            }
            pItem.m_iAttrNum2 = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))//随机强度1_min
            {
                return false;
            }
            pItem.m_oRandStrength1.Min = tmp;
            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))//随机强度1_max
            {
                return false;
            }
            pItem.m_oRandStrength1.Max = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))//随机强度2_min
            {
                return false;
            }
            pItem.m_oRandStrength2.Min = tmp;
            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))//随机强度2_max
            {
                return false;
            }
            pItem.m_oRandStrength2.Max = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))//套装
            {
                return false;
            }
            // SetTaoZhuang can reject the suit value, which fails the whole weapon load.
            if (!pItem.SetTaoZhuang((short)tmp))
            {
                return false;
            }

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))//模型地址
            {
                return false;
            }
            pItem.DisplayPic = szTmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iShowType = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iShowIndex = tmp;

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))//地上物造型
            {
                return false;
            }
            pItem.GroudPrefab = szTmp;

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))//搜索音效
            {
                return false;
            }
            pItem.m_strDropSound = szTmp;

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))//拾取音效
            {
                return false;
            }
            pItem.m_strPickSound = szTmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//使用冷却时间
            {
                return false;
            }
            pItem.m_iUseTime = tmp;


            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//专属职业
            {
                return false;
            }
            pItem.m_iMetier = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//名刻最大值
            {
                return false;
            }
            // The absolute value is stored, so a negative column value counts as its magnitude: -5
            // becomes 5.
            pItem.m_iMingKeMax = Mathf.Abs(tmp);

            // LoadSameInfo reads further columns from the same row; the description and category
            // columns follow it.
            if (!pItem.LoadSameInfo(csv))
            {
                return false;
            }

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))//说明
            {
                return false;
            }
            pItem.Description = szTmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iCategory = tmp;

            // The result of Append is not checked. A duplicate id is logged and that row's
            // prototype is dropped, while loading goes on with the next row.
            Append(pItem);

            //记录转生武器
            if (pItem.m_eType == EIsType.EIS_ZS_Weapon)
            {
                // The metier key keeps only the first EIS_ZS_Weapon row read for each metier.
                if (!m_allZSWeapon.ContainsKey((int)pItem.m_iMetier))
                {
                    m_allZSWeapon.Add((int)pItem.m_iMetier, pItem);
                }
            }

            csv.NextLine();
        }

        if (i != iCount)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Reads is_armor with the same header and row pattern as LoadWeaponData but without a type
    /// check, so any item type can come from this table, including pet eggs.
    /// </summary>
    bool LoadArmorData()
    {
        string szFileName = "otherdata/attrres/item/is_armor";
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile(szFileName);
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        if (!csv.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int i = 0, tmp = 0;
        string szTmp;
        for (i = 0; i < iCount; ++i)
        {
            CIsItem pItem = new CIsItem();

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))		//物品编号
            {
                return false;
            }
            pItem.m_iItemID = (short)tmp;

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))//物品名字
            {
                return false;
            }
            pItem.Name = szTmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))		//使用等级
            {
                return false;
            }
            pItem.m_iUseLvl = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))		//物品类型
            {
                return false;
            }
            pItem.m_eType = (EIsType)tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))		//物品品质
            {
                return false;
            }
            pItem.m_eQLvl = (EIsQuality)tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))		//装备位置
            {
                return false;
            }
            pItem.m_iZhuangBeiType = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//搜刮等级
            {
                return false;
            }
            pItem.m_iDropType = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//是否可以分解
            {
                return false;
            }
            pItem.m_bDecompose = tmp != 0 ? true : false;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//可否买
            {
                return false;
            }
            pItem.m_bShop = tmp != 0 ? true : false;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//可否卖
            {
                return false;
            }
            pItem.m_bSell = tmp != 0 ? true : false;

            pItem.m_bUseable = false;
            // Durability starts as 0..1 and is then replaced by the range set from the capacity
            // column below.
            pItem.m_oDurability.Min = 0;
            pItem.m_oDurability.Max = 1;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//出售钱
            {
                return false;
            }
            pItem.m_iPrice = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//容量
            {
                return false;
            }    
            if (tmp < 1)
            {
                tmp = 1;
            }
            
            // Types at or above EIS_Shop in the enum always get durability 0..1, whatever the
            // column says. Lower types multiply the floored capacity by 300, so capacity 3 gives
            // 0..900.
            if ((int)pItem.m_eType >= (int)EIsType.EIS_Shop)
            {
                tmp = 1;
            }
            else
            {
                tmp *= 300;
            }

            pItem.m_oDurability.Range(0, tmp);

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//Role属性1
            {
                return false;
            }
            if (tmp < 0 || tmp >= (int)ERoleAttr.ERA_MAX)
            {
                IcLog.LogWarning(string.Format("item {0}, RoleAttr1 = {1} outOfRange.", pItem.m_iItemID, tmp));
                return false;
            }
            pItem.m_iRoleAttr1 = (short)tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//Role属性2
            {
                return false;
            }
            if (tmp < 0 || tmp >= (int)ERoleAttr.ERA_MAX)
            {
                IcLog.LogWarning(string.Format("item {0}, RoleAttr2 = {1} outOfRange.", pItem.m_iItemID, tmp));
                return false;
            }
            pItem.m_iRoleAttr2 = (short)tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//属性数1
            {
                return false;
            }
            pItem.m_iAttrNum1 = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//属性数2
            {
                return false;
            }
            pItem.m_iAttrNum2 = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))//随机强度1_min
            {
                return false;
            }
            pItem.m_oRandStrength1.Min = tmp;
            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))//随机强度1_max
            {
                return false;
            }
            pItem.m_oRandStrength1.Max = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))//随机强度2_min
            {
                return false;
            }
            pItem.m_oRandStrength2.Min = tmp;
            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))//随机强度2_max
            {
                return false;
            }
            pItem.m_oRandStrength2.Max = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))//套装
            {
                return false;
            }
            if (!pItem.SetTaoZhuang((short)tmp))
            {
                return false;
            }

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))//模型地址
            {
                return false;
            }
            pItem.DisplayPic = szTmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iShowType = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iShowIndex = tmp;

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))//地上物造型
            {
                return false;
            }
            pItem.GroudPrefab = szTmp;

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))//搜索音效
            {
                return false;
            }
            pItem.m_strDropSound = szTmp;

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))//拾取音效
            {
                return false;
            }
            pItem.m_strPickSound = szTmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//专属职业
            {
                return false;
            }
            pItem.m_iMetier = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//名刻最大值
            {
                return false;
            }
            pItem.m_iMingKeMax = Mathf.Abs(tmp);

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // One column carries two meanings. For EIS_PET_EGG rows it goes into m_iVNum0, which
            // GetRideByEgg later uses as the EPetEggIndex; for all other rows it is the use
            // cooldown.
            if (pItem.m_eType == EIsType.EIS_PET_EGG)
            {
                pItem.m_iVNum0 = tmp;//宠物蛋有多少个
            }
            else
            {
                pItem.m_iUseTime = tmp;//使用冷却时间
            }

            if (!pItem.LoadSameInfo(csv))
            {
                return false;
            }

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))//说明
            {
                return false;
            }
            pItem.Description = szTmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iCategory = tmp;

            Append(pItem);

            csv.NextLine();
        }

        if (i != iCount)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Potions have a maximum use level column, are always marked usable, and get no capacity
    /// floor: the durability maximum equals the capacity column as read.
    /// </summary>
    bool LoadPotionData()
    {
        string szFileName = "otherdata/attrres/item/is_potion";
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile(szFileName);
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        if (!csv.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int i = 0, tmp = 0;
        string szTmp;
        for (i = 0; i < iCount; ++i)
        {
            CIsItem pItem = new CIsItem();

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))		//物品编号
            {
                return false;
            }
            pItem.m_iItemID = (short)tmp;

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))//物品名字
            {
                return false;
            }
            pItem.Name = szTmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))		//使用等级
            {
                return false;
            }
            pItem.m_iUseLvl = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))		//Last使用等级
            {
                return false;
            }
            pItem.m_iUseMaxLvl = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))		//物品类型
            {
                return false;
            }
            pItem.m_eType = (EIsType)tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))		//物品品质
            {
                return false;
            }
            pItem.SetQLvl(tmp);

            pItem.m_bUseable = true;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//是否可以分解
            {
                return false;
            }
            pItem.m_bDecompose = tmp != 0 ? true : false;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//可否买
            {
                return false;
            }
            pItem.m_bShop = tmp != 0 ? true : false;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))//回复量*10
            {
                return false;
            }
            pItem.m_iVNum0 = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//容量
            {
                return false;
            }
            pItem.m_iCapacity = tmp;
            pItem.m_oDurability.Min = 0;
            pItem.m_oDurability.Max = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//可否卖
            {
                return false;
            }
            pItem.m_bSell = tmp != 0 ? true : false;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//出售钱
            {
                return false;
            }
            pItem.m_iPrice = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))//脚本 Id
            {
                return false;
            }
            pItem.m_iScript = tmp;

            //物品使用冷却时间
            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD)) //申请使用冷却时间
            {
                return false;
            }
            // Two cooldowns are kept here, the requested one and a special one; a separate
            // use-time column comes later in the row.
            pItem.m_iCoolDown = tmp;
            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD)) //特殊冷却时间
            {
                return false;
            }
            pItem.m_iTeShuCoolDown = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iShowRoman = tmp;

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))//贴图
            {
                return false;
            }
            pItem.DisplayPic = szTmp;

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))//地上物造型
            {
                return false;
            }
            pItem.GroudPrefab = szTmp;

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))//搜索音效
            {
                return false;
            }
            pItem.m_strDropSound = szTmp;

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))//拾取音效
            {
                return false;
            }
            pItem.m_strPickSound = szTmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//使用冷却时间
            {
                return false;
            }
            pItem.m_iUseTime = tmp;

            if (!pItem.LoadSameInfo(csv))
            {
                return false;
            }

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))//说明
            {
                return false;
            }
            pItem.Description = szTmp;

            Append(pItem);

            csv.NextLine();
        }

        if (i != iCount)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Stuff rows put the type column before the use level, unlike the other item tables. Every
    /// stuff item is set sellable and not directly usable, whatever the table says.
    /// </summary>
    bool LoadStuffData()
    {
        string szFileName = "otherdata/attrres/item/is_stuff";
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile(szFileName);
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        if (!csv.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int i = 0, tmp = 0;
        string szTmp;
        for (i = 0; i < iCount; ++i)
        {
            CIsItem pItem = new CIsItem();

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))		//物品编号
            {
                return false;
            }
            pItem.m_iItemID = (short)tmp;

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))//物品名字
            {
                return false;
            }
            pItem.Name = szTmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))		//物品类型
            {
                return false;
            }
            pItem.m_eType = (EIsType)tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))		//使用等级
            {
                return false;
            }
            pItem.m_iUseLvl = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))		//锻造等级
            {
                return false;
            }
            pItem.m_iSmithingLvl = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))		//物品品质
            {
                return false;
            }
            pItem.SetQLvl(tmp);

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))		//装备位置
            {
                return false;
            }
            pItem.m_iZhuangBeiType = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//搜刮等级
            {
                return false;
            }
            pItem.m_iDropType = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//V0--子物品Id
            {
                return false;
            }
            // V0 to V2 are general values whose meaning depends on the item type. In this class,
            // TryUseItem reads V0 and V1 and GetPlayerItem reads all three.
            pItem.m_iVNum0 = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//V1--
            {
                return false;
            }
            pItem.m_iVNum1 = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//V2
            {
                return false;
            }
            pItem.m_iVNum2 = tmp;

            pItem.m_bUseable = false;
            pItem.m_bSell = true;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//可否分解
            {
                return false;
            }
            pItem.m_bDecompose = tmp != 0 ? true : false;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//可否买
            {
                return false;
            }
            pItem.m_bShop = tmp != 0 ? true : false;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//容量
            {
                return false;
            }
            // A capacity below 1 becomes 1. It is used unscaled, both as m_iCapacity and as the
            // durability maximum.
            if (tmp < 1)
            {
                tmp = 1;
            }
            pItem.m_iCapacity = tmp;
            pItem.m_oDurability.Min = 0;
            pItem.m_oDurability.Max = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//出售钱
            {
                return false;
            }
            pItem.m_iPrice = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))//脚本 Id
            {
                return false;
            }
            pItem.m_iScript = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))//罗马
            {
                return false;
            }
            pItem.m_iShowRoman = tmp;

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))//贴图
            {
                return false;
            }
            pItem.DisplayPic = szTmp;

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))//地上物造型
            {
                return false;
            }
            pItem.GroudPrefab = szTmp;

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))//搜索音效
            {
                return false;
            }
            pItem.m_strDropSound = szTmp;

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))//拾取音效
            {
                return false;
            }
            pItem.m_strPickSound = szTmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//使用冷却时间
            {
                return false;
            }
            pItem.m_iUseTime = tmp;

            if (!pItem.LoadSameInfo(csv))
            {
                return false;
            }

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))//说明
            {
                return false;
            }
            pItem.Description = szTmp;

            Append(pItem);

            csv.NextLine();
        }

        if (i != iCount)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Reads is_general, the last item table. Debris rows are linked to their target items as they
    /// are read, and all debris targets are checked once the table is complete.
    /// </summary>
    bool LoadGeneralData()
    {
        string szFileName = "otherdata/attrres/item/is_general";
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile(szFileName);
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        if (!csv.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int i = 0, tmp = 0;
        string szTmp;
        for (i = 0; i < iCount; ++i)
        {
            CIsItem pItem = new CIsItem();

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))		//物品编号
            {
                return false;
            }
            pItem.m_iItemID = (short)tmp;

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))//物品名字
            {
                return false;
            }
            pItem.Name = szTmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))		//使用等级
            {
                return false;
            }
            pItem.m_iUseLvl = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))		//上限使用等级
            {
                return false;
            }
            pItem.m_iUseMaxLvl = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))		//物品类型
            {
                return false;
            }
            pItem.m_eType = (EIsType)tmp;
            // Debris rows are remembered before they are appended, so their target ids can be
            // checked after the whole file has been read.
            if (pItem.m_eType == EIsType.EIS_ITEM_DEBRIS)
            {
                m_tmpDebris.Add(pItem);
            }

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))		//物品品质
            {
                return false;
            }
            pItem.m_eQLvl = (EIsQuality)tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))		//锻造等级
            {
                return false;
            }
            pItem.m_iSmithingLvl = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//可否卖
            {
                return false;
            }
            pItem.m_bSell = tmp != 0 ? true : false;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//可否使用
            {
                return false;
            }
            pItem.m_bUseable = tmp != 0 ? true : false;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//可否使用前缀
            {
                return false;
            }
            // The prefix column works as two flags. 0 clears copy use, 1 sets copy use, 2 sets
            // guild use, and 3 sets both. A value leaves the flag it does not mention at whatever
            // the new prototype started with.
            if (tmp == 0)
            {
                pItem.m_bUseableCopy = false;
            }
            if (tmp == 1 || tmp == 3)
            {
                pItem.m_bUseableCopy = true;
            }
            if (tmp == 2 || tmp == 3)
            {
                pItem.m_bUseableGuild = true;
            }

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//可否分解
            {
                return false;
            }
            pItem.m_bDecompose = tmp != 0 ? true : false;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//可否买
            {
                return false;
            }
            pItem.m_bShop = tmp != 0 ? true : false;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//容量
            {
                return false;
            }
            // Two capacity columns follow. The first is stored as read in m_iCapacity; the second,
            // floored at 1, becomes the durability maximum.
            pItem.m_iCapacity = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//容量
            {
                return false;
            }
            if (tmp < 1)
            {
                tmp = 1;
            }
            pItem.m_oDurability.Min = 0;
            pItem.m_oDurability.Max = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//出售钱
            {
                return false;
            }
            pItem.m_iPrice = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))//V0
            {
                return false;
            }
            pItem.m_iVNum0 = tmp;
            // A debris item names its target in V0. If that target is already loaded, from an
            // earlier table or an earlier row of this one, it is told which debris id it needs.
            // Targets that appear later in this file are not linked by this step.
            if (pItem.m_eType == EIsType.EIS_ITEM_DEBRIS)
            {
                CIsItem debrisItem = Search(pItem.m_iVNum0);
                if (debrisItem != null)
                {
                    debrisItem.SetNeedDebrisTypeId(pItem.m_iItemID);
                }
            }

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))//V1
            {
                return false;
            }
            pItem.m_iVNum1 = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))//V2
            {
                return false;
            }
            pItem.m_iVNum2 = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))//脚本 Id
            {
                return false;
            }
            pItem.m_iScript = tmp;

            //物品使用冷却时间
            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iCoolDown = tmp;
            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD)) //特殊冷却时间
            {
                return false;
            }
            pItem.m_iTeShuCoolDown = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))//罗马
            {
                return false;
            }
            pItem.m_iShowRoman = tmp;

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))//贴图
            {
                return false;
            }
            pItem.DisplayPic = szTmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))//公共冷却时间
            {
                return false;
            }
            pItem.m_iGongGongCoolDown = tmp;

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))//地上物造型
            {
                return false;
            }
            pItem.GroudPrefab = szTmp;

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))//搜索音效
            {
                return false;
            }
            pItem.m_strDropSound = szTmp;

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))//拾取音效
            {
                return false;
            }
            pItem.m_strPickSound = szTmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//使用冷却时间
            {
                return false;
            }
            pItem.m_iUseTime = tmp;

            if (!pItem.LoadSameInfo(csv))
            {
                return false;
            }

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))//说明
            {
                return false;
            }
            pItem.Description = szTmp;

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))//榻榻米说明
            {
                return false;
            }
            pItem.ChuChuDescribe = szTmp;

            Append(pItem);

            csv.NextLine();
        }

        //这里需要检查所有合成碎片的物品Id
        for (i = 0; i < m_tmpDebris.Count; i++)
        {
            // This check runs only after every row is in, so a debris row may point at an item
            // listed further down. Any target that is still missing fails the whole load.
            CIsItem item = CGameWorld.GetItemManager().Search(m_tmpDebris[i].m_iVNum0);
            if (item == null)
            {
                IcLog.LogError(string.Format("cant not find Item id={0}", m_tmpDebris[i].m_iVNum0));
                return false;
            }
        }

        return true;
    }
    //插入物品
    public bool Append(CIsItem pItem)
    {
        // A null item is refused before any lookup.
        if (!pItem)
        {
            return false;
        }
        // A duplicate id is logged and rejected, and the prototype already stored is kept.
        if (Search(pItem.m_iItemID))
        {
            IcLog.LogError(string.Format("item duplicate,id={0}", pItem.m_iItemID));
            return false;
        }

        // CountPart runs before the item is stored, so every prototype in the table has had it
        // called once.
        pItem.CountPart();
        m_oItems[pItem.m_iItemID] = pItem;
        return true;
    }

    //删除物品
    public void Delete(int iItemID)
    {
        // Removing an id that is not stored does nothing, which is how SortedList.Remove behaves.
        m_oItems.Remove(iItemID);
    }

    //查找物品
    public CIsItem Search(int iItemID)
    {
        // Ids below 1 return null without a lookup. An unknown id also yields null, because
        // TryGetValue leaves the out value at its default.
        if (iItemID < 1)
        {
            return null;
        }

        CIsItem pItem = null;
        m_oItems.TryGetValue(iItemID, out pItem);
        return pItem;
    }

    public CIsItem GetPlayerItem(CIsItem pItem)
    {
        if (pItem == null || pItem.m_eType != EIsType.EIS_Player)
        {
            return null;
        }
        int id;
        // An EIS_Player item holds three variant ids. Metier 2 picks V1, metier 3 picks V2, and
        // every other metier picks V0. The chosen id is then looked up as a prototype, so the
        // result is null when that id is 0 or not loaded.
        int iRole = CGameWorld.FightRole().GetAttr((int)ERoleAttr.ERA_Metier);
        if (iRole == 2)
        {
            id = pItem.m_iVNum1;
        }
        else if (iRole == 3)
        {
            id = pItem.m_iVNum2;
        }
        else
        {
            id = pItem.m_iVNum0;
        }
        return CGameWorld.GetItemManager().Search(id);
    }

    public bool Find(int iItemID)
    {
        // Unlike Search, this also answers for ids below 1 and reports only whether an id is
        // present.
        return m_oItems.ContainsKey(iItemID);
    }

    public void Clear()
    {
        // Only the item prototypes and object attributes are cleared; every other table keeps its
        // contents.
        m_oItems.Clear();
        ClearObjectAttr();
    }

    public List<CIsItem> GetZSWeaponItems()
    {
        // A new list is built on each call, so callers can change it without touching the stored
        // index.
        List<CIsItem> ret = new List<CIsItem>();
        foreach (CIsItem it in m_allZSWeapon.Values)
        {
            ret.Add(it);
        }
        return ret;
    }

    public int Count()
    {
        return m_oItems.Count;
    }

    public bool LoadHeChengProbablity()
    {
        string szFileName = "otherdata/attrres/item/hecheng_probability";
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile(szFileName);
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        if (!csv.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        string szTmp = null;
        for (int i = 0; i < iCount; i++)
        {
            int tmp = 0;
            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            stHeChengProbablity sthechengpro = new stHeChengProbablity();
            sthechengpro.m_iType = tmp;
            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            sthechengpro.m_iProbablity = tmp;

            // Each type may appear only once, because Dictionary.Add throws on a repeated key
            // instead of returning false.
            m_ohechengPro.Add(sthechengpro.m_iType, sthechengpro);
            csv.NextLine();
        }
        return true;
    }
    public int GetHeChengProbablity(int iType)
    {
        stHeChengProbablity probablity;
        if(m_ohechengPro.TryGetValue(iType, out probablity))
        {
            return probablity.m_iProbablity;
        }
        // -1 marks a type with no row, which keeps it apart from a listed probability of 0.
        return -1;
    }
    void ClearObjectAttr()
    {
        m_ObjectAttr.Clear();
    }

    bool InitObjectAttr()
    {
        int tmp = 0;
        // Reads is_attr_0 through is_attr_3 in turn into the single m_ObjectAttr table.
        for (int h = 0; h < 4; h++)
        {
            string szFileName = "otherdata/attrres/item/is_attr_" + h;
            IcCSVFile csv = CGameWorld.GetResources().GetCSVFile(szFileName);
            if (csv == null)
            {
                return false;
            }
            if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
            {
                return false;
            }
            int iCount = 0;
            // Here the count is read without ending the line. One more integer then ends the
            // header line and is discarded. A count below 1 fails the load.
            if (!csv.TextGetInt(out iCount, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (iCount < 1)
            {
                return false;
            }

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTLINE))
            {
                return false;
            }

            CIsObjectAttr pAttr = null;
            string szTmp = null;
            for (int i = 0; i < iCount; ++i)
            {
                pAttr = new CIsObjectAttr();

                if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//物品属性id
                {
                    return false;
                }
                // Id, level, max level and group are narrowed to short, so the table's values must
                // fit that type.
                pAttr.m_iId = (short)tmp;

                if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//物品属性等级
                {
                    return false;
                }
                pAttr.m_iLvl = (short)tmp;

                if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//物品属性上限
                {
                    return false;
                }
                pAttr.m_iMaxLvl = (short)tmp;

                if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//物品属性组
                {
                    return false;
                }
                pAttr.m_iGroup = (short)tmp;

                if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))//属性数值范围_min
                {
                    return false;
                }
                pAttr.m_iAttrNum.Min = tmp;
                if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))//属性数值范围_max
                {
                    return false;
                }
                pAttr.m_iAttrNum.Max = tmp;

                if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))//属性名称
                {
                    return false;
                }
                pAttr.m_szName = szTmp;

                if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//物品属性id
                {
                    return false;
                }
                pAttr.m_iIndex = tmp;
                // m_iIndex is assigned before the range check, but a value outside [0, ERA_MAX)
                // fails the load. Every stored attribute therefore has a valid role attribute
                // index.
                if (tmp < 0 || tmp >= (int)ERoleAttr.ERA_MAX)
                {
                    IcLog.LogError(string.Format("item role attr(={0}) out of bound", tmp));
                    return false;
                }

                if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))//物品属性说明
                {
                    return false;
                }
                pAttr.m_szDescription = szTmp;

                if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))	//属性信息
                {
                    return false;
                }
                pAttr.m_eAttrInfo = (EAttrInfo)tmp;

                // Ids must be unique across all four files, not only within one. The error names
                // the file where the repeat was found.
                if (FindObjectAttr(pAttr.m_iId) != null)
                {
                    IcLog.LogError(string.Format("ObjectAttr duplicate id={0}, fileName={1}", pAttr.m_iId, szFileName));
                    return false;
                }
                m_ObjectAttr[pAttr.m_iId] = pAttr;

                csv.NextLine();
            }
        }

        return true;
    }

    public CIsObjectAttr FindObjectAttr(int id)
    {
        // Negative ids are looked up by their magnitude, so -12 and 12 find the same attribute.
        // The id is then narrowed to short to match the key type.
        if (id < 0)
        {
            id = -id;
        }

        CIsObjectAttr pAttr = null;
        m_ObjectAttr.TryGetValue((short)id, out pAttr);

        return pAttr;
    }
    //套装属性
    public bool LoadTaoZhuangInfo()
    {
        string szFileName = "otherdata/attrres/item/taozhuang";
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile(szFileName);
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        if (!csv.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int tmp = 0;
        string szTmp = null;
        stTaoZhuang pInst;
        for (int i = 0; i < iCount; i++)
        {
            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // A repeated suit id stops the load without writing a log message.
            if (GetTaoZhuang(tmp) != null)
            {
                return false;
            }

            pInst = new stTaoZhuang();
            pInst.m_iId = tmp;
            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pInst.m_strName = szTmp;
            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pInst.m_strFirstName = szTmp;
            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pInst.m_strTitleName = szTmp;

            if (!csv.TextGetInt(out pInst.m_iHuoDongNum, IcCSVFile.NEXTWORD)) // 活动表标记
            {
                return false;
            }

            // Each suit has three attribute slots. A value of 0 or less leaves the slot null. A
            // positive value must name a loaded object attribute; that attribute's minimum becomes
            // the slot's fixed value, tagged with this suit id.
            for (int k = 0; k < 3; k++)
            {
                pInst.m_pInfo[k] = null;
                if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                if (tmp > 0)
                {
                    CIsObjectAttr pAttr = FindObjectAttr(tmp);
                    if (pAttr == null)
                    {
                        IcLog.LogWarning(string.Format("LoadTaoZhuangInfo error, arrt not found. taozhuan id={0},iAttrId={1}", pInst.m_iId, tmp));
                        return false;
                    }
                    CIsAttrData pData = new CIsAttrData();
                    pData.SetAttr(pAttr.m_iAttrNum.Min, pAttr, 0);
                    pData.m_iTaoZhuangId = pInst.m_iId;
                    pInst.m_pInfo[k] = pData;
                }
            }

            m_oTaoZhuang.Add(pInst.m_iId, pInst);
            csv.NextLine();
        }
        stTaoZhuang tz = null;
        // After all suits are read, every item registered through AddTmpTaoZhuang is pointed at
        // its suit object. A registered id with no row fails the load, so the item data and the
        // suit table must agree.
        foreach (KeyValuePair<short, List<CIsItem>> kp in m_oTmpTaoZhuang)
        {
            tz = GetTaoZhuang(kp.Key);
            if (tz != null)
            {
                for (int i = 0; i < kp.Value.Count; i++)
                {
                    kp.Value[i].m_pTaoZhuang = tz;
                }
            }
            else
            {
                IcLog.LogError(string.Format("error can't find taozhuangId={0}!", kp.Key));
                return false;
            }
        }
        return true;
    }
    private stTaoZhuang GetTaoZhuang(int iId)
    {
        stTaoZhuang tz;
        m_oTaoZhuang.TryGetValue(iId, out tz);
        return tz;
    }
    public bool AddTmpTaoZhuang(CIsItem item, short iId)
    {
        if (item == null)
        {
            return false;
        }
        // The list for a suit id is created with its first item, and later items are appended in
        // call order. A null item is refused.
        if (m_oTmpTaoZhuang.ContainsKey(iId))
        {
            m_oTmpTaoZhuang[iId].Add(item);
        }
        else
        {

            List<CIsItem> itms = new List<CIsItem>();
            itms.Add(item);
            m_oTmpTaoZhuang[iId] = itms;
        }
        return true;
    }
    public List<List<CIsItem>> GetTaoZhuangItem(short iId)
    {
        if (m_oTmpTaoZhuang.ContainsKey(iId))
        {
            List<List<CIsItem>> ret = new List<List<CIsItem>>();
            // For a known suit id this always returns four buckets, one for each suit index 0 to
            // 3. Items whose index is outside that range are logged and left out. An unknown suit
            // id gives null rather than empty buckets.
            for (int i = 0; i < 4; ++i)
            {
                ret.Add(new List<CIsItem>());//加入4个排列来盛放某种类型的装备
            }
            CIsItem tmpItm = null;
            List<CIsItem> tmp = m_oTmpTaoZhuang[iId];
            for (int i = 0; i < tmp.Count; i++)
            {
                tmpItm = tmp[i];//tmpItm 为一个装备
                if (tmpItm != null)
                {
                    int index = tmpItm.GetTaoZhuangIndex(); //如是套装，写入对应的索引
                    if (index >= 0 && index < 4)
                    {
                        ret[index].Add(tmpItm);
                    }
                    else
                    {
                        IcLog.LogError(string.Format("{0} 套装索引出错了啊！！", tmpItm.Name));
                    }
                }
            }
            return ret;
        }
        return null;
    }
    //==========================================================================================
    //装备推荐表
    public bool LoadEquipTuiJian()
    {
        string szFileName = "otherdata/attrres/item/tuijian";
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile(szFileName);
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        if (!csv.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        stEquipTuiJian pEquipTuiJian;
        int tmpItmId = 0;
        int ieCount = 0;
        for (int i = 0; i < iCount; i++)
        {
            pEquipTuiJian = new stEquipTuiJian();
            if (!csv.TextGetInt(out pEquipTuiJian.m_iEquipType, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!csv.TextGetInt(out pEquipTuiJian.m_iRoleType, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // Each row is an equip type, a role type, a count, and then that many item ids, so
            // rows can differ in length.
            if (!csv.TextGetInt(out ieCount, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            pEquipTuiJian.m_iCount = ieCount;
            List<int> items = new List<int>();
            for (int j = 0; j < ieCount; j++)
            {
                if (!csv.TextGetInt(out tmpItmId, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                items.Add(tmpItmId);
            }
            pEquipTuiJian.m_items = items;
            m_equipTuiJianItems.Add(pEquipTuiJian);
            csv.NextLine();
        }
        return true;
    }
    public List<int> GetEquipTuiJianItems(int iEquipType, int iRoleType)
    {
        List<int> items = new List<int>();
        for (int i = 0, length = m_equipTuiJianItems.Count; i < length; i++)
        {
            // The first row that matches both types wins, and the stored list itself is returned,
            // not a copy. With no match, a new empty list comes back.
            if (m_equipTuiJianItems[i].m_iEquipType == iEquipType && m_equipTuiJianItems[i].m_iRoleType == iRoleType)
            {
                items = m_equipTuiJianItems[i].m_items;
                break;
            }
        }
        return items;
    }
    /// <summary>
    /// Returns the recommendations from the current item to the end of the list. With [10, 20, 30,
    /// 40] and current 20, the backward walk collects 40, 30, 20 and the reverse gives [20, 30,
    /// 40]. If the current item is not in the list, or no row matches, the result holds only that
    /// item.
    /// </summary>
    public List<int> GetEquipTuiJianItems(int icurrentTypeId, int iEquipType, int iRoleType)
    {
        List<int> temp = GetEquipTuiJianItems(iEquipType, iRoleType);
        List<int> showItems = new List<int>();
        if (!IsExistInItems(icurrentTypeId, temp))
        {
            showItems.Add(icurrentTypeId);
        }
        else
        {
            for (int j = temp.Count - 1; j >= 0; j--)
            {
                if (icurrentTypeId == temp[j])
                {
                    showItems.Add(temp[j]);
                    break;
                }
                showItems.Add(temp[j]);
            }
            showItems.Reverse();
        }
        return showItems;
    }
    private bool IsExistInItems(int iCurrentTypeId, List<int> items)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (iCurrentTypeId == items[i])
            {
                return true;
            }
        }
        return false;
    }
    bool InitNewEnhanceInfo()
    {
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/item/enhanceinfo");
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int count = 0;
        if (!csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        // The table must have exactly 100 rows.
        if (count != 100)
        {
            return false;
        }
        int tmp = 0;
        stNewEnhanceInfo info = null;
        for (int i = 0; i < count; i++)
        {
            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // Each row's first column must equal its position, 1 to 100, so the order of rows in
            // the file fixes the level index.
            if ((i + 1) != tmp)
            {
                return false;
            }
            // Each row then carries six groups of five values, one group for each enhance type 0
            // to 5: item id, item count, value, coefficient and base luck.
            for (int j = 0; j < 6; j++)
            {
                info = new stNewEnhanceInfo();

                if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                info.m_iItemId = tmp;

                if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                info.m_iItemCount = tmp;

                if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                info.m_iValue = tmp;

                if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                info.m_iCoef = tmp;

                if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                info.m_iBaseLuck = (short)tmp;

                m_oNewEnhanceInfo[i, j] = info;
            }
            csv.NextLine();
        }
        return true;
    }

    public stNewEnhanceInfo GetNewEnhanceInfo(CIsItem pItem, int iLevel)
    {
        // iLevel is the 0-based level index, valid from 0 to 99. The item's enhance type picks the
        // column and must be 0 to 5; otherwise the result is null.
        if (iLevel < 0 || iLevel >= 100 || pItem == null)
        {
            return null;
        }
        int indexType = (int)pItem.GetEnhanceType();
        if (indexType < 0 || indexType >= 6)
        {
            return null;
        }

        return m_oNewEnhanceInfo[iLevel, indexType];
    }

    /// <summary>
    /// Totals what the current enhancement rank has already cost, over level indexes 0 to curRank -
    /// 1. For each positive coefficient it adds (level + 1) * coefficient to the result: at rank 3
    /// with coefficient 2 on every level, that is 1*2 + 2*2 + 3*2 = 12. Material counts are added
    /// onto the caller's iMeterNum rather than replacing it, so callers should pass 0 in to get a
    /// plain total.
    /// </summary>
    public int GetStrengthItemConsume(CIsObject pObject, ref int iMeterId, ref int iMeterNum)
    {
        if (pObject == null)
        {
            return 0;
        }
        CIsItem pItem = pObject.QueryItem();
        CIsData pData = pObject.QueryData();
        if (pItem == null || pData == null)
        {
            return 0;
        }
        int curRank = pData.GetAttr((int)ERoleAttr.ERA_StrengthPoint);
        // Rank 0 has nothing to total, and a rank of 100 or more falls outside the table. Both
        // return 0 and leave the ref values unchanged.
        if (curRank < 1 || curRank >= 100)
        {
            return 0;
        }
        int indexType = (int)pItem.GetEnhanceType();
        if (indexType < 0 || indexType >= 6)
        {
            return 0;
        }
        // Purple items of a strengthenable type add m_iValue for each level instead of
        // m_iItemCount, so the same table row gives different material totals by quality.
        bool bPtZhuangbei = CItemDefine.IsStrengthType(pItem.m_eType) && pItem.m_eQLvl == EIsQuality.EIS_Purple;
        int iUseLvl = pItem.m_iUseLvl;
        int iQLvl = (int)pItem.m_eQLvl;
        int iStrength = 0;
        stNewEnhanceInfo info = null;
        for (int i = 0; i < curRank; i++)
        {
            info = m_oNewEnhanceInfo[i, indexType];
            if (info == null)
            {
                continue;
            }
            if (info.m_iCoef > 0)
            {
                iStrength += (i + 1) * info.m_iCoef;
            }
            // iMeterId is overwritten on every level, even with 0 or a negative id, so only the
            // last level's id remains. Counts are added only for levels whose id is positive.
            iMeterId = info.m_iItemId;
            if (iMeterId > 0)
            {
                if (bPtZhuangbei)
                {
                    iMeterNum += info.m_iValue;
                }
                else
                {
                    iMeterNum += info.m_iItemCount;
                }
            }
        }

        return iStrength;
    }

    /// <summary>
    /// Gives the same totals as GetStrengthItemConsume, but for the next iAddLvl levels, indexes
    /// curRank to curRank + iAddLvl - 1. At rank 5 with iAddLvl 2 and coefficient 3 the result is
    /// 6*3 + 7*3 = 39. It returns -1 for a null object, a missing item or data record, or an
    /// iAddLvl below 1. It returns 0 when curRank + iAddLvl reaches 100 or when the enhance type is
    /// out of range.
    /// </summary>
    public int GetStrengthNeed(CIsObject pObject, ref int iMeterId, ref int iMeterNum, int iAddLvl)
    {
        if (pObject == null || iAddLvl < 1)
        {
            return -1;
        }
        CIsItem pItem = pObject.QueryItem();
        CIsData pData = pObject.QueryData();
        if (pItem == null || pData == null)
        {
            return -1;
        }
        int curRank = pData.GetAttr((int)ERoleAttr.ERA_StrengthPoint);
        // A target at or beyond level 100 has no table row, so the call stops here with 0.
        if (curRank + iAddLvl >= 100)
        {
            return 0;
        }
        int indexType = (int)pItem.GetEnhanceType();
        if (indexType < 0 || indexType >= 6)
        {
            return 0;
        }
        bool bPtZhuangbei = CItemDefine.IsStrengthType(pItem.m_eType) && pItem.m_eQLvl == EIsQuality.EIS_Purple;
        int iUseLvl = pItem.m_iUseLvl;
        int iQLvl = (int)pItem.m_eQLvl;
        int iStrength = 0;
        stNewEnhanceInfo info = null;
        for (int i = curRank; i < iAddLvl + curRank; i++)
        {
            info = m_oNewEnhanceInfo[i, indexType];
            if (info == null)
            {
                continue;
            }
            if (info.m_iCoef > 0)
            {
                iStrength += (i + 1) * info.m_iCoef;
            }
            iMeterId = info.m_iItemId;
            // Unlike GetStrengthItemConsume, a level also needs a positive item count before
            // anything is added, even for purple items that add m_iValue.
            if (iMeterId > 0 && info.m_iItemCount > 0)
            {
                if (bPtZhuangbei)
                {
                    iMeterNum += info.m_iValue;
                }
                else
                {
                    iMeterNum += info.m_iItemCount;
                }
            }
        }

        return iStrength;
    }

    bool InitPolishedInfo()
    {
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/item/polishedinfo");
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int count = 0;
        if (!csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        // At least 9 * 6 = 54 rows are required, one per part and quality. All declared rows are
        // read, and a later row for the same cell replaces an earlier one.
        if (count < 9 * 6)
        {
            return false;
        }
        int tmp = 0;
        int indexPart = -1;
        int indexQuality = 0;
        stPolishedInfo info = null;
        for (int i = 0; i < count; i++)
        {
            if (!csv.TextGetInt(out indexPart, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!csv.TextGetInt(out indexQuality, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            info = new stPolishedInfo();

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iCoef = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iItemId = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iItemCount = tmp;

            // The part column is used as the first index directly. The quality column is shifted
            // down by one, so quality 1 fills index 0.
            m_oPolishedInfo[indexPart, indexQuality - 1] = info;

            csv.NextLine();
        }

        return true;
    }

    public stPolishedInfo GetPolishedInfo(EEquipPart iPart, EIsQuality iQuality)
    {
        if ((int)iPart < 0 || (int)iPart >= 9)
        {
            return null;
        }
        // Accepts qualities from EIS_White up to, but not including, EIS_Max, and applies the same
        // minus-one shift the loader used.
        if ((int)iQuality < (int)EIsQuality.EIS_White || (int)iQuality >= (int)EIsQuality.EIS_Max)
        {
            return null;
        }

        return m_oPolishedInfo[(int)iPart, (int)iQuality - 1];
    }

    bool InitEnhanceOther()
    {
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/item/enhance_other");
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int count = 0;
        if (!csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int itemId = 0;
        int index = 0;
        stOtherAttr t_attr = null;
        for (int i = 0; i < count; ++i)
        {
            //物品Id
            if (!csv.TextGetInt(out itemId, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // The item must already be loaded, which is why this step runs after the item tables
            // in InitAll.
            if (Search(itemId) == null)
            {
                IcLog.LogError(string.Format("init enhance_other error, cant not find itemId={0}", itemId));
                return false;
            }
            // A row holds up to four (open level, attribute id, value) triples. The first open
            // level below 1 ends the row early, and its remaining columns are not read.
            for (int j = 0; j < 4; j++)
            {
                if (!csv.TextGetInt(out index, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                if (index < 1)
                {
                    break;//如果列表里面无值则跳出表
                }

                // Open levels above 100 fail the load; levels 1 to 100 are accepted.
                if (index > 100)
                {
                    IcLog.LogError(string.Format("init enhance_other error, level too much lvl={0}", index));
                    return false;
                }
                t_attr = new stOtherAttr();

                t_attr.m_iOpenLvl = (short)index;

                if (!csv.TextGetInt(out index, IcCSVFile.NEXTWORD))//额外加成的属性id
                {
                    return false;
                }
                t_attr.m_iAttrId = (short)index;

                if (!csv.TextGetInt(out index, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                t_attr.m_iAttrNum = (short)index;

                //检查
                CIsObjectAttr attr = FindObjectAttr(t_attr.m_iAttrId);
                if (attr == null)
                {
                    IcLog.LogError(string.Format("init enhance_other error, can't find AttrId={0}", t_attr.m_iAttrId));
                    return false;
                }
                // The bonus may not exceed the attribute's own maximum. Both the attribute id and
                // the value are narrowed to short.
                if (t_attr.m_iAttrNum > attr.m_iAttrNum.Max)
                {
                    IcLog.LogError(string.Format("init enhance_other error, attrNum > max, attrNum={0}", t_attr.m_iAttrNum));
                    return false;
                }

                if (!m_oEnhanceOther.ContainsKey(itemId))
                {
                    List<stOtherAttr> data = new List<stOtherAttr>();
                    data.Add(t_attr);
                    m_oEnhanceOther[itemId] = data;
                }
                else
                {
                    m_oEnhanceOther[itemId].Add(t_attr);
                }
            }

            csv.NextLine();
        }

        return true;
    }

    public List<stOtherAttr> GetEnhanceOther(short iItemId)
    {
        List<stOtherAttr> data = null;
        // An item with no extra attributes gives null, not an empty list.
        if (m_oEnhanceOther.TryGetValue(iItemId, out data))
            return data;
        return null;
    }

    public List<stOtherAttr> GetNotOpenOtherAttr(short iItemId, int iLevel)
    {
        // Item ids below 1 and levels outside 0 to 99 give null. A known level range with no
        // matching item gives an empty list instead.
        if (iItemId < 1 || iLevel < 0 || iLevel >= 100)
        {
            return null;
        }
        List<stOtherAttr> ret = new List<stOtherAttr>();
        stOtherAttr tmp = null;
        List<stOtherAttr> data;
        if (m_oEnhanceOther.TryGetValue(iItemId, out data))
        {
            for (int i = 0; i < data.Count; i++)
            {
                tmp = data[i];
                // Keeps bonuses whose open level is above 1 and not yet reached by the next level.
                // At iLevel 10, bonuses that open at 11 and 20 are kept, one that opens at 10 is
                // not, and one that opens at 1 never is.
                if (tmp != null && tmp.m_iOpenLvl > 1 && tmp.m_iOpenLvl >= (iLevel + 1))
                {
                    ret.Add(tmp);
                }
            }
        }
        return ret;
    }
    #region Vip Shop
    bool InitVipShopData()
    {
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/vipshop");
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        if (!csv.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int iTmp = 0;

        for (int i = 0; i < iCount; i++)
        {
            if (!csv.TextGetInt(out iTmp, IcCSVFile.NEXTWORD))
                return false;
            // A first column of 0 disables the row: the rest of the line is skipped and nothing is
            // stored. Any other value lets the row be read.
            if (iTmp == 0)
            {
                csv.NextLine();
                continue;//禁用
            }

            stVipShopData data = new stVipShopData();
            if (!csv.TextGetInt(out data.m_iIndex, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!csv.TextGetInt(out data.m_iItemId, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!csv.TextGetInt(out data.m_iNum, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!csv.TextGetInt(out data.m_iScript, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!csv.TextGetInt(out data.m_iNeedLv, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!csv.TextGetInt(out iTmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            data.m_iMoneyType = (EShopMoneyType)iTmp;
            if (!csv.TextGetInt(out data.m_iNeedMoney, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!csv.TextGetInt(out data.m_iBuyType, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // Sixteen purchase limits follow, one for each VIP level from 0 to 15. Each limit must
            // lie between 0 and 99, or the load fails.
            for (int j = 0; j <= 15; j++)
            {
                if (!csv.TextGetInt(out data.m_iBuyNumMax[j], IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                if (data.m_iBuyNumMax[j] < 0 || data.m_iBuyNumMax[j] > 99)
                {
                    return false;
                }
            }
            if (!csv.TextGetInt(out data.m_iBuyPremise, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!csv.TextGetInt(out data.m_iVarNumIndex, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // A variable index greater than 3 fails the load.
            if (data.m_iVarNumIndex > 3)
            {
                return false;
            }
            if (!csv.TextGetInt(out data.m_iValueIndex, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!csv.TextGetInt(out data.m_iPage, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!csv.TextGetInt(out data.m_iPageIndex, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!csv.TextGetString(out data.m_strInfo, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!csv.TextGetInt(out data.m_iLimitType, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // Rows are keyed by their own index column. A repeated index replaces the earlier row
            // without any message.
            m_VipShopItem[data.m_iIndex] = data;
            csv.NextLine();
        }
        return true;
    }
    public stVipShopData GetVipShopItem(int index)
    {
        stVipShopData data = null;
        if (m_VipShopItem.TryGetValue(index, out data))
            return data;
        return null;
    }
    public List<stVipShopData> GetVipShopList(EShopMoneyType iType)
    {
        // Only money types 0 to 3 are accepted. Any other value gives null instead of an empty
        // list.
        if ((int)iType < 0 || (int)iType >= 4)
        {
            return null;
        }
        List<stVipShopData> data = new List<stVipShopData>();
        foreach (stVipShopData it in m_VipShopItem.Values)
        {
            if (it != null)
            {
                if (it.m_iMoneyType == iType)
                {
                    data.Add(it);
                }
            }
        }

        // The result is ordered by page index, ascending, with null entries placed last.
        data.Sort(new Comparison<stVipShopData>(Comparer));

        return data;
    }
    int Comparer(stVipShopData x, stVipShopData y)
    {
        if (x == null)
        {
            if (y == null)
                return 0;
            else
                return 1;
        }
        else
        {
            if (y == null)
                return -1;
            else if (x.m_iPageIndex < y.m_iPageIndex)
                return -1;
            else if (x.m_iPageIndex > y.m_iPageIndex)
                return 1;
            else
                return 0;
        }
    }

    public List<stVipShopData> GetAllLimitShopData()
    {
        return m_allLimitShopDatas;
    }

    public void SendGetMallQuotaData()
    {
        // Nothing is sent when the map connection or a packet is unavailable. The request is the
        // ADNOTIFY command, an int 0, then the VIP shop sub-code byte.
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort((int)ECMD.ECMD_ADNOTIFY);
                packet.WriteInt(0);
                packet.WriteByte((sbyte)LO_PACKET.LO_CS_VIP_SHOP);
                net.Send(packet);
            }
        }
    }

    /// <summary>
    /// Set by ReadLimitShopData and sent back in every SendVipBuy request.
    /// </summary>
    public int VipShopVersion { get; set; }

    public void ReadLimitShopData(CG_CmdPacket pPacket)
    {
        // The previous list is discarded first, so only the latest server list is kept.
        m_allLimitShopDatas.Clear();
        VipShopVersion = pPacket.ReadInt();
        int iCount = 0;
        // Entries are read one after another. An entry whose ReadData sets the count to -1 is
        // still added and then ends the loop. An entry whose ReadData fails is dropped, and that
        // also ends the loop.
        while (iCount != -1)
        {
            stVipShopData data = new stVipShopData();
            if (!data.ReadData(pPacket,out iCount))
            {
                break;
            }
            m_allLimitShopDatas.Add(data);
        }
        // The mall quota panel is refreshed only when it exists.
        if (IcCommonUIManager.Instance.OpActivityManage != null)
        {
            IcCommonUIManager.Instance.OpActivityManage.ShowMallQuotaItems();
        }
    }
    public void SendVipBuy(stVipShopData pData, short iNum=0)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort((int)ECMD.ECMD_ADNOTIFY);
                packet.WriteInt(0);
                packet.WriteByte((sbyte)LO_PACKET.LO_CS_VIP_SHOP_BUY);
                // The item id and the amount go out as shorts. An iNum of 0 or less falls back to
                // the row's own m_iNum.
                packet.WriteShort((short)pData.m_iItemId);
                if (iNum > 0)
                {
                    packet.WriteShort(iNum);
                }
                else
                {
                    packet.WriteShort((short)pData.m_iNum);
                }
                // Sends the version from the last ReadLimitShopData call. Before any call this is
                // 0, the default for an int property.
                packet.WriteInt(VipShopVersion);
                net.Send(packet);
            }
        }
    }
    #endregion

    #region 使用物品
    /// <summary>
    /// Checks the item locally with TryUseItem. If the check passes, it sends the use request and
    /// starts the EWaitTypeUseItem wait. It returns true once the local check passes, even when no
    /// connection is available and nothing is sent. The object id is cut to int and the count to
    /// short, and iDataId is appended only when positive, so the default of -1 leaves it out of the
    /// packet.
    /// </summary>
    public bool UseItem(CIsObject pObject, int iUseNum = 1,long iDataId = -1)
    {
        if (pObject == null)
        {
            return false;
        }

        if (!TryUseItem(pObject, iUseNum))
        {
            return false;
        }

        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((int)ECMD.ECMD_ITEM);
                pPacket.WriteByte((sbyte)LO_PACKET.LO_CS_USE_ITEM);
                pPacket.WriteInt((int)(pObject.m_oId));
                pPacket.WriteShort((short)iUseNum);
                if (iDataId> 0)
                {
                    pPacket.WriteLong64(iDataId);
                }
                net.Send(pPacket);
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeUseItem, null);
            }
        }

        // The guide hook runs for every use that passed the local check, whether or not a packet
        // was sent.
        if (IcNewGuideManagerUI.Instance != null)
        {
            IcNewGuideManagerUI.Instance.HandleGuild();
        }
        return true;
    }

    public bool TryUseItem(CIsObject pObject, int iUseNum)
    {
        if (pObject == null)
        {
            return false;
        }
        CIsItem pItem = pObject.QueryItem();
        CIsData pData = pObject.QueryData();
        if (pItem == null || pData == null)
        {
            return false;
        }

        // An item passes this step if it is flagged usable or has a script id.
        if (!pItem.m_bUseable && pItem.m_iScript < 1)
        {
            return false;
        }
        long itemId = pItem.m_iVNum0;
        // A V0 of 0 or less is allowed only for scripted items.
        if (itemId < 1 && pItem.m_iScript < 1)
        {
            return false;
        }
        // Durability below 1 means nothing is left to use.
        if (pData.GetAttr((int)ERoleAttr.ERA_Durability) < 1)
        {
            return false;
        }

        // Script items need free bag slots: V1 slots for each use. With V1 at 2 and iUseNum at 3,
        // six empty slots are needed; otherwise a full-bag message is shown.
        if (pItem.m_eType == EIsType.EIS_Script
            && pItem.m_iScript > 0
            && CGameWorld.MainRole().GetEmptyItemCount() < (pItem.m_iVNum1 * iUseNum))
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
            return false;
        }

        return true;
    }
    #endregion


    public static bool IsRoleMetier(CIsItem pItem, int roleTypeId)
    {
        if (pItem == null || pItem.m_iMetier < 1 || roleTypeId < 1)
        {
            return false;
        }
        // Role types 1211, 1212 and 1213 are lowered by 210 before the comparison, so 1211 matches
        // metier 1001 and 1213 matches 1003. Items with a metier below 1 never match.
        if (roleTypeId == 1211 || roleTypeId == 1212 || roleTypeId == 1213)
        {
            roleTypeId -= 210;
        }

        return pItem.m_iMetier == roleTypeId;
    }

    public static void AppendStringBuilder(StringBuilder sb, int iType, int iNum)
    {
        // Nothing is appended for eAward_None or for a count below 1. Positive types up to 17
        // print a localized label and the count, followed by a space, for the seven cases listed;
        // any other type in that range prints nothing.
        if (iType == (int)EAwardType.eAward_None || iNum < 1)
        {
            return;
        }
        if (iType > 0)
        {
            if (iType <= 17)
            {
                EAwardType type = (EAwardType)iType;
                switch (type)
                {
                    case EAwardType.eAward_Money:
                        sb.Append(Language.Get("Gold")).Append(iNum).Append(" ");
                        break;
                    case EAwardType.eAward_Exp:
                        sb.Append(Language.Get("Exp")).Append(iNum).Append(" ");
                        break;
                    case EAwardType.eAward_YuanBao:
                        sb.Append(Language.Get("VIP_MONEY")).Append(iNum).Append(" ");
                        break;
                    case EAwardType.eAward_TiLi:
                        sb.Append(Language.Get("TILI")).Append(iNum).Append(" ");
                        break;
                    case EAwardType.eAward_Feng_Stone:
                        sb.Append(Language.Get("FengMoShi")).Append(iNum).Append(" ");
                        break;
                    case EAwardType.eAward_ShengWang:
                        sb.Append(Language.Get("ShengWang")).Append(iNum).Append(" ");
                        break;
                    case EAwardType.eAward_RongYu:
                        sb.Append(Language.Get("RongYu")).Append(iNum).Append(" ");
                        break;
                }
            }
            else
            {
                CIsItem pItem = CGameWorld.GetItemManager().Search(-iType);
                if (pItem != null)
                {
                    sb.Append(pItem.BracketsName).AppendFormat(string.Format("x{0}", iNum)).Append(" ");
                }
            }
        }
        else
        {
            // A negative type names a creature template by its magnitude. For example, -305 looks
            // up template 305 and prints its bracketed name followed by xN.
            IcRoleInfo pInfo = CGameWorld.GetRoleManager().FindCreatureTP(-iType);
            if (pInfo != null)
            {
                sb.Append(pInfo.BracketsName).AppendFormat(string.Format("x{0}", iNum)).Append(" ");
            }
        }
    }

    public bool InitPvpAward()
    {
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/pvp_award");
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int count = 0;
        if (!csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int tmp = 0;
        stPvpAwardInfo info = null;
        for (int i = 0; i < count; i++)
        {
            info = new stPvpAwardInfo();
            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iRank.Min = tmp;
            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iRank.Max = tmp;

            if (!csv.TextGetInt(out info.m_iVipMoney, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!csv.TextGetInt(out info.m_iMoney, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!csv.TextGetInt(out info.m_iPvpMoney, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // Two (item id, count) slots follow the three currency columns.
            for (int j = 0; j < 2; j++)
            {
                if (!csv.TextGetInt(out info.m_Item[j].m_iItemId, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                if (!csv.TextGetInt(out info.m_Item[j].m_iItemNum, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
            }
            m_allPvpAward.Add(info);
            csv.NextLine();
        }

        return true;
    }
    //对应排名的奖励
    public stPvpAwardInfo GetPvpAwardByRank(long iRank)
    {
        if (iRank < 1)
        {
            return null;
        }
        stPvpAwardInfo info = null;
        // Rows are checked in file order, and the first one whose inclusive range holds the rank
        // wins. When none matches, info still holds the last row and that row is returned; an
        // empty table gives null.
        for (int i = 0, length = m_allPvpAward.Count; i < length; i++)
        {
            info = m_allPvpAward[i];
            if (info != null && info.m_iRank.Min <= iRank && info.m_iRank.Max >= iRank)
            {
                return info;
            }
        }
        return info;
    }

    public bool InitArenaTowerAward()
    {
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/pvpTowerAward");
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int count = 0;
        if (!csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int tmp = 0;
        stArenaTowerAward info = null;
        for (int i = 0; i < count; i++)
        {
            info = new stArenaTowerAward();
            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_range.Min = tmp;
            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_range.Max = tmp;

            if (!csv.TextGetInt(out info.m_iMoney, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!csv.TextGetInt(out info.m_iCourage, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // Four item slots for the ranking award follow, then a gift id, then weekly money,
            // weekly courage and four weekly item slots.
            for (int j = 0; j < 4; j++)
            {
                if (!csv.TextGetInt(out info.m_Item[j].m_iItemId, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                if (!csv.TextGetInt(out info.m_Item[j].m_iItemNum, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
            }
            if (!csv.TextGetInt(out info.m_iLiBaoId, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            if (!csv.TextGetInt(out info.m_iWeekMoney, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!csv.TextGetInt(out info.m_iWeekCourage, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            for (int j = 0; j < 4; j++)
            {
                if (!csv.TextGetInt(out info.m_WeekItem[j].m_iItemId, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                if (!csv.TextGetInt(out info.m_WeekItem[j].m_iItemNum, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
            }
            m_allArenaTowerAward.Add(info);
            csv.NextLine();
        }

        return true;
    }
    public stArenaTowerAward GetArenaTowerAwardByRank(int iRank)
    {
        if (iRank < 1)
        {
            return null;
        }
        stArenaTowerAward info = null;
        // Uses the same first-match scan as GetPvpAwardByRank. With no match the last row is
        // returned, and an empty table gives null.
        for (int i = 0, length = m_allArenaTowerAward.Count; i < length; i++)
        {
            info = m_allArenaTowerAward[i];
            if (info != null && info.m_range.Min <= iRank && info.m_range.Max >= iRank)
            {
                return info;
            }
        }
        return info;
    }

    bool InitDayAward()
    {
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/dayaward");
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int count = 0;
        if (!csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        // The table must have exactly 30 rows.
        if (count != 30)
        {
            IcLog.LogError(string.Format("dayaward.txt count={0}", count));
            return false;
        }
        int tmp = 0;
        stDayAward info = null;
        for (int i = 0; i < count; i++)
        {
            info = new stDayAward();
            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            tmp = tmp - 1;
            // Each row's id column must equal its 1-based position, so slot i holds day i + 1.
            if (tmp != i)
            {
                IcLog.LogError(string.Format("dayaward.txt id={0}", tmp));
                return false;
            }
            // Each row has three award slots. A negative type is an item id by its magnitude, and
            // that item must be loaded. A type of 0 or more must be below eAward_Max.
            for (int j = 0; j < 3; j++)
            {
                if (!csv.TextGetInt(out info.m_iAwardType[j], IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                if (info.m_iAwardType[j] < 0)
                {
                    if (!Search(-info.m_iAwardType[j]))
                    {
                        IcLog.LogError(string.Format("can't find item = {0}", -info.m_iAwardType[j]));
                        return false;
                    }
                }
                else if (info.m_iAwardType[j] >= (int)EAwardType.eAward_Max)
                {
                    IcLog.LogError("dayaward.txt error");
                    return false;
                }

                if (!csv.TextGetInt(out info.m_iAwardValue[j], IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                // For hero awards the value is a creature template id. It is checked only when it
                // is nonzero.
                if (info.m_iAwardType[j] == (int)EAwardType.eAward_Hero && info.m_iAwardValue[j] != 0)
                {
                    if (!CGameWorld.GetRoleManager().FindCreatureTP(info.m_iAwardValue[j]))
                    {
                        IcLog.LogError(string.Format("can't find jiang = {0}", -info.m_iAwardType[j]));
                        return false;
                    }
                }
            }

            m_pDayAwardList[i] = info;
            csv.NextLine();
        }

        return true;
    }

    public stDayAward GetDayAward(int iDay)
    {
        // Takes a 1-based day: day 1 maps to slot 0 and day 30 to slot 29. Any other day gives
        // null.
        iDay = iDay - 1;
        if (iDay < 0 || iDay >= 30)
        {
            return null;
        }

        return m_pDayAwardList[iDay];
    }

    public int GetDayAwardCount()
    {
        // Returns the array length, always 30, not the number of filled slots.
        return m_pDayAwardList != null ? m_pDayAwardList.Length : 0;
    }

    bool InitLvlAward()
    {
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/lvlaward");
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int count = 0;
        if (!csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        // The table must have exactly 20 rows, with ids 1 to 20 in order.
        if (count != 20)
        {
            IcLog.LogError(string.Format("lvlaward.txt count={0}", count));
            return false;
        }
        int tmp = 0;
        stLevelAward info = null;
        for (int i = 0; i < count; i++)
        {
            info = new stLevelAward();
            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            tmp = tmp - 1;
            if (tmp != i)
            {
                IcLog.LogError(string.Format("lvlaward.txt invalid id={0}", tmp));
                return false;
            }
            info.m_iIndex = tmp;
            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // Each need level must lie between 1 and 90, the same range GetMaxLvlAwardIndex
            // accepts.
            if (tmp < 1 || tmp > 90)
            {
                IcLog.LogError(string.Format("lvlaward.txt invalid lvl={0}", tmp));
                return false;
            }
            info.m_iNeedLvl = tmp;
            // The three award slots are checked the same way as in InitDayAward: negative types
            // must be loaded items, others must be below eAward_Max, and nonzero hero values must
            // be known creature templates.
            for (int j = 0; j < 3; j++)
            {
                if (!csv.TextGetInt(out info.m_iAwardType[j], IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                if (info.m_iAwardType[j] < 0)
                {
                    if (!Search(-info.m_iAwardType[j]))
                    {
                        IcLog.LogError(string.Format("can't find item = {0}", -info.m_iAwardType[j]));
                        return false;
                    }
                }
                else if (info.m_iAwardType[j] >= (int)EAwardType.eAward_Max)
                {
                    IcLog.LogError("lvlaward.txt error");
                    return false;
                }
                if (!csv.TextGetInt(out info.m_iAwardValue[j], IcCSVFile.NEXTWORD))
                {
                    return false;
                }

                if (info.m_iAwardType[j] == (int)EAwardType.eAward_Hero && info.m_iAwardValue[j] != 0)
                {
                    if (!CGameWorld.GetRoleManager().FindCreatureTP(info.m_iAwardValue[j]))
                    {
                        IcLog.LogError(string.Format("can't find jiang = {0}", -info.m_iAwardValue[j]));
                        return false;
                    }
                }
            }

            m_pLvlAwardList[i] = info;
            csv.NextLine();
        }

        return true;
    }

    public stLevelAward GetLvlAward(int iIndex)
    {
        if (iIndex < 0 || iIndex >= 20)
        {
            return null;
        }

        return m_pLvlAwardList[iIndex];
    }

    public int GetLvlAwardCount()
    {
        return m_pLvlAwardList != null ? m_pLvlAwardList.Length : 0;
    }

    /// <summary>
    /// Returns the last index whose need level is at or below the given level, stopping at the
    /// first row above it, so the rows must be sorted by need level. With need levels 5, 10, 20 and
    /// level 12 the result is 1. Level 4 gives -1, and so does any level outside 1 to 90.
    /// </summary>
    public int GetMaxLvlAwardIndex(int level)
    {
        if (level < 1 || level > 90)
        {
            return -1;
        }

        int iIndex = -1;
        stLevelAward pLvlAward = null;
        for (int i = 0; i < m_pLvlAwardList.Length; ++i)
        {
            pLvlAward = m_pLvlAwardList[i];
            if (pLvlAward != null)
            {
                if (pLvlAward.m_iNeedLvl <= level)
                {
                    iIndex = i;
                }
                else
                {
                    break;
                }
            }
        }

        return iIndex;
    }

    bool InitVipCharge()                     
    {
        string txtName = "shop";
        // The SDK channel picks the table: ESDK_i_IAP reads shopIAP, and every other channel reads
        // shop.
        ESDKType channel = (ESDKType)SDKCallback.ChannelID;
        if (channel == ESDKType.ESDK_i_IAP)//wp8期望的是shopiap.txt表
        {
            txtName = "shopIAP";
        }

        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/" + txtName);
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int count = 0;
        if (!csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int tmp = 0;
        string szTmp = string.Empty;
        // Rows are collected in a list and inserted into the dictionary only after they are
        // sorted.
        List<stVipChargeData> vipChargeList = new List<stVipChargeData>(count);
        for (int i = 0; i < count; i++)
        {
            stVipChargeData info = new stVipChargeData();

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iPId = tmp;
            if (m_pVipChargeDict.ContainsKey(tmp))
            {
                IcLog.LogError(string.Format("shop.txt already contains product id = {0}", tmp));
                return false;
            }

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_strPName = szTmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iPrice = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iType = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iWPrice = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iDiamond = tmp;

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_strPCode = szTmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iBase = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iFirst = tmp;

            vipChargeList.Add(info);

            csv.NextLine();
        }

        // Sort order is higher m_iType first and, within the same type, higher product id first.
        vipChargeList.Sort(new Comparison<stVipChargeData>(
            (left, right) =>
            {
                if (left.m_iType > right.m_iType)
                    return -1;
                else if (left.m_iType == right.m_iType)
                {
                    if (left.m_iPId > right.m_iPId)
                        return -1;
                    else
                        return 1;
                }
                else
                    return 1;
            }));

        // The dictionary is filled in the sorted order.
        for (int i = 0; i < vipChargeList.Count; i++)
        {
            stVipChargeData info = vipChargeList[i];
            m_pVipChargeDict.Add(info.m_iPId, info);
        }

        return true;
    }

    bool InitVipPower()
    {
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/vippower");
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int count = 0;
        if (!csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        // The table must have exactly 16 rows, one for each VIP level from 0 to 15.
        if (count != 16)
        {
            IcLog.LogError(string.Format("vippower.txt icount = {0}", count));
            return false;
        }

        int tmp = 0;
        for (int i = 0; i < 16; i++)
        {
            stVipLevel info = new stVipLevel();

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // The level column must equal the row position.
            if (tmp != i)
            {
                IcLog.LogError(string.Format("vipmoney level = {0}", tmp));
                return false;
            }

            if (!csv.TextGetInt(out info.m_iMoney, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!csv.TextGetInt(out info.m_iAttr1, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!csv.TextGetInt(out info.m_iAttr2, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // Both attribute values must be zero or positive; the extra tongbang value and the
            // guild contribution are checked the same way below.
            if (info.m_iAttr1 < 0 || info.m_iAttr2 < 0)
            {
                IcLog.LogError("starpower.txt attr < 0");
                return false;
            }

            if (!csv.TextGetInt(out info.m_iAddDayNum, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            if (!csv.TextGetInt(out info.m_iAddHuoDongNum, IcCSVFile.NEXTWORD))
            {
            	return false;
            }
            if (!csv.TextGetInt(out info.m_iAddAuthorityNum, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            if (!csv.TextGetInt(out info.m_iAddTongBang, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!csv.TextGetInt(out info.m_iGuild_GongXian, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (info.m_iAddTongBang < 0 || info.m_iGuild_GongXian < 0)
            {
                IcLog.LogError("starpower.txt m_iGuild_GongXian<0");
                return false;
            }

            if (!csv.TextGetInt(out info.m_iItemTypeId, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            if (!csv.TextGetInt(out info.m_iEffectCount, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            string texColor = null;
            if(!csv.TextGetString(out texColor,IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // The color column is text, converted to a Color by NGUITools.ParseColor starting at
            // offset 0.
            Color c = NGUITools.ParseColor(texColor, 0);
            info.m_effectColor = c;

            // A negative effect count fails the load.
            if (info.m_iEffectCount < 0)
            {
                IcLog.LogError(string.Format("Invalid vip effect count where vip level = {0}, effect count = {1}", i, info.m_iEffectCount));
                return false;
            }

            if (!csv.TextGetInt(out info.m_iAddCityNum, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!csv.TextGetInt(out info.m_iZhuanPanNum, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            // Each level ends with four maximum-use values.
            for (int j = 0; j < 4; j++)
            {
                if (!csv.TextGetInt(out info.m_iMaxUseNum[j], IcCSVFile.NEXTWORD))
                {
                    return false;
                }
            }

            m_pVipPowerLevel[i] = info;

            csv.NextLine();
        }

        return true;
    }

    public stVipLevel GetVipPower(int iVipLvl)
    {
        if (iVipLvl >= 0 && iVipLvl <= 15)
        {
            return m_pVipPowerLevel[iVipLvl];
        }

        return null;
    }

    //得到当日总共可用的次数
    public int GetVipMaxNum(int iSaveIndex,int iIndex)
    {
        // iSaveIndex must lie between Save_Index_AddDayNumMax and Save_Index_AddAuthorityNum in
        // enum order. iIndex picks a decimal digit and must be 0 to 9. Anything else returns 0.
        if (iSaveIndex < (int)ESaveValue.Save_Index_AddDayNumMax || iSaveIndex > (int)ESaveValue.Save_Index_AddAuthorityNum)
        {
            return 0;
        }
        if (iIndex < 0 || iIndex > 9)
        {
            return 0;
        }
        stVipLevel vipLevel = GetVipPower(CGameWorld.MainRole().GetVipLv());
        if (vipLevel == null)
        {
            return 0;
        }
        // Each VIP field packs several daily counts as decimal digits, and this picks digit iIndex
        // counting from the right. For a value of 3021 and iIndex 1, std is 10, 3021 / 10 = 302,
        // and 302 % 10 = 2.
        int std = 1;
        for (int i = 0; i < iIndex; i++)
        {
            std *= 10;
        }
        // The day-count field is the default. HuoDongNumMax and AddAuthorityNum pick their own
        // fields, and any other index in range uses m_iAddDayNum.
        int atNum = vipLevel.m_iAddDayNum;
        if (iSaveIndex == (int)ESaveValue.Save_Index_HuoDongNumMax)
        {
            atNum = vipLevel.m_iAddHuoDongNum;
        }else if(iSaveIndex==(int)ESaveValue.Save_Index_AddAuthorityNum){
            atNum = vipLevel.m_iAddAuthorityNum;
        }
        return (atNum / std) % 10;
    }

    //Vip礼包加载
    bool InitVipLvlPkg()
    {
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/vipaward");
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int count = 0;
        if (!csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        // The table must have exactly 16 rows, with the level column equal to the row position.
        // Each row has a current price, four award slots checked like the day awards, and then the
        // original price.
        if (count != 16)
        {
            IcLog.LogError(string.Format("vipaward.txt icount = {0}", count));
            return false;
        }

        int tmp = 0;
        for (int i = 0; i < 16; i++)
        {
            stVipLvlPkg info = new stVipLvlPkg();

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (tmp != i)
            {
                IcLog.LogError(string.Format("vip level = {0}", tmp));
                return false;
            }

            info.m_iNeedLvl = tmp;

            if (!csv.TextGetInt(out info.m_currentPrice, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            for (int j = 0; j < 4; j++)
            {
                if (!csv.TextGetInt(out info.m_iItemType[j], IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                if (info.m_iItemType[j] < 0)
                {
                    if (!Search(-info.m_iItemType[j]))
                    {
                        IcLog.LogError(string.Format("can't find item = {0}", -info.m_iItemType[j]));
                        return false;
                    }
                }
                else if (info.m_iItemType[j] >= (int)EAwardType.eAward_Max)
                {
                    IcLog.LogError("vipaward.txt error");
                    return false;
                }

                if (!csv.TextGetInt(out info.m_iItemValue[j], IcCSVFile.NEXTWORD))
                {
                    return false;
                }

                if (info.m_iItemType[j] == (int)EAwardType.eAward_Hero && info.m_iItemValue[j] != 0 && 
                    !CGameWorld.GetRoleManager().FindCreatureTP(info.m_iItemValue[j]))
                {
                    IcLog.LogError(string.Format("can't find jiang = {0}", -info.m_iItemValue[j]));
                    return false;
                }
            }

            if (!csv.TextGetInt(out info.m_originalPrice, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            m_vipLvlPkg[i] = info;

            csv.NextLine();
        }

        return true;
    }

    public stVipLvlPkg GetVipLvlPkg(int iVipLvl)
    {
        if (iVipLvl >= 0 && iVipLvl <= 15)
        {
            return m_vipLvlPkg[iVipLvl];
        }
        return null;
    }

    public int GetVipLvlPkgCount()
    {
        // Always 16, the array length.
        return m_vipLvlPkg.Length;
    }

    bool InitMaterialDefault()
    {
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/item/material_default");
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int count = 0;
        if (!csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int tmp = 0;
        string szTmp = string.Empty;
        m_pMaterialDefaultList.Clear();
        for (int i = 0; i < count; i++)
        {
            stMaterialDefault info = stMaterialDefault.Default;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iId = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iActivityId = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iMallId = tmp;

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iTip = szTmp;

            // Each id may appear only once, because Dictionary.Add throws on a repeated key.
            m_pMaterialDefaultList.Add(info.m_iId, info);

            csv.NextLine();
        }
        return true;
    }

    public stMaterialDefault GetMaterialDefault(int id)
    {
        stMaterialDefault info = stMaterialDefault.Default;
        m_pMaterialDefaultList.TryGetValue(id, out info);

        return info;
    }

    bool LoadLueDuoInfo()
    {
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/lueduo");
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int count = 0;
        if (!csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int tmp = 0;
        stLueDuoInfo info = null;
        for (int i = 0; i < count; i++)
        {
            info = new stLueDuoInfo();
            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // Id and page are narrowed to ushort, and the dictionary key is the narrowed id.
            info.m_iId = (ushort)tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iPage = (ushort)tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iItemId = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iItemNum = tmp;

            m_allLueDuoInfo.Add(info.m_iId, info);
            csv.NextLine();
        }

        return true;
    }
    //获得掠夺商店的
    public List<stLueDuoInfo> GetLueDuoItemListByPage(int iPage)
    {
        // Filters every entry by page. The order follows the dictionary's enumeration, not the
        // page index.
        List<stLueDuoInfo> ret = new List<stLueDuoInfo>();
        foreach (stLueDuoInfo it in m_allLueDuoInfo.Values)
        {
            if (it != null)
            {
                if (it.m_iPage == iPage)
                {
                    ret.Add(it);
                }
            }
        }
        return ret;
    }

    public stLueDuoInfo GetLueDuoByItemId(int iItemId)
    {
        // A linear scan. When several entries share an item id, the first one enumerated is
        // returned.
        foreach (stLueDuoInfo it in m_allLueDuoInfo.Values)
        {
            if (it != null)
            {
                if (it.m_iItemId == iItemId)
                    return it;
            }
        }
        return null;
    }
    public stLueDuoInfo GetLueDuoById(int iId)
    {
        stLueDuoInfo ret = null;
        m_allLueDuoInfo.TryGetValue(iId, out ret);
        return ret;
    }

    #region 试炼配置表
    bool LoadHeroShiLianInfo()
    {
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/shilian");
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int count = 0;
        if (!csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int tmp = 0;
        stHeroShiLianInfo info = null;
        for (int i = 0; i < count; i++)
        {
            info = new stHeroShiLianInfo();
            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iId = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // Only types 0 and 1 are allowed, which is also the range GetShiLianList accepts.
            if (tmp < 0 || tmp >= 2)
            {
                IcLog.LogError("试炼表页码填错了");
                return false;
            }
            info.m_iType = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iDifficulty = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iOpenLvl = tmp;
            //地图表
            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iMapId = tmp;

            m_allShiLianInfo.Add(info.m_iId, info);
            csv.NextLine();
        }
        return true;
    }

    public List<stHeroShiLianInfo> GetShiLianList(int iType)
    {
        if (iType < 0 || iType >= 2)
        {
            return null;
        }
        List<stHeroShiLianInfo> ret = new List<stHeroShiLianInfo>();
        foreach (stHeroShiLianInfo info in m_allShiLianInfo.Values)
        {
            if (info != null && info.m_iType == iType)
            {
                ret.Add(info);
            }
        }
        return ret;
    }

    public stHeroShiLianInfo FindShiLianById(int iId)
    {
        stHeroShiLianInfo info = null;
        m_allShiLianInfo.TryGetValue(iId, out info);
        return info;
    }
    public stHeroShiLianInfo FindShiLianByMapId(int iMapId)
    {
        // A linear scan that returns the first entry found for the map id, or null when none
        // matches.
        foreach (stHeroShiLianInfo info in m_allShiLianInfo.Values)
        {
            if (info != null && info.m_iMapId == iMapId)
            {
                return info;
            }
        }
        return null;
    }
    #endregion
    #region 黑市配置表
    bool InitHeiShi()
    {
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/hs_set");
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int count = 0;
        if (!csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int tmp = 0;
        string szTmp = string.Empty;
        m_allHeiShi.Clear();
        for (int i = 0; i < count; i++)
        {
            stHeiShiConfig info = stHeiShiConfig.Default;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iId = tmp;

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iName = szTmp;

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iPath = szTmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iRefreshTime = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iMoneyRefreshNum = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iGemRefreshNum = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iRefreshNumPerGroup = tmp;


            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iPayType = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iGroupNum = tmp;

            // Keyed by id, so each id may appear only once.
            m_allHeiShi.Add(info.m_iId, info);

            csv.NextLine();
        }

        return true;
    }

    public stHeiShiConfig GetHeiShi(int id)
    {
        stHeiShiConfig info = stHeiShiConfig.Default;
        m_allHeiShi.TryGetValue(id, out info);

        return info;
    }
    #endregion


    #region 宠物蛋
    bool LoadPetEggInfo()
    {
        m_allPetEggInfo.Clear();
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/pet_egg");
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int count = 0;
        if (!csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int tmp = 0;
        int itemId = 0;
        for (int i = 0; i < count; i++)
        {
            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            List<int> rideInfo = new List<int>();
            // Each row is a key followed by one ride item id for each EPetEggIndex value. Every id
            // must name a loaded item, or the load fails.
            for (int j = 0; j < (int)EPetEggIndex.ePetEggIndexMax; j++)
            {
                if (!csv.TextGetInt(out itemId, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                if (Search(itemId) == null)
                {
                    IcLog.LogError("宠物蛋表里面的坐骑找不到");
                    return false;
                }
                rideInfo.Add(itemId);
            }

            if (rideInfo.Count < (int)EPetEggIndex.ePetEggIndexMax)
            {
                return false;
            }

            m_allPetEggInfo.Add(tmp, rideInfo);
            csv.NextLine();
        }

        return true;
    }

    public CIsItem FindRideIdByEgg(int iRoleId,EPetEggIndex iIndex)
    {
        if ((int)iIndex < 0 || (int)iIndex >= (int)EPetEggIndex.ePetEggIndexMax)
        {
            return null;
        }
        List<int> find = null;
        if (m_allPetEggInfo.TryGetValue(iRoleId,out find))
        {
            // The row key is the role id passed in, and the index picks the ride in that row.
            return Search(find[(int)iIndex]);
        }

        return null;
    }

    /// <summary>
    /// The egg's V0 column, set in LoadArmorData, is the EPetEggIndex of its ride. With bTry the
    /// call only checks that a ride exists and differs from the current one. Otherwise the egg
    /// object itself is converted in place: its prototype and data item id are replaced by the
    /// ride's, and no new object is created.
    /// </summary>
    public bool GetRideByEgg(int iRoleId,CIsObject pEggObj,CIsObject pOldRide,bool bTry)
    {
        if (pEggObj == null || pEggObj.QueryData() == null || iRoleId < 1)
        {
            return false;
        }
        CIsItem eggItem = pEggObj.QueryItem();
        if (eggItem == null || eggItem.m_eType != EIsType.EIS_PET_EGG)
        {
            return false;
        }
        CIsItem newRide = FindRideIdByEgg(iRoleId,(EPetEggIndex)eggItem.m_iVNum0);
        if (newRide == null)
        {
            IcLog.LogError("没有该英雄的专属坐骑啊");
            return false;
        }
        // Asking for the ride that is already owned shows a message and fails.
        if (pOldRide != null && pOldRide.QueryItem() == newRide)
        {
            IcMessageQueue.PushMessage(Language.Get("TextIsGetRide"));
            return false;
        }
        if (bTry)
        {
            return true;
        }

        pEggObj.m_pItem = newRide;
        pEggObj.QueryData().m_iID = newRide.m_iItemID;

        return true;
    }
    #endregion

    #region 进阶
    bool LoadItemAdvance()
    {
        m_allItemAdvance.Clear();
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/item/evolutionitem");
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int count = 0;
        if (!csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int iItemId = 0;
        for (int i = 0; i < count; ++i)
        {
            if (!csv.TextGetInt(out iItemId, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            stItemAdvance info = new stItemAdvance();
            if (!csv.TextGetInt(out info.m_iLvl, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            //下一级Id
            if (!csv.TextGetInt(out info.m_iNextItemId, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            //需要物品的Id
            if (!csv.TextGetInt(out info.m_iNeedItemId, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            //需要矿石
            if (!csv.TextGetInt(out info.m_iNeedItemNum, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            //需要金钱
            if (!csv.TextGetInt(out info.m_iNeedMoney, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            // Keyed by the source item id, so each item id may appear only once.
            m_allItemAdvance.Add(iItemId, info);
            csv.NextLine();
        }
        return true;
    }

    public stItemAdvance FindItemAdvance(int iId)
    {
        stItemAdvance info = null;
        if (m_allItemAdvance.TryGetValue(iId, out info))
        {
            return info;
        }
        return null;
    }
    #endregion

    public bool InitOnlineGift()
    {
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/onlinelibao");
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        if (!csv.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int iTmp = 0;

        for (int i = 0; i < iCount; i++)
        {
            stOnlineGift data = new stOnlineGift();
            // Each row has three (award id, count) pairs, then the online time needed.
            for (int j = 0; j < 3; j++)
            {
                if(!csv.TextGetInt(out iTmp, IcCSVFile.NEXTWORD))
                    return false;
                data.iAwardId[j] = iTmp;

                if(!csv.TextGetInt(out iTmp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                data.iAwardNum[j] = iTmp;
            }
            if(!csv.TextGetInt(out iTmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            data.iNeedTime = iTmp;

            m_onlineGiftList.Add(data);
            csv.NextLine();
        }
        return true;
    }

    public void ClearOnlineGift()
    {
        m_onlineGiftList.Clear();
    }

    public stOnlineGift GetOnlineGift(int index)
    {
        // Indexes are 0-based row positions in file order; an index out of range gives null.
        if (index < 0 || index >= m_onlineGiftList.Count)
            return null;

        return m_onlineGiftList[index];
    }

    public int GetOnlineGiftCount()
    {
        return m_onlineGiftList.Count;
    }

    public bool InitDayConsumeData()
    {
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/consumelibao");
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        if (!csv.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int iTmp = 0;

        for (int i = 0; i < iCount; i++)
        {
            stConsumeAwardData data = new stConsumeAwardData();
            for (int j = 0; j < 3; j++)
            {
                if(!csv.TextGetInt(out iTmp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                data.iAwardId[j] = iTmp;
                if (!csv.TextGetInt(out iTmp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                data.iAwardNum[j] = iTmp;
            }
            if (!csv.TextGetInt(out iTmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            data.iNeedConsumeVipMoney = iTmp;
            // The spend needed must be below 100000. The error reports the row number counting
            // from 1.
            if(data.iNeedConsumeVipMoney >= 100000)
            {
                IcLog.LogError(string.Format("Daily consume award error, line={0} : NeedConsumeVipMoney >= 100000",i+1));
                return false;
            }

            m_dayConsumeDataList.Add(data);
            csv.NextLine();
        }

        return true;
    }

    public void ClearDayConsumeData()
    {
        m_dayConsumeDataList.Clear();
    }

    public stConsumeAwardData GetDayConsumeData(int index)
    {
        if (index < 0 || index >= m_dayConsumeDataList.Count)
            return null;

        return m_dayConsumeDataList[index];
    }

    public int GetDayConsumeDataCount()
    {
        return m_dayConsumeDataList.Count;
    }

    public bool InitChargeItems()
    {
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/chargeItem");
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        if (!csv.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        List<int> awardInfoList = new List<int>();
        int type = 0;
        int tmp = 0;
        for (int i = 0; i < iCount; i++)
        {
            // A new list is built for each row. A row is a type key followed by four values, and a
            // repeated type throws in Dictionary.Add.
            awardInfoList = new List<int>();
            if (!csv.TextGetInt(out type, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            for (int j = 0; j < 4; j++)
            {
                if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                awardInfoList.Add(tmp);
            }
            m_dictChargeItems.Add(type, awardInfoList);
            csv.NextLine();
        }

        return true;
    }

    public List<int> GetChargeItems(int iType)
    {
        List<int> ret = new List<int>();
        
        // On a miss TryGetValue replaces the empty list with null, so an unknown type yields null,
        // not an empty list.
        m_dictChargeItems.TryGetValue(iType, out ret);

        return ret;
    }

    public List<int> GetChargeItems()
    {
        return m_chargeItems;
    }

    private bool InitQiRiLiBao()
    {
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/qiri_libao");
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        // The table must have exactly three rows, with the day column 1 to 3 in order. Each row
        // has four (award type, count) pairs and then a gem price.
        if (!csv.TextGetInt(out iCount, IcCSVFile.NEXTLINE) || iCount != 3)
        {
            return false;
        }

        int tmp = 0;
        for (int i = 0; i < iCount; ++i)
        {
            stQiRiLiBao info = new stQiRiLiBao();
            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD) || tmp != i + 1)
            {
                return false;
            }
            info.m_iDay = tmp;

            for (int j = 0; j < 4; j++)
            {
                if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                info.m_iAwardType[j] = (EAwardType)tmp;

                if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                info.m_iAwardNum[j] = tmp;
            }

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iNeedGem = tmp;

            m_qiriLiBao[i] = info;
            csv.NextLine();
        }
        return true;
    }

    public stQiRiLiBao GetQiRiLiBao(int iDay)
    {
        // Takes a 0-based index, unlike the 1-based day column stored in m_iDay.
        if (iDay < 0 || iDay >= 3)
        {
            return null;
        }
        return m_qiriLiBao[iDay];
    }

    public bool Init7DayConsumeData()
    {
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/consumelibao7day");
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        if (!csv.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int iTmp = 0;

        for (int i = 0; i < iCount; i++)
        {
            stConsumeAwardData data = new stConsumeAwardData();
            for (int j = 0; j < 3; j++)
            {
                if(!csv.TextGetInt(out iTmp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                data.iAwardId[j] = iTmp;

                if (!csv.TextGetInt(out iTmp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                data.iAwardNum[j] = iTmp;
            }
            if (!csv.TextGetInt(out iTmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            data.iNeedConsumeVipMoney = iTmp;
            // The same limit as the daily consume table: the spend needed must be below 100000.
            if (data.iNeedConsumeVipMoney >= 100000)
            {
                IcLog.LogError(string.Format("7Day consume award error, line={0} : NeedConsumeVipMoney >= 100000", i + 1));
                return false;
            }

            m_7dayConsumeDataList.Add(data);
            csv.NextLine();
        }

        return true;
    }

    public void Clear7DayConsumeData()
    {
        m_7dayConsumeDataList.Clear();
    }

    public stConsumeAwardData Get7DayConsumeData(int index)
    {
        if (index < 0 || index >= m_7dayConsumeDataList.Count)
            return null;

        return m_7dayConsumeDataList[index];
    }

    public int Get7DayConsumeDataCount()
    {
        return m_7dayConsumeDataList.Count;
    }

    private bool InitQiRiHuoYue()
    {
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/qiri_huoyue");
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        // The table must have exactly 9 rows. Row 1 holds four award types, row 2 holds the four
        // matching counts, and rows 3 to 9 become the seven info entries.
        if (!csv.TextGetInt(out iCount, IcCSVFile.NEXTLINE) || iCount != 9)
        {
            return false;
        }

        int tmp = 0;
        // A new award object replaces any earlier one each time this runs.
        m_qiriHuoYueAward = new stQiRiHuoYueAward();
        for (int i = 0; i < 2; ++i)
        {
            if (i == 0)
            {
                for (int j = 0; j < 4; j++)
                {
                    if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
                    {
                        return false;
                    }
                    m_qiriHuoYueAward.m_iAwardType[j] = (EAwardType)tmp;
                }
            }
            else
            {
                for (int j = 0; j < 4; j++)
                {
                    if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
                    {
                        return false;
                    }
                    m_qiriHuoYueAward.m_iAwardNum[j] = tmp;
                }
            }
            csv.NextLine();
        }

        // Starts at 2 because the first two rows were taken by the award header above.
        for (int i = 2; i < iCount; ++i)
        {
            stQiRiHuoYueInfo info = new stQiRiHuoYueInfo();
            if (!csv.TextGetInt(out info.m_iType, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!csv.TextGetString(out info.m_szInfo, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!csv.TextGetString(out info.m_szIcon, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            m_qiriHuoYueInfo.Add(info);
            csv.NextLine();
        }
        return true;
    }

    public bool InitDailyChargeData()
    {
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/rechargelibao");
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        if (!csv.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int iTmp = 0;

        for (int i = 0; i < iCount; i++)
        {
            stConsumeAwardData data = new stConsumeAwardData();
            for (int j = 0; j < 3; j++)
            {
                if (!csv.TextGetInt(out iTmp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                data.iAwardId[j] = iTmp;

                if (!csv.TextGetInt(out iTmp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                data.iAwardNum[j] = iTmp;
            }
            if (!csv.TextGetInt(out iTmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // Unlike the consume tables, no upper limit is applied to the amount needed.
            data.iNeedConsumeVipMoney = iTmp;

            m_dailyChargetList.Add(data);
            csv.NextLine();
        }

        return true;
    }

    public void ClearDailyChargeData()
    {
        m_dailyChargetList.Clear();
    }

    public stConsumeAwardData GetDailyChargeData(int index)
    {
        if (index < 0 || index >= m_dailyChargetList.Count)
            return null;

        return m_dailyChargetList[index];
    }

    public int GetDailyChargeCount()
    {
        return m_dailyChargetList.Count;
    }
    //Init Qiri Qiandao 
    bool InitQiriQianDao()
    {
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/qiri_qiandao");
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        // The table must have exactly four rows. Row 1's leading value is read and ignored, and
        // its seven (item, count) pairs become m_qiriQianDaoDay. Rows 2 to 4 each start with a day
        // value, followed by seven pairs, and become award entries.
        if (!csv.TextGetInt(out iCount, IcCSVFile.NEXTLINE) || iCount != 4)
        {
            return false;
        }

        int tmp = 0;
        for (int i = 0; i < iCount; ++i)
        {
            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (i == 0)
            {
                // The daily list is cleared before it is refilled, while m_qiriQianDaoAward is
                // appended to without clearing.
                m_qiriQianDaoDay.Clear();
                for (int j = 0; j < 7; j++)
                {
                    stItemInfo pItemInfo = new stItemInfo();

                    if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
                    {
                        return false;
                    }
                    pItemInfo.m_iItemId = tmp;

                    if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
                    {
                        return false;
                    }
                    pItemInfo.m_iItemNum = tmp;
                    m_qiriQianDaoDay.Add(pItemInfo);
                }
            }
            else
            {
                stQiRiQianDao info = new stQiRiQianDao();
                info.m_iDay = tmp;
                for (int j = 0; j < 7; j++)
                {
                    stItemInfo pItemInfo = new stItemInfo();

                    if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
                    {
                        return false;
                    }
                    pItemInfo.m_iItemId = tmp;

                    if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
                    {
                        return false;
                    }
                    pItemInfo.m_iItemNum = tmp;
                    info.m_awardItems.Add(pItemInfo);
                }
                m_qiriQianDaoAward.Add(info);
            }
            csv.NextLine();
        }
        return true;
    }

    //init Growth Plan data
    public bool InitGrowthPlanData()
    {
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/growplan");
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        if (!csv.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int iTmp = 0;

        for (int i = 0; i < iCount; i++)
        {
            stConsumeAwardData data = new stConsumeAwardData();
            // Only one (award id, count) pair is read per row, so the other award slots of each
            // entry keep whatever stConsumeAwardData starts with.
            for (int j = 0; j < 1; j++)
            {
                if (!csv.TextGetInt(out iTmp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                data.iAwardId[j] = iTmp;

                if (!csv.TextGetInt(out iTmp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                data.iAwardNum[j] = iTmp;
            }
            if (!csv.TextGetInt(out iTmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            data.iNeedConsumeVipMoney = iTmp;
            if (data.iNeedConsumeVipMoney >= 100000)
            {
                IcLog.LogError(string.Format("Growth Plan award error, line={0} : NeedConsumeVipMoney >= 100000", i + 1));
                return false;
            }

            m_growthPlanDataList.Add(data);
            csv.NextLine();
        }

        return true;
    }
    //Clear 
    public void ClearGrowthPlanData()
    {
        m_growthPlanDataList.Clear();
    }

    public stConsumeAwardData GetGrowthPlanData(int index)
    {
        if (index < 0 || index >= m_growthPlanDataList.Count)
            return null;

        return m_growthPlanDataList[index];
    }

    public int GetGrowthPlanDataCount()
    {
        return m_growthPlanDataList.Count;
    }


    public bool Init7DayHotSellingBonus()
    {
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/hotSelling7Day");
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        if (!csv.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int iTmp = 0;

        for (int i = 0; i < iCount; i++)
        {
            stHotSellingBonusData data = new stHotSellingBonusData();
            // Each row has four (award id, count) pairs and nothing else.
            for (int j = 0; j < 4; j++)
            {
                if(!csv.TextGetInt(out iTmp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                data.iAwardId[j] = iTmp;
                if (!csv.TextGetInt(out iTmp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                data.iAwardNum[j] = iTmp;
            }
            m_7dayHotSellingBonusList.Add(data);
            csv.NextLine();
        }

        return true;
    }
    //Clear 
    public void Clear7DayHotSellingBonus()
    {
        m_7dayHotSellingBonusList.Clear();
    }

    public stHotSellingBonusData Get7DayHotSellingBonus(int index)
    {
        if (index < 0 || index >= m_7dayHotSellingBonusList.Count)
            return null;

        return m_7dayHotSellingBonusList[index];
    }

    public int Get7DayHotSellingBonusCount()
    {
        return m_7dayHotSellingBonusList.Count;
    }


    /// <summary>
    /// Orders by ascending need level for getSortExtraList.
    /// </summary>
    static int CompareLevel(stGemExtraAttr x, stGemExtraAttr y)
    {
        if (x.neeedlvl > y.neeedlvl)
        {
            return 1;
        }
        else
        {
            return -1;
        }
    }

    private bool InitConBuy()
    {
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/con_buy");
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        // At most 9 rows are allowed. Each has a layer value, old and new prices, and four (item,
        // count) pairs.
        if (!csv.TextGetInt(out iCount, IcCSVFile.NEXTLINE) || iCount > 9)
        {
            return false;
        }

        int tmp = 0;
        for (int i = 0; i < iCount; ++i)
        {
            stConBuyInfo info = new stConBuyInfo();
            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iCeng = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iOldPrise = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iNowPrise = tmp;

            for (int j = 0; j < 4; j++)
            {
                stItemInfo itemInfo = new stItemInfo();
                if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                itemInfo.m_iItemId = tmp;

                if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                itemInfo.m_iItemNum = tmp;
                info.m_awardItems.Add(itemInfo);
            }

            m_conBuyItems.Add(info);
            csv.NextLine();
        }
        return true;
    }

    private bool InitCollExchange()
    {
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/jizi");
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        // At most 9 rows are allowed. Each has an index, four required (item, count) pairs in
        // fixed slots, the item given, and a fragment value.
        if (!csv.TextGetInt(out iCount, IcCSVFile.NEXTLINE) || iCount > 9)
        {
            return false;
        }

        int tmp = 0;
        for (int i = 0; i < iCount; ++i)
        {
            stCollExchangeInfo info = new stCollExchangeInfo();
            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.iIndex = tmp;

            for (int j = 0; j < 4; j++)
            {
                stItemInfo itemInfo = new stItemInfo();
                if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                itemInfo.m_iItemId = tmp;

                if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                itemInfo.m_iItemNum = tmp;
                info.itemInfos[j] = itemInfo;
            }
            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.iGiveItemId = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.iSuiPian = tmp;

            m_collExchangeItems.Add(info);
            csv.NextLine();
        }
        return true;
    }

    private bool InitGameAide()
    {
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/game_aide");
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        if (!csv.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int tmp = 0;
        string szTmp = string.Empty;
        for (int i = 0; i < iCount; ++i)
        {
            stAideInfo info = new stAideInfo();
            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iId = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iCategory = tmp;

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_strName = szTmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iStar = tmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iOpenLvl = tmp;

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_strInfo = szTmp;

            m_aideInfos.Add(info);
            csv.NextLine();
        }
        return true;
    }

    public List<stAideInfo> GetCategoryAides(int iCategory)
    {
        // Returns a new list with the matching entries in table order.
        List<stAideInfo> list = new List<stAideInfo>();
        for (int i = 0, iCount = m_aideInfos.Count; i < iCount; ++i)
        {
            if (m_aideInfos[i].m_iCategory == iCategory)
            {
                list.Add(m_aideInfos[i]);
            }
        }
        return list;
    }

    //宝石表b
    private bool InitGemBuyTable()
    {
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/gem_buy");
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        if (!csv.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        // At least 3 rows must be declared, but only the first three are read.
        if (iCount < 3)
        {
            return false;
        }

        int tmp = 0;
        string szTmp = string.Empty;
        stGemBuyInfo info = null;
        for (int i = 0; i < 3; ++i)
        {
            info = new stGemBuyInfo();
            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // Row i's type column must equal i, so the rows must be in type order.
            if (i != tmp)
            {
                return false;
            }
            info.m_iType = (EGemBuyType)tmp;

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_szName = szTmp;

            // Each row has ten (gem cost, amount added) pairs.
            for (int j = 0; j < 10; j++)
            {
                if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                info.m_iNeedGem[j] = tmp;

                if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                info.m_iAddNum[j] = tmp;
            }

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_szDesc = szTmp;

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_szIcon = szTmp;

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iAwardType = (EAwardType)tmp;

            m_allGemBuyInfo[i] = info;

            csv.NextLine();
        }
        return true;
    }

    public stGemBuyInfo FindGemBuyInfo(EGemBuyType iType)
    {
        if ((int)iType<0||(int)iType>=(int)EGemBuyType.Max)
        {
            return null;
        }
        // The array is indexed directly by the type value.
        return m_allGemBuyInfo[(int)iType];
    }

    private bool LoadGemSlotData()
    {
        string szFileName = "otherdata/attrres/equiphole";
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile(szFileName);
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        if (!csv.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }


        int i = 0, tmp = 0;
        for (i = 0; i < iCount; ++i)
        {
            stGemHolePriceInfo gemHoleData = new stGemHolePriceInfo();

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))		//Part
            {
                return false;
            }
            gemHoleData.equipType = (EEquipPart)tmp;

            // Each part has four slots, indexes 0 to 3, and each slot has a need level, a cost and
            // an allowed equip type.
            for (int j = 0; j < 4; j++)
            {
                GemSlotInfo tempGemInfo = new GemSlotInfo();
                tempGemInfo.slotIndex = j;

                if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                tempGemInfo.needLevel = tmp;

                if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                tempGemInfo.cost = tmp;

                if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                tempGemInfo.canEquipType = tmp;

                gemHoleData.allGemInfo.Add(j, tempGemInfo);
            }
            // Each part may appear only once, because Dictionary.Add throws on a repeated key.
            m_GemSlotDic.Add(gemHoleData.equipType, gemHoleData);

            csv.NextLine();
        }
        return true;
    }

    public GemSlotInfo getGemHoleInfo(EEquipPart part, int index)
    {
        stGemHolePriceInfo stGemHoleGroup;
        GemSlotInfo info;
        // Gives null for an unknown part or an unknown slot index.
        if (m_GemSlotDic.TryGetValue(part, out stGemHoleGroup))
        {
            if (stGemHoleGroup.allGemInfo.TryGetValue(index, out info))
            {
                return info;
            }
        }
        return null;
    }

    //宝石附加属性表
    private bool LoadGemExtraAddData()
    {
        string szFileName = "otherdata/attrres/equipholeattr";
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile(szFileName);
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        if (!csv.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int i = 0, tmp = 0,iTmpKey = 0,iTmpValue = 0;
        for (i = 0; i < iCount; ++i)
        {
            stGemExtraAttr gemExtraData = new stGemExtraAttr();

            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))		//需要等级
            {
                return false;
            }
            gemExtraData.neeedlvl = tmp;

            for (int j = 0; j < 4; j++)//四个额外加成属性
            {
                if (!csv.TextGetInt(out iTmpKey, IcCSVFile.NEXTWORD))//额外加成属性编号
                {
                    return false;
                }

                if (!csv.TextGetInt(out iTmpValue, IcCSVFile.NEXTWORD))//额外加成数值
                {
                    return false;
                }
                // Each row has four (attribute id, value) pairs. When a row repeats an attribute
                // id, the first value is kept.
                if (!gemExtraData.addAttr.ContainsKey(iTmpKey))
                    gemExtraData.addAttr.Add(iTmpKey, iTmpValue);
            }
            // A row is stored, keyed by need level, only if at least one value is positive. Rows
            // whose values are all 0 or below are dropped.
            foreach(int value in gemExtraData.addAttr.Values)
            {
                if (value > 0)
                {
                    m_GemExtraAttrDic.Add(gemExtraData.neeedlvl, gemExtraData);
                    break;
                }
            }

            csv.NextLine();
        }
        return true;
    }

    public List<stGemExtraAttr> getSortExtraList()
    {
        List<stGemExtraAttr> list = new List<stGemExtraAttr>();
        foreach (stGemExtraAttr obj in m_GemExtraAttrDic.Values)
        {
            list.Add(obj);
        }
        // Returns a new list sorted by need level, lowest first.
        list.Sort(CompareLevel);//排序
        return list;
    }


    //宝石需要vip等级表
    private bool InitGemUseTable()
    {
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/gem_use");
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        if (!csv.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        // At least 4 rows must be declared, and only the first four are read. Row i's id must
        // equal i.
        if (iCount < 4)
        {
            return false;
        }

        int tmp = 0;
        string szTmp = string.Empty;
        for (int i = 0; i < 4; ++i)
        {
            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (i != tmp)
            {
                return false;
            }

            if (!csv.TextGetString(out szTmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            // The name column before these was read and discarded. Ten values then fill row i of
            // m_allGemUseNeed.
            for (int j = 0; j < 10; j++)
            {
                if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                m_allGemUseNeed[i,j] = tmp;
            }
            
            csv.NextLine();
        }
        return true;
    }

    public int GetUseNeedVipMoney(EUseNumType iType,int iIndex)
    {
        // A type or index out of range returns 0, which cannot be told apart from a stored value
        // of 0.
        if ((int)iType < 0 || (int)iType >= 4)
        {
            return 0;
        }
        if (iIndex < 0 || iIndex >= 10)
        {
            return 0;
        }
        return m_allGemUseNeed[(int)iType, iIndex];
    }
}
