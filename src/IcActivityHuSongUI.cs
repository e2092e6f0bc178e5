/*
 * Wires one challenge button that enters map MAP_TIAOZHAN_ID. It uses ChangeToMapServer when
 * CGameWorld reports the game online, and the local ChangeToMap otherwise. Start registers the
 * click handler only if the button is assigned.
 */
using UnityEngine;


public class IcActivityHuSongUI : MonoBehaviour 
{
    private const int MAP_TIAOZHAN_ID = 2003;  //商队押送地图ID

    [SerializeField]
    private GameObject m_tiaoZhanButton;      

	void Start () 
    {
        InitButton();
	}

    /// <summary>
    /// 初始化按钮
    /// </summary>
    void InitButton()
    {
        if (m_tiaoZhanButton != null)
        {
            UIEventListener.Get(m_tiaoZhanButton).onClick = OnTriggerTiaoZhanButton;
        }
    }

    void OnTriggerTiaoZhanButton(GameObject go)
    {
        if (CGameWorld.IsGameOnline())
        {
            CGameWorld.GetSceneManager().ChangeToMapServer(MAP_TIAOZHAN_ID);
        }
        else
        {
            CGameWorld.GetSceneManager().ChangeToMap(MAP_TIAOZHAN_ID);
        }
    }
}
