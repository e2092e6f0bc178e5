/*
 * Shows one other party member in the fight bar as an HP fill, level, portrait, optional flag
 * sprite and a cooldown overlay that gates clicking. UpdateInfo fills the widgets from a role or
 * switches them to a dead look, and ResurreEvent puts back a living display with no cooldown.
 * IsShowcD starts a cooldown whose length depends on the online and map state, and UpdateCd counts
 * it down and sets CanClick again. A click passes the stored index and this object to the shared
 * manager's onRole callback.
 */
using UnityEngine;

/// <summary>
/// 战斗Fight界面
/// 其他玩家信息
/// </summary>
public class IcFightUIServant : MonoBehaviour
{
    [SerializeField]
    private UISprite m_roleHpSliders;
    [SerializeField]
    private UILabel m_roleLvlLab;
    [SerializeField]
    private UISprite m_roleIcon;

    [SerializeField]
    private UISprite m_changeCD;

    /// <summary>
    /// 左上角队长标志
    /// </summary>
    [SerializeField]
    private UISprite m_flag;

    private int m_iIndex = 0;
    private bool m_bDead = false;

    [SerializeField]
    private GameObject m_clickEffect;
    public bool CanClick { get; set; }

    private bool m_bEnable = true;
    private float CoolDown { get; set; }
    private float m_needCoolDown = 1f;

    /// <summary>
    /// Does nothing when pRole is null. For a dead role m_iIndex keeps its previous value, so a
    /// later click still reports the old index. The flag part below runs for both living and dead
    /// roles.
    /// </summary>
    public void UpdateInfo(int iIndex, IcRole pRole, bool bDead, bool bEnable = true)
    {
        if (pRole == null)
        {
            return;
        }
        m_bEnable = bEnable;
        if (!bDead)
        {
            m_iIndex = iIndex;

            // The cast to float avoids integer division, so 30 of 120 HP gives a fill of 0.25
            // rather than 0.
            m_roleHpSliders.fillAmount = (float)pRole.GetAttr(RoleAttribute.Cur_HP) / pRole.GetValidAttr(RoleAttribute.Max_HP);
            m_roleLvlLab.text = pRole.GetAttr(RoleAttribute.Level).ToString();
            m_roleIcon.spriteName = pRole.IconSprite;
        }
        else
        {
            m_roleIcon.spriteName = "icon_dead";

            m_roleHpSliders.fillAmount = 0;
            m_bDead = true;
        }

        string sIconSprite = pRole.IconHorSprite;
        if (m_flag != null)
        {
            if (!string.IsNullOrEmpty(sIconSprite))
            { // IconHorSprite 不为空，才显示 war_icon_flag ，不然即使 isEnabled=false ，也会有flag的背景色出现 
                m_flag.spriteName = sIconSprite;
                m_flag.MakePixelPerfect();
                m_flag.enabled = true;
            }
            else
            {
                m_flag.enabled = false;
            }
        }
    }

    /// <summary>
    /// Shows full HP no matter what the role's current HP is. Setting CanClick to true and CoolDown
    /// to 0 drops any running cooldown.
    /// </summary>
    public void ResurreEvent(IcRole pRole)
    {
        m_bDead = false;

        this.CanClick = true;

        m_roleHpSliders.fillAmount = 1f;
        m_roleLvlLab.text = pRole.GetAttr(RoleAttribute.Level).ToString();
        m_roleIcon.spriteName = pRole.IconSprite;

        this.CoolDown = 0;
    }

    /// <summary>
    /// Does not check CanClick itself. CanClick is cleared even when no callback is registered.
    /// </summary>
    void OnClick()
    {
        if (IcCommonUIManager.Instance.onRole != null)
        {
            IcCommonUIManager.Instance.onRole(m_iIndex, gameObject);
        }
        this.CanClick = false;
    }

    /// <summary>
    /// 是否显示cd
    /// </summary>
    public void IsShowcD()
    {
        // Clearing CanClick here is what makes UpdateCd count down instead of returning early.
        CanClick = false;
        if (CGameWorld.IsGameOnline() && (CGameWorld.GetMap() != null) && !CGameWorld.GetMap().IsClientDungeonMap())
        { // 在线游戏中，战斗栏cd为15秒
            m_needCoolDown = 15.0f;
        }
        else
        {
            m_needCoolDown = 5.0f;
        }
        CoolDown = m_needCoolDown;
    }

    /// <summary>
    /// cd的更新
    /// </summary>
    void UpdateCd()
    {
        // Returns while CanClick is true, so the countdown runs only after IsShowcD or a click. It
        // subtracts Time.deltaTime, so it expects a call every frame. With m_needCoolDown 5 and
        // CoolDown 2.5 the overlay fill is 0.5.
        if (this.CanClick)
        {
            return;
        }
        if (m_changeCD == null)
        {
            return;
        }
        CoolDown -= Time.deltaTime;

        if (CoolDown <= 0)
        {
            m_changeCD.enabled = false;
            this.CanClick = true;
        }
        else
        {
            m_changeCD.fillAmount = CoolDown / m_needCoolDown;
            m_changeCD.enabled = true;
            this.CanClick = false;
        }
    }

    /// <summary>
    /// 设置点击后的特效
    /// </summary>
    /// <param name="bShow"></param>
    public void SetClickEffect(bool bShow)
    {
        // The effect object is optional and is skipped when it is not assigned.
        if (null != m_clickEffect)
        {
            m_clickEffect.SetActive(bShow);
        }
    }
}
