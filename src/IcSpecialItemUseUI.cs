/*
 * Lists the main role's servants, minus the one matching the role's own servant type, as
 * IcSpecialItemChildUseUI rows, and hands each row the experience item. UpdateServantData rebuilds
 * the list and rows for a given item. UpdateServantExp refreshes the level and bar of every
 * existing row, and closing destroys the panel and asks the equipment manager to refresh.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 魂珠经验补充
/// </summary>
public class IcSpecialItemUseUI : MonoBehaviour
{
    private List<IcRole> m_servantList;

    [SerializeField]
    private GameObject m_servantParent;
    [SerializeField]
    private GameObject m_servantPrefab;
    [SerializeField]
    private GameObject m_closeButton;

    // Use this for initialization
	private void Start () 
    {
        InitButton();
	}

    private void InitData(CIsObject cobj)
    { 
        m_servantList = CGameWorld.MainRole().GetServantList(true, false);
        GetServantsExceptOwn(m_servantList);
        // An empty list only logs an error; InitList still runs and builds no rows.
        if (m_servantList.Count < 1)
        {
            IcLog.LogError("m_servantList Count is 0!");
        }
        InitList(cobj);
    }

    /// <summary>
    /// Removes only the first servant whose type id equals the role's servant type, then stops; the
    /// list is changed in place.
    /// </summary>
    private void GetServantsExceptOwn(List<IcRole> list)
    {
        if (null == list)
        {
            return;
        }
        for (int i = 0; i < list.Count; ++i)                        //排除自身的魂珠
        {
            if (CGameWorld.MainRole().GetServantTypeId() == list[i].GetTypeId())
            {
                list.RemoveAt(i);
                return;
            }
        }
    }

    public void UpdateServantData(CIsObject cObj)
    {
        InitData(cObj);
    }
    /// <summary>
    /// Deletes existing rows before adding new ones, then repositions the grid so the rows are laid
    /// out.
    /// </summary>
    private void InitList(CIsObject cObj)
    {
        if (null == m_servantList)
        {
            return;
        }
        if (null == m_servantParent || null == m_servantPrefab)
        {
            return;
        }     
        CUtil.DeleteAllChildren(m_servantParent);

        for (int i = 0; i < m_servantList.Count; ++i)
        {
            GameObject go = CUtil.AddChild(m_servantParent, m_servantPrefab);
            go.name = m_servantList[i].GetName();
            IcSpecialItemChildUseUI childUI = go.GetComponent<IcSpecialItemChildUseUI>();
            if (null != childUI)
            {
                childUI.InitData(m_servantList[i], cObj);
            }

        }
        UIGrid oGrid = m_servantParent.GetComponent<UIGrid>();
        if (oGrid != null)
        {
            oGrid.Reposition();
        }
    }
    public void UpdateServantExp()
    {
        if (null == m_servantParent)
        {
            return;
        }
        foreach (IcSpecialItemChildUseUI iter in m_servantParent.GetComponentsInChildren<IcSpecialItemChildUseUI>())
        {
            iter.UpdateServantExp();
        }
    }

    private void InitButton()
    {
        if (null != m_closeButton)
        {
            UIEventListener.Get(m_closeButton, -1).onClick = TriggerCloseButton;
        }
    }

    /// <summary>
    /// Unity defers Destroy to the end of the frame, so the refresh call after it still runs.
    /// </summary>
    private void TriggerCloseButton(GameObject go)
    {
        CUtil.Destroy(gameObject);
        if (null != IcCommonUIManager.Instance.HeroEquipManage)
        {
            IcCommonUIManager.Instance.HeroEquipManage.RefreshUseExpItem();
        }
    }
}
