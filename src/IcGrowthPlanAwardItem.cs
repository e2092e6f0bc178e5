/*
 * Shows one growth-plan reward entry, lets the player claim it and offers a jump to the charge
 * panel. UpdateData stores giftIndex, draws the entry's threshold with growth_ digit sprites,
 * picks a diamond icon, passes the first reward id to SetVipMoney for vip_ digits and calls
 * CheckAwardOK. A click needs only a positive growth plan value; CheckAwardOK also requires the
 * main role's level to reach iAwardId[0] before enabling the button. SendGetAward sends the same
 * request shape as the other award items, with its own module byte.
 */
using UnityEngine;

// 成长计划奖项

public class IcGrowthPlanAwardItem
    : MonoBehaviour
{
    [SerializeField]
    private UISprite[] m_consumes;

    /// <summary>
    /// growth_ digit sprites for the threshold, indexed by decimal place: element 0 is the ones
    /// digit.
    /// </summary>
    [SerializeField]
    private UISprite[] m_dynamicCurrent;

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

    [SerializeField]
    private UISprite m_unfinish;

    /// <summary>
    /// Moved 20 units right when the threshold has four digits.
    /// </summary>
    [SerializeField]
    private Transform m_zuanshi;

    [SerializeField]
    private GameObject m_growChongZhi;

    [SerializeField]
    private UISprite m_diamontIcon;

    /// <summary>
    /// Selects the entry and is the bit tested by HasGotAward.
    /// </summary>
    public int giftIndex { get; set; }   // 成长计划idx

    void Awake()
    {
        if (m_buttonGo != null)
        {
            UIEventListener.Get(m_buttonGo).onClick = OnClickGetAward;
        }
        if (m_growChongZhi != null)
        {
            UIEventListener.Get(m_growChongZhi).onClick = OnClickDailyChargeButton;
        }
    }

    /// <summary>
    /// When the charge UI is open, closes the activity window, restores the map window, opens
    /// chargepanel and sets the UI manager's gotoTarget; otherwise it only shows a message.
    /// </summary>
    void OnClickDailyChargeButton(GameObject go)
    {
        // 按钮功能未开放则提示
        if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EOpenChongZhi))
        {
            IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
            return;
        }

        IcCommonUIManager.Instance.DeleteWindow("opActivity");
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("chargepanel", EWindowOpenType.EWT_LeftUp, false);

        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_FuLi;
    }

    int GetTodayAccumConsume()
    {
        return CGameWorld.MainRole().GetPlayerVar(EPlayerVar.EPV_GrowthPlan);
    }

    bool HasGotAward()
    {
        // Tests the giftIndex bit of the same EPV_GrowthPlan variable that GetTodayAccumConsume
        // reads.
        return CGameWorld.MainRole().IsPlayerVar(EPlayerVar.EPV_GrowthPlan, (1 << giftIndex));
    }

    void OnClickGetAward(GameObject go)
    {
        // 已领奖了
        if (HasGotAward())
        {
            IcMessageQueue.PushMessage(Language.Get("GrowthPlanAward_HasGot"));
            return;
        }

        stConsumeAwardData consumeAward = CGameWorld.GetItemManager().GetGrowthPlanData(giftIndex);
        if (consumeAward != null)
        {
            // 检查金额限制是否达到?
            int iAccumVipMoney = GetTodayAccumConsume();
            // Any positive value passes. This handler has no bag check and no level check; the
            // level rule reaches the player only through the button's enabled state set by
            // CheckAwardOK.
            if (iAccumVipMoney <= 0)
            {
                return;
            }

            // 都ok, 则请求领取吧
            SendGetAward();
        }
    }

    /// <summary>
    /// The wait starts only when Send returns true.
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
                packet.WriteByte((sbyte)(-63));          //  (sbyte)moudleid
                packet.WriteByte((byte)giftIndex);
            }

            if (kNet.Send(packet))
            {
                // 申请发送成功, 开启领取动作
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGrowthPlanAward);
            }
        }
    }

    public void UpdateOnReceive()
    {
        CheckAwardOK(giftIndex);
    }

    /// <summary>
    /// Splits diamont into its decimal characters from left to right, so element 0 gets the leading
    /// digit: e.g. 305 sets m_consumes 0, 1, 2 to growth_3, growth_0, growth_5. Sprite positions
    /// are not changed.
    /// </summary>
    public void SumDiamont(int diamont)
    {
        Vector3 pos = Vector3.zero;
        string _diamont = diamont.ToString();
        for (int i = 0; i < _diamont.Length; i++)
        {
            int length = System.Convert.ToInt32(_diamont.Substring(i, 1));
            SetDynamicCurrentNum(length, i, m_consumes[i], ref pos);
        }
    }

    /// <summary>
    /// Draws the growth_ digit at decimal place index, 22 units apart. E.g. accum 1500, index 2:
    /// num 100, 1500 % 1000 = 500, / 100 = 5, so growth_5. A zero accum still shows 0 at place 0.
    /// </summary>
    void SetGrowPlanNum(int accum, int index, UISprite sprite, ref Vector3 pos)
    {
        if (sprite != null)
        {
            int num = (int)System.Math.Pow(10, (double)index);
            if (accum >= num || ( accum==0 && index == 0))
            {
                sprite.cachedTransform.localPosition = pos;
                sprite.enabled = true;
                int numvar = ((accum % (num * 10)) / num);
                sprite.spriteName = string.Format("growth_{0}", numvar);
                pos.x += 22f;
            }
            else
            {
                sprite.enabled = false;
            }
        }
    }

    /// <summary>
    /// accum here is already a single digit; index is unused, and pos is advanced but never applied
    /// to the sprite.
    /// </summary>
    void SetDynamicCurrentNum(int accum, int index, UISprite sprite, ref Vector3 pos)
    {
        if (sprite != null)
        {
            sprite.enabled = true;
            sprite.spriteName = string.Format("growth_{0}", accum);
            pos.x += 15f;
        }
    }

    /// <summary>
    /// Reads digits from the decimal string, so index 0 is the leading digit: e.g. accum 45 gives
    /// vip_4 at index 0 and vip_5 at index 1. Only indices 0 and 1 get a sprite name; other indices
    /// are enabled with whatever name they already had. A non-positive accum hides the sprite.
    /// </summary>
    void SetConsumeNum(int accum, int index, UISprite sprite)
    {
        if (sprite != null)
        {
            if (accum > 0)
            {
                sprite.enabled = true;
                int dynamicCurrent = 0;
                if (index == 0 && accum.ToString().Length > 0)
                {
                    dynamicCurrent = System.Convert.ToInt32(accum.ToString().Substring(0, 1));
                    sprite.spriteName = string.Format("vip_{0}", dynamicCurrent);
                }
                if (index == 1 && accum.ToString().Length > 1)
                {
                    dynamicCurrent = System.Convert.ToInt32(accum.ToString().Substring(1, 1));
                    sprite.spriteName = string.Format("vip_{0}", dynamicCurrent);
                }
            }
            else { sprite.enabled = false; }
        }
    }

    /// <summary>
    /// Shows m_vipMoney when accum is 0 and never hides it here, then updates every m_consumes
    /// sprite.
    /// </summary>
    void SetVipMoney(int accum)
    {        
        if (accum == 0 && m_vipMoney!=null)
        {
            m_vipMoney.gameObject.SetActive(true);
        }
        for (int i = 0; i < m_consumes.Length; i++)
        {
            if (m_consumes != null)
            {
                SetConsumeNum(accum, i, m_consumes[i]);
            }
        }
    }

    public void UpdateData(int index)
    {
        Vector3 pos = Vector3.zero;
        giftIndex = index;

        // 成长计划
        stConsumeAwardData consumeAward = CGameWorld.GetItemManager().GetGrowthPlanData(index);
        if (consumeAward != null)
        {
            int itemType = 0;
            int itemNum = 0;

            // 先清理, 后缓存
            CUtil.DeleteAllChildren(m_items);

            // From the highest place down, so leading zeros are skipped and digits run left to
            // right.
            for (int i = 4; i >= 0; i--)
            {
                if (m_dynamicCurrent != null && m_dynamicCurrent.Length > i)
                {
                    SetGrowPlanNum(consumeAward.iNeedConsumeVipMoney, i, m_dynamicCurrent[i], ref pos);
                }
            }
            if (consumeAward.iNeedConsumeVipMoney.ToString().Length == 4)
            {
                // The shift is relative to m_zuanshi's current position.
                m_zuanshi.localPosition = new Vector3(m_zuanshi.localPosition.x + 20, m_zuanshi.localPosition.y, m_zuanshi.localPosition.z);
            }
            // Entry 0 always uses diamond_9; other entries use the threshold's leading digit, e.g.
            // 3000 gives diamond_3.
            if (index == 0)
            {
                m_diamontIcon.spriteName = string.Format("diamond_{0}", (int)9);
            }
            else
            {
                m_diamontIcon.spriteName = string.Format("diamond_{0}", consumeAward.iNeedConsumeVipMoney.ToString().Substring(0,1));
            }
            // Runs once, so only the first reward id is passed to SetVipMoney; iAwardNum is read
            // but not used.
            for (int i = 0; i < 1; i++)
            {
                itemType = consumeAward.iAwardId[i];
                itemNum = consumeAward.iAwardNum[i];
                SetVipMoney(itemType);
            }


            CheckAwardOK(index);
        }
    }

    /// <summary>
    /// When claimed, hides and disables the button and activates the finish object. The unclaimed
    /// path only sets the enabled state; it never shows the button or hides the finish object.
    /// </summary>
    void CheckAwardOK(int index)
    {
        if (HasGotAward())
        {
            if (m_buttonGo != null) { m_buttonGo.SetActive(false); }
            if (m_button != null) { m_button.isEnabled = false; }
            if (m_finish != null)
            {
                m_finish.gameObject.SetActive(true);
            }
            return;
        }

        stConsumeAwardData consumeAward = CGameWorld.GetItemManager().GetGrowthPlanData(index);
        if (consumeAward != null)
        {
            bool bCanGot = false;

            int iAccumMoney = GetTodayAccumConsume();
            int iMainRoleLevel = CGameWorld.MainRole().GetLevel();
            // Needs a positive growth plan value and a level at least iAwardId[0]; e.g. a value of
            // 1 and level 40 against iAwardId[0] = 30 enables the button.
            if (iAccumMoney >= 1 && iMainRoleLevel >= System.Convert.ToInt32(consumeAward.iAwardId[0]))
            {
                bCanGot = true;
            }
            // 不满足条件则领取按钮不可点击
            if (m_button != null)
            {
                m_button.isEnabled = bCanGot;
            }
        }
    }
}
