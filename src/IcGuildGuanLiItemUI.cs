/*
 * Shows one row of a pending request list. SetInfo stores a stGuildRequestData and fills in the
 * icon, name and level. The row's two buttons send an allow or a refuse request for the stored
 * data. DataId copies the request's m_iDataId so that IcGuildGuanLiUI can find and remove the row.
 */
using System;
using UnityEngine;

using System.Net.Sockets;
using Object = UnityEngine.Object;

public class IcGuildGuanLiItemUI : MonoBehaviour
{
    private enum Button_Type
    {
        BT_Sure,
        BT_Refuse,
        BT_Max
    }

    private const int MAX_BUTTON_NUM = 2;

    [SerializeField]
    private UISprite m_roleIcon;
    [SerializeField]
    private UILabel m_roleName;
    [SerializeField]
    private UILabel m_roleLvl;

    /// <summary>
    /// Stays null until SetInfo receives non-null data, and clicks do nothing while it is null.
    /// </summary>
    private stGuildRequestData m_data;

    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];

    void Start()
    {
        InitButtons();
    }

    private void InitButtons()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
            if (m_allButtons[i] != null)
            {
                // The array index is the click index, so element 0 allows the request and element
                // 1 refuses it.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButtonEvent;
            }
        }
    }

    void OnDestroy()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButtonEvent;
            }
        }
    }

    private void TriggerButtonEvent(GameObject go, int index)
    {
        if (m_data == null)
        {
            return;
        }
        Button_Type eType = (Button_Type)index;
        switch (eType)
        {
            case Button_Type.BT_Sure:
                CGameWorld.GetGuildDataManage().RequestAllowAddGuild(m_data);
                break;
            case Button_Type.BT_Refuse:
            // Any index other than BT_Sure sends a refuse request.
            default:
                CGameWorld.GetGuildDataManage().RequestRefuseAddGuild(m_data);
                break;
        }
    }

    private string RoleIcon
    {
        set
        {
            if (m_roleIcon != null)
            {
                m_roleIcon.spriteName = value;
            }
        }
    }

    private string RoleName
    {
        set
        {
            if (m_roleName != null)
            {
                m_roleName.text = value;
            }
        }
    }

    private string RoleLvl
    {
        set
        {
            if (m_roleLvl != null)
            {
                m_roleLvl.text = value;
            }
        }
    }

    public void SetInfo(stGuildRequestData pData)
    {
        m_data = pData;
        // m_data is replaced even when pData is null. The labels and DataId then keep their old
        // values, but the buttons stop acting.
        if (pData == null)
        {
            return;
        }
        DataId = pData.m_iDataId;
        // The sprite name is the numeric m_iTypeId as text; for example, type 12 selects the
        // sprite "12".
        RoleIcon = pData.m_iTypeId.ToString();
        RoleName = pData.m_iName;
        RoleLvl = pData.m_iLevel.ToString();
    }

    public int DataId{get;set;}
}
