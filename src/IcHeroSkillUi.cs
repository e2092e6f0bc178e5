/*
 * Drives a hero skill panel. UpdateRole gathers up to five skills of a role (three active slots,
 * then two passive), fills the skill buttons and selects one. UpdateSkill then renders that
 * skill's current and next-level info, with costs coloured against what the main role holds.
 * LearnSkill re-checks those costs, sends an upgrade command and asks the owning IcHeroUiManage to
 * wait for the reply. The cost fields written by UpdateSkill are the ones LearnSkill reads, so a
 * skill must be shown before it can be upgraded. UpdateDownTime and UpdateSkillPoint keep the
 * skill-point counter and its countdown text current.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcHeroSkillUi : MonoBehaviour
{
    /// <summary>
    /// Five buttons and effect parents, matching the three active and two passive slots read in
    /// UpdateRole.
    /// </summary>
    private const int MAX_SKILL_NUM       = 5;
    private const int MAX_SKILL_TYPE_NUM  = 2;

    /// <summary>
    /// Row offsets inside one five-label block of m_LableSkillInfo; a block is chosen by adding a
    /// multiple of MAX_CURRENT_SKILL.
    /// </summary>
    private const int CONST_SKILL_LVL     = 0;
    private const int CONST_SKILL_NEED_LVL = 1;
    private const int CONST_SKILL_POINT   = 2;
    private const int CONST_SKILL_COOLING = 3;
    private const int CONST_SKILL_DESC    = 4;

    /// <summary>
    /// Size of one label block: m_LableSkillInfo holds two, current level at indices 0 to 4 and
    /// next level at 5 to 9.
    /// </summary>
    private const int MAX_CURRENT_SKILL = 5;

    //当前角色
    private IcRole m_pNowRole;
    /// <summary>
    /// Role whose buttons were last filled; when UpdateRole gets a different role, CurrentIndex
    /// goes back to 0 so the first skill is selected.
    /// </summary>
    private IcRole CurrentRole { get; set; }
    /// <summary>
    /// Button index of the selected skill; it picks which button refreshes the detail panel and
    /// which effect parent gets the level-up effect.
    /// </summary>
    private int CurrentIndex { get; set; }
    //父节点
    public GameObject m_skillPanel;

    //技能按钮
    [SerializeField]
    Transform m_skillItemsParent;

    private IcHeroUiManage m_pHeroManage = null;
    [SerializeField]
    private IcSkillButton[] m_skillButtons = new IcSkillButton[MAX_SKILL_NUM];

    //技能特效
    [SerializeField]
    private GameObject[] m_skillEffectParent = new GameObject[MAX_SKILL_NUM];
    [SerializeField]
    private GameObject m_skillUpEffect = null;

    //文字信息
    [SerializeField]
    private UILabel[]  m_LableSkillInfo = new UILabel[MAX_CURRENT_SKILL * MAX_SKILL_TYPE_NUM];
    public UILabel     m_Money;
    public GameObject  m_LearnButton;

    public UISprite    m_sprite;

    /// <summary>
    /// Skill shown in the detail panel; the fields below hold the target level and costs computed
    /// in UpdateSkill and the role level from UpdateRole, all rechecked by LearnSkill.
    /// </summary>
    private CBaseSkill m_pNowSkill;
    private int        m_iUpLevel;
    private int        m_iNeedMoney;
    private int        m_iNeedPoint;
    private int        m_iRoleLevel;

    [SerializeField]
    private GameObject m_SkillObj;
    [SerializeField]
    private UILabel    m_SkillPoint;
    [SerializeField]
    private UILabel    m_DownTime;
    /// <summary>
    /// Countdown decremented once per UpdateDownTime call; a negative value stops further updates.
    /// </summary>
    public  int        m_iDownTime = 0;

    /// <summary>
    /// Skills the role has or can learn, in slot order with active before passive and unopened
    /// slots left out, so list index matches button index but not slot index.
    /// </summary>
    List<CBaseSkill> m_skillIdList = new List<CBaseSkill>();
    /// <summary>
    /// Nonzero IDs of skills the role neither has nor can learn, padded with zeros to at least five
    /// entries.
    /// </summary>
    List<int> m_unOpenSkills = new List<int>();

    /// <summary>
    /// Rebuilds the button row for pRole; isSuccess adds the level-up effect on the selected
    /// button, and nothing changes if either argument is null.
    /// </summary>
    public void UpdateRole(IcHeroUiManage pManage, IcRole pRole, bool isSuccess = false)
    {
        if (pRole == null || null == pManage)
        {
            return;
        }
        m_pHeroManage = pManage;
        m_pNowRole = pRole;
        // Cached role level, compared with the next skill level in UpdateSkill and LearnSkill.
        m_iRoleLevel = m_pNowRole.GetAttr(22);

        // Clears labels, hides the selection sprite and disables the learn button before any skill
        // is shown again.
        ClearSkill();

        m_skillIdList.Clear();
        m_unOpenSkills.Clear();
        for (int i = 0; i < 3; i++)
        {
            // A skill the role already has is used as is; otherwise TryLearnSkill is tried, and an
            // ID that still yields nothing is kept as unopened unless it is 0.
            CBaseSkill pSkillData = pRole.FindSkill(pRole.GetActiveSkill(i));
            if (pSkillData != null){
                m_skillIdList.Add(pSkillData);
            }
            else{
                pSkillData = pRole.TryLearnSkill(pRole.GetActiveSkill(i));
                if (pSkillData != null)
                {
                    m_skillIdList.Add(pSkillData);
                }
                else if (pRole.GetActiveSkill(i) != 0){
                    m_unOpenSkills.Add(pRole.GetActiveSkill(i));
                }
            }
        }

        for (int i = 0; i < 2; ++i)
        {
            CBaseSkill pSkillData = pRole.FindSkill(pRole.GetPassiveSkill(i));
            if (pSkillData != null)
            {
                m_skillIdList.Add(pSkillData);
            }
            else{
                pSkillData = pRole.TryLearnSkill(pRole.GetPassiveSkill(i));
                if (pSkillData != null)
                {
                    m_skillIdList.Add(pSkillData);
                }
                else if (pRole.GetPassiveSkill(i) != 0){
                    m_unOpenSkills.Add(pRole.GetPassiveSkill(i));
                }
            }
        }
        // Pads m_unOpenSkills to at least five entries: with one unopened ID, the loop adds 0 at i
        // = 1 to 4, giving five, so m_unOpenSkills[open] below stays in range.
        for (int i = 0; i < MAX_SKILL_NUM; ++i)
        {
            if (m_unOpenSkills.Count > i)
            {
                continue;
            }
            m_unOpenSkills.Add(0);
        }

        
        if(m_skillItemsParent == null)
            return;
        if (m_skillIdList.Count > MAX_SKILL_NUM)
            return;
            

        // Index into m_unOpenSkills for buttons past the listed skills; e.g. three skills and one
        // unopened ID give button 3 that ID and button 4 a 0.
        int open = 0;
        //fill skill button ,flush skill window
        for (int i = 0; i < MAX_SKILL_NUM; i++)
        {
            if (m_skillButtons[i] != null)
            {
                if (m_skillIdList.Count >= i + 1)
                {
                    m_skillButtons[i].InitData(pRole, m_skillIdList[i], i);
                    // Only the button at CurrentIndex refreshes the detail panel; if that index
                    // has no skill, the panel stays cleared.
                    if (pRole != CurrentRole)
                    {
                        CurrentRole = pRole;
                        CurrentIndex = 0;
                    }
                    if (CurrentIndex == i)
                    {
                        SetSkillData(m_skillButtons[i].gameObject, m_skillIdList[CurrentIndex]);
                    }
                    
                }
                else
                {
                    m_skillButtons[i].InitData(pRole, m_unOpenSkills[open]);
                    open++;
                }
            }
        }
        

         //设置特效
        if (CurrentIndex >= 0 && CurrentIndex < MAX_SKILL_NUM)
        {
            if (m_skillEffectParent[CurrentIndex] != null && m_skillUpEffect != null)
            {
                // Old effects under the selected button are removed on every rebuild, and the
                // level-up effect is added only when the call reports success.
                CUtil.DeleteAllChildren(m_skillEffectParent[CurrentIndex]);
                if (isSuccess)
                {
                    GameObject skillUpEffect = CUtil.AddChild(m_skillEffectParent[CurrentIndex], m_skillUpEffect);
                    skillUpEffect.transform.localScale = new Vector3(100f, 100f, 1f);
                }
            }
        }
    }

    private void ClearSkillLable()
    {
        for (int i = 0; i < MAX_CURRENT_SKILL * MAX_SKILL_TYPE_NUM; i++)
        {
            m_LableSkillInfo[i].text = string.Empty;
        }
    }

    private void ClearSkill()
    {
        ClearSkillLable();
        m_iNeedMoney = 0;
        m_Money.text = string.Empty;

        if (null != m_sprite)
        {
            // Parking the selection sprite under this object at x = 1000 takes it off its last
            // button until SetSkillData places it again.
            m_sprite.cachedTransform.parent = this.transform;
            m_sprite.cachedTransform.localPosition = new Vector3(1000,0,1);
        }

        m_LearnButton.GetComponentInChildren<UIButton>().isEnabled = false;
    }

    //更新技能面板
    public void UpdateSkill(CBaseSkill pSkill)
    {
        // Skills without attribute info are ignored, since levels and costs below are read from
        // it.
        if (pSkill == null || pSkill.m_pAttrInfo == null)
        {
            return;
        }

        ClearSkillLable();

        m_pNowSkill = pSkill;
        bool bPassive = m_pNowRole.IsPassiveSkill(pSkill.m_iTypeId);

        // bLearn is true when the role does not yet have the skill, so the panel offers learning
        // instead of levelling up.
        bool bLearn = m_pNowRole.FindSkill(pSkill.m_iTypeId) == null ? true : false;

        bool bFullLvl = false;

        // A skill counts as full at level 85 or at its own max level, whichever comes first.
        if (m_pNowSkill.m_iLevel >= 85 || m_pNowSkill.m_iLevel >= m_pNowSkill.m_pAttrInfo.m_iMaxLevel)
        {
            bFullLvl = true;
        }

        string strFstTip = string.Empty;

        // Only an owned skill gets the current-level block at indices 0 to 4.
        if (!bLearn)
        {
            strFstTip = string.Format("{0}：{1}", pSkill.GetName(), string.Format(Language.Get("FormatLvl"), m_pNowSkill.m_iLevel));
            if (bFullLvl)
            {
                strFstTip = string.Format("{0}：{1}({2})", pSkill.GetName(), string.Format(Language.Get("FormatLvl"), m_pNowSkill.m_iLevel), Language.Get("TextFullLvl"));
            }

            //品级
            m_LableSkillInfo[CONST_SKILL_LVL].text = strFstTip;

            //修炼要求
            m_LableSkillInfo[CONST_SKILL_NEED_LVL].text = string.Format(Language.Get("FormatNeedHeroLvl"), m_pNowSkill.m_pAttrInfo.GetLevelInfo(m_pNowSkill.m_iLevel, (int)EAttrEff.EAE_RequireLv) + m_pNowSkill.m_iLevel - 1);

            //是否被动技能
            if (bPassive)
            {
                m_LableSkillInfo[CONST_SKILL_COOLING].text = Language.Get("TextPassiveSkill");
            }
            else
            {
                //冷却时间
                float cd = m_pNowSkill.GetValidAttr((int)EAttrEff.EAE_CoolingLmt) / 1000;
                m_LableSkillInfo[CONST_SKILL_COOLING].text = string.Format(Language.Get("FormatCoolTime"), cd.ToString("G"));
            }

            //描述
            m_LableSkillInfo[CONST_SKILL_DESC].text = m_pNowSkill.GetCurInfo();
        }
        

        //做技能点比较
        if (bLearn || bFullLvl)
        {
            // The skill-point row is shown only for an owned skill that can still level up.
            m_SkillObj.SetActive(false);
        }
        else
        {
            m_SkillObj.SetActive(true);
        }
        // Save attribute 2 is the value this file displays and compares as the skill-point count.
        int iSkillPoint = CGameWorld.MainRole().GetSaveAttr(2);

        //满级
        if (!bFullLvl)
        {
            // Next-level costs: at level 25 the point cost is 1 + 25 / 10 = 3 (integer division),
            // and with a per-level factor of 50 the money cost is 25 * 26 * 50 = 32500.
            int iuplvl = m_pNowSkill.m_iLevel + 1;
            m_iUpLevel = iuplvl;

            m_iNeedPoint = 1 + m_pNowSkill.m_iLevel / 10;
            m_iNeedMoney = m_pNowSkill.m_iLevel * iuplvl * m_pNowSkill.m_pAttrInfo.GetLevelInfo(1, (int)EAttrEff.EAE_SkillExp);

            strFstTip = string.Format(Language.Get("FormatLearnLvl"), m_pNowSkill.GetName(), iuplvl);
            // moveDown 0 writes an unowned skill's info to the upper block; 1 writes to indices 5
            // to 9 below the current-level block, e.g. the point row lands at 1 * 5 + 2 = 7.
            int moveDown = 0;

            if (!bLearn)
            {
                moveDown = 1;
                strFstTip = string.Format(Language.Get("FormatNextLvl"), m_pNowSkill.GetName(), iuplvl);
                
            }
            m_LableSkillInfo[moveDown * MAX_CURRENT_SKILL + CONST_SKILL_LVL].text = strFstTip;

            // Red marks a requirement the role does not meet, green one it does.
            m_LableSkillInfo[moveDown * MAX_CURRENT_SKILL + CONST_SKILL_NEED_LVL].text = string.Format(Language.Get("FormatNeedHeroLvl"), IcColorDB.GetColorFormatStr((m_iUpLevel > m_iRoleLevel)? IcColorDB.red : IcColorDB.green, m_iUpLevel.ToString()));
            m_LableSkillInfo[moveDown * MAX_CURRENT_SKILL + CONST_SKILL_POINT].text = string.Format(Language.Get("FormatNeedSkill"), IcColorDB.GetColorFormatStr((m_iNeedPoint > iSkillPoint) ? IcColorDB.red : IcColorDB.green, m_iNeedPoint.ToString()));

            if (bPassive)
            {
                m_LableSkillInfo[moveDown * MAX_CURRENT_SKILL + CONST_SKILL_COOLING].text = Language.Get("TextPassiveSkill");
            }
            else
            {
                float cd = m_pNowSkill.GetValidAttr((int)EAttrEff.EAE_CoolingLmt) / 1000;

                m_LableSkillInfo[moveDown * MAX_CURRENT_SKILL + CONST_SKILL_COOLING].text = string.Format(Language.Get("FormatCoolTime"), cd.ToString("G"));
            }

            m_LableSkillInfo[moveDown * MAX_CURRENT_SKILL + CONST_SKILL_DESC].text = m_pNowSkill.GetNextInfo();

        }

        // The button label reads level-up for an owned skill and learn otherwise.
        if (null != m_LearnButton && m_pNowRole != null)
        {
            UILabel pLabel = m_LearnButton.GetComponentInChildren<UILabel>();

            if (null != pLabel)
            {
                if (!bLearn)
                {
                    pLabel.text = Language.Get("TextLvlUp");
                }
                else
                {
                    pLabel.text = Language.Get("TextLearn");
                }
            }

            bool bMoney = false;

            // Save attribute 0 is compared with the money cost here and in LearnSkill.
            if (m_iNeedMoney > CGameWorld.MainRole().GetSaveAttr(0))
            {
                m_Money.text = string.Format(CItemDefine.GetAwardTypeString(EAwardType.eAward_Money),IcColorDB.GetColorFormatStr(IcColorDB.red, m_iNeedMoney.ToString()));
            }
            else
            {
                m_Money.text = string.Format(CItemDefine.GetAwardTypeString(EAwardType.eAward_Money), IcColorDB.GetColorFormatStr(IcColorDB.green, m_iNeedMoney.ToString()));
                bMoney = true;
            }

            // The button enables only when level, points and money all suffice and the skill is
            // below full level; LearnSkill repeats these checks before sending.
            if (m_iRoleLevel >= m_iUpLevel && iSkillPoint >= m_iNeedPoint && bMoney && !bFullLvl)
            {
                m_LearnButton.GetComponentInChildren<UIButton>().isEnabled = true;
            }
            else
            {
                m_LearnButton.GetComponentInChildren<UIButton>().isEnabled = false;
            }
        }

        //更新技能点
        UpdateSkillPoint();
    }

    /// <summary>
    /// Moves the selection sprite onto the given button, sized to cover it, then fills the detail
    /// panel.
    /// </summary>
    private void SetSkillData(GameObject go, CBaseSkill skill)
    {
        if (m_sprite != null)
        {
            m_sprite.cachedTransform.parent = go.transform;
            m_sprite.cachedTransform.localPosition = new Vector3(0,0,-30);
            m_sprite.cachedTransform.localScale = new Vector3(412f, 93f, 1f);
        }
        UpdateSkill(skill);
    }

    /// <summary>
    /// Button handler: CurrentIndex is set after the panel refresh, then the new-player guide is
    /// notified.
    /// </summary>
    public void SetSkillData(GameObject go, CBaseSkill skill, int index)
    {
        SetSkillData(go, skill);
        CurrentIndex = index;
        if (IcNewGuideManagerUI.Instance != null)
        {
            IcNewGuideManagerUI.Instance.HandleGuild();
        }
    }

    /// <summary>
    /// Checks run in a fixed order and show the first failing reason; the costs compared come from
    /// the last UpdateSkill call.
    /// </summary>
    public void LearnSkill()
    {
        if (!CGameWorld.CanClick)
        {
            return;
        }
        if (m_pNowSkill != null && m_pNowRole != null)
        {
            if (m_pNowRole.FindSkill(m_pNowSkill.m_iTypeId) == null)
            {
                IcMessageBox.ShowMessage(Language.GetToClientMsg(EToClientMsg.Msg_Err_NoSkill));
                return;
            }
            if (m_pNowSkill.m_iLevel >= 85)
            {
                IcMessageBox.ShowMessage(Language.GetToClientMsg(EToClientMsg.Msg_Err_MaxLvl));
                return;
            }
            if (m_iRoleLevel < m_iUpLevel)
            {
                IcMessageBox.ShowMessage(Language.Get("TextServantLvl"));
                return;
            }
            if (m_iNeedMoney > CGameWorld.MainRole().GetSaveAttr(0))
            {
                IcMessageBox.ShowMessage(Language.GetToClientMsg(EToClientMsg.Msg_Err_Gold));
                return;
            }
            if (m_iNeedPoint > CGameWorld.MainRole().GetSaveAttr(2))
            {
                IcMessageBox.ShowMessage(Language.GetToClientMsg(EToClientMsg.Msg_Err_SkillPoint));
                return;
            }

            CNet pNetWork = CGameWorld.GetApp().MapNet;
            if (pNetWork != null)
            {
                // Packet layout: short game command, byte upgrade sub-command, int role data ID,
                // short skill type ID.
                CG_CmdPacket pckCmd = pNetWork.BeginWrite();
                if (pckCmd != null)
                {
                    pckCmd.WriteShort((short)EGameMsg.cmd_game);
                    pckCmd.WriteByte((sbyte)ECmdGame.eUpSkill);
                    pckCmd.WriteInt(m_pNowRole.m_iDataId);
                    pckCmd.WriteShort((short)m_pNowSkill.m_iTypeId);

                    // Only a successful Send starts the manager's hero wait.
                    if (pNetWork.Send(pckCmd))
                    {
                        m_pHeroManage.BeginWait();
                    }
                }
            }
            // The guide is notified once all checks pass, whether or not the packet went out.
            if (IcNewGuideManagerUI.Instance != null)
            {
                IcNewGuideManagerUI.Instance.HandleGuild();
            }
        }
    }

    /// <summary>
    /// Write-only setters that skip a missing label.
    /// </summary>
    private string SkillPoint
    {
        set{
            if (null != m_SkillPoint)
            {
                m_SkillPoint.text = value;
            }
        }
    }

    private string DownTime
    {
        set
        {
            if (null != m_DownTime)
            {
                m_DownTime.text = value;
            }
        }
    }

    /// <summary>
    /// A positive argument restarts the countdown, and each call decrements it once: starting with
    /// 60 shows 59. At 0 it becomes -1 and shows the full text; later calls return early until a
    /// new positive value arrives.
    /// </summary>
    public void UpdateDownTime(int iDownTime = 0)
    {
        if (iDownTime > 0)
        {
            m_iDownTime = iDownTime;
        }
        //没有技能点
        if (m_iDownTime < 0)
        {
            return;
        }
        --m_iDownTime;

        int iSkillPoint = CGameWorld.MainRole().GetSaveAttr(2);

        // The countdown shows only while time remains and the role holds fewer than 10 points, the
        // cap shown by UpdateSkillPoint.
        if (m_iDownTime > 0 && iSkillPoint < 10)
        {
            DownTime = string.Format(Language.Get("FormatGetSkill"), CUtil.GetFromTimeNum(m_iDownTime, false));
        }
        else
        {
            DownTime = Language.Get("TextSkillFull");
        }
    }

    public void UpdateSkillPoint()
    {
        int iSkillPoint = CGameWorld.MainRole().GetSaveAttr(2);

        // At 10 or more, the count is wrapped in the NGUI colour tags [00ff00] and [-] so it shows
        // in green.
        if (iSkillPoint < 10)
        {
            SkillPoint = string.Format("{0}：{1}/{2}", Language.Get("SkillPoint"), iSkillPoint, 10);
        }
        else
        {
            SkillPoint = string.Format("{0}：[00ff00]{1}/{2}[-]", Language.Get("SkillPoint"), iSkillPoint, 10);
        }



    }

}
