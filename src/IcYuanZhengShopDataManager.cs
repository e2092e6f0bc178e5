/*
 * Parses server packets for the YuanZheng shop. A refresh packet either fills the kept item list
 * or, for the wheel, builds a throwaway list that goes straight to the wheel UI. A purchase reply
 * updates one entry's bought count by its index. After each update, the shop UI, if it exists, is
 * told to redraw.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcYuanZhengShopDataManager
{
    /// <summary>
    /// Remaining time from the last non-wheel refresh, forced to 0 when it equals the configured
    /// refresh time.
    /// </summary>
    private int m_leftTime;
    private List<stYuanZhengShopData> m_oAllYuanZhengShopData = new List<stYuanZhengShopData>();

    public void ReadUpdateYZShop(CG_CmdPacket pPacket)
    {
        int iHeiShiId = pPacket.ReadShort();
        int iRestTimeS = pPacket.ReadInt();
        // The fortune wheel's prizes (EHS_HeiShi_ZhuanPan, which its tab asks for) go to its slots
        // and leave the shops' list as it was.
        bool bWheel = iHeiShiId == (int)EHeiShiType.EHS_HeiShi_ZhuanPan;
        List<stYuanZhengShopData> list = bWheel ? new List<stYuanZhengShopData>() : m_oAllYuanZhengShopData;
        // Dropping the previous entries keeps ReadBuySuccess indexes in the order of the newest
        // packet.
        list.Clear();
        // The count is a signed byte, so a negative value reads no entries and at most 127 are
        // read.
        sbyte num = pPacket.ReadSByte();
        for (int i = 0; i < num; i++)
        {
            stYuanZhengShopData tempData = new stYuanZhengShopData();
            tempData.ReadData(pPacket);
            list.Add(tempData);
        }
        if (bWheel)
        {
            if (IcCommonUIManager.Instance.OpActivityManage != null)
            {
                IcCommonUIManager.Instance.OpActivityManage.ShowWheelItems(list);
            }
            return;
        }
        m_leftTime = iRestTimeS;
        stHeiShiConfig rHeiShiData = CGameWorld.GetItemManager().GetHeiShi(iHeiShiId);
        if (rHeiShiData.m_iRefreshTime == iRestTimeS)
        {
            m_leftTime = 0;
        }
        if (IcCommonUIManager.Instance.GetYzShopUI() != null)
        {
            IcCommonUIManager.Instance.GetYzShopUI().SetShopInfo();
        }
    }

    public int GetLeftTime()
    {
        return m_leftTime;
    }

    public List<stYuanZhengShopData> GetAllYuanZhengList()
    {
        return m_oAllYuanZhengShopData;
    }

    public void ReadBuySuccess(CG_CmdPacket pPacket)
    {
        int result = pPacket.ReadSByte();
        if (result == 0)
        {
            int type = pPacket.ReadSByte();
            int myNum = pPacket.ReadSByte();
            // type is the entry's index in the kept list; an out-of-range index is ignored and the
            // UI is not touched.
            if (type < 0 || type >= m_oAllYuanZhengShopData.Count)
            {
                return;
            }

            stYuanZhengShopData cur = m_oAllYuanZhengShopData[type];
            if (cur != null)
            {
                cur.m_iMyNum = myNum;
            }

            if (IcCommonUIManager.Instance.GetYzShopUI() != null)
            {
                IcCommonUIManager.Instance.GetYzShopUI().UpdateBuySuccess(type, cur);
            }
        }
        else
        {
            // A nonzero result is shown as a client message code, and nothing more is read.
            Language.ShowToClientMsg((EToClientMsg)result);
        }
    }
}

public class stYuanZhengShopData
{
    public int m_iItemId;		//物品Id
    public int m_iItemNum;		//物品数量
    public int m_iPrice;			//元宝价格
    public int m_iBuyNum;   //可购买数量
    public int m_iMyNum;  //已购买数量

    /// <summary>
    /// Reads must follow the packet's layout: short, short, int, sbyte, sbyte.
    /// </summary>
    public void ReadData(CG_CmdPacket pPacket)
    {
        m_iItemId = pPacket.ReadShort();
        m_iItemNum = pPacket.ReadShort();
        m_iPrice = pPacket.ReadInt();
        m_iBuyNum = pPacket.ReadSByte();
        m_iMyNum = pPacket.ReadSByte();
    }
}
