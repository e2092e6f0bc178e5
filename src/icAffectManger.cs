/*
 * Loads three CSV tables through the game's resource manager and serves range-checked lookups into
 * them. Two tables hold stAffect entries per metier and level, three metiers by 91 levels, stored
 * at [metier - 1, level]; the third holds 90 upgrade records indexed by level. Load reads them in
 * order and stops at the first failure, so a later table stays unread when an earlier one fails.
 * Until a table loads, its slots are null.
 */
using System.Xml.Serialization;

/// <summary>
/// One table entry per metier and level; LoadFavorAffect fills only the first five fields and
/// LoadZhuHunAffect only the last four, so the rest stay 0.
/// </summary>
public class stAffect
{
    public int iEleAtt;
    public int iFireFastness;
    public int iIceFastness;
    public int iDuFastness;
    public int iLeiFastness;

    public int iHpAugm;
    public int iDefAugm;
    public int iAttackAugm;
    public int iMagicDefen;

    public stAffect()
    {
    }
}

//祝福增加的信息
public class stZhuHunUpInfo
{
    public int m_iNeedCount;    //升级需要的储备池
    public int m_iNeedMoney;    //升级需要的钱
    public int m_iSucceedRate;  //升级成功率


    public stZhuHunUpInfo()
    {
    }
}

public class IcAffectManger
{
    //属性对应的clientaffect
    private stAffect[,] m_favorAffect = new stAffect[3, 91];
    /// <summary>
    /// Both affect tables are indexed [metier - 1, level] with levels 0 to 90.
    /// </summary>
    private stAffect[,] m_zhuHunAffect = new stAffect[3, 91];

    /// <summary>
    /// Filled in row order by InitZhuHunUp; a failure midway leaves the later slots null.
    /// </summary>
    public stZhuHunUpInfo[] m_pZhuHunUp = new stZhuHunUpInfo[90];    //祝福升级信息,等级为i+1

    //constructor
    public IcAffectManger()
    {
    }

