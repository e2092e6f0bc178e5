/*
 * Defines plain data holders for guild records. Most have a reader that pulls fields from a
 * CG_CmdPacket in one fixed order, so each read sequence must match the packet layout field for
 * field. Several readers check an id, type or name right after reading it and return false on a
 * sentinel value, leaving later fields as they were. The mercenary record builds a CBaseCreature
 * from a role template and derives its accrued money from the server time. The two structs expose
 * Default values with empty strings.
 */
using UnityEngine;

/// <summary>
/// Fields only; m_iAwards is allocated with two slots when the object is created.
/// </summary>
public class stGuildFuBenData
{
	public int m_iId;
	public string m_iName;
	public int m_iOpenLvl;
	public int m_iLimitTime;
	public stItemInfo[] m_iAwards = new stItemInfo[2];
	public string m_iPicName;
}

public class stGuildPowerData
{
   public int m_iIdentifier;
    public string m_strName = string.Empty;
    public int m_iMaxCount;
    //权限
    public bool m_bZhaoShou;
    public bool m_bKaiChu;
    public bool m_bJieMeng;  
    public bool m_bJieMengJie;
    public bool m_bJieSan;    
    public bool m_bXiuJian;

    public bool m_bGongGao;
    public bool m_bRenMing;
    public bool m_bXuanZhan;

    public bool m_bTuiWei;
    public bool m_bTuoLi;
    public bool m_bGongXian;
}

public class stGuildData
{
    public int m_iDataId;
    public string m_iStrName = string.Empty;
    public byte m_iLvl = 0;
    public short m_iNum = 0;
    public short m_iMaxNum = 0;
    public string m_iLeadName = string.Empty;
    public string m_iDesc = string.Empty;
    public byte m_iFlag;               //0表示不可申请 1表示可以申请
    public bool m_bShenQing;

    /// <summary>
    /// Reads an int id, a string, a byte, two shorts, two strings and two bytes. An id below 1
    /// returns false before anything else is read. m_bShenQing is true only for a byte of exactly
    /// 1, so 2 gives false.
    /// </summary>
    public bool ReadInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }


        m_iDataId = pPacket.ReadInt();
        if (m_iDataId < 1)
        {
            return false;
        }

        m_iStrName = pPacket.ReadString();
        m_iLvl = pPacket.ReadByte();
        m_iNum = pPacket.ReadShort();
        m_iMaxNum = pPacket.ReadShort();
        m_iLeadName = pPacket.ReadString();
        m_iDesc = pPacket.ReadString();
        m_iFlag = pPacket.ReadByte();
        m_bShenQing = pPacket.ReadByte() == 1 ? true : false;
        return true;
    }
}
public class stMyGuildData
{
    public int[] m_iAttrs = new int[4];
    public short m_iNum;
    public string m_iDesc;
    public string m_iGongGao;
    public string m_iHuiZhangName;
    public short m_iMaxNum;              //公会人数上限
    public short m_iGuildPaiHangIndex;
    public int m_iGuildGongXianAll;
    public int m_iGuildZhiWei;
    public int m_iGuildMoBaiMoney;
    /// <summary>
    /// Reads four ints into m_iAttrs, then the remaining fields in declaration order;
    /// m_iGuildZhiWei comes from a signed byte, so it lies in -128 to 127. Returns false only for a
    /// null packet.
    /// </summary>
    public bool ReadInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }

        for (int i = 0; i < 4; i++)
        {
            m_iAttrs[i] = pPacket.ReadInt();
        }

        m_iNum = pPacket.ReadShort();
        m_iDesc = pPacket.ReadString();
        m_iGongGao = pPacket.ReadString();
        m_iHuiZhangName = pPacket.ReadString();
        m_iMaxNum = pPacket.ReadShort();
        m_iGuildPaiHangIndex = pPacket.ReadShort();
        m_iGuildGongXianAll = pPacket.ReadInt();
        m_iGuildZhiWei = pPacket.ReadSByte();
        m_iGuildMoBaiMoney = pPacket.ReadInt();
        return true;


    }

}
public class stGuildRequestData
{
    public int m_iDataId;            //军团ID
    public short m_iTypeId;
    public short m_iLevel;
    public string m_iName;    

