/*
 * Shows one spending-reward tier: the required amount as digit sprites, up to three reward slots,
 * and either a claim button or a finished mark. UpdateData(index) stores the tier in giftIndex,
 * lays out the amount and slots, then calls CheckAwardOK; the click handler and UpdateOnReceive
 * both rely on that stored giftIndex, which stays 0 until UpdateData runs. A click is checked
 * against the claimed flag, the required amount and free bag slots before a claim packet is sent,
 * and UpdateOnReceive refreshes the button once the reply arrives.
 */
using System;
using UnityEngine;

public class Ic7DayConsumeAwardItem : MonoBehaviour
{
    public int giftIndex
    {
        get;
        set;
    }

    [SerializeField]
    UISprite[] m_consumes;
    [SerializeField]
    UISprite m_vipMoney;
    [SerializeField]
    GameObject m_buttonGo;
    [SerializeField]
    UIButton m_button;
    [SerializeField]
    GameObject m_templateSlot;
    [SerializeField]
    GameObject m_items;
    [SerializeField]
    UISprite m_finish;

    void Awake()
    {
        if (null != m_buttonGo)
        {
            // Assigning with = replaces any earlier click handler instead of adding to it.
            UIEventListener.Get(m_buttonGo).onClick = OnClickGetAward;
        }
    }

    int GetAccumConsume()
    {
        return CGameWorld.MainRole().GetPlayerVar((short)EUInt32VarIndex.EPIVI_Vip);
    }

    bool HasGotAward()
    {
        // Each tier owns one bit of the operation-state variable; giftIndex 3 tests mask 0x08.
        return CGameWorld.MainRole().IsPlayerVar((short)ECharDataEx.ECDE_OperationState, 0x01 << giftIndex);
    }

