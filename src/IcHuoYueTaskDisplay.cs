/*
 * Draws one daily activity task row: its name from the language table, its done/max count, its
 * total points and a finished marker. The row keeps the task entry it was given, so the
 * parameterless UpdateInfo can redraw it after the data manager changes that same entry.
 */
using UnityEngine;

public class IcHuoYueTaskDisplay : MonoBehaviour
{
    [SerializeField] private UILabel m_name = null;

    [SerializeField] private UILabel m_count = null;

    [SerializeField] private UILabel m_fen = null;

    [SerializeField] private GameObject m_finished = null;

    private stHuoYueInfo m_pInfo;

    public void UpdateInfo(stHuoYueInfo pInfo)
    {
        // Only the reference is kept. A full reload in the data manager makes new entries that
        // this row will not see.
        m_pInfo = pInfo;
        UpdateInfo();
    }

    //按当前数据刷新
    public void UpdateInfo()
    {
        if (m_pInfo == null)
        {
            return;
        }
        if (m_name != null)
        {
            m_name.text = Language.Get(string.Format("HuoYue_{0}", m_pInfo.m_iId));
        }
        if (m_count != null)
        {
            // For example, 2 of 5 shows "2/5".
            m_count.text = string.Format("{0}/{1}", m_pInfo.m_iNowCount, m_pInfo.m_iMaxCount);
        }
        if (m_fen != null)
        {
            // This is the most the task can give, for example 2 points times 5 shows "10", not the
            // points earned so far.
            m_fen.text = (m_pInfo.m_iFen * m_pInfo.m_iMaxCount).ToString();
        }
        if (m_finished != null)
        {
            m_finished.SetActive(m_pInfo.IsFinished());
        }
    }
}
