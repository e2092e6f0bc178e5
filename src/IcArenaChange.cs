/*
 * Shows one role as a scaled, disabled slot, or the empty state when no role is given. On click it
 * passes its index and role to the common UI's servant selection.
 */
using UnityEngine;

public class IcArenaChange : MonoBehaviour
{
    [SerializeField]
    private GameObject m_have;

    [SerializeField]
    private GameObject m_nohave;

    [SerializeField]
    private GameObject m_templateSlot;

    private IcRole  m_pNowRole;
    private int     m_iIndex = -1;

    public IcArenaChange() { }

    public void UpdateInfo(IcRole pRole, int iIndex = -1)
    {
        // Clear runs first, so a null role leaves the empty state with no role, but the index is
        // still updated.
        Clear();
        m_iIndex = iIndex;
        if (pRole == null)
        {
            return;
        }
        m_pNowRole = pRole;
        m_have.SetActive(true);
        m_nohave.SetActive(false);
        IcSlot pSlot = CUtil.AddChild(m_have, m_templateSlot).GetComponent<IcSlot>();
        if (null != pSlot)
        {
            pSlot.ServedObj = pRole;
            pSlot.IsEnable = false;
            pSlot.SetScale(0.8f);
        }
    }

    private void Clear()
    {
        m_pNowRole = null;
        m_nohave.SetActive(true);
        m_have.SetActive(false);
        CUtil.DeleteAllChildren(m_have);
    }

    private void OnClick()
    {
        // The click passes m_pNowRole even when it is null.
        if (!CGameWorld.CanClick)
        {
            return;
        }
        IcCommonUIManager.Instance.OnServantSelected(m_iIndex, m_pNowRole);
    }

    public int GetZhanLi()
    {
        // An empty slot returns 0.
        if(m_pNowRole == null)
            return 0;
        return m_pNowRole.GetZhanLi();
    }

    public bool IsSameRole(IcRole pRole)
    {
        // Reference comparison; with no role shown, a null argument also matches.
        return pRole == m_pNowRole;
    }

    public IcRole GetRole()
    {
        return m_pNowRole;
    }
}
