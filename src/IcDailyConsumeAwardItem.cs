/*
 * Shows one daily-consumption reward entry: the amount to spend today, up to three reward slots
 * and a claim button. UpdateData stores giftIndex, draws the threshold digits, builds the slots
 * and calls CheckAwardOK. A click checks the claimed bit, today's spent amount against the
 * threshold and bag space before SendGetAward sends the request and starts a wait. Unlike the
 * daily charge item, an unclaimed entry keeps its button visible and only disables it.
 */
using UnityEngine;

// 每日消费大方奖项

public class IcDailyConsumeAwardItem
    : MonoBehaviour
{
    /// <summary>
    /// Digit sprites for the threshold, indexed by decimal place: element 0 is the ones digit,
    /// element 4 the ten-thousands digit.
    /// </summary>
    [SerializeField]
    private UISprite[] m_consumes;

    /// <summary>
    /// Icon placed right after the last drawn digit.
    /// </summary>
    [SerializeField]
    private UISprite m_vipMoney;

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

    /// <summary>
    /// Selects the entry and is the bit passed to the claimed-state check, so entry 1 uses mask 2.
    /// </summary>
    public int giftIndex { get; set; }   // 大方奖项idx

    void Awake()
    {
        if (m_buttonGo != null)
        {
            UIEventListener.Get(m_buttonGo).onClick = OnClickGetAward;
        }
    }

    int GetTodayAccumConsume()
    {
        return CGameWorld.MainRole().GetPlayerVar(EPlayerVar.EPV_DailyConsume);
    }

    /// <summary>
    /// Passes 1 &lt;&lt; giftIndex as the mask for the claimed-state variable.
    /// </summary>
    bool HasGotAward()
    {
        return CGameWorld.MainRole().IsPlayerVar(EPlayerVar.EPV_DailyConsume_Geted, (1 << giftIndex));
    }

    void OnClickGetAward(GameObject go)
    {
        // 已领奖了
        if (HasGotAward())
        {
            IcMessageQueue.PushMessage(Language.Get("DailyConsumeAward_HasGot"));
            return;
        }

        stConsumeAwardData consumeAward = CGameWorld.GetItemManager().GetDayConsumeData(giftIndex);
        if (consumeAward != null)
        {
            // 检查金额限制是否达到?
            int iAccumVipMoney = GetTodayAccumConsume();
            // The message shows both the amount spent today and the amount required.
            if (iAccumVipMoney < consumeAward.iNeedConsumeVipMoney)
            {
                if (iAccumVipMoney < consumeAward.iNeedConsumeVipMoney)
                {
                    // daily consumption limit
                    IcMessageQueue.PushMessage(string.Format(Language.Get("DailyConsumeAward_Limit"), iAccumVipMoney, consumeAward.iNeedConsumeVipMoney));
                }

                return;
            }

            // 检查背包是否够格子
            int iItemCount = consumeAward.GetItemTypeCount(-1);
            // Compares free bag slots with the entry's item type count before any request is sent.
            if (CGameWorld.MainRole().GetEmptyItemCount() < iItemCount)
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
    /// Same request layout as the other award items, with its own module byte and giftIndex as the
    /// last byte. The wait starts only after a successful Send.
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
                packet.WriteByte((sbyte)(-62));          //  (sbyte)moudleid
                packet.WriteByte((byte)giftIndex);
            }

            if (kNet.Send(packet))
            {
                // 申请发送成功, 开启领取动作
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDailyConsume);
            }
        }
    }

    /// <summary>
    /// Refreshes only the button and finish mark.
    /// </summary>
    public void UpdateOnReceive()
    {
        CheckAwardOK(giftIndex);
    }

    /// <summary>
    /// Like SetChargeNum, but a zero accum hides every digit. E.g. accum 1200, index 3: num 1000,
    /// 1200 % 10000 = 1200, / 1000 = 1, so vip_1; each shown digit moves pos 15 units right.
    /// </summary>
    void SetConsumeNum(int accum, int index, UISprite sprite, ref Vector3 pos)
    {
        if (sprite != null)
        {
            int num = (int)System.Math.Pow(10, (double)index);
            if (accum >= num)
            {                
                sprite.cachedTransform.localPosition = pos;
                sprite.enabled = true;
                int numvar = (accum % (num * 10)) / num;
				sprite.spriteName = string.Format("vip_{0}", numvar);
                pos.x += 15f;
            }
            else
            {
                sprite.enabled = false;
            }
        }
    }

    /// <summary>
    /// Amounts of 100000 or more return at once, because only five decimal places exist; the digit
    /// sprites are then left unchanged.
    /// </summary>
    void SetVipMoney(int accum)
    {
        if (accum >= 100000) {
            return ;
        }
        // Positions start at zero, so digits are laid out from the parent's origin.
        Vector3 pos = Vector3.zero;
        for (int i = 4; i >= 0; i--)
        {
            if (m_consumes != null && m_consumes.Length > i)
            {
                SetConsumeNum(accum, i, m_consumes[i],ref pos);
            }
        }
        // The icon sits 15 units right of and 5 units above the position after the last digit.
        pos.x += 15f;
        pos.y += 5f;
        if (m_vipMoney != null)
        {
            m_vipMoney.cachedTransform.localPosition = pos;
        }
    }

    public void UpdateData(int index)
    {
        giftIndex = index;

        // 每日消费达成豪礼
        stConsumeAwardData consumeAward = CGameWorld.GetItemManager().GetDayConsumeData(index);
        if (consumeAward != null)
        {
            int itemType = 0;
            int itemNum = 0;
            int itemIndex = 0;
            GameObject itemGo = null;
            IcSlot itemSlot = null;

            // 先清理, 后缓存
            CUtil.DeleteAllChildren(m_items);

            // The threshold is drawn as stored, without the division by 10 used by the daily
            // charge item.
            int iAccumChargeDiamond = consumeAward.iNeedConsumeVipMoney; ;
            SetVipMoney(iAccumChargeDiamond);

            // Slot reuse rule: a new slot is created only when the previous one stayed active, and
            // only visible slots advance the x offset by 150.
            for (int i = 0; i < 3; i++)
            {
                itemType = consumeAward.iAwardId[i];
                itemNum = consumeAward.iAwardNum[i];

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

    /// <summary>
    /// When claimed, hides the button and shows the finish mark; otherwise the button stays visible
    /// and is enabled only once today's spend reaches the threshold.
    /// </summary>
    void CheckAwardOK(int index)
    {
        if (HasGotAward())
        {
            if (m_buttonGo != null) { m_buttonGo.SetActive(false); }
            if (m_finish != null) { m_finish.enabled = true; }
            return;
        }

        stConsumeAwardData consumeAward = CGameWorld.GetItemManager().GetDayConsumeData(index);
        if (consumeAward != null)
        {
            bool bCanGot = false;

            int iAccumMoney = GetTodayAccumConsume();
            if (iAccumMoney >= consumeAward.iNeedConsumeVipMoney)
            {
                bCanGot = true;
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
}
