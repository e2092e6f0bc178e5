/*
 * Runs one skill slot of the attribute panel: it shows the skill's name, level, icon and upgrade
 * cost. On the upgrade button it sends a level-up packet after checking the level cap, a role
 * attribute, money and skill points. One InitData overload shows a skill the role already has,
 * with costs. The other looks a skill up by id and shows it as not reached, or shows the empty
 * part when no skill exists. Update watches a shared success flag and plays the upgrade effect
 * only on the button that sent the request.
 */
using System;
using UnityEngine;

public class IcSkillButton : MonoBehaviour
{
    [SerializeField]
    private UISprite m_bg;

    [SerializeField]
    private UIAtlas m_skillAtlas;

    CBaseSkill m_skill;

    CBaseCreature m_role;

    [SerializeField]
    private GameObject m_hasSkillPart;

    [SerializeField]
    private GameObject m_noSkillPart;

    [SerializeField]
    private GameObject m_reachedPart;

    [SerializeField]
    private GameObject m_unReachedPart;

    [SerializeField]
    private BoxCollider m_boxCol;

    [SerializeField]
    private UILabel m_skillPoint;

    [SerializeField]
    private UILabel m_skillName;

    [SerializeField]
    private UILabel m_skillLvl;

    [SerializeField]
    private UISprite m_skillIcon;

    [SerializeField]
    private UILabel m_skillMoney;

    [SerializeField]
    private GameObject m_shengjiButton;

    int m_nextLvl;

    int m_iNeedMoney;

    int m_iNeedPoint;

    bool m_isClick = false;

    [SerializeField]
    private GameObject m_skillEffectParent;

    [SerializeField]
    private GameObject m_skillEffect;

    /// <summary>
    /// Registers both the skill atlas and the background sprite's atlas with the UI data manager,
    /// and only when both references are set.
    /// </summary>
    void CacheAtlas()
    {
        if (m_skillAtlas != null && m_bg != null)
        {
            CGameWorld.GetUIDataManager().SetAtlas(m_skillAtlas);
            CGameWorld.GetUIDataManager().SetAtlas(m_bg.atlas);
        }
    }

    int Index { get; set; }

    /// <summary>
    /// This is the owned-skill path. It turns on the reached part and the collider, computes costs
    /// through InitInfo(true), and then calls SetSpritesAtlas with false.
    /// </summary>
    public void InitData(CBaseCreature role, CBaseSkill skill, int index)
    {
        CacheAtlas();

        HasSkillPart = true;
        NoSkillPart = false;

        ReachedPart = true;
        UnReachedPart = false;

        BoxCol = true;

        m_role = role;
        m_skill = skill;
        Index = index;

        InitInfo(true);

        CGameWorld.GetUIDataManager().SetSpritesAtlas(gameObject, false);
    }

    bool HasSkillPart
    {
        set
        {
            if (null != m_hasSkillPart)
            {
                m_hasSkillPart.SetActive(value);
            }
        }
    }

    bool NoSkillPart
    {
        set
        {
            if (null != m_noSkillPart)
            {
                m_noSkillPart.SetActive(value);
            }
        }
    }

    bool ReachedPart
    {
        set
        {
            if (null != m_reachedPart)
            {
                m_reachedPart.SetActive(value);
            }
        }
    }

    bool UnReachedPart
    {
        set
        {
            if (null != m_unReachedPart)
            {
                m_unReachedPart.SetActive(value);
            }
        }
    }

    bool BoxCol
    {
        set
        {
            if (null != m_boxCol)
            {
                m_boxCol.enabled = value;
            }
        }
    }

    /// <summary>
    /// This is the lookup-by-id path. An unknown id shows only the no-skill part and disables the
    /// collider, and m_skill and m_role are left unchanged. A found skill is shown as unreached,
    /// with only its name and icon.
    /// </summary>
    public void InitData(CBaseCreature role, int skillId)
    {
        CacheAtlas();

        CBaseSkill skill = CGameWorld.GetSkillManager().FindSkill(skillId);
        if (null == skill)
        {
            HasSkillPart = false;
            NoSkillPart = true;

            BoxCol = false;
        }
        else
        {
            HasSkillPart = true;
            NoSkillPart = false;
            
            ReachedPart = false;
            UnReachedPart = true;

            BoxCol = true;

            m_role = role;
            m_skill = skill;

            InitInfo(false);
        }

        CGameWorld.GetUIDataManager().SetSpritesAtlas(gameObject, true);
    }

