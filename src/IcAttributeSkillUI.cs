/*
 * Fills a skill page for a selected creature. SetSkillInfo stores the role, refreshes the
 * countdown, skill point and money labels from the main role, and then builds the five skill
 * buttons. Learned skills fill the buttons from index 0 in slot order, three active slots then two
 * passive ones. The remaining buttons take ids from a list of skills not yet owned, padded with
 * zeros. Update refreshes only the countdown and skill point labels, and only when the regulator
 * created in Start reports ready. Start and SetSkill both publish the instance through a static
 * field, so GetIcAttributeSkillUI returns null until one of them has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcAttributeSkillUI : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start and again in SetSkill; nothing in this class resets it.
    /// </summary>
    private static IcAttributeSkillUI m_IcAttributeSkillUI = null;
    private const int MAX_SKILL_NUM = 5;
    [SerializeField]
    private GameObject m_addSkillButton = null;
    [SerializeField]
    private GameObject m_addSkillPanel = null;
    [SerializeField]
    private UILabel m_leftSkillPoint = null;
    [SerializeField]
    private UILabel m_refreshTime = null;
    [SerializeField]
    private UILabel m_allMoney = null;
    private IcRegulator m_refreshInfoTime = null;

    [SerializeField]
    private IcSkillButton[] m_skillButtons = new IcSkillButton[MAX_SKILL_NUM];
    public bool isSkillTips = false;

    public static IcAttributeSkillUI GetIcAttributeSkillUI()
    {
        return m_IcAttributeSkillUI;
    }
    
	void Start () {
        InitButtons();
        m_IcAttributeSkillUI = this;
        m_refreshInfoTime = new IcRegulator(1.0f);
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Money is not refreshed on this timer; only SetSkillInfo updates it.
        if (m_refreshInfoTime != null && m_refreshInfoTime.IsReady())
        {
            UpdateDownTime();
            UpdateSkillPoint();
        }
	}

    private CBaseCreature m_selRole = null;
    /// <summary>
    /// Skills the role already has, in slot order: active slots first, then passive slots.
    /// </summary>
    private List<CBaseSkill> m_skillIdList = new List<CBaseSkill>();
    /// <summary>
    /// Ids for the buttons after the learned ones; SetSkill pads it to at least five entries so
    /// those buttons always find an entry.
    /// </summary>
    private List<int> m_unOpenSkills = new List<int>();

    private void InitButtons()
    {
        if (m_addSkillButton != null)
        {
            UIEventListener.Get(m_addSkillButton).onClick = TriggerSkillButton;
        }
    }

    private void TriggerSkillButton(GameObject go)
    {
        if (m_addSkillPanel != null)
        {
            m_addSkillPanel.SetActive(true);
        }
    }
    private string LeftSkillPoint
    {
        set
        {
            if (m_leftSkillPoint != null)
            {
                m_leftSkillPoint.text = value;
            }
        }
    }
    private string RefreshTime
    {
        set
        {
            if (m_refreshTime != null)
            {
                m_refreshTime.text = value;
            }
        }
    }

    private string AllMoney
    {
        set
        {
            if (m_allMoney != null)
            {
                m_allMoney.text = value;
            }
        }
    }

    private int m_iHavePoint = 0;
    public void SetSkillInfo(CBaseCreature role)
    {
        // The role is stored before the null check, so a null call drops the previous role and
        // leaves every label and button as it was.
        m_selRole = role;
        if (role == null)
        {
            return;
        }
         UpdateDownTime();

         UpdateSkillPoint();
         UpdateMoney();
         SetSkill();
    }

    private int m_iDownTime = 0;
    private void UpdateDownTime()
    {
        int skillPoint = CGameWorld.MainRole().GetSaveAttr(2);

        int m_iDownTime = CGameWorld.MainRole().GetPlayerDownTime(EPlayerTime.EPlayerTime_Skill);
        // The countdown shows only while time remains and skillPoint is below 10. For example, 10
        // points with time still left shows the full text instead.
        if (m_iDownTime > 0 && skillPoint < 10)
        {
            RefreshTime = string.Format(Language.Get("FormatGetSkill"),CUtil.GetFromTimeNum(m_iDownTime, false));
        }
        else
        {
            RefreshTime = Language.Get("TextSkillFull");
        }
    }
    private void UpdateSkillPoint()
    {
        int skillPoint = CGameWorld.MainRole().GetSaveAttr(2);
        LeftSkillPoint = string.Format(Language.Get("FormatLossSkillPoint"), skillPoint);
    }

    private void UpdateMoney()
    {
        AllMoney = CGameWorld.MainRole().GetSaveAttr(0).ToString();
    }

    private void SetSkill()
    {
        if (m_selRole == null)
        {
            return;
        }
        m_skillIdList.Clear();
        m_unOpenSkills.Clear();
        // FindSkill resolves the id in each active slot; unresolved ids feed the unopened list.
        for (int iSkillIndex = 0; iSkillIndex < 3; ++iSkillIndex)
        {
            CBaseSkill skill = m_selRole.FindSkill(m_selRole.GetActiveSkill(iSkillIndex));
            if (skill != null)
            {
                m_skillIdList.Add(skill);
            }
            else
            {
                // An active id that FindSkill cannot resolve is listed only when it is non-zero.
                if (m_selRole.GetActiveSkill(iSkillIndex) != 0)
                {
                    m_unOpenSkills.Add(m_selRole.GetActiveSkill(iSkillIndex));
                }
            }
        }
        for (int iSkillIndex = 0; iSkillIndex < 2; ++iSkillIndex)
        {
            CBaseSkill skill = m_selRole.FindSkill(m_selRole.GetPassiveSkill(iSkillIndex));
            if (skill != null)
            {
                m_skillIdList.Add(skill);
            }
            else
            {
                // A passive id that TryLearnSkill accepts is listed even if it is zero; otherwise
                // only non-zero ids are listed.
                skill = m_selRole.TryLearnSkill(m_selRole.GetPassiveSkill(iSkillIndex));
                if (skill != null)
                {
                    m_unOpenSkills.Add(m_selRole.GetPassiveSkill(iSkillIndex));
                }
                else
                {
                    if (m_selRole.GetPassiveSkill(iSkillIndex) != 0)
                    {
                        m_unOpenSkills.Add(m_selRole.GetPassiveSkill(iSkillIndex));
                    }
                }
            }
        }

        // Pads with zeros up to five entries. For example, two unopened ids become [id, id, 0, 0,
        // 0]; a list already holding five is left unchanged.
        for (int iSkillIndex = 0; iSkillIndex < MAX_SKILL_NUM; ++iSkillIndex)
        {
            if (m_unOpenSkills.Count > iSkillIndex)
            {
                continue;
            }
            m_unOpenSkills.Add(0);
        }
        m_IcAttributeSkillUI = this;
        int iIndex = 0;
        // Example: three learned skills fill buttons 0 to 2 with their slot index, and buttons 3
        // and 4 take unopened entries 0 and 1. Padding to five keeps iIndex in range.
        for (int iSkillIndex = 0; iSkillIndex < MAX_SKILL_NUM; ++iSkillIndex)
        {
            if (m_skillButtons[iSkillIndex] != null)
            {
                if (m_skillIdList.Count > iSkillIndex)
                {
                    m_skillButtons[iSkillIndex].InitData(m_selRole, m_skillIdList[iSkillIndex], iSkillIndex);
                }
                else
                {
                    m_skillButtons[iSkillIndex].InitData(m_selRole, m_unOpenSkills[iIndex]);
                    iIndex++;
                }
            }
        }
    }
}
