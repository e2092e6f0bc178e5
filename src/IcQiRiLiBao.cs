/*
 * Holds the three gift rows and refreshes each one with its 0-based day index. While alive, it
 * listens for slot selections from IcCommonUIManager and opens the attribute panel for a selected
 * role.
 */
using System;
using UnityEngine;

public class IcQiRiLiBao : MonoBehaviour
{
    [SerializeField]
    private IcQiRiLiBaoItem[] m_allItems = new IcQiRiLiBaoItem[3];		//三天礼包

    void Start()
    {
        // Subscribed here and removed in OnDestroy, so the handler goes away with this panel.
        IcCommonUIManager.Instance.OnSlotSelected += OnSlotSelectedEvent;
    }

    void OnDestroy()
    {
        IcCommonUIManager.Instance.OnSlotSelected -= OnSlotSelectedEvent;
    }

    public void UpdateInfo()
    {
        for (int i = 0; i < 3; ++i)
        {
            if (null != m_allItems[i])
            {
                m_allItems[i].UpdateInfo(i);
            }
        }
    }

	//选中角色头像之后的执行
    void OnSlotSelectedEvent(GameObject go, System.Object pObj)
    {
        // Payloads that are not an IcRoleInfo are ignored.
        IcRoleInfo pRole = pObj as IcRoleInfo;
        if (pRole == null)
        {
            return;
        }

        // The material struct tells the UI data manager which panel to close and which one to
        // open.
        stMaterialStruct pStruct = stMaterialStruct.Default;
        pStruct.strClosePanel = "QiRiActivity";
        pStruct.strDesPanel = "attributepanel";
        CGameWorld.GetUIDataManager().MatStruct = pStruct;

        CBaseCreature pBase = new CBaseCreature();
        pBase.Init(pRole);
        CGameWorld.GetUIDataManager().SelectCreature = pBase;
        IcCommonUIManager.Instance.ShowWindow("attributepanel", EWindowOpenType.EWT_None);

        IcCommonUIManager.Instance.SetWindow("QiRiActivity", false);
    }
}
