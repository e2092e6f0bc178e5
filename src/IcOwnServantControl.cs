/*
 * Displays one owned servant with its name, icon, career sprite and position flag, and reports
 * clicks through IcCommonUIManager.OnRoleSelected with this object and its role. InitData must run
 * before clicks do anything, since OnClick ignores a null role.
 */
using UnityEngine;

public class IcOwnServantControl : MonoBehaviour
{
    private const int m_maxServantNum = 2;

    [SerializeField]
    private UISprite m_sprite;
    [SerializeField]
    private UILabel m_name;
    [SerializeField]
    private UISprite m_flag;

    private IcRole m_role;

    //资源职业
    [SerializeField]
    private UISprite m_roleType;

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

    public string Flag
    {
        set
        {
            if (null != m_flag)
            {
                m_flag.spriteName = value;
            }
        }
    }

    /// <summary>
    /// The single-argument form uses index 2, which shows the m_queue[2] flag when the role is a
    /// Zhen servant.
    /// </summary>
    public void InitData(IcRole role)
    {
        InitData(role, 2);
    }

    public IcRole GetRole()
    {
        return m_role;
    }

    /// <summary>
    /// Flag sprite names picked by an index of 0 to 2 in InitData.
    /// </summary>
    private string[] m_queue = new string[3] { "icon_first", "icon_second", "icon_thrild" };
    private string RoleType
    {
        set
        {
            if (null != m_roleType)
            {
                m_roleType.spriteName = value; 
            }
        }
    }

    /// <summary>
    /// An index outside 0 to 2 hides the flag and skips the rest. Index 0 also fires OnClick at
    /// once, so that entry starts selected. The flag shows only for a Zhen servant. RoleType uses
    /// the RA_CAREER number, converted to text, as the sprite name.
    /// </summary>
    public void InitData(IcRole role, int index)
    {
        m_role = role;
        RoleName = role.GetName();

        Sprite = role.IconSprite;
        RoleType = role.GetAttr((int)RoleAttribute.RA_CAREER).ToString();
        if (index > 2 || index < 0)
        {
            m_flag.enabled = false;
            return;
        }
        if (index == 0)
        {
            OnClick();
        }

        if (CGameWorld.MainRole().IsZhenServant(role))
        {
            Flag = m_queue[index];
        }
        else
        {
            m_flag.enabled = false;
        }
    }

    /// <summary>
    /// Dims this entry to half alpha when it holds the born servant or a Zhen servant.
    /// </summary>
    private void UpdateUI()
    {
        if (m_role.m_iDataId == CGameWorld.MainRole().m_iBornServantDataId || CGameWorld.MainRole().IsZhenServant(m_role))
        {
            IcCommonUIManager.Instance.SetAlpha(transform, 0.5f);
        }
    }

    private void OnClick()
    {
        if (m_role != null && IcCommonUIManager.Instance.OnRoleSelected != null)
        {
            IcCommonUIManager.Instance.OnRoleSelected(this.gameObject, m_role);
        }
    }
}
