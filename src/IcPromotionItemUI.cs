/*
 * Shows one reward row in the promotion panel, either a level-up gift (SetInfo) or an invite gift
 * (SetPromotionInfo). Both setters cache the atlas and button collider, store the reward, fill the
 * labels, add an item slot and then set the take button's look from the claim state in the
 * promotion manager. Clicks go through TriggerTakeButton, which picks the branch by which stored
 * reward has a usable id. It checks level, binding and taken state before asking the manager to
 * claim.
 */
using UnityEngine;

//--------------------------------------
// Desc: 邀请升级ui物品
// 2015-07-17
//--------------------------------------

public class IcPromotionItemUI : MonoBehaviour
{
    [SerializeField]
    private UIAtlas m_liBaoUIAtlas;
    /// <summary>
    /// Taken from m_takeButton in CacheAtlas. The show methods skip the button-state update while
    /// this is null, so a setter must run CacheAtlas before them.
    /// </summary>
    private BoxCollider m_takeCollider;
    [SerializeField]
    private GameObject m_takeButton;
    [SerializeField]
    private UILabel m_awardLvl;
    [SerializeField]
    private UILabel m_awardDesc;
    [SerializeField]
    private GameObject m_slotParent;
    [SerializeField]
    private GameObject m_slotPrefab;
    [SerializeField]
    private UISprite m_finishSprite;
    /// <summary>
    /// Row key: the level gift's iIndex or the invite gift's iId, depending on which setter ran
    /// last.
    /// </summary>
    public int mID { get; set; }

    private stInviteAwardB m_inviteAwardB = stInviteAwardB.Default;           // 升级条件奖励
    private stInviteAwardA m_inviteAwardA = new stInviteAwardA();               // 邀请奖励

    private void CacheAtlas()
    {
        if (m_liBaoUIAtlas != null)
        {
            CGameWorld.GetUIDataManager().SetAtlas(m_liBaoUIAtlas);
        }
        if (m_takeButton != null)
        {
            m_takeCollider = m_takeButton.GetComponent<BoxCollider>();
        }
    }

    private void Start()
    {
        InitButtons();
    }

    // 初始化按钮
    private void InitButtons()
    {
        if (m_takeButton != null)
        {
            UIEventListener.Get(m_takeButton).onClick = TriggerTakeButton;
        }
    }

    private void TriggerTakeButton(GameObject go)
    {
        // The invite branch wins whenever m_inviteAwardA.iId is not -1. So a level-gift row
        // reaches the second branch only while the stored invite reward keeps iId -1.
        if (m_inviteAwardA.iId != -1)                                     // 玩家邀请奖励
        {
            bool isTaken = CGameWorld.GetPromotionManage().IsInviteAwardATaken(m_inviteAwardA.iId);
            if (isTaken)
            {
                IcMessageQueue.PushMessage(Language.Get("PromotionAwardHasTaken"));
                return;
            }

            CGameWorld.GetPromotionManage().TakeInviteAwardA(m_inviteAwardA.iId);
        }
        else if (m_inviteAwardB.iId != 0)                               // 升级奖励
        {
            // 判断是否达到领取等级
            int level = CGameWorld.MainRole().GetLevel();
            if (level < m_inviteAwardB.iLvl)
            {
                IcMessageQueue.PushMessage(string.Format(Language.Get("PromotionAwardNotReachLvl"), m_inviteAwardB.iLvl));
                return;
            }
            // 角色绑定推广员了没
            bool isBand = CGameWorld.MainRole().m_bInvitedByPromotion;
            if (!isBand)
            {
                IcMessageQueue.PushMessage(Language.Get("PromotionAwardNotBanding"));
                return;
            }
            // 是否已经领取
            bool bTaken = CGameWorld.GetPromotionManage().IsInviteAwardBTaken(m_inviteAwardB.iIndex);

            if (bTaken)
            {
                IcMessageQueue.PushMessage(Language.Get("PromotionAwardHasTaken"));
                return;
            }

            CGameWorld.GetPromotionManage().TakeInviteAwardB(m_inviteAwardB.iLvl);
        }
    }

    #region 升级礼包
    private string AwardLvl
    {
        set
        {
            if (m_awardLvl != null)
            {
                m_awardLvl.text = value;
            }
        }
    }

    private string AwardDesc
    {
        set
        {
            if (m_awardDesc != null)
            {
                m_awardDesc.text = value;
            }
        }
    }

