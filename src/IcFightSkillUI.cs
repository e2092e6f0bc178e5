/*
 * Shows one fight skill slot as either locked, with the level that unlocks it, or usable, with its
 * icon and a cooldown overlay. UpdateInfo always clears first and then fills one of the two
 * states. Update polls the skill's cooldown each frame to set the overlay and CanClick, and
 * OnClick uses the skill. Pressing the button shows the skill's attack area after a half-second
 * delay, and releasing it cancels or removes that area.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcFightSkillUI : MonoBehaviour
{
    [SerializeField]
    private GameObject m_lockInfoObj;
    [SerializeField]
    private UILabel m_openLvl;
    [SerializeField]
    private GameObject m_infoObj;
    [SerializeField]
    private UISprite m_icon;
    [SerializeField]
    private UISprite m_coolDown;
    [SerializeField]
    private UILabel m_coolTime;

    /// <summary>
    /// Null while the slot is locked or cleared, which stops both Update and the attack-area
    /// preview.
    /// </summary>
    private CBaseSkill m_pNowSkill = null;
    private IcRole m_pNowRole = null;

    [SerializeField]
    bool IsNewGuide = false;
    private bool CanClick { get; set; }
    
    /// <summary>
    /// 激活等级
    /// </summary>
    private int OpenLvl { set { if (null != m_openLvl) { m_openLvl.text = string.Format("{0}", string.Format(Language.Get("FormatOpen"), value)); } } }

    /// <summary>
    /// 图标
    /// </summary>
    private string Icon { set { if (null != m_icon) { m_icon.spriteName = value; } } }

    /// <summary>
    /// 冷却倒计时
    /// </summary>
    private float CoolDown { set { if (null != m_coolDown) { m_coolDown.fillAmount = value; } } }

    private string CoolTime { set { if (null != m_coolTime) { m_coolTime.text = value; } } }
    
    /// <summary>
    /// 刷新
    /// </summary>
    void Update()
    {
        // Without a skill Update returns early, so a locked slot never becomes clickable.
        if (m_pNowSkill == null)
        {
            return;
        }

        float cd = 0f;
        float remainTime = 0f;
        // 技能是否在CD中
        if (m_pNowSkill.GetCoolDownState(out cd, out remainTime))
        {
            CoolDown = cd;
            CoolTime = Mathf.Ceil(remainTime) > 1 ? Mathf.Ceil(remainTime).ToString() : remainTime.ToString("f" + 1);
            if (CanClick == true)
            {
                m_coolDown.enabled = true;
                m_coolTime.enabled = true;
                CanClick = false;
            }
        }
        else
        {
            // Outside cooldown this runs every frame, so clicks are allowed again as soon as the
            // cooldown ends.
            m_coolDown.enabled = false;
            m_coolTime.enabled = false;
            CanClick = true;
        }
    }

    /// <summary>
    /// 清除
    /// </summary>
    private void Clear()
    {
        m_lockInfoObj.SetActive(true);
        m_openLvl.enabled = false;
        m_infoObj.SetActive(false);
        m_pNowSkill = null;
        CanClick = false;
        m_pNowRole = null;
    }

    /// <summary>
    /// 根据技能TypeId刷新
    /// </summary>
    /// <param name="pRole">角色</param>
    /// <param name="pSkill">技能</param>
    /// <param name="iSkillId">技能TypeId</param>
    public void UpdateInfo(IcRole pRole, CBaseSkill pSkill, int iSkillId = 0)
    {
        Clear();
        if (pRole == null)
        {
            return;
        }
        // 参数错误
        if (pSkill == null && iSkillId < 1)
        {
            return;
        }
        m_pNowRole = pRole;
        if (pSkill == null)
        {
            // The id is only checked to exist; the found skill is not stored, so the slot stays
            // locked and cannot be clicked.
            CBaseSkill pNewSkill = CGameWorld.GetSkillManager().FindSkill(iSkillId);
            if (pNewSkill == null)
            {               
                return;
            }
            int ret = m_pNowRole.GetActiveSkillIndex(iSkillId);
            // The unlock label appears only when GetActiveSkillIndex returns a positive value.
            if (ret > 0)
            {
                OpenLvl = ret;
                m_openLvl.enabled = true;
            }
        }
        else 
        {
            m_pNowSkill = pSkill;
            m_infoObj.SetActive(true);
            m_lockInfoObj.SetActive(false);
            Icon = m_pNowSkill.m_pAttrInfo.m_szIcon;
            CanClick = true;
        }
    }

    /// <summary>
    /// 点击
    /// </summary>
    public void OnClick()
    {
        // 空，在CD中，不可点
        if (!CanClick || m_pNowRole == null)
        {
            return;
        }

        m_pNowRole.UseSkill(m_pNowSkill.m_iTypeId);

        // With IsNewGuide set, a click during the fight-skill guide step advances the guide.
        if (IsNewGuide && CGameWorld.GetGuideManager().GuideStep == EGuideStep.EGS_Click_Fight_Skill)
        {
            if (IcNewGuideManagerUI.Instance != null)
            {
                IcNewGuideManagerUI.Instance.HandleGuild();
            }
        }
    }

    private IcCoroutine m_showHandler;

    private void OnPressButton() 
    {
        ShowSkillAttackAreaEffect();    
    }

    /// <summary>
    /// A release within 0.5 seconds stops the pending preview before it appears; the effect is
    /// removed in either case.
    /// </summary>
    private void OnReleaseButton() 
    {

        if (m_showHandler!=null) 
        {
            m_showHandler.Stop();
            m_showHandler = null;
        }

        CGameWorld.FightRole().RemoveSkillAttackAreaEffect(); 
    
    }


    private void ShowSkillAttackAreaEffect()
    {     
        // No preview is shown for a locked slot or a skill in cooldown. Any pending preview is
        // stopped first, so only one waits at a time.
        if (m_pNowSkill == null || m_pNowSkill.IsInCoolDown())
        {
            return;
        }
        if(m_showHandler!=null) 
        {
            m_showHandler.Stop();
        }
        m_showHandler = new IcCoroutine(DoShowSkillAttackAreaEffect(),true);


    }

    /// <summary>
    /// Waits 0.5 seconds, then draws the area at the role's current position and facing.
    /// </summary>
    System.Collections.IEnumerator DoShowSkillAttackAreaEffect()
    {
           yield return new WaitForSeconds(0.5f);
            Vector3 newPos = m_pNowRole.GetPosition();
            CGameWorld.FightRole().ShowSkillAttackAreaEffect(m_pNowSkill, newPos, newPos, m_pNowRole.GetForward(), 5f);
    }
}
