/*
 * Draws one server entry with its name and an optional flag icon, and reports a click on its
 * button to IcCommonUIManager.Instance.OnObj with the stored AccountData. UpdateEffect tints the
 * background green when the given data is this item's data and blue otherwise. SetData must be
 * called before clicks or tints can match anything.
 */
using UnityEngine;

public class IcLoginServerItemUI : MonoBehaviour {

    [SerializeField]
    UILabel m_serverName;
    [SerializeField]
    UISprite m_flag;
    
    [SerializeField]
    GameObject m_button;
    
    /// <summary>
    /// Null until SetData runs; while it is null, clicks are ignored and UpdateEffect never picks
    /// selColor.
    /// </summary>
    AccountData m_data = null;



    [SerializeField]
    UISprite m_sprite;

    Color normalColor = new Color(0f, 0.26f, 0.57f);
    Color selColor = new Color(0f, 1f, 0.31f);

	// Use this for initialization
	void Start () {
        // The click handler is attached in Start, so a button assigned after Start gets no
        // listener.
        InitButton();
	}

    string ServerName
    {
        set
        {
            if (m_serverName != null)
                m_serverName.text = value;
        }
    }

    string Flag
    {
        set
        {
            if (m_flag != null)
                m_flag.spriteName = value; 
        }
    }

    bool FlagEnable
    {
        set
        {
            if (m_flag != null)
                m_flag.enabled = value;
        }
    }

    Vector3 FlagPos
    {
        set
        {
            if (m_flag != null)
                m_flag.cachedTransform.localPosition = value;
        }
    }

    void InitButton()
    {
        if (m_button != null)
            UIEventListener.Get(m_button).onClick = OnTriggerButtonEvent;
    }

    // 按钮消息
    void OnTriggerButtonEvent(GameObject go)
    {
        // Nothing happens unless SetData has run and a handler is registered on the common UI
        // manager.
        if (m_data != null && IcCommonUIManager.Instance.OnObj != null)
        {
            IcCommonUIManager.Instance.OnObj(m_data);
        }
    }

    public void SetData(AccountData data)
    {
        // data must not be null, because its fields are read right below.
        m_data = data;

        ServerName = data.servername;
        // Flag 0 means no icon; any other value picks a sprite by number, e.g. flag 3 selects
        // "icon_3".
        if (data.flag == 0)
        {
            FlagEnable = false;
        }
        else
        {
            FlagEnable = true;
            Flag = string.Format("icon_{0}", data.flag);
        }
    }

    public void UpdateEffect(AccountData data)
    {
        if (m_sprite == null)
            return;

        // Only the item whose stored data equals the argument by == is highlighted; all others get
        // the normal color.
        if (data == m_data)
        {
            m_sprite.color = selColor;
        }
        else
        {
            m_sprite.color = normalColor;
        }
    }
}