    void OnClickGetAward(GameObject go)
    {
        if(HasGotAward())
        {
            IcMessageQueue.PushMessage(Language.Get("7DayConsumeAward_HasGot"));
            return;
        }

        // When there is no data for this tier, the click does nothing.
        stConsumeAwardData stData = CGameWorld.GetItemManager().Get7DayConsumeData(giftIndex);

        if(null != stData)
        {
            int accum = GetAccumConsume();
            if (accum < stData.iNeedConsumeVipMoney)
            {
                if(accum < stData.iNeedConsumeVipMoney)
                {
                    // The message is formatted with the current total followed by the requirement.
                    IcMessageQueue.PushMessage(string.Format(Language.Get("7DayConsumeAward_Limit"), accum, stData.iNeedConsumeVipMoney));
                }
                return;
            }

            // Compares the count from GetItemTypeCount(-1) with the free bag slots; when there are
            // too few, the bag-full effect is shown and nothing is sent.
            int size = stData.GetItemTypeCount(-1);
            if (CGameWorld.MainRole().GetEmptyItemCount() < size)
            {//背包不够

                if (null != IcCommonUIManager.Instance.TextEffectUIManage)
                {
                    IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "QiRiActivity", EMaterialDefault.EMD_Back);
                }
                return;
            }

            SendGetAward();
        }
    }

    void SendGetAward()
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (null != pNet)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (null != pPacket)
            {
                // Packet layout: a command short, a sub-command byte, then the tier index as one
                // byte, so only indices up to 255 fit.
                pPacket.WriteShort((short)(IC_CMD_ID.IC_CMD_SYSTEM_0x03));
                pPacket.WriteByte((sbyte)IC_CMD_ID_CHILD.IC_CMD_SYSTEM_0x03_CONSUME_AWARD);
                //礼包ID
                pPacket.WriteByte((byte)giftIndex);
            }
            // The wait indicator starts only when Send reports success.
            if (pNet.Send(pPacket))
            {
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitType7DayConsume);
            }
        }
    }

    public void UpdateOnReceive()
    {
        // Re-evaluates the claimed and affordable state for the stored tier, as called by the list
        // after a claim reply.
        CheckAwardOK(giftIndex);
    }

    void SetConsumeNum(int accum, int index, UISprite sprite, ref Vector3 pos)
    {
        if(null != sprite)
        {
            int num = (int)System.Math.Pow(10, index);
            // Unlike the list header's version, an amount of 0 shows no digits at all.
            if(accum >= num)
            {
                sprite.cachedTransform.localPosition = pos;

                sprite.enabled = true;

                int value = (accum % (num * 10)) / num;
                sprite.spriteName = string.Format("vip_{0}", value);

                pos.x += 15.0f;
            }
            else
            {
                sprite.enabled = false;
            }
        }
    }

    void SetVipMoney(int accum)
    {
        // Five digit sprites cover at most 99,999; larger requirements leave the digits and icon
        // untouched. A requirement of 2500 shows 2, 5, 0, 0 at x = 0 to 45, with the icon at (75,
        // 5).
        if (accum >= 100000)
        {
            return;
        }

        Vector3 pos = Vector3.zero;

        for (int i = 4; i >= 0; --i)
        {
            if (null != m_consumes && m_consumes.Length > i)
            {
                SetConsumeNum(accum, i, m_consumes[i], ref pos);
            }
        }

        pos.x += 15.0f;
        pos.y += 5.0f;

        if (null != m_vipMoney)
        {
            m_vipMoney.cachedTransform.localPosition = pos;
        }
    }

    public void UpdateData(int index)
    {
        giftIndex = index;

        stConsumeAwardData stData = CGameWorld.GetItemManager().Get7DayConsumeData(index);
        if(null != stData)
        {
            int iId = 0;
            int iNum = 0;
            int si = 0;

            GameObject getGo = null;
            IcSlot slot = null;

            // Clearing first keeps repeated UpdateData calls from stacking slots.
            CUtil.DeleteAllChildren(m_items);

            int iNeedConsume = stData.iNeedConsumeVipMoney;

            SetVipMoney(iNeedConsume);

            // Each tier shows up to three rewards. A new slot is created after each filled one; a
            // rejected reward hides its slot for the next to reuse. Filled slot n sits at
            // x = 100 + n*150, so slot 2 is at x = 400.
            for (int i = 0; i < 3; ++i)
            {
                iId = stData.iAwardId[i];
                iNum = stData.iAwardNum[i];

                if(null == getGo || getGo.activeSelf)
                {
                    getGo = CUtil.AddChild(m_items, m_templateSlot);
                    if(null != getGo)
                    {
                        getGo.transform.localPosition = new Vector3(100 + si * 150, -78, 0);
                        slot = getGo.GetComponent<IcSlot>();
                    }
                }

                slot.SetFont(20f, UILabel.Effect.Outline);
                if (slot.SetAwardSlot((EAwardType)iId, iNum, true))
                {
                    getGo.SetActive(true);
                    si++;
                }
                else
                {
                    getGo.SetActive(false);
                }                
            }

            CheckAwardOK(index);
        }
    }

    void CheckAwardOK(int index)
    {
        // The claimed bit takes precedence: the button is hidden and the finished mark is shown.
        if(HasGotAward())
        {
            //承诺的奖励已领取

            if(null != m_buttonGo)
            {
                m_buttonGo.SetActive(false);
            }

            if(null != m_finish)
            {
                m_finish.enabled = true;
            }
        }
        else
        {
            //承诺的奖励未领取
            stConsumeAwardData stData = CGameWorld.GetItemManager().Get7DayConsumeData(index);
            // Without tier data, neither the button nor the finished mark is changed.
            if (null != stData)
            {                
                bool canGet = false;
                int accum = GetAccumConsume();
                // The button stays visible even when the tier is unaffordable, but it is enabled
                // only once the total reaches the requirement.
                if (accum >= stData.iNeedConsumeVipMoney)
                {
                    canGet = true;
                }

                if (null != m_buttonGo)
                {
                    m_buttonGo.SetActive(true);
                    if(null != m_button)
                    {
                        m_button.isEnabled = canGet;
                    }
                }

                if (null != m_finish)
                {
                    m_finish.enabled = false;
                }
            }
        }
    }
}
