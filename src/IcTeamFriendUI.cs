using UnityEngine;

/// <summary>
/// A friend in the list of the team (big boss) invitation: name, level and power, and a check box
/// that tells the member panel (IcCommonUIManager.onCheck) whether to invite him.
/// </summary>
public class IcTeamFriendUI : MonoBehaviour
{
    [SerializeField]
    private UILabel m_name;

    [SerializeField]
    private UILabel m_level;

    [SerializeField]
    private UILabel m_zhanLi;

    [SerializeField]
    private UICheckbox m_checkbox;

    private IcFriendData m_data;

    void Awake()
    {
        if (m_checkbox != null)
        {
            m_checkbox.onStateChange = OnCheck;
        }
    }

    public void UpdateData(IcFriendData data, int iBossId)
    {
        m_data = data;
        if (data == null)
        {
            return;
        }
        if (m_name != null)
        {
            m_name.text = data.m_strName;
        }
        if (m_level != null)
        {
            m_level.text = string.Format("Lv.{0}", data.m_iLevel);
        }
        if (m_zhanLi != null)
        {
            m_zhanLi.text = data.m_iZhanLi.ToString();
        }
        if (m_checkbox != null)
        {
            m_checkbox.isChecked = false;
        }
    }

    private void OnCheck(bool state)
    {
        if (m_data == null || IcCommonUIManager.Instance.onCheck == null)
        {
            return;
        }
        IcCommonUIManager.Instance.onCheck(m_data.m_iDataId, state);
    }
}
