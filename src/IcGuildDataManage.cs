/*
 * Keeps the client's guild state and exchanges guild, mercenary, city-war, skirmish and
 * guard-fight commands with the server. Load reads three CSV tables (level experience, guild
 * dungeons, position permissions) into collections that later lookups index by key or position.
 * Each Look/Send/Request method builds a packet on the login or map connection, often starts a
 * wait indicator, and sends it. The matching Read method takes the reply, closes that indicator,
 * replaces the cached list or object, and refreshes whichever UI panel is open or fires the UI
 * data manager's normal callback. Tip and time checks combine these caches with main-role state
 * and the server clock, encoded as hour*100+minute.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class IcGuildDataManage
{
    /// <summary>
    /// Values are cast from a plain int in IsJuanXianMoneyEnough; GJT_MAX and any other value
    /// outside the three donation kinds fall to its default branch and are refused.
    /// </summary>
    public enum Guild_JUANXIAN_TYPE
    {
        GJT_Gold,       //捐献铜钱
        GJT_S_Gem,      //捐献绑定钻石
        GJT_B_Gem,      //捐献钻石
        GJT_MAX
    };

    /// <summary>
    /// Indices into stMyGuildData.m_iAttrs; the level slot is the one read in this class, by
    /// IsFuBenFinish, IsGuildLuanZhanTip and (as the literal 0) LookAllMember.
    /// </summary>
    public const int GUILD_ATTR_LEVEL = 0;  //公会级别Index
    public const int GUILD_ATTR_SCORE = 1;  //公会积分Index
    public const int GUILD_ATTR_EXP = 2;    //公会经验Index
    public const int GUILD_ATTR_MAX = 4;    //公会属性的最大值

    /// <summary>
    /// The time constants use the same encoding as the checks below, hour*100 + minute, so 1000
    /// means 10:00 and 1600 means 16:00.
    /// </summary>
    public const int GUILD_XUANZHAN_LEVEL = 3;  //公会宣战级别，提交时验证
    public const int GUILD_XUANZHAN_MONEY = 500000; //公会宣战金钱，提交时验证
    public const int GUILD_XUANZHAN_START_TIME = 1000; //公会宣战时间，提交时验证
    public const int GUILD_XUANZHAN_END_TIME = 1600; //公会宣战时间，提交时验证

    public const int GUILD_FIGHT_START_TIME = 2100; //公会宣战时间，提交时验证
    public const int GUILD_FIGHT_END_TIME = 2130; //公会宣战时间，提交时验证
    //乱战
    public const int GUILD_LUANZHAN_START_TIME = 2000; //公会乱战开始时间，提交时验证
    public const int GUILD_LUANZHAN_END_TIME = 2058; //公会乱战结束时间，提交时验证
    //公会邀请函
    private stTuanZhanInfo m_tuanZhanInfo = null;
    /// <summary>
    /// Page size used by the parameterless LookRequestList, which asks for entries 0 to 9.
    /// </summary>
    private const int MAX_GUILD_REQUIST_NUM = 10; //公会申请列表最大值
    private const int MAX_GUILD_MEMBER_NUM = 30; //公会成员列表最大值
    /// <summary>
    /// Exclusive upper bound for GetLevelGuildExe; levels 0 to 49 are looked up, anything else
    /// returns 0.
    /// </summary>
    private const int GUILD_MAX_LEVEL = 50; //公会最大等级
    /// <summary>
    /// Stays null until ReadMyGuild runs; the tip and dungeon checks return false while it is null,
    /// and LookAllMember falls back to GUILD_MIN_Member.
    /// </summary>
    private stMyGuildData m_myGuildData = null;

    /// <summary>
    /// Base member capacity for a level-1 guild in GetMAXMemberCount; it is a public mutable field,
    /// so changing it shifts every capacity it computes.
    /// </summary>
    public int GUILD_MIN_Member = 21;   //初始最小公会人数
    /// <summary>
    /// ReadMecenaryFightInfo assigns this field or one of the next two, picking by the selection
    /// type in the reply.
    /// </summary>
    public IcRole m_pYuanZhengMecenary = null;   //当前云战参战佣兵
    public IcRole m_pShiLianMecenary = null;     //当前时练参战佣兵
    public IcRole m_pCourageSeaMecenary = null;     //勇气之海参战佣兵
    /// <summary>
    /// Replaced by a new object on every ReadXinYangCityInfo; the city-war tip and the
    /// declare/support readers do nothing while it is null.
    /// </summary>
    private stGuildXinYangCityInfo m_xinYangCityInfo = null;    //信阳城信息
    /// <summary>
    /// Level-to-experience map filled by LoadLevelUp; Dictionary.Add throws if the table repeats a
    /// level.
    /// </summary>
    private Dictionary<int, int> m_allGuildExp = new Dictionary<int, int>();
    /// <summary>
    /// Rows of the guild dungeon table in file order; dungeon ids double as map setting ids in
    /// IsContainGuildFuBenActivity.
    /// </summary>
    private List<stGuildFuBenData> m_allGuildFuBen = new List<stGuildFuBenData>();  //公会副本
    /// <summary>
    /// Permission rows in file order; GetGuildPowerData indexes this list by position, not by each
    /// row's identifier.
    /// </summary>
    private List<stGuildPowerData> m_guildPower = new List<stGuildPowerData>();     //公会职位Power
    /// <summary>
    /// Holds only the page last returned by the server search, cleared on every ReadAllGuildList
    /// and by Clear.
    /// </summary>
    private List<stGuildData> m_pGuildList = new List<stGuildData>();                  //公会列表
    /// <summary>
    /// Rebuilt on each ReadRequistList.
    /// </summary>
    private List<stGuildRequestData> m_pGuildRequistList = new List<stGuildRequestData>();    //公会申请列表
    /// <summary>
    /// Rebuilt and sorted on each ReadAllGuildMemberList; TuiChuGuild, IsLvlMaxInChengYuan and
    /// GetAllGuildInviteMembers all read its last contents.
    /// </summary>
    private List<stGuildMemberData> m_allGuildMember = new List<stGuildMemberData>();    //公会成员列表
    /// <summary>
    /// Set by ReadGuildFight to the opponent in slot 0, or left null when that slot's role id is
    /// below 1 or the role could not be created.
    /// </summary>
    private IcRole m_pLeader = null;                                //公会龙骑兵

    /// <summary>
    /// Rebuilt by ReadGuildFuBenAward; entries carry a drop type in m_iItemId rather than an item
    /// id.
    /// </summary>
    private List<stItemInfo> m_pGuildFuBenAward  = new List<stItemInfo>();//本次公会副本奖励
    /// <summary>
    /// Entries the main role has entrusted; kept in step with m_oAllMecenary by the add and
    /// withdraw readers.
    /// </summary>
    private List<stGuildMecenary> m_oMyMecenary = new List<stGuildMecenary>();
    /// <summary>
    /// Every listed mercenary, the main role's included; ReadAddMecenary inserts new entries next
    /// to the same owner's existing ones.
    /// </summary>
    private List<stGuildMecenary> m_oAllMecenary = new List<stGuildMecenary>();
    /// <summary>
    /// Cache of detailed roles built by ReadLookMecenary, keyed by mercenary data id; cleared
    /// whenever the full list is reloaded.
    /// </summary>
    private Dictionary<int, IcRole> m_oLookMecenary = new Dictionary<int, IcRole>();
    /// <summary>
    /// One instance reused for every skirmish target reply; ReadGuildLuanZhanTarInfo fills it in
    /// place rather than replacing it.
    /// </summary>
    private stGuildMemberData m_tarMemberData = new stGuildMemberData();


    public int m_iMyGuildJiFen = 0;//本次公会守护晶石积分
    /// <summary>
    /// Reads the guild's own score, then five ranking entries into m_allCrystalRank by position,
    /// then refreshes the ranking panel if it is open.
    /// </summary>
    public void ReadCrystalRank(CG_CmdPacket pPacket)
    {
        m_iMyGuildJiFen = pPacket.ReadInt();
        // The count of five is fixed and matches the array size; the packet must carry five
        // entries in order.
        for (int i = 0; i < 5; i++)
        {
            stGuildCrystal pInfo1 = new stGuildCrystal();
            // A slot whose entry fails ReadInfo keeps whatever it held before, which is null until
            // a first successful read.
            if (pInfo1.ReadInfo(pPacket))
            {
                m_allCrystalRank[i] = pInfo1;
            }
        }

        if (IcCommonUIManager.Instance.CrystalFightUI != null)
        {
            IcCommonUIManager.Instance.CrystalFightUI.SetPaiHangData();
        }
    }
    /// <summary>
    /// Tells whether the main role's guild appears among the five ranked entries.
    /// </summary>
    public bool IsInCrystalRank()
    {
        int guildId = CGameWorld.MainRole().m_iGuildId;
        // A guild id below 1 means the main role has no guild, so it cannot be ranked.
        if (guildId < 1)
            return false;

        for (int i = 0; i < 5; i++)
        {
            // Scans all five slots, so it relies on ReadCrystalRank having filled them.
            if (guildId == m_allCrystalRank[i].m_iGuildId)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Five slots, each null until ReadCrystalRank stores an entry there.
    /// </summary>
    public stGuildCrystal[] m_allCrystalRank = new stGuildCrystal[5];
    private List<stGuildMemberData> m_allXinYangCityMember = new List<stGuildMemberData>();
    private List<stGuildLuanZhanPaiDangData> m_allGuildLuanZhanList = new List<stGuildLuanZhanPaiDangData>();

    //守护组队独立一份玩家信息
    private stGuildFightInfo m_guildFightInfo = new stGuildFightInfo();
    /// <summary>
    /// Up to three opponents for the guard fight; ReadGuildFight keeps slot order equal to packet
    /// order and leaves skipped slots null.
    /// </summary>
    public IcRole[] m_pTarServant = new IcRole[3];

    public IcGuildDataManage()
    {
    }
    /// <summary>
    /// 初始化配置文件读取
    /// </summary>
    public bool Load()
    {
        // The && chain short-circuits: if the level table fails, the dungeon and permission tables
        // are not read, and the result is true only when all three load.
        return LoadLevelUp() && LoadGuildFuBen() && LoadGuildPower();
    }
    //////////////////////////////////////////////////////////////////////////
    //公会级经验表
    public bool LoadLevelUp()
    {
        // The three loaders share one layout: skip to the "yinku" keyword, read the row count on
        // the next line, then read that many rows word by word.
        string strList = "otherdata/attrres/guild/guildlevelup";
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile(strList);
        if (file == null) { return false; }
        if (!file.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD)) { return false; }
        int iMax = 0;
        // The row count; every later read failure returns false immediately, leaving rows already
        // added in place.
        if (!file.TextGetInt(out iMax, IcCSVFile.NEXTLINE)) { return false; }
        int i = 0;
        int iLevel = 0;
        int iExeprice = 0;
        for (i = 0; i < iMax; i++)
        {
            // Each row is a level followed by its experience value.
            if (!file.TextGetInt(out iLevel, IcCSVFile.NEXTWORD)) { return false; }
            if (!file.TextGetInt(out iExeprice, IcCSVFile.NEXTWORD)) { return false; }
            m_allGuildExp.Add(iLevel, iExeprice);
            file.NextLine();
        }
        // The loop only finishes when every row was read, so this is true for any count of 0 or
        // more; a negative count skips the loop and gives 0 != count, so false.
        return (i == iMax);
    }
    /// <summary>
    /// 获取对应等级的公会经验
    /// </summary>
    /// <param name="iLevel">等级</param>
    public int GetLevelGuildExe(int iLevel)
    {
        // Out-of-range levels return 0; a level inside 0..49 that the table lacks makes the
        // dictionary indexer throw KeyNotFoundException.
        if (iLevel < 0 || iLevel >= GUILD_MAX_LEVEL)
            return 0;
        return m_allGuildExp[iLevel];
    }
    //////////////////////////////////////////////////////////////////////////
    //公会副本表
    public bool LoadGuildFuBen()
    {
        string strList = "otherdata/attrres/guild/guild_fuben";
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile(strList);
        if (file == null) { return false; }
        // Same header layout as LoadLevelUp.
        if (!file.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD)) { return false; }
        int iMax = 0;
        if (!file.TextGetInt(out iMax, IcCSVFile.NEXTLINE)) { return false; }
        int i = 0;
        string strTemp = string.Empty;
        for (i = 0; i < iMax; i++)
        {
            stGuildFuBenData pInfo1 = new stGuildFuBenData();
            // Column order per row: id, name, opening level, time limit, two award pairs, picture
            // name.
            if (!file.TextGetInt(out pInfo1.m_iId, IcCSVFile.NEXTWORD)) { return false; }
            if (!file.TextGetString(out pInfo1.m_iName, IcCSVFile.NEXTWORD)) { return false; }
            if (!file.TextGetInt(out pInfo1.m_iOpenLvl, IcCSVFile.NEXTWORD)) { return false; }
            if (!file.TextGetInt(out pInfo1.m_iLimitTime, IcCSVFile.NEXTWORD)) { return false; }
            // Exactly two award slots per row, each read as item id then count.
            pInfo1.m_iAwards = new stItemInfo[2];
            for (int j = 0; j < 2; j++)
            {
                pInfo1.m_iAwards[j] = new stItemInfo();
                if (!file.TextGetInt(out pInfo1.m_iAwards[j].m_iItemId, IcCSVFile.NEXTWORD)) { return false; }
                if (!file.TextGetInt(out pInfo1.m_iAwards[j].m_iItemNum, IcCSVFile.NEXTWORD)) { return false; }
            }
            if (!file.TextGetString(out pInfo1.m_iPicName, IcCSVFile.NEXTWORD)) { return false; }
            // Rows are appended without clearing, so running the loader a second time would
            // duplicate them.
            m_allGuildFuBen.Add(pInfo1);
            file.NextLine();
        }
        return (i == iMax);
    }
    public List<stGuildFuBenData> GetAllGuildFuBen()
    {
        // Returns the cached list itself; anything a caller changes in it is seen by this class.
        return m_allGuildFuBen;
    }
    /// <summary>
    /// 检测当前公会副本是否有可以参加的活动
    /// </summary>
    public bool IsContainGuildFuBenActivity()
    {
        // Without a guild, or before ReadMyGuild has stored data, no dungeon can be open.
        int iGuildId = CGameWorld.MainRole().m_iGuildId;  //当前玩家公会Id
        if (iGuildId < 1)
            return false;
        if (m_myGuildData == null)
            return false;
        for (int i = 0; i < m_allGuildFuBen.Count; i++)
        {
            // The dungeon id is used as the map setting id.
            IcMapSetting mapSetting = CGameWorld.GetSceneManager().GetMapSetting(m_allGuildFuBen[i].m_iId);
            // A dungeon with no map setting ends the whole scan with false, even if a later
            // dungeon would qualify.
            if (mapSetting == null) { return false; }
            // True as soon as any one dungeon passes the level and attempt checks in
            // IsFuBenFinish.
            if (IsFuBenFinish(mapSetting)) 
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// True only when the guild level reaches the map's entry level and the main role's count for
    /// that map is below its limit. Example: guild level 5, entry level 3, count 1, limit 2 gives
    /// true; count 2 gives false. Needs m_myGuildData non-null, which the caller checks.
    /// </summary>
    private bool IsFuBenFinish(IcMapSetting setting)
    {
        bool rv = true;
        int iLevel = m_myGuildData.m_iAttrs[GUILD_ATTR_LEVEL];
        if (iLevel < setting.intoLvl)
        {
            rv = false;
        }
        int iBossNum = CGameWorld.MainRole().GetGuanNum((short)setting.id);
        if (CGameWorld.MainRole().GetGuanNum((short)setting.id) >= setting.limitNum)
        {
            rv = false;
        }
        return rv;
    }

    /// <summary>
    /// 检查当前公会拥兵每天领取佣兵数量
    /// </summary>
    public bool IsGuildYongBingTip()
    {
        // GetDoEven(8, 0) serves as the cap on entrusted mercenaries here and in
        // SendAddMyMecenary.
        int iNum = CGameWorld.MainRole().GetDoEven(8, 0);
        int iHaveNum = CGameWorld.GetGuildDataManage().GetMyAllMecenaryCount();
        int iServantNum = CGameWorld.MainRole().GetServantListCount();
        // Shows the tip when more mercenaries may still be entrusted and the main role has more
        // servants than it has entrusted. Example: cap 3, entrusted 1, servants 4 gives true;
        // servants 1 gives 0 spare, so false.
        if (iHaveNum < iNum && iServantNum - iHaveNum > 0)
        {
            return true;
        }
        return false;
    }

    public bool IsGuildJuanXianTip()
    {
        // Any count of 1 or more shows the donation tip.
        int iCount = CGameWorld.MainRole().GetDoEven(9, 4);
        if (iCount < 1)
            return false;
        return true; 
    }

    public bool IsGuildLuanZhanTip()
    {
        System.DateTime sTime = CGameWorld.GetApp().GetServerTime();
        // Server time in hour*100+minute form; 20:15 becomes 2015 and is inside the skirmish
        // window.
        int iTime = sTime.Hour * 100 + sTime.Minute;
        if (iTime < GUILD_LUANZHAN_START_TIME || iTime > GUILD_LUANZHAN_END_TIME)
        {
            return false;
        }

        // Reads through the global manager instance, not this object's field directly.
        stMyGuildData data = CGameWorld.GetGuildDataManage().GetMyGuildData();
        if (data == null)
        {
            return false;
        }
        int iLevel = data.m_iAttrs[IcGuildDataManage.GUILD_ATTR_LEVEL];
        // The skirmish tip also needs guild level 3 or more and at least 10 members (m_iNum).
        if (iLevel < 3)
        {
            return false;
        }

        if (data.m_iNum < 10)
        {
            return false;
        }

        return true;
    }

    public bool IsGuildChengYuanTip()
    {
        if (CGameWorld.MainRole() == null)
        {
            return false;
        }
        // While the main role has the ESaveAttrState_MoBai saved state, no member tip is shown.
        if (CGameWorld.MainRole().IsSaveState(ESaveAttrStateType.ESaveAttrState_MoBai))
        {
            return false;
        }
        // Passing own level + 1 makes IsLvlMaxInChengYuan return false when any member is above
        // the main role. Example: own level 30, members 28 and 31: 31 <= 31 so the tip shows;
        // members 28 and 30 give no tip. An empty member list also gives no tip.
        int iLvl = CGameWorld.MainRole().GetLevel() + 1;
        if (IsLvlMaxInChengYuan(iLvl))
        {
            return false;
        }
        return true;
    }

    public bool IsGuildDuoChengTip()
    {
        if (m_xinYangCityInfo == null)
            return false;

        if (!IsInDuoChengTiaoZhanTime())
        {
            return false;
        }

        int iGuildId = CGameWorld.MainRole().m_iGuildId;

        // The main role's guild must be one of the two guilds recorded in the city info,
        // m_iXinYangGuildId or m_iXinYangGongGuildId.
        if (iGuildId != m_xinYangCityInfo.m_iXinYangGuildId && iGuildId != m_xinYangCityInfo.m_iXinYangGongGuildId)
        {
            return false;
        }
        return true;
    }
    private bool IsInDuoChengTiaoZhanTime()
    {
        // Activity 102 is looked up once and cached in m_tuanZhanInfo; later calls reuse that
        // entry.
        int iTuanZhanId = 102;
        if (m_tuanZhanInfo == null)
        {
            m_tuanZhanInfo = CGameWorld.GetSceneManager().FindTuanZhanInfo(iTuanZhanId);
        }
        System.DateTime sTime = CGameWorld.GetApp().GetServerTime();
        int iTime = sTime.Hour * 100 + sTime.Minute;
        // Bounds are inclusive and use the same hour*100+minute form as the other time checks.
        if( iTime < m_tuanZhanInfo.iBeginTime || iTime > m_tuanZhanInfo.iEndTime )
        {
            return false;
        }
        return true;
    }

    
    //////////////////////////////////////////////////////////////////////////
    //公会职位Power
    public bool LoadGuildPower()
    {
        string strList = "otherdata/attrres/guild/power";
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile(strList);
        if (file == null) { return false; }
        // Same header layout as the other tables.
        if (!file.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD)) { return false; }
        int iMax = 0;
        if (!file.TextGetInt(out iMax, IcCSVFile.NEXTLINE)) { return false; }
        int i = 0;
        int index = 0;
        string strTemp = string.Empty;

        int iTemp = 0;
        for (i = 0; i < iMax; i++)
        {
            stGuildPowerData pInfo1 = new stGuildPowerData();
            // Row layout: identifier, name, maximum holder count, then twelve 0/1 flags in the
            // order assigned below.
            if (!file.TextGetInt(out index, IcCSVFile.NEXTWORD)) { return false; }
            pInfo1.m_iIdentifier = index;
            if (!file.TextGetString(out pInfo1.m_strName, IcCSVFile.NEXTWORD)) { return false; }
            if (!file.TextGetInt(out pInfo1.m_iMaxCount, IcCSVFile.NEXTWORD)) { return false; }
            if (!file.TextGetInt(out iTemp, IcCSVFile.NEXTWORD)) { return false; }
            // Any nonzero value reads as true, so 2 or -1 grant the permission just like 1.
            pInfo1.m_bZhaoShou = (iTemp == 0 ? false : true);
            if (!file.TextGetInt(out iTemp, IcCSVFile.NEXTWORD)) { return false; }
            pInfo1.m_bKaiChu = (iTemp == 0 ? false : true);
            if (!file.TextGetInt(out iTemp, IcCSVFile.NEXTWORD)) { return false; }
            pInfo1.m_bJieMeng = (iTemp == 0 ? false : true);
            if (!file.TextGetInt(out iTemp, IcCSVFile.NEXTWORD)) { return false; }
            pInfo1.m_bJieMengJie = (iTemp == 0 ? false : true);
            if (!file.TextGetInt(out iTemp, IcCSVFile.NEXTWORD)) { return false; }
            pInfo1.m_bJieSan = (iTemp == 0 ? false : true);
            if (!file.TextGetInt(out iTemp, IcCSVFile.NEXTWORD)) { return false; }
            pInfo1.m_bXiuJian = (iTemp == 0 ? false : true);
            if (!file.TextGetInt(out iTemp, IcCSVFile.NEXTWORD)) { return false; }
            pInfo1.m_bGongGao = (iTemp == 0 ? false : true);
            if (!file.TextGetInt(out iTemp, IcCSVFile.NEXTWORD)) { return false; }
            pInfo1.m_bRenMing = (iTemp == 0 ? false : true);
            if (!file.TextGetInt(out iTemp, IcCSVFile.NEXTWORD)) { return false; }
            pInfo1.m_bXuanZhan = (iTemp == 0 ? false : true);
            if (!file.TextGetInt(out iTemp, IcCSVFile.NEXTWORD)) { return false; }
            pInfo1.m_bTuiWei = (iTemp == 0 ? false : true);
            if (!file.TextGetInt(out iTemp, IcCSVFile.NEXTWORD)) { return false; }
            pInfo1.m_bTuoLi = (iTemp == 0 ? false : true);
            if (!file.TextGetInt(out iTemp, IcCSVFile.NEXTWORD)) { return false; }
            pInfo1.m_bGongXian = (iTemp == 0 ? false : true);
            // Rows are stored in file order, and GetGuildPowerData reads them by list position, so
            // the file's row order decides which position gets which permissions.
            m_guildPower.Add(pInfo1);
            file.NextLine();
        }
        return (i == iMax);
    }
    /// <summary>
    /// 获取对应职位的公会权限
    /// </summary>
    /// <param name="iPower">公会职位，0：会长，1：副会长，2：执事，3：会员</param>
    public stGuildPowerData GetGuildPowerData(int iNum)
    {
        // Positions outside 0..3 and positions beyond the loaded rows both return null; the
        // permission checks below treat null as no permission.
        if (iNum < 0 || iNum > 3)
            return null;
        if (iNum >= m_guildPower.Count)
            return null;
        return m_guildPower[iNum];
    }

    //检验当前公会捐献货币是否足够
    public bool IsJuanXianMoneyEnough(int iIndex)
    {
        // Each donation kind has its own fixed threshold; on a shortfall a message is queued and
        // false is returned, so callers need not show their own.
        Guild_JUANXIAN_TYPE eType = (Guild_JUANXIAN_TYPE)iIndex;
        int iMoney = 0;
        switch (eType)
        {
            case Guild_JUANXIAN_TYPE.GJT_Gold:
                {
                    // Copper donation needs at least 100000 of SMONEY2.
                    iMoney = CGameWorld.MainRole().GetSaveAttr(CCreature.SaveAttrId.SMONEY2);
                    if (iMoney < 100000)
                    {
                        IcMessageQueue.PushMessage(Language.Get("GuildGoldNotEnough"));
                        return false;
                    }
                }
                break;
            case Guild_JUANXIAN_TYPE.GJT_S_Gem:
                {
                    // Both gem kinds check GetVipMoney, with thresholds 30 and 300.
                    iMoney = CGameWorld.MainRole().GetVipMoney();
                    if (iMoney < 30)
                    {
                        IcMessageQueue.PushMessage(Language.Get("NoEnoughVipMoney"));
                        return false;
                    }
                }
                break;
            case Guild_JUANXIAN_TYPE.GJT_B_Gem:
                {
                    iMoney = CGameWorld.MainRole().GetVipMoney();
                    if (iMoney < 300)
                    {
                        IcMessageQueue.PushMessage(Language.Get("NoEnoughVipMoney"));
                        return false;
                    }
                }
                break;
            default:
                return false;
        }
        return true;
    }

    //公会卡片标识
    public string GetGuildFlag(int flag)
    {
        string strFlag = string.Empty;
        // Flags 0 to 3 map to "5" down to "2"; e.g. flag 1 gives "4", and every other value,
        // negatives included, gives "2".
        switch (flag)
        {
            case 0://上上
                strFlag = "5";
                break;
            case 1://上
                strFlag = "4";
                break;
            case 2://下
                strFlag = "3";
                break;
            case 3://下下
                strFlag = "2";
                break;
            default:
                strFlag = "2";
                break;
        }
        return strFlag;
    }

    /// <summary>
    /// Capacity grows by one per level up to level 21, then by two. Examples: level 1 gives 21,
    /// level 11 gives 31, level 21 gives 41, level 25 gives 21 + 20 + 4*2 = 49; level 0 gives 20.
    /// </summary>
    public int GetMAXMemberCount(int iGuildLvl)
    {
        int num = GUILD_MIN_Member;
        int iLvl = iGuildLvl - 1;
        if (iLvl < 20)
        {

            num += iLvl;
        }
        else
        {
            num += 20 + (iLvl - 20) * 2;
        }
        return num;
    }
    public void Clear()
    {
        // Clears only the searched guild list; member, request, mercenary and city caches are
        // kept.
        ClearGuildList();
    }
    private void ClearGuildList()
    {
        m_pGuildList.Clear();
    }
    /// <summary>
    /// 读取公会列表
    /// </summary>
    public void ReadAllGuildList(CG_CmdPacket pPacket)
    {
        // Closes the guild wait indicator started by LookAllGuilds before parsing.
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGuild);
        ClearGuildList();
        // The entry count is a short; reading stops at the first entry whose ReadInfo fails,
        // keeping the entries read before it.
        short iMaxNum = pPacket.ReadShort();
        for (int i = 0; i < iMaxNum; i++)
        {
            stGuildData data = new stGuildData();
            if (!data.ReadInfo(pPacket))
                break;
            m_pGuildList.Add(data);
        }
        // Both the guild panel and the ranking panel show this list, so each open one is
        // refreshed.
        if (IcCommonUIManager.Instance.GetGuildPanel() != null)
        {
            IcCommonUIManager.Instance.GetGuildPanel().SetGuildInfo();
        }

        if (IcCommonUIManager.Instance.RankingPanelManage != null)
        {
            IcCommonUIManager.Instance.RankingPanelManage.SetGuildInfo();
        }
    }
    /// <summary>
    /// 获取公会列表
    /// </summary>
    public List<stGuildData> GetGuildList()
    {
        return m_pGuildList;
    }
    /// <summary>
    /// 获取对应Id的公会数据
    /// </summary>
    /// <param name="guidH">公会Id</param>
    public stGuildData GetGuildData(int guildId)
    {
        // Linear search over the last searched page; a guild outside that page returns null.
        for (int i = 0; i < m_pGuildList.Count; i++)
        {
            if (m_pGuildList[i].m_iDataId == guildId)
                return m_pGuildList[i];
        }
        return null;
    }
    /// <summary>
    /// 读取自己的公会信息
    /// </summary>
    public void ReadMyGuild(CG_CmdPacket pPacket)
    {
        // The new object is stored before parsing, so a failed read still replaces the previous
        // data; only the panel update is skipped.
        m_myGuildData = new stMyGuildData();
        if (m_myGuildData.ReadInfo(pPacket))
        {
            if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
            {
                IcCommonUIManager.Instance.MyGuildPanelManage.UpdateInfo(m_myGuildData);
            }
        }
    }
    /// <summary>
    /// 获取自己加入的公会信息
    /// </summary>
    public stMyGuildData GetMyGuildData()
    {
        return m_myGuildData;
    }
    /// <summary>
    /// 读取公会申请列表
    /// </summary>
    public void ReadRequistList(CG_CmdPacket pPacket)
    {
        m_pGuildRequistList.Clear();
        // Starts at -1 so the loop runs at least once; this list ends when ReadInfo reports 0,
        // unlike the member lists, which end on -1.
        int bEnd = -1;
        while (bEnd != 0)
        {
            stGuildRequestData pData = new stGuildRequestData();
            if (!pData.ReadInfo(pPacket, out bEnd))
                break;
            m_pGuildRequistList.Add(pData);
        }
        if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
        {
            IcCommonUIManager.Instance.MyGuildPanelManage.UpdateRequestList();
        }
    }
    /// <summary>
    /// 获取公会申请列表
    /// </summary>
    public List<stGuildRequestData> GetGuildRequestList()
    {
        return m_pGuildRequistList;
    }
    /// <summary>
    /// 读取公会成员列表
    /// </summary>
    public void ReadAllGuildMemberList(CG_CmdPacket pPacket)
    {
        m_allGuildMember.Clear();
        // Type, current page and page count are read to keep the packet position; they are not
        // stored.
        sbyte bType = pPacket.ReadSByte();    //0：公会成员列表，1：官衔成员列表
        sbyte iCurPage = pPacket.ReadSByte();
        short iMaxPage = pPacket.ReadShort();
        // The int is read in both branches so the member entries that follow are parsed from the
        // right position even when no guild data is cached.
        if (m_myGuildData != null)
        {
            m_myGuildData.m_iGuildMoBaiMoney = pPacket.ReadInt();
        }
        else
        {
            int iMoBaiMoney = pPacket.ReadInt();
        }
        int bEnd = 0;
        // Ends when an entry reports -1 or when ReadInfo fails.
        while (bEnd != -1)
        {
            stGuildMemberData pData = new stGuildMemberData();
            if (!pData.ReadInfo(pPacket, out bEnd))
                break;
            m_allGuildMember.Add(pData);
        }
        // Sorted with Compare: position, then line, then level, higher values first.
        m_allGuildMember.Sort(Compare);
        if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
        {
            IcCommonUIManager.Instance.MyGuildPanelManage.UpdateMemberList();
        }
    }
    /// <summary>
    /// True when every cached member's level is below iMyLvl; an empty list gives true.
    /// </summary>
    public bool IsLvlMaxInChengYuan(int iMyLvl)
    {
        for (int i = 0; i < m_allGuildMember.Count; i++)
        {
            if (iMyLvl <= m_allGuildMember[i].m_iLevel)
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// 获取公会成员列表
    /// </summary>
    public List<stGuildMemberData> GetGuildMemberList()
    {
        return m_allGuildMember;
    }
    //进行工会排序
    private int Compare(stGuildMemberData x, stGuildMemberData y)
    {
        // Null entries sort before non-null ones, and two nulls are equal.
        if (x == null)
        {
            if (y == null)
                return 0;
            else
                return -1;
        }
        else
        {
            if (y == null)
                return 1;
        }
        #region 排列优先级：职位 > 在线 > 等级
        int iX = x.m_iZhiWei;
        int iY = y.m_iZhiWei;
        if (iX > iY)
            return -1;
        else if (iX < iY)
            return 1;

        iX = x.m_iLine;
        iY = y.m_iLine;
        if (iX > iY)
            return -1;
        else if (iX < iY)
            return 1;

        iX = x.m_iLevel;
        iY = y.m_iLevel;
        if (iX > iY)
            return -1;
        else if (iX < iY)
            return 1;
        #endregion
        return 0;
    }
    /// <summary>
    /// 读取公会副本奖励信息
    /// </summary>
    public void ReadGuildFuBenAward(int iMapId)
    {
        // The award list is cleared first, so a missing map setting leaves it empty.
        m_pGuildFuBenAward.Clear();

        IcMapSetting mapSetting = CGameWorld.GetSceneManager().GetMapSetting(iMapId);
        if (mapSetting == null) { return; }
        // Up to two entries: a material drop whose count is randomTypeId, and a bound vigor drug
        // drop whose count is randomCount; each is added only when its value is positive.
        if (mapSetting.randomTypeId > 0)
        {
            stItemInfo pInfo = new stItemInfo();
            pInfo.m_iItemId = (int)ITEM_DROP_TYPE.ITEM_TYPE_MATERIAL;
            pInfo.m_iItemNum = mapSetting.randomTypeId;
            m_pGuildFuBenAward.Add(pInfo);
        }

        if (mapSetting.randomCount > 0)
        {
            stItemInfo pInfo = new stItemInfo();
            pInfo.m_iItemId = (int)ITEM_DROP_TYPE.ITEM_TYPE_BINDVIGORDRUG;
            pInfo.m_iItemNum = mapSetting.randomCount;
            m_pGuildFuBenAward.Add(pInfo);
        }
    }
    public List<stItemInfo> GetGuildFuBenAward()
    {
        return m_pGuildFuBenAward;
    }
    /// <summary>
    /// 查找所有公会
    /// </summary>
    /// <param name="key">关键字</param>
    /// <param name="iBeginIndex">其实位置</param>
    /// <param name="iCount">查找个数</param>
    public void LookAllGuilds(string key, int iBeginIndex, int iCount)
    {
        CNet net = CGameWorld.GetApp().LoginNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            // Layout: command short, sub-command byte, start index short, count as a signed byte
            // (counts above 127 wrap negative), then the keyword.
            pPacket.WriteShort((short)ClientMsgType.Cmd_Guild);
            pPacket.WriteByte((sbyte)ClientGuildCmdType.GuildCmdType_SearchGuild);
            pPacket.WriteShort((short)iBeginIndex);
            pPacket.WriteByte((sbyte)iCount);
            pPacket.WriteString(key);
            net.Send(pPacket);
            // The wait indicator starts only when the packet was sent; ReadAllGuildList closes it.
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGuild);//发送请求显示等待图标
        }
    }
    /// <summary>
    /// 查找我的公会
    /// </summary>
    public void LookMyGuild()
    {
        CNet net = CGameWorld.GetApp().LoginNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            // Sends no arguments and starts no wait indicator.
            pPacket.WriteShort((short)ClientMsgType.Cmd_Guild);
            pPacket.WriteByte((sbyte)ClientGuildCmdType.GuildCmdType_Request_MyGuildInfo);
            net.Send(pPacket);
        }
    }
    /// <summary>
    /// 请求加入公会
    /// </summary>
    /// <param name="iGuildId">加入的公会Id</param>
    public void RequsetAddGuild(int iGuildId)
    {
        CNet net = CGameWorld.GetApp().LoginNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            pPacket.WriteShort((short)ClientMsgType.Cmd_Guild);
            pPacket.WriteByte((sbyte)ClientGuildCmdType.GuildCmdType_AddMe_Request);
            pPacket.WriteInt(iGuildId);
            net.Send(pPacket);
        }
    }
    /// <summary>
    /// 允许申请者加入公会
    /// </summary>
    /// <param name="pData">申请者的数据</param>
    public void RequestAllowAddGuild(stGuildRequestData pData)
    {
        // Permission is checked locally from the main role's position; missing permission data or
        // a false m_bZhaoShou queues NOAUTHORITY and sends nothing.
        int iPower = CGameWorld.MainRole().m_iGuildZhiWei;
        stGuildPowerData pPower = CGameWorld.GetGuildDataManage().GetGuildPowerData(iPower);
        if (pPower == null || !pPower.m_bZhaoShou)
        {
            IcMessageQueue.PushMessage(Language.Get("NOAUTHORITY"));
            return;
        }
        CNet net = CGameWorld.GetApp().LoginNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            pPacket.WriteShort((short)ClientMsgType.Cmd_Guild);
            pPacket.WriteByte((sbyte)ClientGuildCmdType.GuildCmdType_AddMe_ALLOW);
            // Only the applicant's data id goes to the server.
            pPacket.WriteInt(pData.m_iDataId);
            net.Send(pPacket);
        }
    }
    /// <summary>
    /// 不允许申请者加入公会
    /// </summary>
    /// <param name="pData">申请者的数据</param>
    public void RequestRefuseAddGuild(stGuildRequestData pData)
    {
        int iPower = CGameWorld.MainRole().m_iGuildZhiWei;
        // Same local m_bZhaoShou check as RequestAllowAddGuild.
        stGuildPowerData pPower = CGameWorld.GetGuildDataManage().GetGuildPowerData(iPower);
        if (pPower == null || !pPower.m_bZhaoShou)
        {
            IcMessageQueue.PushMessage(Language.Get("NOAUTHORITY"));
            return;
        }
        CNet net = CGameWorld.GetApp().LoginNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            pPacket.WriteShort((short)ClientMsgType.Cmd_Guild);
            pPacket.WriteByte((sbyte)ClientGuildCmdType.GuildCmdType_AddMe_Refuse);
            pPacket.WriteInt(pData.m_iDataId);
            net.Send(pPacket);
        }
    }
    /// <summary>
    /// 查找申请列表
    /// </summary>
    public void LookRequestList()
    {
        // Asks for the first page of ten applications.
        LookRequestList(0, MAX_GUILD_REQUIST_NUM);
    }
    public void LookRequestList(int iStartIndex, int iCount)
    {
        CNet net = CGameWorld.GetApp().LoginNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            pPacket.WriteShort((short)ClientMsgType.Cmd_Guild);
            pPacket.WriteByte((sbyte)ClientGuildCmdType.GuildCmdType_ApplyList);
            // Start index and count are both sent as shorts.
            pPacket.WriteShort((short)iStartIndex);
            pPacket.WriteShort((short)iCount);
            net.Send(pPacket);
        }
    }
    /// <summary>
    /// 修改公会宣言
    /// </summary>
    /// <param name="strXuanYan">宣言</param>
    public void LookModifyXuanYan(string strXuanYan)
    {
        CNet net = CGameWorld.GetApp().LoginNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            pPacket.WriteShort((short)ClientMsgType.Cmd_Guild);
            pPacket.WriteByte((sbyte)ClientGuildCmdType.GuildCmdType_Change_Guild_Xuanyan);
            pPacket.WriteString(strXuanYan);
            net.Send(pPacket);
        }
    }
    /// <summary>
    /// 退出公会
    /// </summary>
    public void TuiChuGuild()
    {
        // Leaving is blocked during the skirmish window, 20:00 to 20:58 server time.
        if (CGameWorld.GetGuildDataManage().IsInLuanZhanTime())
        {
            IcMessageQueue.PushMessage(Language.Get("GuildLuanZhanNotQuitGuild"));
            return;
        }
        int iZhiWei = CGameWorld.MainRole().m_iGuildZhiWei;
        // Positions 3 and above take the dismiss path, which depends on the cached member list:
        // empty does nothing, more than one member queues a refusal, exactly one asks to confirm
        // dismissal.
        if (iZhiWei >= 3)
        {
            //当公会里面只有自己一个人是认为解散公会
            if (m_allGuildMember.Count == 0)
            {
                return;
            }
            else if (m_allGuildMember.Count > 1)
            {
                IcMessageQueue.PushMessage(Language.Get("GuildCanNotDismissGuild"));
                return;
            }
            else
            {
                IcMessageBox.ShowMessage(Language.Get("GuildIsDismissGuild"), Language.Get("OK"), Language.Get("Cancel"), new IcMessageBox.Callback(LookTuiChuGuild));
            }
        }
        else
        {
            // Every other position asks to confirm leaving; both confirmations call
            // LookTuiChuGuild.
            IcMessageBox.ShowMessage(Language.Get("GuildIsQuitGuild"), Language.Get("OK"), Language.Get("Cancel"), new IcMessageBox.Callback(LookTuiChuGuild));
        }
    }
    /// <summary>
    /// Callback for the confirmation box; the argument array is ignored and only the quit command
    /// is sent.
    /// </summary>
    public void LookTuiChuGuild(object[] arg)
    {
        CNet net = CGameWorld.GetApp().LoginNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            pPacket.WriteShort((short)ClientMsgType.Cmd_Guild);
            pPacket.WriteByte((sbyte)ClientGuildCmdType.GuildCmdType_Quit_Guild);
            net.Send(pPacket);
        }
    }
    /// <summary>
    /// 查看公会成员列表
    /// </summary>
    public void LookAllMember()
    {
        // Asks for as many members as the guild's level allows; e.g. a level-10 guild asks for 30,
        // and without cached guild data 21 are asked for.
        int num = CGameWorld.GetGuildDataManage().GUILD_MIN_Member;
        stMyGuildData data = CGameWorld.GetGuildDataManage().GetMyGuildData();
        if (data != null)
        {
            num = CGameWorld.GetGuildDataManage().GetMAXMemberCount(data.m_iAttrs[0]);
        }

        LookAllMember(0, num);
    }
    public void LookAllMember(int iStartIndex, int iCount)
    {
        CNet net = CGameWorld.GetApp().LoginNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            pPacket.WriteShort((short)ClientMsgType.Cmd_Guild);
            pPacket.WriteByte((sbyte)ClientGuildCmdType.GuildCmdType_Request_MemberList);
            // The fixed byte 1 comes first, and the count is written before the start index, the
            // reverse of the parameter order.
            pPacket.WriteByte((sbyte)1);
            pPacket.WriteShort((short)iCount);
            pPacket.WriteShort((short)iStartIndex);
            net.Send(pPacket);
        }
    }
    /// <summary>
    /// 捐献公会
    /// </summary>
    public void AddGuildRes(int iResIndex)
    {
        // Donations go over the map connection, not the login connection.
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            pPacket.WriteShort((short)ClientMsgType.Cmd_GuildJuanXian);
            pPacket.WriteByte((sbyte)ClientGuildCmdType.GuildCmdType_JuanXian_Req);
            // The donation kind is sent as one byte, matching Guild_JUANXIAN_TYPE values.
            pPacket.WriteByte((byte)iResIndex);
            net.Send(pPacket);
        }
    }
    /// <summary>
    /// 修改公会公告
    /// </summary>
    public void LookModifyGuildGongGao(string strInfo)
    {
        CNet net = CGameWorld.GetApp().LoginNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            pPacket.WriteShort((short)ClientMsgType.Cmd_Guild);
            pPacket.WriteByte((sbyte)ClientGuildCmdType.GuildCmdType_ChangeGong);
            pPacket.WriteString(strInfo);
            net.Send(pPacket);
        }
    }
    /// <summary>
    /// 查看工会日志
    /// </summary>
    public void LookGuildRiZhi()
    {
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDuoCheng);//发送请求显示等待图标
        CNet net = CGameWorld.GetApp().LoginNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            pPacket.WriteShort((short)ClientMsgType.Cmd_Guild);
            pPacket.WriteByte((sbyte)ClientGuildCmdType.GuildCmdType_LookLog);
            // -1 selects the default log, followed by the client's current serverTime as an int.
            pPacket.WriteByte(-1);  //默认公会日志
            pPacket.WriteInt(CGameWorld.GetApp().serverTime);
            net.Send(pPacket);
        }
    }
    //请求开除公会成员
    public void LookKaiChuMember(int iDataId)
    {
        CNet net = CGameWorld.GetApp().LoginNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            pPacket.WriteShort((short)ClientMsgType.Cmd_Guild);
            pPacket.WriteByte((sbyte)ClientGuildCmdType.GuildCmdType_Kick);
            pPacket.WriteInt(iDataId);
            net.Send(pPacket);
        }
    }
    public void LookUpdateZhiWei(int iDataId, sbyte iZhiWei)
    {
        CNet net = CGameWorld.GetApp().LoginNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            pPacket.WriteShort((short)ClientMsgType.Cmd_Guild);
            // Changing a member's position uses the GuildCmdType_List sub-command with the
            // target's data id and the new position byte.
            pPacket.WriteByte((sbyte)ClientGuildCmdType.GuildCmdType_List);
            pPacket.WriteInt(iDataId);
            pPacket.WriteByte(iZhiWei);
            net.Send(pPacket);
        }
    }
    //创建一个公会
    public void CreateGuild(string strName, string strXuanYan, int iQiZhi)
    {
        // Guild creation goes through the map connection with its own command type.
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            pPacket.WriteShort((short)ClientMsgType.Cmd_GuildCreate);
            pPacket.WriteByte((sbyte)ClientGuildCreateCmdType.GuildCreateCmdType_Req);
            pPacket.WriteString(strName);
            pPacket.WriteString(strXuanYan);
            pPacket.WriteByte((sbyte)iQiZhi);
            net.Send(pPacket);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDuoCheng);//发送请求显示等待图标
            // Cached creation input is reset to its default once the request is sent.
            CGameWorld.GetUIDataManager().GuildCreateInfo = stGuildCreateInfo.Default;
        }
    }
    //检测公会名称
    public void CheckGuildName(int iDataId, string strName)
    {
        CNet net = CGameWorld.GetApp().LoginNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            pPacket.WriteShort((short)ClientMsgType.Cmd_Guild);
            pPacket.WriteByte((sbyte)ClientGuildCmdType.GuildCmdType_DetermineNameReq);
            // The data id is sent ahead of the proposed name.
            pPacket.WriteInt(iDataId);
            pPacket.WriteString(strName);
            net.Send(pPacket);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDuoCheng);//发送请求显示等待图标
        }
    }

    /// <summary>
    /// 收到佣兵列表
    /// </summary>
    /// <param name="pPacket"></param>
    public void ReadAllMecenary(CG_CmdPacket pPacket)
    {
        // All three mercenary caches are dropped, including the detailed roles, so later views
        // request fresh data.
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeMecenary);
        m_oMyMecenary.Clear();
        m_oAllMecenary.Clear();
        m_oLookMecenary.Clear();

        int prof = 0;
        // Own entries: a signed-byte count, then for each an int that is followed by a body only
        // when it is positive.
        int iMyNum = pPacket.ReadSByte();       //个人佣兵数
        for (int i = 0; i < iMyNum; ++i)
        {
            prof = pPacket.ReadInt();
            if (prof > 0)
            {
                stGuildMecenary mecenary = new stGuildMecenary();
                mecenary.ReadMyInfo(pPacket, prof);
                m_oMyMecenary.Add(mecenary);
            }
        }


        // The full list has no count; it ends at the first negative int, and zero entries carry no
        // body.
        while (true)
        {
            prof = pPacket.ReadInt();
            if (prof < 0)
            {
                break;
            }
            if (prof > 0)
            {
                stGuildMecenary mecenary = new stGuildMecenary();
                mecenary.ReadInfo(pPacket, prof);
                m_oAllMecenary.Add(mecenary);
            }
        }
        // The guild panel is refreshed when open; otherwise a pending UI callback is fired.
        if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
        {
            IcCommonUIManager.Instance.MyGuildPanelManage.UpdateShowYongBingPanel();
        }
        else
        {
            CGameWorld.GetUIDataManager().OnCallBack(Delegate_Type.DT_Normal);
        }
    }

    /// <summary>
    /// 获得可选线上佣兵列表
    /// </summary>
    /// <param name="iLimitLvl">等级限制</param>
    /// <returns></returns>
    public System.Collections.Generic.List<stGuildMecenary> GetAllYuanZhengMecenary(int iLimitLvl)
    {
        // Keeps entries not owned by the main role whose level lies in [iLimitLvl, own level].
        // Example: limit 20, own level 30: levels 25 and 30 kept, 15 and 35 dropped. A new list is
        // built on each call.
        int iMyDataId = CGameWorld.MainRole().m_iDataId;
        int iMyLvl = CGameWorld.MainRole().GetLevel();
        System.Collections.Generic.List<stGuildMecenary> hero = new System.Collections.Generic.List<stGuildMecenary>();
        for (int i = 0; i < m_oAllMecenary.Count; i++)
        {
            // 过滤掉自己名下佣兵
            if (iMyDataId == m_oAllMecenary[i].m_iRoleDataId)
            {
                continue;
            }
            int iRoleLvl = m_oAllMecenary[i].m_pCre.GetAttr(CCreature.SaveAttrId.LV);
            if (iRoleLvl >= iLimitLvl && iRoleLvl <= iMyLvl)
            {
                hero.Add(m_oAllMecenary[i]);
            }
        }
        return hero;
    }
    public List<stGuildMecenary> GetAllMecenary()
    {
        return m_oAllMecenary;
    }
    public List<stGuildMecenary> GetmyAllMecenary()
    {
        return m_oMyMecenary;
    }
    public int GetMyAllMecenaryCount()
    {
        return m_oMyMecenary.Count;
    }
    /// <summary>
    /// First match by data id wins; null entries are skipped.
    /// </summary>
    public stGuildMecenary FindMyMecenary(int iDataId)
    {
        stGuildMecenary mecenary = null;
        for (int i = 0; i < m_oMyMecenary.Count; ++i)
        {
            mecenary = m_oMyMecenary[i];
            if (mecenary != null && mecenary.m_iDataId == iDataId)
            {
                return mecenary;
            }
        }
        return null;
    }
    private void RemoveMyMecenary(int iDataId)
    {
        stGuildMecenary mecenary = null;
        for (int i = 0; i < m_oMyMecenary.Count; ++i)
        {
            mecenary = m_oMyMecenary[i];
            if (mecenary != null && mecenary.m_iDataId == iDataId)
            {
                // Only the first matching entry is removed.
                m_oMyMecenary.RemoveAt(i);
                return;
            }
        }
    }

    public stGuildMecenary FindMecenary(int iDataId)
    {
        stGuildMecenary mecenary = null;
        for (int i = 0; i < m_oAllMecenary.Count; ++i)
        {
            mecenary = m_oAllMecenary[i];
            if (mecenary != null && mecenary.m_iDataId == iDataId)
            {
                return mecenary;
            }
        }
        return null;
    }
    /// <summary>
    /// Like RemoveMyMecenary but on the full list; ReadGetMecenary calls both so the lists stay in
    /// step.
    /// </summary>
    private void RemoveMecenary(int iDataId)
    {
        stGuildMecenary mecenary = null;
        for (int i = 0; i < m_oAllMecenary.Count; ++i)
        {
            mecenary = m_oAllMecenary[i];
            if (mecenary != null && mecenary.m_iDataId == iDataId)
            {
                m_oAllMecenary.RemoveAt(i);
                return;
            }
        }
    }

    public void SendShowAllMecenary()
    {
        CNet net = CGameWorld.GetApp().LoginNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            pPacket.WriteShort((short)ClientMsgType.Cmd_Guild);
            pPacket.WriteByte((sbyte)ClientGuildCmdType.MecenaryCmdType_GetList);
            net.Send(pPacket);
            // The reply is read by ReadAllMecenary, which closes this indicator.
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeMecenary);//发送请求显示等待图标
        }
    }

    /// <summary>
    /// 发送添加自己的的佣兵
    /// </summary>
    /// <param name="iServantId"></param>
    public void SendAddMyMecenary(int iServantId)
    {
        // Nothing is sent for a servant the main role doesn't have, or for its initial servant.
        IcRole role = CGameWorld.MainRole().GetServantByDataId(iServantId);
        if (role == null)
        {
            return;
        }
        if (role == CGameWorld.MainRole().GetBornServant())
        {//是不是初始化侠客
            return;
        }

        //是不是已经拜托的英雄
        stGuildMecenary mecenary = null;
        for (int i = 0; i < m_oMyMecenary.Count; ++i)
        {
            mecenary = m_oMyMecenary[i];
            if (mecenary != null && mecenary.m_iDataId == iServantId)
            {
                //此英雄已拜托
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_IsHaveMecenary);
                return;
            }
        }

        //是不是超过数量
        int iMaxNum = CGameWorld.MainRole().GetDoEven(8, 0);
        // The same GetDoEven(8, 0) cap as IsGuildYongBingTip; at or above it a message is shown
        // and nothing is sent.
        if (m_oMyMecenary.Count >= iMaxNum)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_MecenaryNum);
            return;
        }

        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            pPacket.WriteShort((short)ClientMsgType.Cmd_GuildCreate);
            pPacket.WriteByte((sbyte)ClientGuildCreateCmdType.MecenaryCmdType_AddMy);
            pPacket.WriteInt(iServantId);
            net.Send(pPacket);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeMecenary);//发送请求显示等待图标
        }
    }

    public void ReadAddMecenary(CG_CmdPacket pPacket)
    {
        // The wait indicator is closed before any check, so it also closes on a null packet or a
        // failed result.
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeMecenary);
        if (pPacket == null)
        {
            return;
        }
        EToClientMsg iResult = (EToClientMsg)pPacket.ReadSByte();
        if (iResult != EToClientMsg.Msg_Succes)
        {
            Language.ShowToClientMsg(iResult);
            return;
        }

        int prof = pPacket.ReadInt();

        // A non-positive value carries no body; nothing is added, but the panel is still told the
        // add finished.
        if (prof > 0)
        {
            stGuildMecenary mecenary = new stGuildMecenary();
            mecenary.ReadMyInfo(pPacket, prof);
            m_oMyMecenary.Add(mecenary);

            bool success = false;
            // Scans from the end and inserts right after the owner's last entry, so each owner's
            // entries stay together. Example: [A1, B1, A2] plus B2 gives [A1, B1, B2, A2]; an
            // owner with no entries is appended at the end.
            for (int i = m_oAllMecenary.Count - 1; i >= 0; --i)
            {
                if (m_oAllMecenary[i] != null && m_oAllMecenary[i].m_iRoleDataId == mecenary.m_iRoleDataId)
                {
                    m_oAllMecenary.Insert(i + 1, mecenary);
                    success = true;
                    break;
                }
            }
            if (!success)
            {
                m_oAllMecenary.Add(mecenary);
            }
        }
        if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
        {
            IcCommonUIManager.Instance.MyGuildPanelManage.FinishAddYongBing();
        }
    }

    public void SendGetMecenary(int iServantId)
    {
        CBaseCreature role = CGameWorld.MainRole().GetServantByDataId(iServantId);
        if (role == null)
        { 
            return;
        }
        // Only a servant that is both owned and entrusted can be withdrawn.
        stGuildMecenary mecenary = FindMyMecenary(iServantId);
        if (mecenary == null)
        {
            return;
        }

        //判断上交时间
        if (mecenary.m_iBeginTime > CGameWorld.GetApp().serverTime - 1800)
        {
            IcMessageQueue.PushMessage((string)Language.Get("Text_ZhuShouAtLeastTwoHours"));
            return;
        }

        CNet net = CGameWorld.GetApp().LoginNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            pPacket.WriteShort((short)ClientMsgType.Cmd_Guild);
            pPacket.WriteByte((sbyte)ClientGuildCmdType.MecenaryCmdType_RemoveMy_Req);
            pPacket.WriteInt(mecenary.m_iDataId);
            // The entry's accumulated money is sent along with its data id.
            pPacket.WriteInt(mecenary.m_iAllMoney);
            net.Send(pPacket);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeMecenary);//发送请求显示等待图标
        }
    }

    public void ReadGetMecenary(CG_CmdPacket pPacket)
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeMecenary);
        if (pPacket == null)
        {
            return;
        }
        EToClientMsg iResult = (EToClientMsg)pPacket.ReadSByte();
        if (iResult != EToClientMsg.Msg_Succes)
        {
            Language.ShowToClientMsg(iResult);
            return;
        }
        int iDataId = pPacket.ReadInt();
        // The record is read for the award message before it is removed from both lists.
        stGuildMecenary mecenary = FindMyMecenary(iDataId);
        if (mecenary != null)
        {
            //如果上交的金币数量为负数，算作出现异常
            IcMessageBox.ShowMessage(string.Format(Language.Get("Text_GuiDuiAwards"), Mathf.Max(0, mecenary.m_iAllMoney - mecenary.m_iGuYongMoney), Mathf.Max(0,mecenary.m_iGuYongMoney)));
        }

        RemoveMecenary(iDataId);
        RemoveMyMecenary(iDataId);
        if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
        {
            IcCommonUIManager.Instance.MyGuildPanelManage.FinishAddYongBing();
        }
    }

    void SendLookMecenary(stGuildMecenary pMecenary)
    {
        if (pMecenary == null)
        {
            return;
        }
        IcRole pRole = null;
        // A cached detailed role is shown directly, without a request.
        if (m_oLookMecenary.TryGetValue(pMecenary.m_iDataId, out pRole))
        {
            LookMecenary(pRole);
            return;
        }
        CNet net = CGameWorld.GetApp().LoginNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            pPacket.WriteShort((short)ClientMsgType.Cmd_GuildCreate);
            pPacket.WriteByte((sbyte)ClientGuildCreateCmdType.MecenaryCmdType_Look_Req);
            // The owner's role id is written before the mercenary's data id.
            pPacket.WriteInt(pMecenary.m_iRoleDataId);
            pPacket.WriteInt(pMecenary.m_iDataId);
            net.Send(pPacket);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeMecenary);//发送请求显示等待图标
        }
    }

    void ReadLookMecenary(CG_CmdPacket pPacket)
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeMecenary);
        if (pPacket == null)
        {
            return;
        }
        EToClientMsg iResult = (EToClientMsg)pPacket.ReadSByte();
        if (iResult != EToClientMsg.Msg_Succes)
        {
            Language.ShowToClientMsg(iResult);
            return;
        }

        int iDataId = pPacket.ReadInt();
        // The reply is matched against the full list; an unknown id or one without a creature is
        // ignored.
        stGuildMecenary mecenary = FindMecenary(iDataId);
        if (mecenary == null || mecenary.m_pCre == null)
        {
            return;
        }

        // Builds a standalone role: copies the listed creature, recounts attributes, creates
        // containers, then reads equipment from the packet.
        IcRole pRole = new IcRole();
        pRole.CopyRole(mecenary.m_pCre);
        pRole.CountAttr();
        pRole.InitContainer(false);
        pRole.GetEquipBox().ReadDBEquipInfo(pPacket, pRole);

        // HP is set to the HP1 value from GetValidAttr, so the viewed role starts at that HP.
        pRole.SetAttr(CCreature.SaveAttrId.HP, pRole.GetValidAttr((int)CCreature.SaveAttrId.HP1));
        // Dictionary.Add throws if this id is already cached, so each id must be read once between
        // full-list reloads.
        m_oLookMecenary.Add(iDataId, pRole);

        LookMecenary(pRole);
    }

    void LookMecenary(IcRole pRole)
    {
        if (pRole == null)
        {
            return;
        }
        // Viewing currently only writes a log line.
        IcLog.Log("查看佣兵装备信息");
    }

    /// <summary>
    /// 发送获得自己佣兵战斗XX
    /// </summary>
    /// <param name="pMecenary"></param>
    /// <param name="iType"></param>
    public void SendHireMecenary(stGuildMecenary pMecenary, ESelectMecenaryType iType)
    {
        if (pMecenary == null)
        {
            return;
        }

        // A mercenary that is one of the main role's own servants cannot be hired.
        if (CGameWorld.MainRole().GetServantByDataId(pMecenary.m_iDataId) != null)
        {
            IcMessageQueue.PushMessage((string)Language.Get("Text_CantUseYourHero"));
            return;
        }

        // The mercenary's level may not exceed the main role's level.
        if (CGameWorld.MainRole().GetLevel() < pMecenary.m_pCre.GetAttr(CCreature.SaveAttrId.LV))
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Lvl);
            return;
        }

        // The request is dropped with a gold error when TryUseTongBan rejects the hire cost.
        if (!CGameWorld.MainRole().TryUseTongBan(pMecenary.GetGuYongMoney()))
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gold);
            return;
        }

        CNet net = CGameWorld.GetApp().LoginNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            pPacket.WriteShort((short)ClientMsgType.Cmd_Guild);
            pPacket.WriteByte((sbyte)ClientGuildCmdType.MecenaryCmdType_UseOther_Req);
            // Owner id, data id, then the selection type as a byte.
            pPacket.WriteInt(pMecenary.m_iRoleDataId);
            pPacket.WriteInt(pMecenary.m_iDataId);
            pPacket.WriteByte((sbyte)iType);
            net.Send(pPacket);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeMecenary);//发送请求显示等待图标
        }
    }


    public void SendGetMecenaryInfo(int iDataId, ESelectMecenaryType iType)
    {
        // iDataId is used only for this local check; the packet carries the selection type alone.
        if (CGameWorld.MainRole().GetServantByDataId(iDataId) != null)
        {//不能获取英雄信息
            IcMessageQueue.PushMessage((string)Language.Get("Text_CantUseYourHero"));
            return;
        }

        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            pPacket.WriteShort((short)ClientMsgType.Cmd_GuildCreate);
            pPacket.WriteByte((sbyte)ClientGuildCreateCmdType.MecenaryCmdType_GetOtherInfo_Req);
            pPacket.WriteByte((sbyte)iType);
            net.Send(pPacket);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeMecenary);//发送请求显示等待图标
        }
    }

    /// <summary>
    /// 收到战斗佣兵数据
    /// </summary>
    /// <param name="pPacket"></param>
    public void ReadMecenaryFightInfo(CG_CmdPacket pPacket)
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeMecenary);
        if (pPacket == null)
        {
            return;
        }
        EToClientMsg iResult = (EToClientMsg)pPacket.ReadSByte();
        if (iResult != EToClientMsg.Msg_Succes)
        {
            Language.ShowToClientMsg(iResult);
            return;
        }

        //数据：
        ESelectMecenaryType eType = (ESelectMecenaryType)pPacket.ReadSByte();
        int iDataId = pPacket.ReadInt();
        sbyte iYzHpPercentage = pPacket.ReadSByte();

        IcRole pRole = GetMecenaryRole(pPacket);
        if (pRole == null)
        {
            return;
        }
        IcLog.Log("佣兵参战数据发送完成");
        pRole.m_iDataId = iDataId;
        pRole.m_iYzHpPercentage = iYzHpPercentage;
        // Marks the role with IsNoDeleteRole before it is stored in one of the public fields.
        pRole.IsNoDeleteRole = true;

        if (eType == ESelectMecenaryType.Type_YuanZheng)
        {
            m_pYuanZhengMecenary = pRole;
            // Data id and HP percentage are packed into one value as id*1000 + percent; e.g. id 12
            // at 85 percent stores 12085.
            CGameWorld.MainRole().SetSaveAttr(CCreature.SaveAttrId.MERCENARY_LAND_WAR_ID, iDataId * 1000 + iYzHpPercentage);
        }
        else if (eType == ESelectMecenaryType.Type_ShiLian)
        {
            m_pShiLianMecenary = pRole;
            CGameWorld.MainRole().SetSaveAttr(CCreature.SaveAttrId.MERCENARY_TRIAL_ID, iDataId);
        }
        else if (eType == ESelectMecenaryType.Type_CourageSea)
        {
            m_pCourageSeaMecenary = pRole;
            // Fighting capacity comes from the listed entry's m_iZhanLi when the full list has it,
            // otherwise from the role's own GetZhanLi.
            stGuildMecenary stMecenary = FindMecenary(iDataId);
            if (stMecenary != null)
            {
                m_pCourageSeaMecenary.CourageFightingCapacity = stMecenary.m_iZhanLi;
            }
            else
            {
                m_pCourageSeaMecenary.CourageFightingCapacity = pRole.GetZhanLi();
            }
            CGameWorld.MainRole().SetSaveAttr(CCreature.SaveAttrId.MERCENARY_COURAGE_SEA_ID, iDataId);
        }

        //已经在佣兵面板上了
        if (null != IcCommonUIManager.Instance.ActivityManage)
        {
            // The activity panel, when open, takes the role for every type; the courage-sea panel
            // is told only when the activity panel is closed.
            IcCommonUIManager.Instance.ActivityManage.AddRoleToFightList(pRole, eType);
        }
        else if (eType == ESelectMecenaryType.Type_CourageSea
                 && null != IcCommonUIManager.Instance.CourageSea)
        {
            IcCommonUIManager.Instance.CourageSea.GetCourateSeaMecenaryOk(pRole);
        }
    }

    private IcRole GetMecenaryRole(CG_CmdPacket pPacket)
    {
        // A role id below 1 returns null before reading any fight data.
        int iRoleId = pPacket.ReadShort();
        if (iRoleId < 1)
        {
            return null;
        }
        // The fight block is read only when the role could be created; a null here leaves that
        // block unread.
        IcRole pRole = CGameWorld.GetRoleManager().CreateRole(iRoleId, 0, false, true);
        if (pRole == null)
        {
            return null;
        }
        pRole.ReadDbFightInfo(pPacket);
        return pRole;
    }

    /// <summary>
    /// 查看信阳城信息
    /// </summary>
    public void LookXinYangCityInfo()
    {
        CNet pNet = CGameWorld.GetApp().LoginNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            pPacket.WriteShort((short)ClientMsgType.Cmd_GuildFight);
            pPacket.WriteByte((sbyte)ClientGuildFightCmdType.GuildFightCmdType_ShowMain);
            pNet.Send(pPacket);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDuoCheng);//发送请求显示等待图标
        }
    }
    public void ReadXinYangCityInfo(CG_CmdPacket pPacket)
    {
        // Replaced before parsing; the wait indicator is closed and the callback fired only when
        // parsing succeeds.
        m_xinYangCityInfo = new stGuildXinYangCityInfo();
        if (m_xinYangCityInfo.ReadInfo(pPacket))
        {
            CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
            CGameWorld.GetUIDataManager().OnCallBack(Delegate_Type.DT_Normal);
            if (IcCommonUIManager.Instance.WorldMapUIManage != null)
            {
                // The world map is refreshed too when it is open.
                IcCommonUIManager.Instance.WorldMapUIManage.SetXinYangCity();
            }
        }
    }
    public stGuildXinYangCityInfo XinYangCityInfo
    {
        get
        {
            return m_xinYangCityInfo;
        }
    }

    /// <summary>
    /// 查看信阳城宣战数据
    /// </summary>
    public void LookXinYangCityXuanZhan()
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            pPacket.WriteShort((short)ClientMsgType.Cmd_GuildFight);
            pPacket.WriteByte((sbyte)ClientGuildFightCmdType.GuildFightCmdType_Declare);
            pNet.Send(pPacket);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDuoCheng);//发送请求显示等待图标
        }
    }
    /// <summary>
    /// Adds declaration data to the existing city info; without it the reply is not read.
    /// </summary>
    public void ReadXinYangCityXuanZhanInfo(CG_CmdPacket pPacket)
    {
        if (m_xinYangCityInfo == null)
            return;
        if (m_xinYangCityInfo.ReadXuanZhanInfo(pPacket))
        {
            CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
            CGameWorld.GetUIDataManager().OnCallBack(Delegate_Type.DT_Normal);
        }
    }

    /// <summary>
    /// 查看信阳城贡献数据
    /// </summary>
    public void LookXinYangCitySupport(int iGong)
    {
        CNet pNet = CGameWorld.GetApp().LoginNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            pPacket.WriteShort((short)ClientMsgType.Cmd_GuildFight);
            pPacket.WriteByte((sbyte)ClientGuildFightCmdType.GuildFightCmdType_Gong);
            pPacket.WriteByte((byte)iGong);
            pNet.Send(pPacket);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDuoCheng);//发送请求显示等待图标
        }
    }
    public void ReadXinYangCitySupport(int iGong)
    {
        if (m_xinYangCityInfo == null)
            return;
        // Takes the support index rather than a packet; the callback fires only when
        // ReadSupprotInfo succeeds.
        if (m_xinYangCityInfo.ReadSupprotInfo(iGong))
        {
            CGameWorld.GetUIDataManager().OnCallBack(Delegate_Type.DT_Normal);
        }
    }

    /// <summary>
    /// 查看信阳城成员数据
    /// </summary>
    public void LookXinYangCityMember(int iIsInMap)
    {
        CNet pNet = CGameWorld.GetApp().LoginNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            pPacket.WriteShort((short)ClientMsgType.Cmd_GuildFight);
            pPacket.WriteByte((sbyte)ClientGuildFightCmdType.GuildFightCmdType_UserList);
            // The flag is sent as a single byte.
            pPacket.WriteByte((byte)iIsInMap);
            pNet.Send(pPacket);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDuoCheng);//发送请求显示等待图标
        }
    }

    public List<stGuildMemberData> AllXinYangCityMember
    {
        get
        {
            return m_allXinYangCityMember;
        }
    }

    public void ReadXinYangCityMember(CG_CmdPacket pPacket)
    {
        // Uses the -1 end marker and the same Compare ordering as the guild member list.
        m_allXinYangCityMember.Clear();
        int bEnd = 0;
        while (bEnd != -1)
        {
            stGuildMemberData pData = new stGuildMemberData();
            if (!pData.ReadXinYangCityInfo(pPacket, out bEnd))
                break;
            m_allXinYangCityMember.Add(pData);
        }
        m_allXinYangCityMember.Sort(Compare);
        CGameWorld.GetUIDataManager().OnCallBack(Delegate_Type.DT_Normal);
    }

    /// <summary>
    /// 向信阳城提议任命布道
    /// </summary>
    /// <param name="iRoleId"></param>
    public void LookXinYangCityTiRen(int iRoleId)
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            pPacket.WriteShort((short)ClientMsgType.Cmd_GuildFight);
            pPacket.WriteByte((sbyte)ClientGuildFightCmdType.GuildFightCmdType_TiXing);
            pPacket.WriteInt(iRoleId);
            pNet.Send(pPacket);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDuoCheng);//发送请求显示等待图标
        }
    }

    /// <summary>
    /// 更换会长
    /// </summary>
    /// <param name="iRoleId"></param>
    public void ChangeHuiZhang(int iRoleId)
    {
        CNet pNet = CGameWorld.GetApp().LoginNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            pPacket.WriteShort((short)ClientMsgType.Cmd_Guild);
            pPacket.WriteByte((sbyte)ClientGuildCmdType.GuildCmdType_PassHZ);
            pPacket.WriteInt(iRoleId);
            pNet.Send(pPacket);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDuoCheng);//发送请求显示等待图标
        }
    }

    /// <summary>
    /// 得到公会专属邀请列表
    /// </summary>
    /// <returns></returns>
    public List<stGuildMemberData> GetAllGuildInviteMembers()
    {
        //遍历公会所有成员
        //去掉已经在信阳城的成员
        //去掉不在线的成员
        List<stGuildMemberData> pList = new List<stGuildMemberData>();
        for (int i = 0; i < m_allGuildMember.Count; ++i)
        {
            // Relies on both cached lists: members already in the last city list are skipped, and
            // only members with m_iLine equal to 1 are kept.
            if (isExistDuoChengMap(m_allGuildMember[i].m_iDataId))
            {
                continue;
            }
            if (m_allGuildMember[i].m_iLine != 1)
            {
                continue;
            }

            pList.Add(m_allGuildMember[i]);
        }
        return pList;
    }

    /// <summary>
    /// 是否已经在信阳城出现
    /// </summary>
    /// <param name="iDataId"></param>
    /// <returns></returns>
    private bool isExistDuoChengMap(int iDataId)
    {
        // Linear search by data id in the last city member list.
        for (int i = 0; i < m_allXinYangCityMember.Count; ++i)
        {
            if (m_allXinYangCityMember[i].m_iDataId == iDataId)
            {
                return true;
            }
        }
        return false;
    }

    //////////////////////////////////////////////////////////////////////////

    /// <summary>
    /// 公会专属邀请，邀请指定ID的玩家
    /// </summary>
    /// <param name="iRoleId"></param>
    public void LookXinYangCityInvite(int iRoleId)
    {
        CNet pNet = CGameWorld.GetApp().LoginNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            pPacket.WriteShort((short)ClientMsgType.Cmd_GuildFight);
            pPacket.WriteByte((sbyte)ClientGuildFightCmdType.GuildFightCmdType_TheirPassPort);
            pPacket.WriteInt(iRoleId);
            pNet.Send(pPacket);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDuoCheng);//发送请求显示等待图标
        }
    }

    /// <summary>
    /// 回复专属邀请
    /// </summary>
    /// <param name="bAccept">是否接受</param>
    public void LookXinYangCityInviteAnswer(bool bAccept)
    {
        // Sent as 1 for accept and 0 for refuse.
        int iResult = bAccept == true ? 1 : 0;
        CNet pNet = CGameWorld.GetApp().LoginNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            pPacket.WriteShort((short)ClientMsgType.Cmd_GuildFight);
            pPacket.WriteByte((sbyte)ClientGuildFightCmdType.GuildFightCmdType_AnswerTheir);
            pPacket.WriteByte((byte)iResult);
            pNet.Send(pPacket);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDuoCheng);//发送请求显示等待图标
        }
    }

    //////////////////////////////////////////////////////////////////////////
    //查看公会乱战数据
    public void LookLuanZhanPaiHang(int iStartIndex, int iCount)
    {
        CNet net = CGameWorld.GetApp().LoginNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            pPacket.WriteShort((short)ClientMsgType.Cmd_Guild);
            pPacket.WriteByte((sbyte)ClientGuildCmdType.GuildCmdType_LuanZhanRank);
            pPacket.WriteShort((short)iStartIndex);
            // The count is sent as one byte, so values above 255 wrap.
            pPacket.WriteByte((byte)iCount);
            net.Send(pPacket);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDuoCheng);//发送请求显示等待图标
        }
    }
    public void ReadLuanZhanPaiHang(CG_CmdPacket pPacket)
    {
        m_allGuildLuanZhanList.Clear();
        // The total count is read to keep the packet position; the list ends on -1 from ReadInfo,
        // or on a failed read.
        int iAllCount = pPacket.ReadShort();
        int bEnd = 0;
        while (bEnd != -1)
        {
            stGuildLuanZhanPaiDangData pData = new stGuildLuanZhanPaiDangData();
            if (!pData.ReadInfo(pPacket, out bEnd))
                break;
            m_allGuildLuanZhanList.Add(pData);
        }
        CGameWorld.GetUIDataManager().OnCallBack(Delegate_Type.DT_Normal);
    }
    public List<stGuildLuanZhanPaiDangData> AllGuildLuanZhanList
    {
        get
        {
            return m_allGuildLuanZhanList;
        }
    }
    //////////////////////////////////////////////////////////////////////////
    //查看乱战对手信息
    public void LookGuildLuanZhanTarInfo(int iChar)
    {
        CNet net = CGameWorld.GetApp().LoginNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            pPacket.WriteShort((short)ClientMsgType.Cmd_Guild);
            pPacket.WriteByte((sbyte)ClientGuildCmdType.GuildCmdType_ArrayTar);
            // The target selector is sent as one byte.
            pPacket.WriteByte((byte)iChar);
            net.Send(pPacket);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDuoCheng);//发送请求显示等待图标
        }
    }

    public stGuildMemberData TarMemberData
    {
        get
        {
            return m_tarMemberData;
        }
    }
    public void ReadGuildLuanZhanTarInfo(CG_CmdPacket pPacket)
    {
        // The selector is read to keep the packet position; the reply fills the shared
        // m_tarMemberData in place, so anyone holding TarMemberData sees the new values.
        int iChar = pPacket.ReadSByte();
        if (m_tarMemberData.ReadLuanZhanTarInfo(pPacket))
        {
            CGameWorld.GetUIDataManager().OnCallBack(Delegate_Type.DT_Normal);
        }
    }
    //////////////////////////////////////////////////////////////////////////
    //查看守护数据
    public void LookGuildFightInfo()
    {
        CNet net = CGameWorld.GetApp().LoginNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            pPacket.WriteShort((short)ClientMsgType.Cmd_Guild);
            pPacket.WriteByte((sbyte)ClientGuildCmdType.GuildCmdType_GuildFightInfo);
            net.Send(pPacket);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDuoCheng);//发送请求显示等待图标
        }
    }
    public stGuildFightInfo GuildFightInfo
    {
        get
        {
            return m_guildFightInfo;
        }
    }
    public void ReadGuildFightInfo(CG_CmdPacket pPacket)
    {
        // On failure pending UI callbacks are cleared and a no-opponent message is queued instead
        // of firing them.
        if (m_guildFightInfo.ReadInfo(pPacket))
        {
            CGameWorld.GetUIDataManager().OnCallBack(Delegate_Type.DT_Normal);
        }
        else
        {
            CGameWorld.GetUIDataManager().ClearCallBack();
            IcMessageQueue.PushMessage((string)Language.Get("Text_NoPiBeiDuiShou"));
        }
    }

    /// <summary>
    /// 发出守护申请
    /// 这里应该产生两个异步的请求
    /// 一个是查询我的队长的基本属性
    /// 一个是查询队长所辖的佣兵
    /// </summary>
    public void LookSendGuildFight()
    {
        // Sends the apply command only; the reply is handled by ReadGuildFight.
        CNet net = CGameWorld.GetApp().LoginNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            pPacket.WriteShort((short)ClientMsgType.Cmd_Guild);
            pPacket.WriteByte((sbyte)ClientGuildCmdType.GuildCmdType_GuildFightApply);
            net.Send(pPacket);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDuoCheng);//发送请求显示等待图标
        }
    }
    public bool IsInLuanZhanTime()
    {
        // The same inclusive 20:00 to 20:58 window as the skirmish tip.
        System.DateTime sTime = CGameWorld.GetApp().GetServerTime();
        int iTime = sTime.Hour * 100 + sTime.Minute;
        if (iTime < GUILD_LUANZHAN_START_TIME || iTime > GUILD_LUANZHAN_END_TIME)
        {
            return false;
        }
        return true;
    }
    public void ReadGuildFight(CG_CmdPacket pPacket)
    {
        EToClientMsg iResult = (EToClientMsg)pPacket.ReadSByte();
        if (iResult == EToClientMsg.Msg_Succes)
        {
            sbyte eType = pPacket.ReadSByte();
            sbyte iServantCount = pPacket.ReadSByte();
            // Counts outside 1..3 are logged and rejected before the previous opponents are
            // cleared, so the earlier opponents stay in place.
            if (iServantCount < 1 || iServantCount > 3)
            {
                IcLog.LogError(string.Format("pvp servant count is error! count={0}", iServantCount));
                return;
            }
            // Clears all three slots and the leader, so slots skipped in this reply end up null.
            System.Array.Clear(m_pTarServant, 0, m_pTarServant.Length);
            m_pLeader = null;
            for (int i = 0; i < iServantCount; ++i)
            {
                // A role id below 1 skips that slot without reading a fight block, so the server
                // sends no body for it. The slot stays empty.
                short iRoleId = pPacket.ReadShort();
                if (iRoleId < 1)
                {
                    continue;
                }
                // Created roles are tagged with the GuildDefend battle type; the one in slot 0
                // also becomes m_pLeader.
                IcRole pRole = CGameWorld.GetRoleManager().CreateArenaOpponent(iRoleId);
                if (pRole != null)
                {
                    pRole.ReadDbFightInfo(pPacket);
                    pRole.SetAttr(CCreature.SaveAttrId.PVP_TYPE, (int)BattleType.GuildDefend);
                    m_pTarServant[i] = pRole;
                    if (i == 0)
                    {
                        m_pLeader = pRole;
                    }
                }
                else
                {
                    // A role that could not be created still has its fight data read, into a bare
                    // role, so the following slots stay in step.
                    pRole = new IcRole();
                    pRole.InitContainer(false);
                    pRole.ReadDbFightInfo(pPacket);
                }
            }
            ///根据不同的活动类型修改对手的属性
            if (eType != (sbyte)ActionType.GuildDefense)
            {
                // For any type other than GuildDefense, every opponent's fight attributes are
                // scaled by eType / MaxActionType; a type value half of MaxActionType passes 0.5.
                for (int i = 0; i < iServantCount; ++i)
                {
                    if (m_pTarServant[i] != null)
                    {
                        m_pTarServant[i].ChangeFightAttr((float)eType / (float)ActionType.MaxActionType);
                    }
                }
            }
            // The arena scene is entered only on a successful reply, after all opponents are set
            // up.
            CGameWorld.GetSceneManager().ChangeToArena();
        }
        else
        {
            Language.ShowToClientMsg(iResult);
        }
    }

    //邀请加入公会
    public void LookYaoQingAddGuild(string strTarName)
    {
        CNet net = CGameWorld.GetApp().LoginNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            pPacket.WriteShort((short)ClientMsgType.Cmd_Guild);
            pPacket.WriteByte((sbyte)ClientGuildCmdType.GuildCmdType_Yaoqing);
            // The invitee is named by role name, not by id.
            pPacket.WriteString(strTarName);
            net.Send(pPacket);
        }
    }
}
