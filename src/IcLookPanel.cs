/*
 * Shows another player's roster, read from the look-player data. Start fills the servant list from
 * that data's player list and hooks the shared slot-selection event. A selected creature slot is
 * matched back to a role by type id and passed through SetClickEffect into UpdateRole, which
 * stores it in m_NowRole and refreshes the hero card and stat labels. Any other selected object is
 * treated as an item and shown in an info popup for m_NowRole. Closing removes the window, clears
 * the look data, and reopens the first of several known windows still present, or else the map
 * window.
 */
using UnityEngine;

/// <summary>
/// 查看其他玩家信息面板管理
/// </summary>
public class IcLookPanel : IcFightServantUI
{
    /// <summary>
    /// Role whose card and stats are on screen; while it is null, item clicks are ignored.
    /// </summary>
    public IcRole m_NowRole;

    [SerializeField]
    private GameObject m_pCloseButton;

    [SerializeField]
    private IcHeroItemUi m_HeroItem;

    [SerializeField]
    private UILabel m_roleFight;

    [SerializeField]
    private UILabel m_roleAtt;

    [SerializeField]
    private UILabel m_roleDef;

    [SerializeField]
    private UILabel m_roleHp;

    [SerializeField]
    private GameObject m_templateItemInfo;

    [SerializeField]
    private GameObject m_ItemInfoObj;

    // Use this for initialization
    private void Start()
    {
        IcLookPlayerData pLookPlayerData = CGameWorld.GetLookPlayerData();
        InitServantList(pLookPlayerData.GetPlayerList());

        InitButtons();
    }

    /// <summary>
    /// 初始化按钮
    /// </summary>
    private void InitButtons()
    {
        // Subscribed here and removed again in OnDestroy, so the shared UI manager stops calling
        // into this panel once it is destroyed.
        IcCommonUIManager.Instance.OnSlotSelected += OnOperateSelectedSlot;

        UIEventListener.Get(m_pCloseButton).onClick = TriggerMainButton;
    }

    private void OnDestroy()
    {
        IcCommonUIManager.Instance.OnSlotSelected -= OnOperateSelectedSlot;
    }

    /// <summary>
    /// 主ui关闭按钮
    /// </summary>
    /// <param name="go"></param>
    private void TriggerMainButton(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow("lookpanel");
        // The look data is emptied after the window is deleted, so the next panel's Start reads
        // whatever is stored afterwards.
        CGameWorld.GetLookPlayerData().Clear();

        IcUIManager pIcUIManager = CGameWorld.GetUIManager();

        // Windows are checked in a fixed order: guild, then sociality, then city chat. The first
        // one present is shown with a full background. If none is present, only the map window is
        // shown and the background is left unchanged.
        if (pIcUIManager.IsHasWindow("myguildpanel"))
        {
            IcCommonUIManager.Instance.SetWindow("myguildpanel", true);
            IcCommonUIManager.Instance.SetGameBackground(1.0f, true);
        }
        else if (pIcUIManager.IsHasWindow("socialitypanel"))
        {
            IcCommonUIManager.Instance.SetWindow("socialitypanel", true);
            IcCommonUIManager.Instance.SetGameBackground(1.0f, true);
        }
        else if (pIcUIManager.IsHasWindow("citychat"))
        {
            IcCommonUIManager.Instance.SetWindow("citychat", true);
            IcCommonUIManager.Instance.SetGameBackground(1.0f, true);
        }
        else
        {
            IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
        }
    }

    /// <summary>
    /// 更新角色信息
    /// </summary>
    public void UpdateRole(IcRole pRole)
    {
        // A null role is ignored, so the previously shown role and its stats stay on screen.
        if (pRole == null)
        {
            return;
        }

        m_NowRole = pRole;
        UpdateRoleInfo(m_NowRole);
        UpdateRoleAttrInfo();
    }

    /// <summary>
    /// 设置上阵脚下的特效
    /// </summary>
    public override void SetClickEffect(GameObject go, IcRole role)
    {
        base.SetClickEffect(go, role);

        UpdateRole(role);
    }

    /// <summary>
    /// 更新角色信息
    /// </summary>
    private void UpdateRoleInfo(IcRole role)
    {
        if (m_HeroItem != null)
        {
            // The second argument is true only when this role is the same object as the look
            // data's first role.
            m_HeroItem.UpdateRole(role, role == CGameWorld.GetLookPlayerData().GetFirstRole());
        }
    }

    /// <summary>
    /// 响应动作
    /// </summary>
    private void OnOperateSelectedSlot(GameObject go, object pObj)
    {
        if (pObj == null)
        {
            return;
        }

        // A creature is mapped to a role by its type id; a creature with no matching role does
        // nothing.
        if (pObj is CBaseCreature)
        {
            CBaseCreature pBaseCreature = pObj as CBaseCreature;
            if (pBaseCreature != null)
            {
                IcRole role = CGameWorld.GetLookPlayerData().FindRole(pBaseCreature.GetTypeId());
                if (role != null)
                {
                    SetClickEffect(go, role);
                }
            }
        }
        else
        {
            // Anything that is not a creature is cast to CIsObject; a failed cast gives null and
            // OnClickItem returns at once.
            OnClickItem(pObj as CIsObject);
        }
    }

    /// <summary>
    /// These setters write only to labels that are wired, so a missing label is skipped silently.
    /// </summary>
    private string RoleFight
    {
        set
        {
            if (m_roleFight != null)
            {
                m_roleFight.text = value;
            }
        }
    }

    private string RoleAtt
    {
        set
        {
            if (m_roleAtt != null)
            {
                m_roleAtt.text = value;
            }
        }
    }

    private string RoleDef
    {
        set
        {
            if (m_roleDef != null)
            {
                m_roleDef.text = value;
            }
        }
    }

    private string RoleHp
    {
        set
        {
            if (m_roleHp != null)
            {
                m_roleHp.text = value;
            }
        }
    }

    /// <summary>
    /// 更新角色
    /// </summary>
    private void UpdateRoleAttrInfo()
    {
        if (m_NowRole != null)
        {
            // Fighting power comes from LookFightingCapacity rather than from the attribute table
            // used for the other three labels.
            RoleFight = m_NowRole.LookFightingCapacity.ToString();
            // The attack label shows the stored attack value halved; for example, a stored 300 is
            // shown as 150.
            RoleAtt = (m_NowRole.GetAttr(eCreatureAttr.ECA_Att) / 2).ToString();
            RoleDef = m_NowRole.GetAttr(eCreatureAttr.ECA_Def).ToString();
            RoleHp = m_NowRole.GetAttr(eCreatureAttr.ECA_HP).ToString();
        }
    }

    /// <summary>
    /// 点击物品事件
    /// </summary>
    private void OnClickItem(CIsObject pObj)
    {
        if (pObj == null || m_NowRole == null || null == m_ItemInfoObj)
        {
            return;
        }

        // Any earlier popup is deleted first, so at most one item info panel is open under
        // m_ItemInfoObj.
        CUtil.DeleteAllChildren(m_ItemInfoObj);
        IcEquipItemInfoUi pInfo = CUtil.AddChild(m_ItemInfoObj, m_templateItemInfo).GetComponent<IcEquipItemInfoUi>();
        if (pInfo != null)
        {
            // The popup receives the clicked item together with the role currently shown.
            pInfo.InitData(pObj, m_NowRole, true);
        }
    }
}
