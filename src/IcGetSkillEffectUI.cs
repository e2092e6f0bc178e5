/*
 * Shows an acquired skill's icon, name and current description, and runs the linked
 * IcAttributeJinjieUI's SetSkillAnimation(false) coroutine when the close button is clicked.
 * SetSkill fills the widgets, and each setter skips a widget that was left unassigned.
 */
using UnityEngine;

public class IcGetSkillEffectUI : MonoBehaviour
{

    private Transform m_transform = null;

    /// <summary>
    /// Looks up transform only on first use and then reuses the stored reference.
    /// </summary>
    public Transform cacheTransform
    {
        get
        {
            if (m_transform == null)
            {
                m_transform = transform;
            }
            return m_transform;
        }
    }

    [SerializeField]
    private GameObject m_closeButton = null;
    [SerializeField]
    private IcAttributeJinjieUI m_jinjieUI = null;
    [SerializeField]
    private UISprite m_skillIcon = null;
    [SerializeField]
    private UILabel m_skillName = null;
    [SerializeField]
    private UILabel m_skillDesc = null;

    private CBaseSkill m_skill = null;

    void Start()
    {
        InitButtons();
    }

    private void InitButtons()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnTriggerCloseButton;
        }
    }

    void OnTriggerCloseButton(GameObject go)
    {
        if (m_jinjieUI != null)
        {
            // Started through the game's coroutine manager rather than on this component.
            CGameWorld.GetCoroutineManager().StartCoroutine(m_jinjieUI.SetSkillAnimation(false));
        }
    }

    private string SkillIcon
    {
        set
        {
            if (m_skillIcon != null)
            {
                m_skillIcon.spriteName = value;
            }
        }
    }
    private string SkillName
    {
        set
        {
            if (m_skillName != null)
            {
                m_skillName.text = value;
            }
        }
    }
    private string SkillDesc
    {
        set
        {
            if (m_skillDesc != null)
            {
                m_skillDesc.text = value;
            }
        }
    }

    public void SetSkill(CBaseSkill skill)
    {
        m_skill = skill;
        // A null skill is stored, but the icon and texts already shown stay unchanged.
        if (skill == null)
        {
            return;
        }
        SkillIcon = skill.m_pAttrInfo.m_szIcon;
        SkillName = skill.GetName();
        SkillDesc = skill.GetCurInfo();
    }

    private void SetAnimation()
    {
        
    }
}
