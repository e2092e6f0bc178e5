/*
 * Shows one servant card with a name and a sprite named after the creature's type id, and controls
 * a recruit button for it. InitData stores the creature and fills the card, then UpdateUI hides
 * the recruit button when the main role already owns a servant of that type. AddTavernServant
 * sends a recruit request for the stored type id while online and then hides the button.
 */
using UnityEngine;

public class IcServantControl : MonoBehaviour
{
    [SerializeField]
    private UISprite m_sprite;
    [SerializeField]
    private UILabel m_name;
    private CBaseCreature m_creature;
    [SerializeField]
    private GameObject m_recruitButton;

    public string RoleName
    {
        set
        {
            if (null != m_name)
            {
                m_name.text = value;
            }
        }
    }
    public string Sprite
    {
        set
        {
            if (null != m_sprite)
            {
                m_sprite.spriteName = value;
            }
        }
    }

    public void InitData(CBaseCreature creature)
    {
        m_creature = creature;
        RoleName = creature.GetName();
        Sprite = creature.GetTypeId().ToString();
        UpdateUI();
    }

    private void UpdateUI()
    {
        int theTypeId = m_creature.GetTypeId();

        BoxCollider tmpSelfCollider = GetComponentInChildren<BoxCollider>();
        // The ownership check is skipped when no BoxCollider exists among the children or the type
        // id is below 1, leaving the button as it is.
        if (tmpSelfCollider == null || theTypeId < 1)
        {
            return;
        }

        if (CGameWorld.MainRole().FindServantByTypeId(theTypeId) != null)
        {
            RecruitObj = false;
        }
    }

    private bool RecruitObj
    {
        set
        {
            if (null != m_recruitButton)
            {
                m_recruitButton.SetActive(value);
            }
        }
    }

    private void AddTavernServant()
    {
        if (CGameWorld.IsGameOnline() == true)
        {
            // The type id is narrowed to short for the request; offline, nothing is sent and the
            // button stays.
            CGameWorld.GetRoleManager().SendAddServant((short)m_creature.GetTypeId());
            RecruitObj = false;
        }
    }
}
