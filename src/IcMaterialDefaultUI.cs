/*
 * Popup that explains a missing material and offers up to two ways to get it. SetMaterialDeafault
 * loads the record for an id, shows its tip and lays out the activity and mall buttons; pressing
 * either hides the calling panel, opens a destination chosen by the id stored in the record, and
 * destroys the popup. Both buttons feed one switch, so activity and mall ids share one numbering.
 */
using System;
using UnityEngine;

/// <summary>
/// 材料不足时提示界面
/// </summary>
public class IcMaterialDefaultUI : MonoBehaviour 
{
    [SerializeField]
    private UILabel m_tip;                                          //提示显示

    private stMaterialDefault m_pInfo;                              //材料不足的信息

    [SerializeField]
    private GameObject m_activityButton;                            //活动按钮
    
    [SerializeField]
    private GameObject m_mallButton;                                //商城按钮

    [SerializeField]
    private GameObject m_closeButton;                               //关闭按钮

    /// <summary>
    /// Window name of the panel that opened the popup; it is hidden on a button press and recorded
    /// as the panel to close.
    /// </summary>
    private string m_currectPanel = string.Empty;                   //当前界面

    /// <summary>
    /// Button positions: center when one button shows, left and right when both do.
    /// </summary>
    private UnityEngine.Vector3 m_centerVector = new Vector3(0.0f, -40.0f, 0.0f);
    private UnityEngine.Vector3 m_leftVector = new Vector3(-110.0f, -40.0f, 0.0f);
    private UnityEngine.Vector3 m_rightVector = new Vector3(110.0f, -40.0f, 0.0f);

	// Use this for initialization
	void Start () 
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnTriggerCloseButton;
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    private string Tip
    {
        set
        {
            if (m_tip != null)
            {
                m_tip.text = value;
            }
        }
    }

    public void SetMaterialDeafault(int id, string currectPanel)
    {
        stMaterialDefault info = CGameWorld.GetItemManager().GetMaterialDefault(id);

        m_pInfo = info;

        m_currectPanel = currectPanel;

        // SetButton reads m_pInfo, so the record is stored before the layout runs.
        Tip = info.m_iTip;

        SetButton();
    }

    private void SetButton()
    {
        // Without both buttons nothing is wired or laid out. An id above -1 shows its button:
        // activity 2 with mall 0 places them at x -110 and 110, while a single valid id centers
        // its button at x 0.
        if (m_activityButton == null || m_mallButton == null)
        {
            return;
        }

        // Start wires only the close button, so the activity and mall buttons respond only after
        // this call.
        UIEventListener.Get(m_activityButton).onClick = OnTriggerActivityButton;

        UIEventListener.Get(m_mallButton).onClick = OnTriggerMallButton;

        if (m_pInfo.m_iActivityId > -1)
        {
            m_activityButton.SetActive(true);

            if (m_pInfo.m_iMallId > -1)
            {
                m_mallButton.SetActive(true);

                m_activityButton.transform.localPosition = m_leftVector;

                m_mallButton.transform.localPosition = m_rightVector;
            }
            else
            {
                m_mallButton.SetActive(false);

                m_activityButton.transform.localPosition = m_centerVector;
            }
        }
        else
        {
            m_activityButton.SetActive(false);

            if (m_pInfo.m_iMallId > -1)
            {
                m_mallButton.SetActive(true);

                m_mallButton.transform.localPosition = m_centerVector;
            }
            else
            {
                m_mallButton.SetActive(false);
            }
        }
    }

    private void OnTriggerActivityButton(GameObject go)
    {
        onTriggerButton(m_pInfo.m_iActivityId);
    }

    private void OnTriggerMallButton(GameObject go)
    {
        onTriggerButton(m_pInfo.m_iMallId);
    }

    private void onTriggerButton(int index)
    {
        // The calling panel is hidden before the switch runs, even for an id that matches no case;
        // the world map also gets its own Close.
        IcCommonUIManager.Instance.SetWindow(m_currectPanel, false);
        if ("worldmapui" == m_currectPanel)
        {
            IcWorldMap.instance.Close();
        }

        // Cases that record a destination store this struct, with the calling panel as the one to
        // close, in the UI data manager; case 1 opens the equip panel without storing it, and
        // unknown ids open nothing.
        stMaterialStruct pStruct = stMaterialStruct.Default;

        pStruct.strClosePanel = m_currectPanel;
        switch (index)
        {
            case 0:
                IcCommonUIManager.Instance.ShowWindow("shoppanel", EWindowOpenType.EWT_None, false);

                pStruct.strDesPanel = "shoppanel";

                CGameWorld.GetUIDataManager().MatStruct = pStruct;
                break;
            case 1:
                IcCommonUIManager.Instance.ShowWindow("equippanel", EWindowOpenType.EWT_None, false);
                break;
            case 2:
                IcCommonUIManager.Instance.OpenWorldMap("worldmapui");

                pStruct.strDesPanel = "worldmapui";

                CGameWorld.GetUIDataManager().MatStruct = pStruct;
                break;
            case 3:
                IcCommonUIManager.Instance.ShowWindow("libaopanel", EWindowOpenType.EWT_None, false);
                // Cases 3 and 8 also set gotoTarget for the window they open.
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_HuoYue;

                pStruct.strDesPanel = "libaopanel";

                CGameWorld.GetUIDataManager().MatStruct = pStruct;
                break;
            case 4:
                IcCommonUIManager.Instance.ShowWindow("lotterypanel", EWindowOpenType.EWT_None, false);

                pStruct.strDesPanel = "lotterypanel";

                CGameWorld.GetUIDataManager().MatStruct = pStruct;
                break;
            case 5:
                // Cases 5, 6, 7 and 9 start the activity coroutine with 0, 3, 4 and 1 instead of
                // opening a window directly.
                CGameWorld.GetCoroutineManager().StartCoroutine(IcCommonUIManager.Instance.ActivityMaterialDefaultCoroutine(0));

                pStruct.strDesPanel = "activitypanel";

                CGameWorld.GetUIDataManager().MatStruct = pStruct;
                break;
            case 8:
                IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None, false);
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ActivityShiLian;

                pStruct.strDesPanel = "activitypanel";

                CGameWorld.GetUIDataManager().MatStruct = pStruct;
                break;
            case 6:
                CGameWorld.GetCoroutineManager().StartCoroutine(IcCommonUIManager.Instance.ActivityMaterialDefaultCoroutine(3));

                pStruct.strDesPanel = "activitypanel";

                CGameWorld.GetUIDataManager().MatStruct = pStruct;
                break;
            case 7:
                CGameWorld.GetCoroutineManager().StartCoroutine(IcCommonUIManager.Instance.ActivityMaterialDefaultCoroutine(4));

                pStruct.strDesPanel = "activitypanel";

                CGameWorld.GetUIDataManager().MatStruct = pStruct;
                break;

            case 9:
                CGameWorld.GetCoroutineManager().StartCoroutine(IcCommonUIManager.Instance.ActivityMaterialDefaultCoroutine(1));

                pStruct.strDesPanel = "activitypanel";

                CGameWorld.GetUIDataManager().MatStruct = pStruct;
                break;
            default:
                break;
        }

        // The popup destroys itself after every button press, whatever the id.
        OnTriggerCloseButton(null);
    }

    private void OnTriggerCloseButton(GameObject go)
    {
        UnityEngine.Object.Destroy(gameObject);
    }
}