    /// <summary>
    /// Returns false as soon as any loader fails; tables loaded before that keep their data.
    /// </summary>
    public bool Load()
    {
        if (false == LoadFavorAffect())
        {
            return false;
        }
        if (false == LoadZhuHunAffect())
        {
            return false;
        }
        if (false == InitZhuHunUp())
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// After the keyword, reads a level count that must be at least 91, then 91 rows of three
    /// groups, one per metier, each a metier id followed by five non-negative values. Only 91 rows
    /// are read even when the count is larger.
    /// </summary>
    public bool LoadFavorAffect()
    {
        string strFilePath = "otherdata/attrres/favor";
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile(strFilePath);
        if (null == csv)
        {
            return false;
        }

        if (false == csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iLevelCount = 0;
        if (false == csv.TextGetInt(out iLevelCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        if (iLevelCount < 91)
        {
            IcLog.LogError(string.Format("favor level data count less than {0}", 91), null);
            return false;
        }

        int iTemp = 0;
        for (int i = 0; i < 91; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                //职业
                if (false == csv.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }

                // Metier ids in a row must appear as 1, 2, 3 in that order; otherwise loading
                // stops, keeping the entries already parsed.
                if (iTemp != j + 1)
                {
                    return false;
                }

                //元素攻击
                int iEleAtt = 0;
                // Any unreadable or negative value stops the load with false.
                if (false == csv.TextGetInt(out iEleAtt, IcCSVFile.NEXTWORD) || iEleAtt < 0)
                {
                    return false;
                }

                //火抗
                int iFire = 0;
                if (false == csv.TextGetInt(out iFire, IcCSVFile.NEXTWORD) || iFire < 0)
                {
                    return false;
                }

                //冰抗
                int iIce = 0;
                if (false == csv.TextGetInt(out iIce, IcCSVFile.NEXTWORD) || iIce < 0)
                {
                    return false;
                }

                //毒抗
                int iDu = 0;
                if (false == csv.TextGetInt(out iDu, IcCSVFile.NEXTWORD) || iDu < 0)
                {
                    return false;
                }

                //雷抗
                int iLei = 0;
                if (false == csv.TextGetInt(out iLei, IcCSVFile.NEXTWORD) || iLei < 0)
                {
                    return false;
                }

                stAffect affect = new stAffect();
                affect.iEleAtt = iEleAtt;
                affect.iFireFastness = iFire;
                affect.iIceFastness = iIce;
                affect.iDuFastness = iDu;
                affect.iLeiFastness = iLei;

                // Example: row i = 10, third group j = 2 is stored at [2, 10] and returned by
                // GetFavorAffect(3, 10).
                m_favorAffect[j, i] = affect;
            }

            //next line
            csv.NextLine();
        }

        return true;
    }

    /// <summary>
    /// Returns null for a metier outside 1 to 3 or a level outside 0 to 90, and for any slot not
    /// yet loaded.
    /// </summary>
    public stAffect GetFavorAffect(int metier, int level)
    {
        if (metier <= 0 || metier >= 4)
        {
            return null;
        }

        if (level < 0 || level >= 91)
        {
            return null;
        }

        return m_favorAffect[metier - 1, level];
    }

    /// <summary>
    /// Same layout and checks as LoadFavorAffect, but each metier group carries four values read in
    /// the order HpAugm, AttackAugm, DefAugm, MagicDefen.
    /// </summary>
    public bool LoadZhuHunAffect()
    {
        string strFilePath = "otherdata/attrres/zhuhun";
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile(strFilePath);
        if (null == csv)
        {
            return false;
        }

        if (false == csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iLevelCount = 0;
        if (false == csv.TextGetInt(out iLevelCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        if (iLevelCount < 91)
        {
            IcLog.LogError(string.Format("zhuhun level data count less than {0}", 91), null);
            return false;
        }

        int iTemp = 0;
        for (int i = 0; i < 91; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                //职业
                if (false == csv.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }

                if (iTemp != j + 1)
                {
                    return false;
                }

                //生命加成
                int iHpAugm = 0;
                if (false == csv.TextGetInt(out iHpAugm, IcCSVFile.NEXTWORD) || iHpAugm < 0)
                {
                    return false;
                }

                //攻击加成
                int iAttackAugm = 0;
                if (false == csv.TextGetInt(out iAttackAugm, IcCSVFile.NEXTWORD) || iAttackAugm < 0)
                {
                    return false;
                }

                //防御加
                int iDefAugm = 0;
                if (false == csv.TextGetInt(out iDefAugm, IcCSVFile.NEXTWORD) || iDefAugm < 0)
                {
                    return false;
                }

                //魔大加成
                int iMagicDefen = 0;
                if (false == csv.TextGetInt(out iMagicDefen, IcCSVFile.NEXTWORD) || iMagicDefen < 0)
                {
                    return false;
                }

                stAffect affect = new stAffect();

                affect.iHpAugm = iHpAugm;
                affect.iAttackAugm = iAttackAugm;
                affect.iDefAugm = iDefAugm;
                affect.iMagicDefen = iMagicDefen;

                m_zhuHunAffect[j, i] = affect;
            }

            //next line
            csv.NextLine();
        }

        return true;
    }

    /// <summary>
    /// Same bounds and null rules as GetFavorAffect.
    /// </summary>
    public stAffect GetZhuHunAffect(int metier, int level)
    {
        if (metier <= 0 || metier >= 4)
        {
            return null;
        }

        if (level < 0 || level >= 91)
        {
            return null;
        }

        return m_zhuHunAffect[metier - 1, level];
    }

    //返回当前祝福等级升级所需储备池数量
    public int GetZhuHunNeedCount(int iLevel)
    {
        // Levels outside 0 to 89 yield 0 instead of an error.
        if (iLevel < 0 || iLevel >= 90)
        {
            return 0;
        }

        return m_pZhuHunUp[iLevel].m_iNeedCount;
    }

    //返回当前祝福等级升级所需钱数量
    public int GetZhuHunNeedMoney(int iLevel)
    {
        // Same range rule as GetZhuHunNeedCount.
        if (iLevel < 0 || iLevel >= 90)
        {

            return 0;
        }

        return m_pZhuHunUp[iLevel].m_iNeedMoney;
    }

    //返回当前祝福等级升级成功率
    public int GetZhuHunSucceedRate(int iLevel)
    {
        // Same range rule as the other two upgrade getters.
        if (iLevel < 0 || iLevel >= 90)
        {
            return 0;
        }

        return m_pZhuHunUp[iLevel].m_iSucceedRate;
    }

    /// <summary>
    /// Reads 90 rows after a count of at least 90; each row holds its level, then the needed count,
    /// money and success rate.
    /// </summary>
    public bool InitZhuHunUp()
    {
        string strFilePath = "otherdata/attrres/zhuhun_up";
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile(strFilePath);
        if (null == csv)
        {
            return false;
        }

        if (false == csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iLevelCount = 0;
        if (false == csv.TextGetInt(out iLevelCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        if (iLevelCount < 90)
        {
            IcLog.LogError(string.Format("zhuhun_up data count less than {0}", 90), null);
            return false;
        }

        int iTemp = 0;
        for (int count = 0; count < 90; ++count)
        {
            //等级
            if (false == csv.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            // The level column must equal the 0-based row index, so slot n holds the row labelled
            // n.
            if (iTemp != count)
            {
                return false;
            }

            //需要的储备池数量
            stZhuHunUpInfo info = new stZhuHunUpInfo();
            // Zero and negative values are rejected for all three fields, whereas the affect
            // tables accept 0.
            if (false == csv.TextGetInt(out iTemp, IcCSVFile.NEXTWORD) || iTemp < 1)
            {
                return false;
            }
            info.m_iNeedCount = iTemp;

            //需要的钱
            if (false == csv.TextGetInt(out iTemp, IcCSVFile.NEXTWORD) || iTemp < 1)
            {
                return false;
            }
            info.m_iNeedMoney = iTemp;

            //升级几率
            if (false == csv.TextGetInt(out iTemp, IcCSVFile.NEXTWORD) || iTemp < 1)
            {
                return false;
            }
            info.m_iSucceedRate = iTemp;

            m_pZhuHunUp[count] = info;

            //next
            csv.NextLine();
        }
        return true;
    }
}
