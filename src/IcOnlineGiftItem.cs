/*
 * Shows one online-time gift in a chain that is claimed strictly in order.
 * IcOpActivityData.onlineGiftIndex marks the next entry that can be claimed, and serverTime minus
 * onlineGiftGetTime is taken as the online time. Entries below that index show as finished, the
 * current one is enabled once the time reaches iNeedTime and later ones stay disabled. UpdateData
 * draws the needed minutes, builds up to three reward slots and calls CheckAwardOK; a click
 * repeats the order and time checks and adds a bag check before SendGetAward.
 */
using UnityEngine;

// 在线豪礼奖项

public class IcOnlineGiftItem
    : MonoBehaviour
{
    /// <summary>
    /// Shows the tens digit when minutes exceed 9, otherwise the only digit.
    /// </summary>
    [SerializeField]
    private UISprite m_minute0;

    [SerializeField]
    private UISprite m_minute1;

    /// <summary>
    /// Placed after the minute digits.
    /// </summary>
    [SerializeField]
    private UISprite m_giftPkg;

    [SerializeField]
    private GameObject m_buttonGo;

    [SerializeField]
    private UIButton m_button;

    [SerializeField]
    private GameObject m_templateSlot;

    [SerializeField]
    private GameObject m_items;

    [SerializeField]
    private UISprite m_finish;

    public int giftIndex { get; set; }  // 当前奖项index

    void Awake()
    {
        if (m_buttonGo != null)
        {
            UIEventListener.Get(m_buttonGo).onClick = OnClickGetAward;
        }
    }

    void OnClickGetAward(GameObject go)
    {
        // Rejects any entry other than the current one in the sequence.
        if (IcOpActivityData.onlineGiftIndex != giftIndex)
        {
            IcMessageQueue.PushMessage(Language.Get("OnlineGift_Sequence"));
            return;
        }

        stOnlineGift onlineGift = CGameWorld.GetItemManager().GetOnlineGift(giftIndex);
        if (onlineGift != null)
        {
            // 检查时间是否到达
            int onlineTime = CGameWorld.GetApp().serverTime - IcOpActivityData.onlineGiftGetTime;
            if (onlineTime < onlineGift.iNeedTime)
            {
                IcMessageQueue.PushMessage(Language.Get("OnlineGift_TimeLimit"));
                return;
            }

            // 检查背包是否够格子
            int itemCount = onlineGift.GetItemTypeCount(-1);
            if (CGameWorld.MainRole().GetEmptyItemCount() < itemCount)
            {
                if (IcCommonUIManager.Instance.TextEffectUIManage != null)
                {
                    IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag),
                                        "opActivity", EMaterialDefault.EMD_Back);
                }
                return;
            }

            // 都ok, 则请求领取吧
            SendGetAward();
        }
    }

    /// <summary>
    /// Unlike the other award items, the request carries no index byte, only the short 1030 and the
    /// module byte; the wait starts only after a successful Send.
    /// </summary>
    void SendGetAward()
    {
        CNet kNet = CGameWorld.GetApp().MapNet;

        if (kNet != null)
        {
            CG_CmdPacket packet = kNet.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort(1030);
                packet.WriteByte((sbyte)(-61));            // (sbyte)moudleid
            }

            if (kNet.Send(packet))
            {
                // 申请发送成功, 开启领取动作
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeOnlineGift);
            }
        }
    }

    public void UpdateOnReceive()
    {
        CheckAwardOK(giftIndex);
    }

    /// <summary>
    /// E.g. 45 minutes: vip_4 and vip_5, with m_minute1 15 units right of m_minute0 and the gift 40
    /// units right (15 + 15 + 10). With 5 minutes, m_minute1 is hidden and the gift sits 25 units
    /// right.
    /// </summary>
    void SetMinute(int minute)
    {
        Vector3 pos = Vector3.zero;
        if (m_minute0 != null)
        {
            m_minute0.spriteName = string.Format("vip_{0}", (minute > 9 ? minute / 10 : minute));
            pos = m_minute0.cachedTransform.localPosition;
            pos.x += 15f;
        }

        if (m_minute1 != null)
        {
            if (minute > 9)
            {
                m_minute1.cachedTransform.localPosition = pos;
                m_minute1.enabled = true;
                m_minute1.spriteName = string.Format("vip_{0}", (minute % 10));
                pos.x += 15f;
            }
            else
            {
                m_minute1.enabled = false;     
            }
        }
        pos.x += 10;
        if (m_giftPkg != null)
        {
            m_giftPkg.cachedTransform.localPosition = pos;
        }
    }

    public void UpdateData(int index)
    {
        giftIndex = index;

        // 每日在线豪礼
        stOnlineGift onlineGift = CGameWorld.GetItemManager().GetOnlineGift(index);
        if (onlineGift != null)
        {
            int itemType = 0;
            int itemNum = 0;
            int itemIndex = 0;
            GameObject itemGo = null;
            IcSlot itemSlot = null;
            // 以分钟计

            // 先清理, 后缓存
            CUtil.DeleteAllChildren(m_items);

            // Integer division truncates, e.g. iNeedTime 150 shows 2.
            int minute = onlineGift.iNeedTime / 60;

            SetMinute(minute);

            for (int i = 0; i < 3; i++)
            {
                itemType = onlineGift.iAwardId[i];
                itemNum = onlineGift.iAwardNum[i];

                // Slot reuse rule: a new slot is created only when the previous one stayed active,
                // and only visible slots advance the x offset by 150.
                if (itemGo == null || itemGo.activeSelf)
                {
                    itemGo = CUtil.AddChild(m_items, m_templateSlot);
                    if (null != itemGo)
                    {
                        itemGo.transform.localPosition = new Vector3(100 + itemIndex * 150, -78, 0);
                        itemSlot = itemGo.GetComponent<IcSlot>();
                    }
                }
 
                itemSlot.SetFont(20f, UILabel.Effect.Outline);
                if (itemSlot.SetAwardSlot((EAwardType)itemType, itemNum))
                {
                    itemGo.SetActive(true);
                    itemIndex++;
                }
                else
                {
                    itemGo.SetActive(false);
                }
            }

            CheckAwardOK(index);
        }
    }

    void CheckAwardOK(int index)
    {
        // Entries before the current index are taken as already claimed.
        if (index < IcOpActivityData.onlineGiftIndex)
        {
            if (m_buttonGo != null) { m_buttonGo.SetActive(false); }
            if (m_finish != null) { m_finish.enabled = true; }
            return;
        }

        bool bCanGot = false;

        // Only the current entry can become claimable; later entries keep the button visible but
        // disabled, whatever the online time.
        if (index == IcOpActivityData.onlineGiftIndex)
        {
            stOnlineGift onlineGift = CGameWorld.GetItemManager().GetOnlineGift(index);
            if (onlineGift != null)
            {
                // 当前索引的时候才能领取
                int onlineTime = CGameWorld.GetApp().serverTime - IcOpActivityData.onlineGiftGetTime;
                if (onlineTime >= onlineGift.iNeedTime)
                {
                    bCanGot = true;
                }
            }
        }
        
        // 按这个规则显示该礼包领取按钮是否可点击
        if (m_buttonGo != null)
        {
            m_buttonGo.SetActive(true);

            if (m_button != null)
            {
                m_button.isEnabled = bCanGot;
            }
        }

        if (m_finish != null) { m_finish.enabled = false; }
    }
}
