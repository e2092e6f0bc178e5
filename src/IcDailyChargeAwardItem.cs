using UnityEngine;

// 每日充值奖项

public class IcDailyChargeAwardItem
    : MonoBehaviour
{
    /// <summary>
    /// Digit sprites for entry 0's amount, indexed by decimal place: element 0 is the ones digit
    /// and element 4 the ten-thousands digit. For other entries, element 0 is reused to show the
    /// day number.
    /// </summary>
    [SerializeField]
    private UISprite[] m_charges;

    [SerializeField]
    private UISprite m_label0;

    [SerializeField]
    private UISprite m_label1;

    [SerializeField]
    private GameObject m_buttonGo;

    [SerializeField]
    private UIButton m_button;

    [SerializeField]
    private GameObject m_templateSlot;

    [SerializeField]
    private GameObject m_items;

    // finish方框
    [SerializeField]
    private UISprite m_finish;

    [SerializeField]
    private UISprite m_todo;

    /// <summary>
    /// Digit sprites for the per-day amount of entries other than 0, indexed by decimal place like
    /// m_charges.
    /// </summary>
    [SerializeField]
    private UISprite[] m_accum;

    [SerializeField]
    private Transform m_dynamicRoot;

    /// <summary>
    /// Placed 15 units right of the last drawn digit by both layout methods.
    /// </summary>
    [SerializeField]
    private UISprite m_idr_k;

    /// <summary>
    /// Selects the reward entry and is also the bit tested in the claimed-state mask, so entry 2
    /// tests bit value 4.
    /// </summary>
    public int awardIndex { get; set; }   // 礼包idx

    void Awake()
    {
        if (m_buttonGo != null)
        {
            UIEventListener.Get(m_buttonGo).onClick = OnClickGetAward;
        }
    }

    int GetTodayAccumCharge()
    {
        return CGameWorld.MainRole().GetDailyChargeNum();
    }

    /// <summary>
    /// Tests the entry's bit in the charge state mask; e.g. awardIndex 3 with state 10 (binary
    /// 1010) gives 8 &amp; 10 = 8, so the award counts as claimed.
    /// </summary>
    bool HasGotAward()
    {
        int curState = CGameWorld.MainRole().GetDailyChargeState();

        bool kHasGot = (curState & (1 << awardIndex)) != 0;

        return kHasGot;
    }

    /// <summary>
    /// Each check returns early on failure, so SendGetAward is reached only after all of them pass.
    /// </summary>
    void OnClickGetAward(GameObject go)
    {
        int iAllAccumDays;
        int iAccumMoney;
        int iState;

        // Reads accumulated days, accumulated money and the claimed-bit state in a single call;
        // the checks below use these values rather than HasGotAward.
        CGameWorld.MainRole().GetDailyChargeVars(out iAllAccumDays, out iAccumMoney, out iState);
        if ((iState & (1 << awardIndex)) != 0)
        {
            // 已领奖了
            IcMessageQueue.PushMessage(Language.Get("DailyConsumeAward_HasGot"));
            return;
        }

        // 充值天数limit
        if (iAllAccumDays < awardIndex + 1)
        {
            // Entry N needs at least N + 1 accumulated days, e.g. entry 2 needs 3; this also
            // applies to entry 0, which needs 1. No message is shown here.
            return;
        }

        stConsumeAwardData consumeAward = CGameWorld.GetItemManager().GetDailyChargeData(awardIndex);
        if (consumeAward != null)
        {
            // 检查消费金额限制是否达到?
            if (awardIndex == 0 && iAccumMoney < consumeAward.iNeedConsumeVipMoney)
            {
                if (iAccumMoney < consumeAward.iNeedConsumeVipMoney)
                {
                    // consumption limit
                    IcMessageQueue.PushMessage(string.Format(Language.Get("DailyConsumeAward_Limit"), iAccumMoney, consumeAward.iNeedConsumeVipMoney));
                }

                return;
            }

            // 检查背包是否够格子
            int iItemCount = consumeAward.GetItemTypeCount(-1);
            // Compares free bag slots with the entry's item type count, so no request is sent when
            // the rewards would not fit.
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
    /// The request is a short 1030, a module byte and the award index as one byte. The wait starts
    /// only when Send returns true, so a failed send starts no wait.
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
                packet.WriteByte((sbyte)(-65));   // (sbyte)moudleid
                packet.WriteByte((byte)awardIndex);
            }

            if (kNet.Send(packet))
            {
                // 申请发送成功, 开启领取动作
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDailyCharge);
            }
        }
    }

    /// <summary>
    /// Refreshes only the button and marks; digits and reward slots stay as UpdateData left them.
    /// </summary>
    public void UpdateOnReceive()
    {
        CheckAwardOK(awardIndex);
    }

    /// <summary>
    /// Draws the digit of accum at decimal place index, or hides the sprite when accum has no digit
    /// there. num = 10^index; e.g. accum 305, index 1: num 10, 305 % 100 = 5, 5 / 10 = 0, so vip_0.
    /// A zero accum still shows a single 0 at place 0. Each shown digit moves pos 15 units right.
    /// </summary>
    void SetChargeNum(int accum, int index, UISprite sprite, ref Vector3 pos)
    {
        if (sprite != null)
        {
            int num = (int)System.Math.Pow(10, (double)index);
            if (accum >= num || (accum == 0 && index == 0))
            {
                sprite.cachedTransform.localPosition = pos;
                sprite.enabled = true;
                int numvar = (accum % ( num * 10)) / num;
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
    /// Lays out entry 0's digits starting 15 units left of m_label0, then places m_idr_k and
    /// m_label1 after them.
    /// </summary>
    void SetNeedCharge(int accum)
    {
        Vector3 pos = Vector3.zero;

        if (m_label0 != null)
        {
            pos = m_label0.cachedTransform.localPosition;
            pos.x -= 15f;
        }

        // Walking from the highest place down skips leading zeros and lays the digits out left to
        // right; places beyond the array length are skipped.
        for (int i = 4; i >= 0; i--)
        {
            if (m_charges != null && m_charges.Length > i)
            {
                SetChargeNum(accum, i, m_charges[i], ref pos);
            }
        }
        pos.x += 5f;

        if (m_idr_k != null)
        {
            m_idr_k.cachedTransform.localPosition = pos + new Vector3(15f, 0, 0);
        }

        if (m_label1 != null)
        {
            // m_label1 is moved to the position just given to m_idr_k.
            m_label1.cachedTransform.localPosition = m_idr_k.cachedTransform.localPosition;
        }
    }

    /// <summary>
    /// Starts 25 units right of m_label0 and uses m_accum; m_dynamicRoot ends 25 units left of the
    /// position after the last digit.
    /// </summary>
    void SetNeedDailyCharge(int accum)
    {
        Vector3 pos = Vector3.zero;

        if (m_label0 != null)
        {
            pos = m_label0.cachedTransform.localPosition;
            pos.x += 25f;
        }

        for (int i = 4; i >= 0; i--)
        {
            if (m_accum != null && m_accum.Length > i)
            {
                SetChargeNum(accum, i, m_accum[i], ref pos);
            }
        }

        if (m_idr_k != null)
        {
            m_idr_k.cachedTransform.localPosition = pos + new Vector3(15f, 0, 0);
        }

        if (m_dynamicRoot != null)
        {
            m_dynamicRoot.localPosition = pos - new Vector3(25f, 0, 0);
        }
    }

    public void UpdateData(int index)
    {
        awardIndex = index;

        // 充值达成豪礼
        stConsumeAwardData consumeAward = CGameWorld.GetItemManager().GetDailyChargeData(index);
        if (consumeAward != null)
        {
            int itemType = 0;
            int itemNum = 0;
            int itemIndex = 0;
            GameObject itemGo = null;
            IcSlot itemSlot = null;
            // 0为累计， 其他为每日

            // 先清理, 后缓存
            CUtil.DeleteAllChildren(m_items);

            if (index == 0)
            {
                // The remaining amount to reach the threshold, clamped at 0 and divided by 10 for
                // display; e.g. need 500, charged 120 gives 380 and shows 38.
                int iAccumChargeDiamond = consumeAward.iNeedConsumeVipMoney - CGameWorld.MainRole().GetDailyChargeNum();
                if (iAccumChargeDiamond < 0)
                {
                    iAccumChargeDiamond = 0;
                }
                SetNeedCharge(iAccumChargeDiamond / 10);
            }
            else
            {
                // Other entries show day number index + 1 and their own threshold divided by 10;
                // e.g. index 2 with threshold 600 shows day 3 and 60.
                if (m_charges != null && m_charges[0] != null)
                {
                    m_charges[0].spriteName = string.Format("vip_{0}", index + 1);
                    SetNeedDailyCharge(consumeAward.iNeedConsumeVipMoney / 10);
                }
            }

            // A new slot is created only when the previous one stayed active, so a slot hidden for
            // a rejected award is reused for the next award. Only visible slots advance itemIndex,
            // giving x offsets 100, 250, 400.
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

    void CheckAwardOK(int index)
    {
        int iAllAccumDays;
        int iAccumMoney;
        int iState;

        CGameWorld.MainRole().GetDailyChargeVars(out iAllAccumDays, out iAccumMoney, out iState);

        // 已领了奖啦
        if ((iState & (1 << index)) != 0)
        {
            if (m_buttonGo != null) { m_buttonGo.SetActive(false); }
            if (m_finish != null) { m_finish.enabled = true; }
            if (m_todo != null) { m_todo.enabled = false; }
            return;
        }

        stConsumeAwardData consumeAward = CGameWorld.GetItemManager().GetDailyChargeData(index);
        if (consumeAward != null)
        {
            bool bCanGot = false;

            // 第0个是当前金额, 判断是否满足
            if (index == 0)
            {
                if (iAccumMoney >= consumeAward.iNeedConsumeVipMoney)
                {
                    bCanGot = true;
                }
            }
            else
            {
                // 其他是判断累积充值天数是否满足
                if (iAllAccumDays >= index + 1)
                {
                    bCanGot = true;
                }
            }

            // 按这个规则显示该礼包领取按钮是否可点击
            if (m_buttonGo != null)
            {
                // Hides the button entirely when the entry cannot be claimed; m_button is also
                // disabled.
                m_buttonGo.SetActive(bCanGot);

                if (m_button != null)
                {
                    m_button.isEnabled = bCanGot;
                }
            }
            if (m_finish != null) { m_finish.enabled = false; }
            if (m_todo != null) { m_todo.enabled = !bCanGot; }            
        }
    }
}
