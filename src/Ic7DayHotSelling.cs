/*
 * Two shortcut buttons in the seven-day window that close it and open the charge panel, each
 * pointing the panel at a different section through gotoTarget.
 */
using UnityEngine;

public class Ic7DayHotSelling : MonoBehaviour
{
    [SerializeField]
    GameObject m_chengzhangGo;
    [SerializeField]
    GameObject m_yuekaGo;

    void Start()
    {
        if (null != m_chengzhangGo)
        {
            UIEventListener.Get(m_chengzhangGo).onClick = OnClickGotoChengzhang;
        }

        if (null != m_yuekaGo)
        {
            UIEventListener.Get(m_yuekaGo).onClick = OnClickGotoYueka;
        }
    }

    void OnClickGotoChengzhang(GameObject go)
    {
        // Only this button checks that the charge feature is open; otherwise a wait message is
        // shown and the window stays.
        if(!IcOpActivityManager.IsOpenUI(EActivityUIType.EOpenChongZhi))
        {
            IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
            return;
        }

        // The seven-day window is removed before the map window is set and the charge panel is
        // shown.
        IcCommonUIManager.Instance.DeleteWindow("QiRiActivity");

        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("chargepanel", EWindowOpenType.EWT_LeftUp, false);
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_FuLi;
    }

    void OnClickGotoYueka(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow("QiRiActivity");

        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("chargepanel", EWindowOpenType.EWT_LeftUp, false);
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_YueKa;        
    }
}