    /// <summary>
    /// The out id is set to 0 first and then to the id read, so a caller sees the 0 id even though
    /// the method returns false and reads nothing after it.
    /// </summary>
    public bool ReadInfo(CG_CmdPacket pPacket, out int iDataId)
    {
        iDataId = 0;
        if (pPacket == null)
        {
            return false;
        }
        m_iDataId = pPacket.ReadInt();
        iDataId = m_iDataId;
        if (m_iDataId == 0)
        {
            return false;
        }
        m_iTypeId = pPacket.ReadShort();
        m_iLevel = pPacket.ReadShort();
        m_iName = pPacket.ReadString();    
        return true;
    }
}
public class stGuildMemberData
{
    public short m_iType;  //0表示军团成员，1-8表示军团随机变为8个列表必须要1-8
    public int m_iDataId;
    public sbyte m_iLine;
    public short m_iLevel;
    public string m_iName;
    public sbyte m_iZhiWei;
    public string m_iGuildName;
    public int m_iNum;
    public int m_iallGongXian;
    public int m_iSub;
    public int m_iZhanLi;
    public int m_iToltalWinNum;       //乱斗塔胜利场数
    /// <summary>
    /// A negative type stops the read with false and still reports the type through iRoleType. The
    /// guild name and number are read only when m_iZhiWei is above 0; otherwise they keep earlier
    /// values.
    /// </summary>
    public bool ReadInfo(CG_CmdPacket pPacket, out int iRoleType)
    {
        iRoleType = -1;
        if (pPacket == null)
        {
            return false;
        }
        m_iType = pPacket.ReadShort();
        iRoleType = m_iType;
        if (iRoleType < 0)
        {
            return false;
        }

        m_iDataId = pPacket.ReadInt();
        m_iLine = pPacket.ReadSByte();
        m_iLevel = pPacket.ReadShort();
        m_iName = pPacket.ReadString();
        m_iZhiWei = pPacket.ReadSByte();
        if (m_iZhiWei > 0)
        {
            m_iGuildName = pPacket.ReadString();
            m_iNum = pPacket.ReadInt();
        }
        m_iallGongXian = pPacket.ReadInt();
        m_iSub = pPacket.ReadInt();
        return true;

    }

    /// <summary>
    /// Reads a shorter layout: type, id, level, name, m_iZhiWei and an int into m_iZhanLi, with no
    /// line byte and no guild fields.
    /// </summary>
    public bool ReadXinYangCityInfo(CG_CmdPacket pPacket, out int iRoleType)
    {
        iRoleType = -1;
        if (pPacket == null)
        {
            return false;
        }
        m_iType = pPacket.ReadShort();
        iRoleType = m_iType;
        if (iRoleType < 0)
        {
            return false;
        }
        m_iDataId = pPacket.ReadInt();
        m_iLevel = pPacket.ReadShort();
        m_iName = pPacket.ReadString();
        m_iZhiWei = pPacket.ReadSByte();
         m_iZhanLi= pPacket.ReadInt();
        return true;
    }
    /// <summary>
    /// Reads type, name, m_iZhanLi, a short win count and level, with no check on the type and
    /// without touching m_iDataId.
    /// </summary>
    public bool ReadLuanZhanTarInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        { return false; }
        m_iType = pPacket.ReadShort();
        m_iName = pPacket.ReadString();
        m_iZhanLi = pPacket.ReadInt();
        m_iToltalWinNum = pPacket.ReadShort();
        m_iLevel = pPacket.ReadShort();
        return true;
    }
}



