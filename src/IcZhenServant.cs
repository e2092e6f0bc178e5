/*
 * Shows one formation slot's role: its name and level, a row of star sprites and a model in an
 * IcModelView. Each update clears the old display and rebuilds the role's show model.
 */
using UnityEngine;

public class IcZhenServant : MonoBehaviour
{
    [SerializeField] private UILabel m_name;
    [SerializeField] private IcModelView m_modeView;
    [SerializeField] private UISprite[] m_stars = new UISprite[(int)EStarLvl.Max];
    [SerializeField] private GameObject m_starObj;


    public void UpdateInfo(IcRole pRole, bool bFightRole = false)
    {
        Clear();
        if (pRole == null)
            return;
        m_name.text = string.Format("{0}\nLv.{1}", pRole.GetName(), pRole.GetAttr(RoleAttr.ROLE_ATT_LEVEL));
        int n = pRole.GetAttr(RoleAttr.ROLE_ATT_STAR_LEVEL);
        // Stars whose index is at most the star level are lit, so level 2 lights indices 0, 1 and
        // 2; the row then shifts left 15.5 per level, to x = -31 for level 2.
        for (int i = 0; i < (int)EStarLvl.Max; ++i)
        {
            if (i <= n)
                m_stars[i].enabled = true;
        }

        m_starObj.transform.localPosition = new Vector3(-n * 15.5f, -100);

        SetRoleModeView(pRole, bFightRole);
    }

    /// <summary>
    /// Destroys and recreates the role's model, passing true when bFightRole is set or the role is
    /// the current fight role, then refreshes the view.
    /// </summary>
    private void SetRoleModeView(IcRole pRole, bool bFightRole)
    {
        if (m_modeView != null && pRole != null)
        {
            pRole.DestroyShow();
            pRole.CreateShow(bFightRole || pRole == CGameWorld.FightRole());
            m_modeView.role = pRole;
            m_modeView.RefreshView();
        }
    }

    /// <summary>
    /// Turns every star off, so a lower level leaves no stars lit from the last update.
    /// </summary>
    private void Clear()
    {
        m_name.text = string.Empty;
        for (int i = 0; i < (int)EStarLvl.Max; ++i)
        {
            m_stars[i].enabled = false;
        }
    }
}
