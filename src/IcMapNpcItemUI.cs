/*
 * A map list entry for either the player or an NPC, chosen by SetPlayerData or SetRole through
 * m_roleIndex. An NPC entry shows a name and a task indicator icon. Update refreshes the icon from
 * the NPC task manager by type id, at most every 0.5 seconds. Clicking an NPC entry runs the
 * fighting role to the NPC's position and marks the entry as selected in the parent map panel. A
 * player entry only shows a name; its clicks and updates do nothing.
 */
using UnityEngine;

/// <summary>
/// 地图上Npc显示的列表按钮
/// </summary>
public class IcMapNpcItemUI : MonoBehaviour
{
    private const int PLAYER_ROLE = 0;
    private const int NPC_ROLE = 1;

    /// <summary>
    /// Stays -1 until a setter runs; -1 matches neither kind, so Update and OnClick do nothing.
    /// </summary>
    private int m_roleIndex = -1;
    private IcRole m_player;
    private IcNpcListData m_data;
    private IcMapPanelManager m_mapManager;

    [SerializeField]
    private UILabel m_name;
    /// <summary>
    /// Indicator passed in by SetRole. ShowTaskIcon applies it after a yield, and Update overwrites
    /// it with fresh values later.
    /// </summary>
    private eIndictor m_indictor;
    
    [SerializeField]
    private UISprite m_icon;
    /// <summary>
    /// Paces the task icon refresh to every 0.5 seconds.
    /// </summary>
    private IcRegulator m_iconRegulator;
    private IcTaskForNpc taskForNpc;

    public void SetPlayerData(IcRole role)
    {
        m_player = role;
        m_roleIndex = PLAYER_ROLE;
        SetPlayerInfo();
    }

    public void SetRole(IcNpcListData data, eIndictor indictor)
    {
        m_roleIndex = NPC_ROLE;
        m_data = data;
        m_indictor = indictor;
        SetInfo();
    }

    // Use this for initialization
    private void Start()
    {
        m_mapManager = CUtil.FindInParents<IcMapPanelManager>(gameObject);
        taskForNpc = CGameWorld.GetUIManager().GetNpcTaskManage();
        if (null != m_icon)
        {
            // The icon stays hidden until an indicator is applied.
            m_icon.enabled = false;
        }
        m_iconRegulator = new IcRegulator(0.5f);
    }

    private string RoleName
    {
        set
        {
            if (null != m_name)
            {
                m_name.text = value;
            }
        }
    }

    private Transform RoleNameTrs
    {
        get
        {
            if (null != m_name)
            {
                return m_name.cachedTransform;
            }
            return null;
        }
    }

    private eIndictor RoleTaskIcon
    {
        set
        {
            if (null != m_icon)
            {
                // The indicator is stored only when an icon exists.
                m_indictor = value;
                m_icon.enabled = true;
                m_icon.MakePixelPerfect();

                switch (m_indictor)
                {
                    case eIndictor.Question:
                        m_icon.spriteName = "city_icon_has";
                        break;
                    case eIndictor.Question_Gray:
                        m_icon.spriteName = "city_dialog_icon_notaccess";
                        break;
                    case eIndictor.Exclamation:
                        m_icon.spriteName = "city_icon_none";
                        break;
                    case eIndictor.Exclamation_Gray:
                        m_icon.spriteName = "Exclamation_Gray";
                        break;
                    // Any indicator not listed above hides the icon.
                    default:
                        m_icon.enabled = false;
                        break;
                }
            }
        }
    }

    private void SetPlayerInfo()
    {
        if (m_player != null)
        {
            // Other players are shown by QualityName, and the fighting role itself by its plain
            // name.
            if (m_player.GetId() != CGameWorld.FightRole().GetId())
            {
                RoleName = m_player.QualityName;
            }
            else
            {
                RoleName = m_player.GetName();
            }
        }
    }

    private Vector3 RoleTaskIconV3
    {
        set
        {
            if (null != m_icon)
            {
                m_icon.cachedTransform.localPosition = value;
            }
        }
    }

    public void SetInfo()
    {
        if (m_data == null)
        {
            return;
        }

        IcRoleInfo role = m_data.role;
        if (role != null)
        {
            RoleName = role.GetName();
            // The icon is set through a coroutine, not directly, so it is applied after this call
            // returns.
            StartCoroutine("ShowTaskIcon");
        }
    }

    private System.Collections.IEnumerator ShowTaskIcon()
    {
        // A zero-second wait still suspends the coroutine, so the icon is applied on a later
        // frame.
        yield return new WaitForSeconds(0.0f);

        // The icon is applied only when a name label exists.
        if (null != RoleNameTrs)
        {
            RoleTaskIcon = m_indictor;
        }
    }

    /// <summary>
    /// 点击出发Npc的TypeId
    /// </summary>
    private void OnClick()
    {
        if (m_roleIndex == NPC_ROLE)
        {
            Vector3 pos = m_data.position;
            CGameWorld.FightRole().RunTo(pos, true, false);

            if (m_mapManager == null)
            {
                // The parent map panel lookup is retried here in case it was not found in Start.
                m_mapManager = CUtil.FindInParents<IcMapPanelManager>(gameObject);
            }
            m_mapManager.SetListSelect(transform);
        }
    }

    private void Update()
    {
        if (m_roleIndex != NPC_ROLE)
        {
            return;
        }

        // 每过0.5秒更新下任务图标
        if (m_iconRegulator != null && m_iconRegulator.IsReady())
        {
            if (m_data != null && m_data.role != null && taskForNpc != null)
            {
                // The refresh is keyed by the NPC's type id, so entries that share a type id show
                // the same indicator.
                RoleTaskIcon = taskForNpc.GetIndictorByTypeId(m_data.role.GetTypeId());
            }
        }
    }
}
