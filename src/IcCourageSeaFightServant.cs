/*
 * Shows one slot of the fight list: an empty look when no role is set, or the role's level, power,
 * icon and hired mark. UpdateInfo fills it and remembers the selecting UI. A click hands the role
 * back to that UI and resets the slot.
 */
using UnityEngine;

public class IcCourageSeaFightServant : MonoBehaviour {
    [SerializeField]
    GameObject m_noHaveObjs;    //没添加角色时显示
    [SerializeField]
    GameObject m_haveObjs;  //添加了角色后显示
    [SerializeField]
    UILabel m_level;        //角色等级
    [SerializeField]
    UILabel m_fightingCapacity; //战力
    [SerializeField]
    UISprite m_icon;        //人物图标
    [SerializeField]
    UISprite m_mecenary;    //佣兵标示

    public IcRole m_pNowRole = null;
    public int m_iFightingCapacity = 0;//当前战斗力
    /// <summary>
    /// Set only by a successful UpdateInfo, together with m_pNowRole, so a non-null value means a
    /// role is also present.
    /// </summary>
    IcCourageSelectUI m_pSelectUI = null;

    public void Clear()
    {
        m_noHaveObjs.SetActive(true);
        m_haveObjs.SetActive(false);
        m_pSelectUI = null;
        m_pNowRole = null;
        m_mecenary.enabled = false;
        m_iFightingCapacity = 0;
    }
    public bool IsEmpty()
    {
        // Emptiness is judged by the owning UI, not the role; both are cleared and set together,
        // so they agree.
        return (null==m_pSelectUI);
    }

    public bool UpdateInfo(IcCourageSelectUI pSelectUI, IcRole pRole, bool bIsMecenary)
    {
        // Resets first, so a null role leaves the slot empty and returns false.
        Clear();
        if (pRole == null)
        {
            return false;
        }
        m_pNowRole = pRole;
        m_pSelectUI = pSelectUI;
        m_haveObjs.SetActive(true);
        m_noHaveObjs.SetActive(false);
        m_level.text = string.Format("Lv{0}", pRole.GetAttr((int)EIcRoleDataType.EIRT_Level));
        m_iFightingCapacity = pRole.CourageFightingCapacity;
        m_fightingCapacity.text = m_iFightingCapacity.ToString();
        m_icon.spriteName = pRole.IconSprite;
        m_mecenary.enabled = bIsMecenary;

        return true;
    }

    //清除当前
    void OnClick() 
    {
        if (null == m_pSelectUI)
        {
            return;
        }
        m_iFightingCapacity =0;
        // The hired flag is read back from the mark's enabled state, which UpdateInfo set from
        // bIsMecenary.
        m_pSelectUI.RemoveServantFromFightList(m_pNowRole.m_iDataId,m_mecenary.enabled);
        Clear();
    }
}
