/*
 * Shows one servant entry: its name, combat value, type sprite and a freshly built slot icon. When
 * the entry is clicked, it passes the entry and its role to the shared UI manager's selection
 * handler. UpdatServantInfo fills the entry and stores the role that OnClick later hands on, and
 * every setter skips a widget that is not assigned.
 */
using UnityEngine;

public class IcPreparingServantUi : MonoBehaviour
{
    private const int FIGHT_SERVANT_INDEX = 0;
    private const int HELP_SERVANT_INDEX = 1;

    /// <summary>
    /// Role from the last UpdatServantInfo call with an accepted index; OnClick passes it to the
    /// manager's selection handler.
    /// </summary>
    private IcRole m_role;
    [SerializeField]
    private UISprite m_servantIcon;
    [SerializeField]
    private UILabel m_servantName;
    [SerializeField]
    private UILabel m_servantFight;
    [SerializeField]
    private UILabel m_servantAttr;
    [SerializeField]
    private UISprite m_servantType;
    [SerializeField]
    private GameObject m_servantParent;
    [SerializeField]
    private GameObject m_servantSlot;

    private string ServantIcon
    {
        set
        {
            if (m_servantIcon != null)
            {
                m_servantIcon.spriteName = value;
            }
        }
    }

    private string ServantName
    {
        set
        {
            if (m_servantName != null)
            {
                m_servantName.text = value;
            }
        }
    }

    private string ServantFight
    {
        set
        {
            if (m_servantFight != null)
            {
                m_servantFight.text = value;
            }
        }
    }

    private string ServantAttr
    {
        set
        {
            if (m_servantAttr != null)
            {
                m_servantAttr.text = value;
            }
        }
    }

    private string ServantType
    {
        set
        {
            if (m_servantType != null)
            {
                m_servantType.spriteName = value;
            }
        }
    }

    public void UpdatServantInfo(IcRole servant, int index, int helpIndex = -1)
    {
        // Cleared before the index check, so even a rejected call wipes the attribute label, and
        // nothing else in this class writes it.
        ServantAttr = string.Empty;

        // Only 0 (fight) and 1 (help) are accepted; any other index leaves the entry showing its
        // previous role.
        if (index < 0 || index > HELP_SERVANT_INDEX)
        {
            return;
        }

        m_role = servant;
        ServantName = servant.GetName();

        // Without a parent the method stops after the name, so the slot icon, combat value and
        // type sprite keep their old values.
        if (m_servantParent == null)
        {
            return;
        }
        // Old children go first so repeated calls replace the slot icon rather than stack another,
        // placed 58 units left and one unit forward on z.
        CUtil.DeleteAllChildren(m_servantParent);
        if (m_servantSlot != null)
        {
            GameObject go = CUtil.AddChild(m_servantParent, m_servantSlot);
            go.transform.localPosition = new Vector3(-58f, 0f, -1f);
            IcServantSlot servantSlot = go.GetComponent<IcServantSlot>();
            if (servantSlot != null)
            {
                servantSlot.InitData(m_role);
            }
        }

        ServantFight = servant.GetZhanLi().ToString();
        // The sprite name is the value of attribute 26 written as text.
        ServantType = servant.GetAttr((int)EFighterAttrValue.EFighterAttrValue_26).ToString();
    }

    private void OnClick()
    {
        // The manager holds a single handler; when none is set, the click does nothing and no
        // guide step runs.
        if (IcCommonUIManager.Instance.OnRoleSelected != null)
        {
            IcCommonUIManager.Instance.OnRoleSelected(gameObject, m_role);
            // 服务器返回的布阵包有延迟, 触发引导
            if (IcNewGuideManagerUI.Instance != null)
            {
                IcNewGuideManagerUI.Instance.HandleGuild();
            }
        }
    }
}