    string SkillPoint
    {
        set
        {
            if (null != m_skillPoint)
            {
                m_skillPoint.text = value;
            }
        }
    }

    string SkillName
    {
        set
        {
            if (null != m_skillName)
            {
                m_skillName.text = value;
            }
        }
    }

    string SkillLvl
    {
        set
        {
            if (null != m_skillLvl)
            {
                m_skillLvl.text = value;
            }
        }
    }

    string SkillIcon
    {
        set
        {
            if (null != m_skillIcon)
            {
                m_skillIcon.spriteName = value;
            }
        }
    }

    string SkillMoney
    {
        set
        {
            if (null != m_skillMoney)
            {
                m_skillMoney.text = value;
            }
        }
    }

    /// <summary>
    /// Requires m_skill to be set. With isExsit true it also fills the level text and the costs
    /// that TriggerShengjiButton reads. With false, m_iNeedPoint and m_iNeedMoney keep their values
    /// from any earlier call.
    /// </summary>
    void InitInfo(bool isExsit)
    {
        int lvl = m_skill.m_iLevel;
        m_nextLvl = lvl + 1;
        string skillName = m_skill.m_pAttrInfo.GetName();

        if (isExsit)
        {
            SkillLvl = string.Format("{0} LV.{1}", skillName, lvl);

            // 升级需求技能点
            m_iNeedPoint = 1 + m_skill.m_iLevel / 10;
            // Because of integer division, the point cost rises by one every ten levels: level 9
            // needs 1 point, and level 25 needs 1 + 2 = 3.
            SkillPoint = string.Format(Language.Get("FormatNeedSkill"), m_iNeedPoint);

            // 升级需求金币
            m_iNeedMoney = lvl * m_nextLvl * m_skill.m_pAttrInfo.GetLevelInfo(1, (int)EProp.ECreatureProp_SkillMaxLevelMul);
            // The money cost is the level times the next level times the multiplier from
            // GetLevelInfo. For example, level 3 with multiplier 10 costs 3 × 4 × 10 = 120, and
            // level 0 costs nothing.
            SkillMoney = m_iNeedMoney.ToString();

            // Sets the shared isSkillTips flag once an affordable skill is found. When the flag is
            // already true the check is skipped, and nothing here clears it. The role's
            // ERA_SKILL_POINT attribute is compared with the next level, just as in
            // TriggerShengjiButton.
            if (!IcAttributeSkillUI.GetIcAttributeSkillUI().isSkillTips)
            {
                int lv = m_role.GetAttr((int)ERoleAttr.ERA_SKILL_POINT);
                if (lv >= m_nextLvl && m_iNeedMoney <= CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrType.ESAT_MONEY)
                    && m_iNeedPoint <= CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrType.ESAT_SKILLPOINT)
                    && !CGameWorld.m_ListclickSkill.Contains(m_role.GetTypeId()))
                {
                    IcAttributeSkillUI.GetIcAttributeSkillUI().isSkillTips = true;
                }
            }
        }
        else
        {
            SkillLvl = skillName; 
        }
        // 技能icon
        SkillIcon = m_skill.m_pAttrInfo.m_szIcon;
    }

    void OnClick()
    {
    }

    /// <summary>
    /// NGUI sends OnPress on both press and release, so the skill detail view follows the press
    /// state for this slot's skill.
    /// </summary>
    void OnPress(bool isPress)
    {
        if (IcCommonUIManager.Instance.AttributePanelManage != null)
        {
            IcCommonUIManager.Instance.AttributePanelManage.SetSkillDetail(isPress, m_skill);
        }
    }

    void Start()
    {
        InitButtons();
    }

    void InitButtons()
    {
        if (m_shengjiButton != null)
        {
            UIEventListener.Get(m_shengjiButton).onClick = TriggerShengjiButton;
        }
    }

    void TriggerShengjiButton(GameObject go)
    {
        // Ignores the click entirely while CGameWorld.CanClick is false.
        if(!CGameWorld.CanClick)
        {
            return;
        }
        // Checks run in a fixed order, and the first failure shows its message and stops: level
        // cap 85, then the role attribute against the next level, then money, then skill points.
        if (null != m_skill && null != m_role)
        {
            //技能等级已满级
            if (m_skill.m_iLevel >= 85)
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_MaxLvl);
                return;
            }

            // 服务器限制
            int lvl = m_role.GetAttr((int)ERoleAttr.ERA_SKILL_POINT);
            if (lvl < m_nextLvl)
            {
                IcMessageQueue.PushMessage(Language.Get("TextServantLvl"));
                return;
            }
            // 金币限制
            if (m_iNeedMoney > CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrType.ESAT_MONEY))
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gold);
                return;
            }

            if (m_iNeedPoint > CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrType.ESAT_SKILLPOINT))
            {
                // When points are short, the player is offered a purchase instead of the upgrade.
                // number is the VIP-level maximum minus the count read from the player variables.
                // With a max of 5 and 5 used, number is 0 and item 9's offer is shown instead of
                // item 8's. A max of 0 also leads to item 9.
                stVipShopData buySkillPoint = CGameWorld.GetItemManager().GetVipShopItem(8);
                if (buySkillPoint == null)
                {
                    return;
                }
                int number = 0;
                int iMax = buySkillPoint.GetBuyNumMax(CGameWorld.MainRole().GetVipLv());
                if (iMax > 0)
                {
                    number = iMax - CGameWorld.MainRole().GetCheckPlayerVarDec((int)buySkillPoint.m_iValueIndex, (int)buySkillPoint.m_iVarNumIndex);
                }
                if (number > 0)
                {
                    if (IcCommonUIManager.Instance.TextEffectUIManage != null)
                    {
                        stVipShopData buySkillPoint_8 = CGameWorld.GetItemManager().GetVipShopItem(8);
                        if (buySkillPoint_8 != null)
                        {
                            IcCommonUIManager.Instance.TextEffectUIManage.SetSelectionTip(string.Format(Language.Get("UseMoney_BuySkillPoint"), buySkillPoint_8.m_iNeedMoney, buySkillPoint_8.m_iNum), 8);
                        }
                    }
                }
                else
                {
                    if (IcCommonUIManager.Instance.TextEffectUIManage != null)
                    {
                        stVipShopData buySkillPoint_9 = CGameWorld.GetItemManager().GetVipShopItem(9);
                        if (buySkillPoint_9 != null)
                        {
                            IcCommonUIManager.Instance.TextEffectUIManage.SetSelectionTip(string.Format(Language.Get("UseMoney_BuySkillPoint"), buySkillPoint_9.m_iNeedMoney, buySkillPoint_9.m_iNum), 9);
                        }
                    }
                }
                // Returns in every short-of-points case, so the upgrade packet goes out only when
                // all checks pass.
                return;
            }

            // 升级
            CNet net = CGameWorld.GetApp().MapNet;
            if (null != net)
            {
                // The packet holds, in order: command as a short, attribute subcommand as a byte,
                // role data id as an int, and skill type id as a short.
                CG_CmdPacket packet = net.BeginWrite();
                if (null != packet)
                {
                    packet.WriteShort((short)ECLICmdType.ECMDT_C2G_ATTRCTRL);
                    packet.WriteByte((sbyte)ECLIAttrCmd.EACMT_SKILLLVUP);
                    packet.WriteInt(m_role.m_iDataId);
                    packet.WriteShort((short)m_skill.m_iTypeId);
                    if (net.Send(packet))
                    {
                        // 等待
                        if (null != IcCommonUIManager.Instance.AttributePanelManage)
                        {
                            // The panel's wait state starts only when Send reports success.
                            IcCommonUIManager.Instance.AttributePanelManage.BeginWait();
                        }
                    }
                }
            }

            // Set after the send attempt whatever its outcome, marking this button as the one
            // whose effect Update should play.
            m_isClick = true;

            #region 加点指引
            if (null != IcNewGuideManagerUI.Instance)
            {
                IcNewGuideManagerUI.Instance.HandleGuild();
            }
            #endregion
        }
    }

    void Update()
    {
        // IsSkillUpSuccess is shared by all buttons. Only the button with m_isClick set consumes
        // it, and it resets both flags so the effect plays once.
        if(CGameWorld.GetUIDataManager().IsSkillUpSuccess && m_isClick)
        {
            CGameWorld.GetUIDataManager().IsSkillUpSuccess = false;
            m_isClick = false;
            if (null != m_skillEffectParent && null != m_skillEffect)
            {
                // Existing effect children are deleted first so repeated upgrades never stack
                // effects. The new copy is then scaled to 100 by 100.
                CUtil.DeleteAllChildren(m_skillEffectParent);
                GameObject effect = CUtil.AddChild(m_skillEffectParent, m_skillEffect);
                effect.transform.localScale = new Vector3(100, 100, 1);
            }
        }
    }
}
