/*
 * Builds a vertical list of servant slots from the main role's servants and moves one shared
 * marker sprite to show the selected slot. m_list, m_servantObjs and m_servantRoles are parallel
 * by index. InitServantList fills all three. SetNewRole destroys one slot and nulls its entries
 * while m_list keeps its length, and RefreshUseExpItem rebinds roles to the remaining slots.
 * SelIndex ties them together: the SetClickEffect overloads place the marker under a slot, and
 * SetNewRole uses GetNewIndex to pick the next slot to hand to the hero UI manager.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcFightServantUI : MonoBehaviour
{
    [SerializeField]
    private GameObject m_servants;                       // 随从存放处   
    [SerializeField]
    private GameObject m_templateSlot;                   // 随从图标模板
    [SerializeField]
    private UISprite m_servantSprite;                    // 带出战标记的图片      
    private int m_selIndex = 0;                          // 当前选中的索引
    private int m_newIndex = 0;
    public GameObject[] m_servantObjs;                 // 随从对象数组
    private IcRole[] m_servantRoles;

    private List<IcRole> m_list = new List<IcRole>();

    public void InitServant(int iLvl = 0)
    {
        m_list = GetNewList(iLvl);
        InitServantList(null);
    }

    private List<IcRole> GetNewList(int iLvl)
    {
        IcPlayer icPlayer = CGameWorld.MainRole();
        List<IcRole> list = new List<IcRole>();
        list = icPlayer.GetServantListByLvl(iLvl);
        return list;
    }

    /// <summary>
    /// Linear search of all the main role's servants by id; it returns the first match in role, or
    /// null and false.
    /// </summary>
    private bool IsExistServant(CBaseCreature creature, out IcRole role)
    {
        role = null;
        Dictionary<long, IcRole> servants = CGameWorld.MainRole().GetAllServant();
        foreach (IcRole rol in servants.Values)
        {
            if (creature.GetId() == rol.GetId())
            {
                role = rol;
                return true;
            }
        }

        return false;
    }

    public int SelIndex
    {
        get { return m_selIndex; }
        set { m_selIndex = value; }
    }

    /// <summary>
    /// A null argument keeps the current m_list, so InitServant can fill it first and then call
    /// this.
    /// </summary>
    public void InitServantList(List<IcRole> list)
    {
        if (list != null)
        {
            m_list = list;
        }

        if (m_templateSlot == null ||m_servantSprite == null)
        {
            return;
        }

        if (null != m_servants)
        {
            CUtil.DeleteAllChildren(m_servants);
        }
        // The marker is parked at x -1500 until a selection places it under a slot.
        m_servantSprite.cachedTransform.localPosition = new Vector3(-1500, 0, 0);
        m_servantObjs = new GameObject[m_list.Count];
        m_servantRoles = new IcRole[m_list.Count];
        for (int i = 0; i < m_list.Count; ++i)
        {
            GameObject slot = CUtil.AddChild(m_servants, m_templateSlot);        
            // Slots are stacked 103 units apart downward, so slot 2 sits at y -206; a UIGrid on
            // m_servants may reposition them afterward.
            slot.transform.localPosition = new Vector3(0, i * -103, -10);
            m_servantObjs[i] = slot;
            m_servantRoles[i] = m_list[i];
            IcSlot slotComp = slot.GetComponent<IcSlot>();
            if (null != slotComp && m_list[i] != null)
            {
                slotComp.ServedObj = m_list[i];
            }
        }
        // 出战列表重新排列顺序
        UIGrid uiGrid = m_servants.GetComponent<UIGrid>();
        if (uiGrid != null)
        {
            uiGrid.Reposition();
        }

        // An out-of-range SelIndex falls back to the first slot; an empty list places no marker.
        if (SelIndex < 0 || SelIndex >= m_list.Count)
        {
            SelIndex = 0;
        }
        if (m_list.Count > 0)
        {
            SetClickEffect(m_servantObjs[SelIndex], m_list[SelIndex]);
        }
    }

    public virtual void SetClickEffect(GameObject go, IcRole role)
    {
        if (m_servantSprite != null)
        {
            // The marker becomes a child of the slot, sitting at z -10 in front of it. Switching
            // the sprite off and on makes it go through its disable and enable handling again.
            m_servantSprite.cachedTransform.parent = go.transform;
            m_servantSprite.cachedTransform.localPosition = new Vector3(0, 0, -10f);
            m_servantSprite.cachedTransform.localScale = new Vector3(100, 100, 1);
            m_servantSprite.enabled = false;
            m_servantSprite.enabled = true;
        }
    }

    public virtual void SetClickEffect(IcRole role)
    {
        // A null role, or one not found in m_list, selects slot 0.
        SelIndex = 0;
        if (role != null)
        {
            for (int i = 0; i < m_list.Count; i++)
            {
                if (m_list[i].GetId() == role.GetId())
                {
                    SelIndex = i;
                    break;
                }
            }
        }

        // Skips slots already removed by SetNewRole.
        if (SelIndex >= m_servantObjs.Length || m_servantObjs[SelIndex] == null)
        {
            return;
        }

        SetClickEffect(m_servantObjs[SelIndex], role);
    }

    public virtual void UpdateServantUI()
    {
        if (null != m_servantSprite)
        {
            m_servantSprite.cachedTransform.parent = transform;
        }
    }

    void SetReplaceServantPanelShow(bool isShow)
    {
    }

    public virtual void UpdateSelcectRole(IcRole role)
    {   
        if (m_servants != null)
        {
            IcOwnServantControl[] servants = m_servants.GetComponentsInChildren<IcOwnServantControl>();
            foreach (IcOwnServantControl icc in servants)
            {
                // Each matching control moves the marker, so when several match, the marker ends
                // on the last one.
                if (icc.GetRole().GetId() == role.GetId())
                {
                    SetClickEffect(icc.gameObject, role);
                }
            }
        }       
    }

    public void JumpToOtherPanel(string fromPanel, string toPanel)
    {
        IcCommonUIManager.Instance.DeleteWindow(fromPanel);
        IcCommonUIManager.Instance.ShowWindow(toPanel);
    }

    /// <summary>
    /// If role is not in m_list, SelIndex keeps its previous value, and that slot is the one
    /// removed.
    /// </summary>
    public void SetNewRole(IcRole role)
    {
        for (int i = 0; i < m_list.Count; i++)
        {
            if (m_list[i].GetId() == role.GetId())
            {
                SelIndex = i;
                break;
            }
        }

        m_servantSprite.cachedTransform.parent = transform;
        m_servantSprite.cachedTransform.localPosition = new Vector3(1500, 0, 0);
        // DestroyImmediate removes the slot at once, so the Reposition below lays out the grid
        // without it; the arrays keep a null at that index instead of shrinking.
        DestroyImmediate(m_servantObjs[SelIndex]);
        m_servantObjs[SelIndex] = null;
        m_servantRoles[SelIndex] = null;
        
        // 出战列表重新排列顺序
        UIGrid uiGrid = m_servants.GetComponent<UIGrid>();
        if (uiGrid != null)
        {
            uiGrid.Reposition();
        }

        m_newIndex = SelIndex;
        int index = GetNewIndex();
        if (index >= 0)
        {
            if (IcCommonUIManager.Instance.HeroUiManage != null)
            {
                IcCommonUIManager.Instance.HeroUiManage.SetClickSlot(m_servantObjs[index], m_servantRoles[index]);
            }
      
            UIDraggablePanel serDragPanel = m_servants.GetComponent<UIDraggablePanel>();
            if (serDragPanel != null)
            {
                // Sends a press and a release to the draggable panel after the list has lost a
                // slot.
                serDragPanel.Press(true);
                serDragPanel.Press(false);
            }
        }
    }

    /// <summary>
    /// Scans forward from m_newIndex to the first slot still present. Past the end, it restarts one
    /// before SelIndex and sets SelIndex to that index. It keeps stepping back until a slot is
    /// found or the index goes negative, which gives int.MinValue. Example with four slots after
    /// removing index 3: index 3 is null, 4 is past the end, so both become 2 and 2 is returned.
    /// Removing index 1 of four returns 2 while SelIndex stays 1.
    /// </summary>
    private int GetNewIndex()
    {
        if (m_newIndex >= m_list.Count)
        {
            SelIndex = m_newIndex = SelIndex - 1;
            return GetNewIndex();
        }

        if (m_newIndex < 0)
        {
            return int.MinValue;
        }

        if (m_servantObjs[m_newIndex] == null)
        {
            m_newIndex++;
            return GetNewIndex();
        }

        return m_newIndex;
    }

    public void RefreshUseExpItem()
    {
        // Entries of m_servantObjs emptied by SetNewRole are skipped.
        for (int i = 0; i < m_servantObjs.Length; ++i)
        {
            if (m_servantObjs[i] == null)
            {
                continue;
            }
            IcSlot slotComp = m_servantObjs[i].GetComponent<IcSlot>();
            if (null != slotComp && m_servantRoles[i] != null)
            {
                slotComp.ServedObj = m_servantRoles[i];
            }
        }
    }
}