public class stGuildMecenary   //CGuildRecruitData
{
    public int m_iRoleDataId;  //招募成员ID
    public int m_iDataId;         //雇佣类型
    public int m_iZhanLi;
    public int m_iBeginTime;
    public int m_iGuYongMoney;
    public int m_iAllMoney;      //总的雇佣费
    public string m_szRoleName = string.Empty;  //自己的雇佣名字
    public CBaseCreature m_pCre;
    /// <summary>
    /// The caller supplies m_iRoleDataId. All three signed bytes are read even when no template is
    /// found, which keeps later reads in step; they go to creature attributes 22, 43 and 42 only
    /// when FindCreatureTP returns a template.
    /// </summary>
    public void ReadInfo(CG_CmdPacket pPacket, int iDataId)
    {
        m_iRoleDataId = iDataId;
        m_iDataId = pPacket.ReadInt();
        int iKind = pPacket.ReadShort();
        int iHot = pPacket.ReadSByte();
        int iIn = pPacket.ReadSByte();
        int iOut = pPacket.ReadSByte();
        m_iZhanLi = pPacket.ReadInt();
        m_szRoleName = pPacket.ReadString();
        IcRoleInfo pInfo = CGameWorld.GetRoleManager().FindCreatureTP(iKind);
        if (pInfo != null)
        {
            m_pCre = new CBaseCreature();
            m_pCre.Init(pInfo);
            m_pCre.SetAttr(22, iHot);
            m_pCre.SetAttr(43, iIn);
            m_pCre.SetAttr(42, iOut);
        }
    }

    /// <summary>
    /// m_iZhanLi and m_szRoleName come from the main role only when it has a servant of that type
    /// id. The begin time and base money are read before m_iAllMoney is computed, because
    /// GetGuaJiMoney uses both along with m_pCre.
    /// </summary>
    public void ReadMyInfo(CG_CmdPacket pPacket, int iDataId)  //iDataId需要特殊处理
    {

        m_iDataId = iDataId;
        int iKind = pPacket.ReadShort();
        int iHot = pPacket.ReadSByte();
        int iIn = pPacket.ReadSByte();
        IcRole pRole = CGameWorld.MainRole().FindServantByTypeId(iKind);
        if (pRole != null)
        {
            m_iZhanLi = pRole.GetZhanLi();
            m_szRoleName = CGameWorld.MainRole().GetName();
        }
        IcRoleInfo pInfo = CGameWorld.GetRoleManager().FindCreatureTP(iKind);
        if (pInfo != null)
        {
            m_pCre = new CBaseCreature();
            m_pCre.Init(pInfo);
            m_pCre.SetAttr(22, iHot);
            m_pCre.SetAttr(43, iIn);
        }
        m_iBeginTime = pPacket.ReadInt();
        m_iGuYongMoney = pPacket.ReadInt();
        m_iAllMoney = GetGuaJiMoney();
    }

    /// <summary>
    /// Returns 0 until there is a begin time above 0 and a creature. Elapsed serverTime minus begin
    /// time is capped at 172800 (60*60*48). The base money then gains attribute 22 times elapsed
    /// over 12 in integer math, floored at 0. For example base 100, attribute 22 of 3 and 600
    /// elapsed give 100 + 1800 / 12 = 250.
    /// </summary>
    private int GetGuaJiMoney()
    {
        if (m_iBeginTime < 1 || m_pCre == null)
        {
            return 0;
        }
        int iLast = CGameWorld.GetApp().serverTime - m_iBeginTime;
        if (iLast > 60 * 60 * 48)
        {
            iLast = 60 * 60 * 48;
        }
        return Mathf.Max(0, m_iGuYongMoney + m_pCre.GetAttr(22) * iLast / 12);
    }

