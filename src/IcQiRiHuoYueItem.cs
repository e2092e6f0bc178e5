/*
 * Shows one activity task row: its icon, its description and either the finished or the unfinished
 * marker.
 */
using UnityEngine;

public class IcQiRiHuoYueItem : MonoBehaviour
{
    [SerializeField]
    private UISprite m_icon;
    [SerializeField]
    private UISprite m_stateFinished;
    [SerializeField]
    private UISprite m_stateNoFinished;
    [SerializeField]
    private UILabel m_lable;

    // 更新单个任务状态信息
    public void UpdateInfo(stQiRiHuoYueInfo pInfo, bool bFinished)
    {
        // Both markers are hidden first, so at most one ends up enabled. A null pInfo leaves the
        // label empty and both markers off.
        Clear();

        if (pInfo == null)
        {
            return;
        }

        m_icon.spriteName = pInfo.m_szIcon;
        m_lable.text = pInfo.m_szInfo;

        if (bFinished)
        {
            m_stateFinished.enabled = true;
        }
        else
        {
            m_stateNoFinished.enabled = true;
        }
    }

    void Clear()
    {
        m_lable.text = string.Empty;
        m_stateFinished.enabled = false;
        m_stateNoFinished.enabled = false;
    }
}
