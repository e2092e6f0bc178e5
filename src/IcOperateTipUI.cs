using UnityEngine;

/// <summary>
/// A confirm tip before an operation: OK hands the confirmation to the panel that listens on
/// IcCommonUIManager.OnObj, then both buttons close the tip.
/// </summary>
public class IcOperateTipUI : MonoBehaviour
{
    [SerializeField] private UILabel m_tipLabel = null;

    [SerializeField] private GameObject m_okButton = null;

    [SerializeField] private GameObject m_cancelButton = null;

    void Awake()
    {
        if (m_okButton != null)
        {
            UIEventListener.Get(m_okButton).onClick = OnClickOk;
        }
        if (m_cancelButton != null)
        {
            UIEventListener.Get(m_cancelButton).onClick = OnClickCancel;
        }
    }

    public void SetInfo(string strTip)
    {
        if (m_tipLabel != null)
        {
            m_tipLabel.text = strTip;
        }
    }

    void OnClickOk(GameObject go)
    {
        if (IcCommonUIManager.Instance.OnObj != null)
        {
            IcCommonUIManager.Instance.OnObj(null);
        }
        CUtil.Destroy(gameObject);
    }

    void OnClickCancel(GameObject go)
    {
        CUtil.Destroy(gameObject);
    }
}
