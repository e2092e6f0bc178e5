/*
 * A formation slot button that shows whether a role fills its slot. When clicked, it raises
 * IcCommonUIManager's OnServantSelected with its slot index and role; IcZhenPanel handles that
 * event by opening the selector.
 */
using UnityEngine;

public class IcZhenChange : MonoBehaviour 
{
    [SerializeField] private GameObject m_have;
    [SerializeField] private GameObject m_nohave;
    [SerializeField] private UISprite m_icon;
    [SerializeField] private UISprite m_iconHor;        // 半身像

    private IcRole m_pNowRole;
    private int m_iIndex = -1;

    public void UpdateInfo(IcRole pRole, int iIndex = -1)
    {
        Clear();
        // A negative or omitted index keeps the earlier one, so clearing with UpdateInfo(null)
        // does not lose the slot.
        if (iIndex >= 0)
            m_iIndex = iIndex;

        if (pRole == null)
            return;

        m_pNowRole = pRole;
        m_have.SetActive(true);
        m_nohave.SetActive(false);

        m_icon.spriteName = pRole.IconSprite;

        // 显示半身像
        string sprite = m_pNowRole.IconHorSprite;
        // The half-body sprite is shown only when the role has one; Clear has already hidden it.
        if (m_iconHor != null && false == string.IsNullOrEmpty(sprite))
        {
            m_iconHor.spriteName = sprite;
            m_iconHor.MakePixelPerfect();
            m_iconHor.enabled = true;
        }
    }

    private void Clear()
    {
        m_pNowRole = null;
        m_nohave.SetActive(true);
        m_have.SetActive(false);
        m_iconHor.enabled = false;
    }

    private void OnClick()
    {
        if (!CGameWorld.CanClick)
        {
            return;
        }
        if (IcCommonUIManager.Instance.OnServantSelected != null)
            IcCommonUIManager.Instance.OnServantSelected.Invoke(m_iIndex, m_pNowRole);

        if (null != IcNewGuideManagerUI.Instance)
        {
            IcNewGuideManagerUI.Instance.HandleGuild();
        }
    }
}