    /// <summary>
    /// Depends only on m_iZhanLi: 1500 gives 3000.
    /// </summary>
    public int GetGuYongMoney()
    {
        return m_iZhanLi * 2;
    }
}
public class stGuildXinYangCityInfo
{
    public int m_iXinYangGuildId;
    public string m_iXinYangGuildName;
    public int m_iXinYangGongGuildId;
    public string m_iXinYangGongGuildName;
    public int m_iXinYangSupports;
    public int m_iXinYangGongSupports;
    public int m_iXinYangGuildLvl;
    public int m_ixinYangGuildZhanLi;
    public int m_iXinYangGuildQiZhi;
    public int m_iXinYangGongGuildLvl;
    public int m_ixinYangGongGuildZhanLi;
    public int m_iXinYangGongGuildQiZhi;
    public EGuildSupport m_eSupport;
    /// <summary>
    /// Reads both ids, names and support counts, then the level, ZhanLi and QiZhi of each side, the
    /// levels and QiZhi as signed bytes. A last signed byte is cast to EGuildSupport.
    /// </summary>
    public bool ReadInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
         m_iXinYangGuildId = pPacket.ReadInt();
         m_iXinYangGuildName = pPacket.ReadString();
         m_iXinYangGongGuildId = pPacket.ReadInt();
        m_iXinYangGongGuildName = pPacket.ReadString();
         m_iXinYangSupports = pPacket.ReadInt();
         m_iXinYangGongSupports = pPacket.ReadInt();
         m_iXinYangGuildLvl = pPacket.ReadSByte();
         m_ixinYangGuildZhanLi = pPacket.ReadInt();
         m_iXinYangGuildQiZhi = pPacket.ReadSByte();
         m_iXinYangGongGuildLvl = pPacket.ReadSByte();
         m_ixinYangGongGuildZhanLi = pPacket.ReadInt();
        m_iXinYangGongGuildQiZhi = pPacket.ReadSByte();
        int s = pPacket.ReadSByte();
        m_eSupport = (EGuildSupport)s;
        return true;
    }
    /// <summary>
    /// Updates only the Gong fields, in the same order and sizes ReadInfo uses for them.
    /// </summary>
    public bool ReadXuanZhanInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        { return false; }
         m_iXinYangGongGuildId = pPacket.ReadInt();
            m_iXinYangGongGuildName = pPacket.ReadString();
            m_iXinYangGongGuildLvl = pPacket.ReadSByte();
            m_ixinYangGongGuildZhanLi = pPacket.ReadInt();
            m_iXinYangGongGuildQiZhi = pPacket.ReadSByte();
            return true;
    }
    /// <summary>
    /// Changes local counts without reading a packet: an iGong of 1 adds to the Gong side and sets
    /// EGS_Gong, and every other value adds to the other side and sets EGS_Fang.
    /// </summary>
    public bool ReadSupprotInfo(int iGong)
    {
        if (iGong == 1)
        {
            m_iXinYangGongSupports ++;
            m_eSupport = EGuildSupport.EGS_Gong;
        }
        else
        {
            m_iXinYangSupports ++;
            m_eSupport = EGuildSupport.EGS_Fang;
        }
         return true;
    }

}
public class stGuildLuanZhanPaiDangData
{
    public int m_iGuildId;            //公会ID
    public string m_iGuildName;
    public int m_iGuildLvl;
    public int m_iGuildScore;
    public int m_iGuildFlag;
    /// <summary>
    /// iGuildId stays -1 until the id is read; only a negative id stops the read, so 0 is accepted
    /// here.
    /// </summary>
    public bool ReadInfo(CG_CmdPacket pPacket, out int iGuildId)
    {
        iGuildId = -1;
        if (pPacket == null)
        {
            return false;
        }
       
        m_iGuildId = pPacket.ReadInt();
        iGuildId = m_iGuildId;
        if (iGuildId < 0)
        {
            return false;
        }

        m_iGuildName = pPacket.ReadString();
        m_iGuildLvl = pPacket.ReadSByte();
        m_iGuildScore = pPacket.ReadInt();
        m_iGuildFlag = pPacket.ReadSByte();
        return true;
    }
}