    //--------------------------------------
    // Go 升级礼包，达到等级获得
    //--------------------------------------
    public void SetInfo(stInviteAwardB award)
    {
        // Must come first so m_takeCollider is set before InitButtonShow reads it.
        CacheAtlas();
        m_inviteAwardB = award;

        mID = award.iIndex;                                           // 物品列表id

        AwardLvl = string.Format(Language.Get("Text_LvlGet"), award.iLvl);
        CIsItem item = CGameWorld.GetItemManager().Search(award.iId);
        if (item != null && m_slotParent != null && m_slotPrefab != null)
        {
            // Each call adds a fresh slot under m_slotParent; earlier slots are not removed here.
            // The slot is shown at 0.7 scale with its name cleared and input off.
            IcSlot slot = CUtil.AddChild(m_slotParent, m_slotPrefab).GetComponent<IcSlot>();
            if (slot != null)
            {
                slot.ServedObj = item;
                slot.IsEnable = false;
                slot.Name = string.Empty;
                slot.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
                AwardDesc = item.Description;
            }
        }

        InitButtonShow();
    }

    // 初始化按钮显示
    private void InitButtonShow()
    {
        // The button stays greyed and unclickable unless the role is bound, has reached iLvl and
        // has not yet taken the gift. For example, level 29 against iLvl 30 leaves it false.
        bool giveButtonState = false;

        if (CGameWorld.MainRole() != null)
        {
            bool bBand = CGameWorld.MainRole().m_bInvitedByPromotion;
            if (bBand)
            {
                int level = CGameWorld.MainRole().GetLevel();
                if (level >= m_inviteAwardB.iLvl)
                {
                    if (!CGameWorld.GetPromotionManage().IsInviteAwardBTaken(m_inviteAwardB.iIndex))
                    {
                        giveButtonState = true;
                    }
                    else
                    {
                        // A taken gift shows the finish sprite and hides the button, but only when
                        // both references exist. Otherwise it falls through to the greyed state.
                        if (m_finishSprite != null && m_takeButton != null)
                        {
                            m_finishSprite.enabled = true;
                            m_takeButton.SetActive(false);
                            return;
                        }
                    }
                }
            }
        }
        if (m_takeButton != null && m_takeCollider != null)
        {
            // Passes the inverse of the enabled flag, so an active button gets false here.
            CGameWorld.GetUIDataManager().SetSpritesAtlas(m_takeButton, !giveButtonState);
            m_takeCollider.enabled = giveButtonState;
        }

    }

    // 升级礼包
    public void SetAwardBButton()
    {
        // Switches the row to its finished look, presumably once a claim has gone through. It
        // needs the collider too, so it does nothing before CacheAtlas has run.
        if (m_takeButton != null && m_takeCollider != null && m_finishSprite != null)
        {
            m_finishSprite.enabled = true;
            m_takeButton.SetActive(false);
        }
    }
    #endregion

    #region 邀请礼包
    //--------------------------------------
    // Go 邀请升级，邀请下级升至对应等级获得
    //--------------------------------------
    public void SetPromotionInfo(stInviteAwardA award)
    {
        CacheAtlas();
        m_inviteAwardA = award;

        mID = award.iId;

        // For invite gifts the level label shows the reward's own text instead of a formatted
        // level.
        AwardLvl = award.strContent;
        CIsItem item = CGameWorld.GetItemManager().Search(award.iItemId);
        if (item != null && m_slotParent != null && m_slotPrefab != null)
        {
            IcSlot slot = CUtil.AddChild(m_slotParent, m_slotPrefab).GetComponent<IcSlot>();
            if (slot != null)
            {
                slot.ServedObj = item;
                slot.IsEnable = false;
                slot.Name = string.Empty;
                slot.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
                AwardDesc = item.Description;
            }
        }

        InitPromotionButtonShow();
    }

    // 初始化按钮显示
    private void InitPromotionButtonShow()
    {
        // If any of the three references is missing, the button state is left untouched.
        if (m_takeButton != null && m_takeCollider != null && m_finishSprite != null)
        {
            if (CGameWorld.GetPromotionManage().IsInviteAwardATaken(m_inviteAwardA.iId)) // 已经领取过
            {
                m_finishSprite.enabled = true;
                m_takeButton.SetActive(false);
                return;
            }
            bool giveButtonState = false;                             // 给按钮是否亮显的表示符
            // Only PTS_NO_TAKE lights the button; any other state leaves it grey with its collider
            // off.
            if (m_inviteAwardA.eFinishState == PromotionTakeState.PTS_NO_TAKE)
            {
                giveButtonState = true;
            }
            CGameWorld.GetUIDataManager().SetSpritesAtlas(m_takeButton, !giveButtonState);
            m_takeCollider.enabled = giveButtonState;
        }
    }
    #endregion
}
