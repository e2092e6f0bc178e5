/*
 * Shows one VIP gift pack entry. UpdateData stores the level and shows its badge, the old and new
 * prices and up to four reward slots. It disables the buy button once the player holds that
 * level's award. A click checks VIP level, VIP money and free bag space against the pack, then
 * asks for confirmation. On OK, SendPurchase writes a packet to the map connection and starts a
 * wait state. UpdateOnReceive redraws with the stored level.
 */
using UnityEngine;

public class IcVipLibaoItem : MonoBehaviour {
    [SerializeField]
    UISprite m_vipLevel;
    [SerializeField]
    UILabel m_originalPrice;
    [SerializeField]
    UILabel m_currentPrice;
    [SerializeField]
    GameObject m_buttonGo;
    [SerializeField]
    UIButton m_button;
    [SerializeField]
    GameObject m_templateSlot;
    [SerializeField]
    GameObject m_items;
    /// <summary>
    /// Set by UpdateData. The click handler, the packet and the redraw all read it.
    /// </summary>
    public int vipLevel { get; set; }

    void Awake()
    {
        if (m_buttonGo != null)
        {
            UIEventListener.Get(m_buttonGo).onClick = OnClickPurchase;
        }
    }
    /// <summary>
    /// The checks run in order, and the first failing one shows its message and stops. Nothing
    /// happens when the item manager has no pack for this level.
    /// </summary>
    private void OnClickPurchase(GameObject go)
    {
        stVipLvlPkg pkg = CGameWorld.GetItemManager().GetVipLvlPkg(vipLevel);
        if (pkg != null)
        {
            if (CGameWorld.MainRole().GetVipLv() < pkg.m_iNeedLvl)
            {
                IcMessageQueue.PushMessage(Language.Get("EToClientMsg_16"));
                return;
            }
            if (CGameWorld.MainRole().GetVipMoney() < pkg.m_currentPrice)
            {
                IcMessageQueue.PushMessage(Language.Get("NoEnoughVipMoney"));
                return;
            }
            // The number of item kinds in the pack must fit in empty bag slots. Three kinds with
            // two free slots is refused, and a bag-full notice pointing back to chargepanel is
            // shown.
            int itemTypeCount = pkg.GetItemTypeCount(-1);
            if (CGameWorld.MainRole().GetEmptyItemCount() < itemTypeCount)
            {
                if (IcCommonUIManager.Instance.TextEffectUIManage != null)
                {
                    IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "chargepanel", EMaterialDefault.EMD_Back);
                }
                return;
            }
            string content = string.Format(Language.Get("VipPkgPurchase"), pkg.m_currentPrice, vipLevel);
            // SendPurchase runs only through the confirm button of this message box.
            IcMessageBox.ShowMessage(content, Language.Get("OK"), Language.Get("Cancel"), SendPurchase);                   
        }
    }

    private void SendPurchase(object[] ps)
    {
        CNet mapNet = CGameWorld.GetApp().MapNet;
        if (mapNet != null)
        {
            CG_CmdPacket packet = mapNet.BeginWrite();
            if (packet != null)
            {
                // Writes a short, then a byte, then the level as a signed byte, in this order.
                packet.WriteShort((short)1009);
                packet.WriteByte((sbyte)56);
                packet.WriteByte((sbyte)vipLevel);
            }
            // The wait state starts only when the send reports success.
            if (mapNet.Send(packet))
            {
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeVipLiBao);
            }
        }
    }

    public void UpdateOnReceive()
    {
        UpdateData(vipLevel);
    }

    public void UpdateData(int iVipLvl)
    {
        vipLevel = iVipLvl;
        stVipLvlPkg pkg = CGameWorld.GetItemManager().GetVipLvlPkg(iVipLvl);
        if (pkg != null)
        {
            int _Type = 0;
            int _Value = 0;
            int _Count = 0;
            GameObject Template = null;
            IcSlot slot = null;
            // Clears the old reward slots before rebuilding them for this level.
            CUtil.DeleteAllChildren(m_items);
            if (m_vipLevel != null)
            {
                // The badge sprite is "vip_" plus the level, for example vip_5.
                m_vipLevel.spriteName = string.Format("vip_{0}", vipLevel);
            }
            if (m_originalPrice != null)
            {
                m_originalPrice.text = string.Format(Language.Get("OldPrice"), pkg.m_originalPrice);
            }
            if (m_currentPrice != null)
            {
                m_currentPrice.text = string.Format(Language.Get("NowPrice"), pkg.m_currentPrice);
            }
            for (int i = 0; i < 4; i++)
            {
                _Type = pkg.m_iItemType[i];
                _Value = pkg.m_iItemValue[i];
                // Uses the same slot reuse as the daily login row: a hidden slot is reused for the
                // next item. The x position is 60 + count × 110, so the fourth visible slot sits
                // at 390.
                if (null == Template || Template.activeSelf)
                {
                    Template = CUtil.AddChild(m_items, m_templateSlot);
                    if (null != Template)
                    {
                        Template.transform.localPosition = new Vector3(60 + _Count * 110, -78, 0);
                        slot = Template.GetComponent<IcSlot>();
                    }
                }
                slot.SetFont(20, UILabel.Effect.Outline);
                if (slot.SetAwardSlot((EAwardType)_Type, _Value))
                {
                    Template.SetActive(true);
                    _Count++;
                }
                else
                {
                    Template.SetActive(false);
        }
            }
            IcPlayer mainPlayer = CGameWorld.MainRole();
            if (mainPlayer != null)
            {
                bool isVipAward = mainPlayer.IsVipAward(iVipLvl);
                if (m_button != null)
                {
                    // The buy button stays enabled only until the player has this level's award.
                    m_button.isEnabled = !isVipAward;
                }
            }
        }
    }
}
