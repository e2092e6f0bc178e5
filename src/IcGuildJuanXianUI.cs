/*
 * Shows the guild's level and its experience toward the next level, and sends a donation when a
 * donation button is clicked. Each button carries its array index as the donation type, and the
 * money check runs before the request is sent.
 */
using UnityEngine;

/// <summary>
/// The donation (juan xian) part of the guild panel: the guild's level and experience, and one
/// button a kind of donation (Guild_JUANXIAN_TYPE: gold, small gems, big gems).
/// </summary>
public class IcGuildJuanXianUI : MonoBehaviour
{
    [SerializeField]
    private UILabel m_level;

    [SerializeField]
    private UILabel m_exp;

    [SerializeField]
    private UISlider m_expSlider;

    [SerializeField]
    private GameObject[] m_juanXianButtons = new GameObject[(int)IcGuildDataManage.Guild_JUANXIAN_TYPE.GJT_MAX];

    void Start()
    {
        for (int i = 0; i < m_juanXianButtons.Length; i++)
        {
            if (m_juanXianButtons[i] != null)
            {
                // The index i travels with the click, so one handler serves every donation type.
                UIEventListener.Get(m_juanXianButtons[i], i).onClickIndex = OnClickJuanXian;
            }
        }
        stMyGuildData pData = CGameWorld.GetGuildDataManage().GetMyGuildData();
        if (pData != null)
        {
            UpdateJuanXianInfo(pData.m_iAttrs[IcGuildDataManage.GUILD_ATTR_LEVEL], pData.m_iAttrs[IcGuildDataManage.GUILD_ATTR_EXP]);
        }
    }

    public void UpdateJuanXianInfo(int iLvl, int iExp)
    {
        // This is the experience needed to complete level iLvl, used as the denominator below.
        int iMaxExp = CGameWorld.GetGuildDataManage().GetLevelGuildExe(iLvl);
        if (m_level != null)
        {
            m_level.text = string.Format("Lv.{0}", iLvl);
        }
        if (m_exp != null)
        {
            m_exp.text = string.Format("{0}/{1}", iExp, iMaxExp);
        }
        if (m_expSlider != null)
        {
            // For example, 150/600 fills 0.25 and an overflow such as 700/600 fills 1. A zero
            // maximum leaves the bar empty instead of dividing by zero.
            m_expSlider.sliderValue = iMaxExp > 0 ? Mathf.Clamp01((float)iExp / iMaxExp) : 0f;
        }
    }

    private void OnClickJuanXian(GameObject go, int iIndex)
    {
        // Nothing is sent when the money check fails, and the check itself gives the player no
        // feedback here.
        if (CGameWorld.GetGuildDataManage().IsJuanXianMoneyEnough(iIndex))
        {
            CGameWorld.GetGuildDataManage().AddGuildRes(iIndex);
        }
    }
}
