/*
 * Loads the title table from a CSV resource, keeps the list of titles the player owns, and applies
 * the equipped title's attribute bonuses to the fighting role. Load fills a dictionary keyed by
 * title id, and ReadOwnChengHao replaces the owned list with each server snapshot.
 * GetAllChengHaoInfo merges the two for the display order that GetOwnChengHaoIndex searches.
 * AddChengHaoAttr records which title's bonuses are applied so that it can remove them before
 * applying the current title's.
 */
using ProtoBuf;
using ProtoBuf.Meta;
using System.Collections.Generic;

public class IcChengHaoDataManage
{
    /// <summary>
    /// Number of tiers per title; it sizes the per-title arrays when each stChengHaoInfo is
    /// constructed, so changing it affects only objects created afterwards.
    /// </summary>
    public static int MAX_CHENGHAO_DUAN = 3;

    /// <summary>
    /// Id of the title whose bonuses are on the fighting role now; 0 means none are applied.
    /// </summary>
    private int m_addChengHaoId;

    private Dictionary<int, stChengHaoInfo> m_oChengHao = new Dictionary<int, stChengHaoInfo>();
    private List<stOwnChengHao> m_ownChengHaos = new List<stOwnChengHao>();

    public static bool BFirstTime = true;

    public bool Load()
    {
        string csvFile = "otherdata/attrres/chengjiu/chenghao";

        IcCSVFile pCSVFile = CGameWorld.GetResources().GetCSVFile(csvFile);
        if (null == pCSVFile)
        {
            return false;
        }

        //阴库
        if (!pCSVFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iCheck = 0;
        if (!pCSVFile.TextGetInt(out iCheck, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int i = 0;
        int iTemp;
        string temp = null;
        for (i = 0; i < iCheck; ++i)
        {
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // A duplicate id makes the whole load fail.
            if (FindChengHao(iTemp) != null)
            {
                return false;
            }

            stChengHaoInfo pItem = new stChengHaoInfo();
            pItem.m_iId = iTemp;

            // These three tier values are read only to advance past their columns and are not
            // stored.
            for (int j = 0; j < MAX_CHENGHAO_DUAN; ++j)
            {
                if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
            }

            for (int j = 0; j < MAX_CHENGHAO_DUAN; ++j)
            {
                if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                pItem.m_iMonsterDamage[j] = iTemp;
            }

            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iType = iTemp;

            // Each tier holds an attribute key, which must lie in [0, ekAttrMax), followed by its
            // bonus value; a key out of range fails the load.
            for (int j = 0; j < MAX_CHENGHAO_DUAN; ++j)
            {
                if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                pItem.m_iIndex[j] = iTemp;
                if (pItem.m_iIndex[j] < 0 || pItem.m_iIndex[j] >= (int)CreatureAttribKey.ekAttrMax)
                {
                    return false;
                }

                if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                pItem.m_iValue[j] = iTemp;
            }

            for (int j = 0; j < MAX_CHENGHAO_DUAN; ++j)
            {
                if (!pCSVFile.TextGetString(out temp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                pItem.m_strNameNew[j] = temp;
            }

            if (!pCSVFile.TextGetString(out temp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_strInfo = temp;

            m_oChengHao[pItem.m_iId] = pItem;

            // Each row ends by moving to the next line, so extra trailing columns are skipped.
            pCSVFile.NextLine();
        }

        // Any read failure returns false earlier, so reaching here means all iCheck rows were
        // parsed.
        return (i == iCheck);
    }

    public stChengHaoInfo FindChengHao(int iId)
    {
        stChengHaoInfo chengHaoInfo = null;
        m_oChengHao.TryGetValue(iId, out chengHaoInfo);
        return chengHaoInfo;
    }

    public void ReadOwnChengHao(CG_CmdPacket pPacket)
    {
        // Both paths replace the whole owned list with the server's snapshot and notify the UI
        // afterwards.
        int iNum = pPacket.ReadInt();
        // An empty list clears the previous owned titles and still notifies the UI.
        if (iNum < 1)
        {
            m_ownChengHaos.Clear();
            CGameWorld.GetUIDataManager().OnCallBack(Delegate_Type.DT_Normal);
            return;
        }

        m_ownChengHaos.Clear();
        for (int i = 0; i < iNum; i++)
        {
            stOwnChengHao pOwnChengHao = new stOwnChengHao();
            pOwnChengHao.ReadData(pPacket);
            m_ownChengHaos.Add(pOwnChengHao);
        }

        CGameWorld.GetUIDataManager().OnCallBack(Delegate_Type.DT_Normal);
    }

    /// <summary>
    /// Only adds the entry locally with state 0; nothing is sent to the server, and an id already
    /// owned is ignored.
    /// </summary>
    public void AddOwnChengHao(stChengHaoInfo info)
    {
        if (IsExistChengHao(info.m_iId))
        {
            return;
        }

        stOwnChengHao ownChengHao = new stOwnChengHao();
        ownChengHao.m_iId = info.m_iId;
        ownChengHao.m_iState = 0;

        m_ownChengHaos.Add(ownChengHao);
    }

    /// <summary>
    /// 先获得自己拥有的称号列表，再获得称号列表中没有的称号，显示在图鉴中，让玩家查看
    /// </summary>
    public List<stChengHaoInfo> GetAllChengHaoInfo()
    {
        List<stChengHaoInfo> allChengHaoInfoList = new List<stChengHaoInfo>();
        // Owned titles come first in the order the server sent them, skipping ids missing from the
        // table, followed by every unowned title in dictionary order.
        for (int i = 0; i < m_ownChengHaos.Count; i++)
        {
            stChengHaoInfo info = FindChengHao(m_ownChengHaos[i].m_iId);
            if (info != null)
            {
                allChengHaoInfoList.Add(info);
            }
        }

        foreach (KeyValuePair<int, stChengHaoInfo> item in m_oChengHao)
        {
            if (IsExistChengHao(item.Key))
            {
                continue; 
            }
            allChengHaoInfoList.Add(item.Value);
        }

        return allChengHaoInfoList;
    }

    /// <summary>
    /// 通过dataTypeId列表找到当前使用称号的index
    /// </summary>
    public int GetOwnChengHaoIndex()
    {
        // Searches the same ordered list that GetAllChengHaoInfo returns, so the index matches its
        // positions. An unfound title returns 0, which is also the index of the first entry.
        List<stChengHaoInfo> ownChengHaoInfoList = GetAllChengHaoInfo();
        int usedDataTypeId = CGameWorld.FightRole().m_iChengHaoId;
        for (int i = 0; i < ownChengHaoInfoList.Count; i++)
        {
            if (ownChengHaoInfoList[i].m_iId == usedDataTypeId)
            {
                return i;
            }
        }
        return 0;
    }

    //判断是否已经拥有称号
    public bool IsExistChengHao(int iId)
    {
        for (int i = 0; i < m_ownChengHaos.Count; i++)
        {
            if (iId == m_ownChengHaos[i].m_iId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Uses the map connection; the id is written as a short, so only its low 16 bits are sent.
    /// </summary>
    public void AddChengHaoToServer(int iId)
    {
        CNet net = CGameWorld.GetApp().MapNet;

        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            packet.WriteShort((short)1030);
            packet.WriteByte((sbyte)TarCommonMsg.TAR_COMMON_MSG.COMMON_MSG_ADD_CHENGHAO); //命令

            packet.WriteShort((short)iId);

            net.Send(packet);
        }
    }

    //使用称号
    public void UseChengHaoToServer(int iId)
    {
        // Unlike AddChengHaoToServer, this uses the login connection and a different command code.
        CNet pNet = CGameWorld.GetApp().LoginNet;

        if (pNet != null)
        {
            CG_CmdPacket packet = pNet.BeginWrite();
            packet.WriteShort((short)1102);
            packet.WriteByte((sbyte)TarCommonMsg.TAR_COMMON_MSG.COMMON_MSG_USE_CHENGHAO); //命令

            packet.WriteShort((short)iId);

            pNet.Send(packet);
        }
    }

    //查看称号列表
    public void LookChengHaoToServer()
    {
        CNet pNet = CGameWorld.GetApp().LoginNet;

        if (pNet != null)
        {
            CG_CmdPacket packet = pNet.BeginWrite();
            packet.WriteShort((short)1102);
            packet.WriteByte((sbyte)TarCommonMsg.TAR_COMMON_MSG.COMMON_MSG_LOOK_CHENGHAO); //命令

            pNet.Send(packet);
        }
    }

    public void AddChengHaoAttr()
    {
        //Remove the attributes of the previous title
        IcRole pRole = CGameWorld.FightRole();
        // Taking off the previous title first stops repeated calls from stacking bonuses. For
        // example, a tier adding 50 to CHA_PhysicalAttcMax also adds 50 to CHA_PhysicalAttcMin, so
        // removing it subtracts 50 from both.
        if (m_addChengHaoId != 0)
        {
            stChengHaoInfo chengHaoInfo = FindChengHao(m_addChengHaoId);
            if (chengHaoInfo != null)
            {
                m_addChengHaoId = 0;
                for (int i = 0; i < MAX_CHENGHAO_DUAN; ++i)
                {
                    pRole.AddTmpAttr(chengHaoInfo.m_iIndex[i], -chengHaoInfo.m_iValue[i]);
                    if (chengHaoInfo.m_iIndex[i] == (int)CreatureAttribKey.CHA_PhysicalAttcMax)
                    {
                        pRole.AddTmpAttr((int)CreatureAttribKey.CHA_PhysicalAttcMin, -chengHaoInfo.m_iValue[i]);
                    }
                }
                // ZhanLi is recalculated after each change so that it reflects the current
                // temporary attributes.
                pRole.SetAttr((int)CreatureAttribKey.BG_ZhanLi, pRole.GetValidAttr(1));
            }
        }

        //adds a new title
        int iChengHaoId = pRole.m_iChengHaoId;
        stChengHaoInfo info = FindChengHao(iChengHaoId);
        if (info != null)
        {
            // Recorded before the bonuses are applied, so the next call knows which title to
            // remove; a title not in the table leaves nothing applied.
            m_addChengHaoId = iChengHaoId;
            for (int i = 0; i < MAX_CHENGHAO_DUAN; ++i)
            {
                pRole.AddTmpAttr(info.m_iIndex[i], info.m_iValue[i]);
                if (info.m_iIndex[i] == (int)CreatureAttribKey.CHA_PhysicalAttcMax)
                {
                    pRole.AddTmpAttr((int)CreatureAttribKey.CHA_PhysicalAttcMin, info.m_iValue[i]);
                }
            }
            pRole.SetAttr((int)CreatureAttribKey.BG_ZhanLi, pRole.GetValidAttr(1));
        }
    }
}

/// <summary>
/// One row of the title table: per-tier attribute keys, values, names and monster damage, indexed 0
/// to MAX_CHENGHAO_DUAN - 1.
/// </summary>
public class stChengHaoInfo
{
    public int m_iId;
    public int m_iType;
    public int[] m_iIndex = new int[IcChengHaoDataManage.MAX_CHENGHAO_DUAN];
    public int[] m_iValue = new int[IcChengHaoDataManage.MAX_CHENGHAO_DUAN];
    public string[] m_strNameNew = new string[IcChengHaoDataManage.MAX_CHENGHAO_DUAN];
    public int[] m_iMonsterDamage = new int[IcChengHaoDataManage.MAX_CHENGHAO_DUAN];
    public string m_strInfo = string.Empty;
}

public class stOwnChengHao
{
    public int m_iId;
    public int m_iState;

    public void ReadData(CG_CmdPacket pPacet)
    {
        // Wire order is a short id followed by a signed byte state.
        m_iId = pPacet.ReadShort();
        m_iState = pPacet.ReadSByte();
    }
}