public class stGuildFightInfo
{
    public int m_iFightEndTime;
    public int m_iFightNextTime;
    public int m_iCurrentTime;
    public short m_iLastGuildPaiHang;
    public short m_iLastGuildGongXian;
    public string m_iEnemyGuildName = string.Empty;//如果是0：就表示没有分配军团
    public int m_iEnemyGuildQiZhi;
    public int m_iGuildZhanLi;
    public int m_iGuildMembersCount;
    public int m_iGuildWinNum;
    public int m_iGuildPaiHang;
    public int m_iEnemyGuildZhanLi;
    public int m_iEnemyGuildMembersCount;
    public int m_iEnemyGuildWinNum;
    public int m_iEnemyGuildPaiHang;
    /// <summary>
    /// A name of exactly "0" returns false after the three times, the two shorts and the name are
    /// read; later fields keep earlier values.
    /// </summary>
    public bool ReadInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        m_iFightEndTime = pPacket.ReadInt();
        m_iFightNextTime = pPacket.ReadInt();
        m_iCurrentTime = pPacket.ReadInt();
        m_iLastGuildPaiHang = pPacket.ReadShort();
        m_iLastGuildGongXian = pPacket.ReadShort();
        m_iEnemyGuildName = pPacket.ReadString();
        if (m_iEnemyGuildName == "0")
        {
            return false;
        }
        m_iEnemyGuildQiZhi = pPacket.ReadSByte();
        m_iGuildZhanLi = pPacket.ReadInt();
        m_iGuildMembersCount = pPacket.ReadShort();
        m_iGuildWinNum = pPacket.ReadShort();
        m_iGuildPaiHang = pPacket.ReadInt();
        m_iEnemyGuildZhanLi = pPacket.ReadInt();
        m_iEnemyGuildMembersCount = pPacket.ReadShort();
        m_iEnemyGuildWinNum = pPacket.ReadShort();
        m_iEnemyGuildPaiHang = pPacket.ReadInt();
        return true;
    }
}

public struct stGuildCreateInfo
{
    public string strName;		    // 公会名称
    public string strXuanYan;		// 公会宣言
    public int iQiZhi;		        // 大公会旗帜
    /// <summary>
    /// Sets the strings to empty, where a plain new stGuildCreateInfo would leave them null.
    /// </summary>
    public static stGuildCreateInfo Default
    {
        get
        {
            stGuildCreateInfo stTemp = new stGuildCreateInfo();
            stTemp.strName = string.Empty;
            stTemp.strXuanYan = string.Empty;
            stTemp.iQiZhi = 0;
            return stTemp;
        }
    }
}

public struct stGuildYaoQingData
{
    public int iGuildId;		    //公会ID
    public string strGuildName;		//公会名称
    public int iHuiZhangId;		    // 会长ID
    public string strHuiZhangName;  // 会长名字

    /// <summary>
    /// Like stGuildCreateInfo.Default: empty strings and zero ids instead of null strings.
    /// </summary>
    public static stGuildYaoQingData Default
    {
        get
        {
            stGuildYaoQingData stTemp = new stGuildYaoQingData();
            stTemp.iGuildId = 0;
            stTemp.strGuildName = string.Empty;
            stTemp.iHuiZhangId = 0;
            stTemp.strHuiZhangName = string.Empty;
            return stTemp;
        }
    }
}
public class stGuildCrystal   //因为领地的水晶
{
    public int m_iGuildId;            //水晶所在公会ID
    public string m_strGuildName = string.Empty;    //水晶所在公会名字
    public int m_iGuildScore;    //公会分数
    /// <summary>
    /// The wire order is id, score, then name, unlike the field order.
    /// </summary>
    public bool ReadInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }

        m_iGuildId = pPacket.ReadInt();
        m_iGuildScore = pPacket.ReadInt();
        m_strGuildName = pPacket.ReadString();

        return true;
    }

}
