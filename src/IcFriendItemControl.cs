/*
 * Fills one friend row's labels from an IcFriendData and keeps that data so GetFriendId can return
 * the friend's id. The profession label shows the numeric type, and the strength label is always
 * set to "0".
 */
using UnityEngine;

public class IcFriendItemControl : MonoBehaviour {
    public UILabel m_name;
    public UILabel m_profession;
    public UILabel m_lvl;
    public UILabel m_strength;
    public UILabel m_statu;

    private IcFriendData m_info = new IcFriendData();

    public void InitInfo(IcFriendData data)
    {
        // If any label is unassigned, nothing is shown and the earlier data is kept. Before the
        // first successful call that is an empty IcFriendData, and GetFriendId returns its id.
        if (null == m_name
            || null == m_profession
            || null == m_lvl
            || null == m_strength
            || null == m_statu)
        {
            return;
        }
        m_info = data;
        m_name.text = data.m_strName;
        m_profession.text = data.m_iType.ToString();
        m_lvl.text = data.m_iLevel.ToString();
        m_strength.text = "0";
        m_statu.text = (data.m_iLine == 0) ? Language.Get("TextOffLine") : Language.Get("TextOnLine");
    }

    public int GetFriendId()
    {
        return m_info.m_iDataId;
    }
}
