/*
 * Registers a click handler on its one serialized button in Start, and that handler asks the scene
 * manager to change to map server 2008. If no button is assigned, nothing is registered.
 */
using UnityEngine;

public class IcActivityBaoXiangUI : MonoBehaviour 
{
    [SerializeField]
    private GameObject m_baoXiangTiaoZhanButton;

    void Start()
    {
        InitBaoXiangActivityButton();
    }

    void InitBaoXiangActivityButton()
    {
        if (m_baoXiangTiaoZhanButton != null)
        {
            UIEventListener.Get(m_baoXiangTiaoZhanButton).onClick=TriggerBaoXiangActivityTiaoZhanButton;
        }
    }

    void TriggerBaoXiangActivityTiaoZhanButton(GameObject go)
    {
        CGameWorld.GetSceneManager().ChangeToMapServer(2008);
    }
}
