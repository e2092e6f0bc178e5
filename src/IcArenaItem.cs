/*
 * Shows one arena opponent as a list row and starts a challenge against that opponent. UpdateInfo
 * first clears the row, then stores the panel manager and the opponent record and fills rank,
 * level, name, power and icon; the handlers below read that stored record. A click on the row
 * itself hands the record to the manager. The button goes through ClickTiaoZhan, which either
 * sends the fight request at once or first checks the daily count and asks the player to pay, with
 * AskBuyPvp charging and then sending.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;

public class IcArenaItem : MonoBehaviour
{
    IcArenaPanelManager m_pManage;
    public stArenaData m_pData;

    [SerializeField]
    UILabel m_pRank;
    [SerializeField]
    UILabel m_pLvl;
    [SerializeField]
    UILabel m_pName;
    [SerializeField]
    UILabel m_pFight;
    [SerializeField]
    UISprite m_Icon;
    [SerializeField]
    GameObject m_pButton;

    public int m_iIndex = -1;

    // Use this for initialization
    void Start()
    {
        // Wired once here; pressing the button before UpdateInfo has stored data does nothing,
        // because m_pData is still null.
        UIEventListener.Get(m_pButton).onClick = ClickTiaoZhan;
    }

    public void Clear()
    {
        m_pData = null;
        m_pManage = null;

        m_pRank.text = string.Empty;
        m_pLvl.text = string.Empty;
        m_pName.text = string.Empty;
        m_pFight.text = string.Empty;
        m_Icon.enabled = false;
    }

    /// <summary>
    /// With null data or a null manager the row stays blank and both stored references stay null,
    /// so both click handlers return early.
    /// </summary>
    public void UpdateInfo(IcArenaPanelManager pManage, stArenaData pData)
    {
        Clear();

        if (pData == null || null == pManage)
        {
            return;
        }

        m_pData = pData;
        m_pManage = pManage;

        m_pRank.text = string.Format(Language.Get("RankFormat"), pData.m_iRank);
        m_pLvl.text = string.Format(Language.Get("LvlFormat"), pData.m_iLevel);
        m_pName.text = string.Format("[{0}]", pData.m_szName);

        m_pFight.text = pData.m_iZhanLi.ToString();

        m_Icon.enabled = true;
        // The sprite name is the type id written as a number, e.g. id 1003 selects sprite "1003".
        m_Icon.spriteName = pData.m_iTypeId.ToString();
    }

    void OnClick()
    {
        if (m_pManage == null || m_pData == null)
        {
            return;
        }
        m_pManage.ClickOnePlayer(m_pData);
    }
    
    void ClickTiaoZhan(GameObject go)
    {
        if (m_pData == null)
        {
            return;
        }
        // The daily limit and payment apply only when this check is below one; otherwise the
        // request goes out with no cost.
        if (CGameWorld.MainRole().GetDoEven(9, 7) < 1)
        {
            int iMaxCount = CGameWorld.MainRole().GetMaxUseNumByVipLvl(EUseNumType.Pvp);
            int iCurrUseCount = CGameWorld.MainRole().GetUseNumByDay(EUseNumType.Pvp);

            // Once the VIP-based daily maximum is reached, no purchase is offered.
            if(iCurrUseCount >= iMaxCount)
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_DayNoNum);
                return;
            }

            int iVipMoney = CGameWorld.GetItemManager().GetUseNeedVipMoney(EUseNumType.Pvp, iCurrUseCount);
            IcMessageBox.ShowMessage(string.Format(Language.Get("UseMoney_UpdateTiaoZhanPlayer"), iVipMoney, m_pData.m_szName), AskBuyPvp);
        }
        else
        {
            SendFightPlayerByRank();
        }
    }
    
    void AskBuyPvp(object[] arg)
    {
        // The count and price are read again at confirmation, so the charge follows the count at
        // that moment rather than when the box opened.
        int iCurrUseCount = CGameWorld.MainRole().GetUseNumByDay(EUseNumType.Pvp);
        int iVipMoney = CGameWorld.GetItemManager().GetUseNeedVipMoney(EUseNumType.Pvp, iCurrUseCount);
        if (!CGameWorld.MainRole().TryUseVipMoney(iVipMoney))
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gem);
            return;
        }

        SendFightPlayerByRank();
    }

    void SendFightPlayerByRank()
    {
        // Any remaining cooldown stops the request here, whichever path led to this method.
        if (CGameWorld.MainRole().GetPlayerDownTime(EPlayerTime.EPlayerTime_Pvp) > 0)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Pvp_Time);
            return;
        }

        // The fight type is set before the request is sent, and CurrentPvpRank is taken from the
        // player's own rank right after.
        CGameWorld.GetUIDataManager().VSMapType = EPvpFightType.Pvp;
        CGameWorld.GetArenaDataManage().SendFightPlayerByRank(m_pData);

        CGameWorld.GetUIDataManager().CurrentPvpRank = CGameWorld.GetArenaDataManage().m_iMyRank;
    }
}
