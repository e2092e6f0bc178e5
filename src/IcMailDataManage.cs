/*
 * Keeps the client's list of gift and system mails keyed by id and exchanges mail packets with the
 * server. Requests go out on the login connection (query the list, check for mail) or the map
 * connection (claim one mail). Replies arrive through ReceLiPin, which replaces the whole list;
 * ReceGetLiPin, which removes one claimed mail; and UpLiPin, which toggles the city mail button.
 * Claiming does not touch the list itself: an entry disappears only when the server's claim reply
 * is handled, after which the mail panel is refreshed.
 */
using UnityEngine;
using System.Collections.Generic;
public class IcMailDataManage 
{
    //暂时将 礼品 和系统公告先放在一起
    public Dictionary<int, stMailInfo> m_oLiPin = new Dictionary<int, stMailInfo>();

    /// <summary>
    /// Server time of the last mail check sent; 0 means none has been sent yet, so the first call
    /// always sends.
    /// </summary>
    private int m_iOldCheckTime = 0;

    public IcMailDataManage()
    {
    }

    public void ClearAll()
    {
        m_oLiPin.Clear();
    }

    public int GetLiPinCount()
    {
        return m_oLiPin.Count;
    }

    /// <summary>
    /// Null is rejected with false; a duplicate id makes Dictionary.Add throw, since entries are
    /// keyed by m_iId.
    /// </summary>
    public bool AddLiPin(stMailInfo pLiPin)
    {
        if (pLiPin == null)
        {
            return false;
        }

        m_oLiPin.Add(pLiPin.m_iId, pLiPin);

        return true;
    }

    public bool RemoveLiPin(int iId)
    {
        stMailInfo pLiPin = null;
        if (m_oLiPin.TryGetValue(iId, out pLiPin))
        {
            m_oLiPin.Remove(iId);
            pLiPin.Remove();
            pLiPin = null;
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool SendChaXunMail()
    {
        CNet pNet = CGameWorld.GetApp().LoginNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((short)CmdID.CMD_MAIL);
                pPacket.WriteByte((sbyte)MailUtility.OpCode.OP_CHAXUN_MAIL);
                // Returns the result of Send; false also when either the connection or the packet
                // could not be obtained.
                return pNet.Send(pPacket);
            }
        }

        return false;
    }

    public void SendCheckHaveMail()
    {
        int iTime = CGameWorld.GetApp().serverTime;
        // Throttles checks to one per 300 units of server time: a last check at 1000 means calls
        // before 1300 send nothing.
        if (m_iOldCheckTime == 0 || iTime >= m_iOldCheckTime + 300)  //5分后再去询问
        {
            m_iOldCheckTime = iTime;
            CNet pNet = CGameWorld.GetApp().LoginNet;
            if (pNet != null)
            {
                CG_CmdPacket pPacket = pNet.BeginWrite();
                if (pPacket != null)
                {
                    pPacket.WriteShort((short)CmdID.CMD_MAIL);
                    pPacket.WriteByte((sbyte)MailUtility.OpCode.OP_IS_LOCK);
                    pNet.Send(pPacket);
                }
            }
        }
    }

    //返回礼品数
    public void UpLiPin(CG_CmdPacket pPacket)
    {
        // Signed byte count; any value of 1 or more shows the mail button, while 0 or a negative
        // value hides it.
        int iNum = pPacket.ReadSByte();
        if (IcCommonUIManager.Instance.CityHandUIManage != null)
        {
            IcCommonUIManager.Instance.CityHandUIManage.ShowMailButton(iNum > 0);
        }
    }

    public void ShowMail()
    {
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("mailpanel", EWindowOpenType.EWT_None, false);
    }

    //返回全部礼品
    public void ReceLiPin(CG_CmdPacket pPacket)
    {
        //清空原来的品
        m_oLiPin.Clear();

        // Record count is a single byte; each record must follow as id, item id, count and time as
        // ints and then a string, in that order.
        short wNum = pPacket.ReadByte();
        stMailInfo pLiPin = null;
        for (int i = 0; i < wNum; i++)
        {
            pLiPin = new stMailInfo();
            pLiPin.m_iId = pPacket.ReadInt();
            pLiPin.m_iItemId = pPacket.ReadInt();
            pLiPin.m_iNum = pPacket.ReadInt();
            pLiPin.m_iTime = pPacket.ReadInt();
            pLiPin.m_szInfo = pPacket.ReadString();
            AddLiPin(pLiPin);
        }

        //初始化界面
        if (IcCommonUIManager.Instance.MailPanelManage)
        {
            IcCommonUIManager.Instance.MailPanelManage.CloseWait();
        }
    }

    //领取 返回成功 删除掉
    public void ReceGetLiPin(CG_CmdPacket pPacket)
    {
        int iId = pPacket.ReadInt();
        RemoveLiPin(iId);
        if (IcCommonUIManager.Instance.MailPanelManage)
        {
            IcCommonUIManager.Instance.MailPanelManage.UpdateAllSysMail();
        }
    }

    //领取
    public void ClickOneMail(int iId)
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((short)CmdID.CMD_DYNAMIC);
                pPacket.WriteByte((sbyte)DynamicUitlity.OpCode.OP_MAIL_GET_ITEM);
                pPacket.WriteInt(iId);
                pNet.Send(pPacket);
            }
        }
    }


    #region 删除领取邮件

    //全部领取
    public bool DeleteAllSysGongGaoMail()
    {
        // Sends a claim request for every mail whose item id is 10000, without checking backpack
        // space, and returns whether any matched.
        bool bGet = false;
        List<int> player_list = new List<int>();
        foreach (stMailInfo one in m_oLiPin.Values)
        {
            if (one != null && one.m_iItemId == 10000)
            {
                player_list.Add(one.m_iId);
                bGet = true;
            }
        }

        for (int i = 0; i < player_list.Count; ++i)
        {
            ClickOneMail(player_list[i]);
        }
        player_list = null;

        return bGet;
    }

    public bool GetAllSysMail()
    {
        bool bGet = false;
        List<int> player_list = new List<int>();
        foreach (stMailInfo one in m_oLiPin.Values)
        {
            if (one != null && one.m_iItemId != 10000)
            {
                player_list.Add(one.m_iId);
                bGet = true;
            }
        }

        // All claims are refused if the backpack has fewer empty slots than mails to claim: three
        // mails and two free slots show the full-bag message, send nothing and return false.
        if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < player_list.Count)
        {
            //背包不够，款待领取
            if (IcCommonUIManager.Instance.TextEffectUIManage != null)
                IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "mailpanel", EMaterialDefault.EMD_Back);
            return false;
        }

        for (int i = 0; i < player_list.Count; ++i)
        {
            ClickOneMail(player_list[i]);
        }
        player_list = null;

        return bGet;
    }
    #endregion
}
