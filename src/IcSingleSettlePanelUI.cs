/*
 * Shows a settlement screen with one reward slot for the contribution stored in the UI data
 * manager's LuanZhangGongXianNum. Its return button leads back to the city and reopens the guild
 * panel on its melee view.
 */
using UnityEngine;

/// <summary>
/// 单人结算界面
/// </summary>
public class IcSingleSettlePanelUI : MonoBehaviour {

    [SerializeField]
    private GameObject m_returnButton;

    [SerializeField]
    private GameObject m_slotParent;                    //奖励父节点

    [SerializeField]
    private GameObject m_slotPrefab;                    //奖励prefab

	void Start () 
    {
        InitButtons();

        InitInfos();
	}

    void InitButtons()
    {
        if (m_returnButton != null)
        {
            UIEventListener.Get(m_returnButton, -1).onClick += TriggerRetrunButton;
        }
    }

    void OnDestroy()
    {
        if (m_returnButton != null)
        {
            UIEventListener.Get(m_returnButton, -1).onClick -= TriggerRetrunButton;
        }
    }

    void TriggerRetrunButton(GameObject go)
    {
        // Besides returning to the city, it marks myguildpanel to reopen and zeroes the stored
        // contribution, which InitInfos has already shown. It also sets gotoTarget so
        // IcMyGuildPanelManage.InitTriggers opens the melee view.
        CGameWorld.GetSceneManager().ReturnToCity();

        IcCommonUIManager.Instance.FightDeadChoose = "myguildpanel";
        IcCommonUIManager.Instance.FightDeadChooseEnable = true;
        CGameWorld.GetUIDataManager().LuanZhangGongXianNum = 0;

        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_Guild_LuanZhan;
    }

    /// <summary>
    /// 贡献度展示
    /// </summary>
    void InitInfos()
    {
        if (m_slotParent == null || m_slotPrefab == null)
        {
            return;
        }

        // Adds one slot showing the contribution amount, with IsEnable cleared so it is
        // display-only.
        GameObject go = CUtil.AddChild(m_slotParent, m_slotPrefab);

        IcSlot slot = go.GetComponent<IcSlot>();
        if (slot != null)
        {
            slot.SetAwardSlot(EAwardType.eAward_GongXian, CGameWorld.GetUIDataManager().LuanZhangGongXianNum, true);

            slot.IsEnable = false;
        }
    }

}
