/*
 * Builds the aide panel: four category buttons, each filling a scrollable list with IcAideItemUI
 * items for that category, while a highlight sprite moves onto the chosen button. Start wires the
 * buttons and selects EAT_ViaExp, so a list is shown as soon as the panel opens. Click handlers
 * added with += in InitButtons are removed in OnDestroy using the same object and index.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcAidePanelManager : MonoBehaviour 
{

    [SerializeField]
    GameObject m_closeButton;
    [SerializeField]
    UILabel m_bgtile;
    [SerializeField]
    UISprite m_buttonEffect;
    [SerializeField]
    GameObject m_categoryParent;
    [SerializeField]
    GameObject m_aidePrefab;
    [SerializeField]
    UIGrid m_grid;

    /// <summary>
    /// Each slot's index equals its EAideType value and the category number passed to
    /// GetCategoryAides.
    /// </summary>
    private const int MAX_AIDE_NUM = 4;
    [SerializeField]
    GameObject[] m_allAides = new GameObject[MAX_AIDE_NUM];

    void Start () 
    {
        InitButtons();
        // The experience category is selected by default, using its enum value as the slot index.
        GameObject btn = m_allAides[(int)EAideType.EAT_ViaExp];
        if (btn != null)
        {
            TriggerButtons(btn, ((int)EAideType.EAT_ViaExp));
        }

    }

    void InitButtons()
    {
        for (int i = 0; i < MAX_AIDE_NUM; i++)
        {
            if(m_allAides[i] != null)
            {
                // The index given here comes back as iIndex in TriggerButtons.
                UIEventListener.Get(m_allAides[i], i).onClickIndex += TriggerButtons;
            }
        }

        if(m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = TriggerCloseButton;
        }
    }


    void OnDestroy()
    {
        for (int i = 0; i < MAX_AIDE_NUM; i++)
        {
            if (m_allAides[i] != null)
            {
                // Same object and index as at registration, so the same handler is removed.
                UIEventListener.Get(m_allAides[i], i).onClickIndex -= TriggerButtons;
            }
        }
    }

    void TriggerButtons(GameObject go , int iIndex)
    {
        EAideType type = (EAideType)iIndex;

        switch (type)
        {
            case EAideType.EAT_ViaExp:
                m_bgtile.text = "Gain XP";
                break;
            case EAideType.EAT_ViaFight:
                m_bgtile.text = "Gain BP";
                break;
            case EAideType.EAT_ViaGold:
                m_bgtile.text = "Gain Gold";
                break;
            case EAideType.EAT_ViaEquip:
                m_bgtile.text = "Gain Equip";
                break;
            default:
                break;
        }

        SetEffect(iIndex);
        SetCategoryInfo(iIndex);
    }

    void SetEffect(int iIndex)
    {
        GameObject go = m_allAides[iIndex];
        if(go != null && m_buttonEffect != null)
        {
            // Reparents the highlight to the chosen button and sets its local position to zero, so
            // it sits on that button.
            m_buttonEffect.cachedTransform.parent = go.transform;
            m_buttonEffect.cachedTransform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// 设置分支的信息
    /// </summary>
    /// <param name="iIndex"></param>
    void SetCategoryInfo(int iIndex)
    {
        if(m_categoryParent == null || m_aidePrefab == null)
        {
            return;
        }

        // Only 0 to 3 are accepted; any other index leaves the current list unchanged.
        if(iIndex < 0 || iIndex >= MAX_AIDE_NUM)
        {
            return;
        }

        //删除孩子
        CUtil.DeleteAllChildren(m_categoryParent);
        UIDraggablePanel draggablePanel = m_categoryParent.GetComponent<UIDraggablePanel>();
        if(draggablePanel != null)
        {
            draggablePanel.ResetRelative();
        }

        List<stAideInfo> lstInfo = CGameWorld.GetItemManager().GetCategoryAides(iIndex);
        int iSize = lstInfo.Count;
        for (int i = 0; i < iSize; i++)
        {
            IcAideItemUI aideui = CUtil.AddChild(m_categoryParent, m_aidePrefab).GetComponent<IcAideItemUI>();
            if(aideui != null)
            {
                aideui.SetInfo(lstInfo[i]);
            }
        }

        if (m_grid != null)
        {
            // Lays out the grid once, after every item has been added.
            m_grid.Reposition();
        }

    }

    void TriggerCloseButton(GameObject go)
    {
        // Closes the panel, restores the map window, then lets the guide manager handle its
        // current step.
        IcCommonUIManager.Instance.DeleteWindow("aidepanel");
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);

        if (IcNewGuideManagerUI.Instance != null)
        {
            IcNewGuideManagerUI.Instance.HandleGuild();
        }
    }



}
