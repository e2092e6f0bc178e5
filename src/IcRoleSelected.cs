/*
 * Runs the three-slot role selection screen. Start reads the account's roles from the game
 * handler, shows a role button or a create button for each slot, and restores the last chosen slot
 * from PlayerPrefs. Choosing a slot with a role spawns the role and its servant models into
 * IcLoginShow and fills the name and level panel. Choosing an empty slot switches to role
 * creation. While the screen is alive it is registered on IcCommonUIManager, and on destroy it
 * saves the chosen slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcRoleSelected : MonoBehaviour
{
	#region Feild
	[SerializeField] private UILabel pRank;
	[SerializeField] private UILabel pGuildName;
	[SerializeField] private UILabel pKillNum;
	[SerializeField] private UILabel pPk;
	[SerializeField] private UILabel pRongYu;
	[SerializeField] private UILabel pPiLao;
	[SerializeField] private UILabel pServer;

    [SerializeField]
    private UISprite m_roleIcon;
    [SerializeField]
    private GameObject m_effect;

    [SerializeField]
    private UILabel m_modleName;
    [SerializeField]
    private UILabel m_modleLvl;

    [SerializeField]
    private GameObject m_modleBg;

    /// <summary>
    /// One entry per slot; an entry with m_iDataId 0 is an empty slot. Every access goes through
    /// Index.
    /// </summary>
    List<IcLoginRoleInfo> m_list = new List<IcLoginRoleInfo>();

    [SerializeField]
    private GameObject[] m_RoleButton = new GameObject[3];

    [SerializeField]
    private GameObject[] m_CreateButton = new GameObject[3];

    [SerializeField]
    private UISprite[] m_oRoleIcon = new UISprite[3];

    [SerializeField]
    private UILabel[] m_oRoleName = new UILabel[3];

    [SerializeField]
    private UILabel[] m_oRoleLvl = new UILabel[3];

    [SerializeField]
    private UILabel[] m_oRoleZY = new UILabel[3];

    /// <summary>
    /// Raw selected slot; the Index getter turns any value outside 0..2 into -1.
    /// </summary>
    private int m_index = -1;

    /// <summary>
    /// Last slot passed to ClickRoleInfo, so a repeat click on the same slot is ignored. Start
    /// resets it so a forced reselect still goes through.
    /// </summary>
    private int tempIndex = -1;

//伙伴
   [SerializeField]
	    private UILabel[] m_servantName = new UILabel[2];

    [SerializeField]
    private UILabel[] m_servantLvl = new UILabel[2];

    [SerializeField]
    private GameObject[] m_modleBgs = new GameObject[2];

	#endregion

    public void Refresh()
    {
        // Rebuilds the whole screen by running Start again.
        Start();
    }

    #region Unity interface

    void Start()
    {
        tempIndex = -1;
        List<IcLoginRoleInfo> list = new List<IcLoginRoleInfo>();
        CGameWorld.GetGameHandler().GetLoginRoleInfo(list);
        if (list == null)
            return;

        m_list = list;

        // Entry i drives slot i of the button arrays, so the list must not have more entries than
        // those arrays.
        for (sbyte i = 0; i < list.Count; i++)
        {
            if (list[i].m_iDataId == 0)
            {
                UpdateCreateRoleButton(i, false);
            }
            else
            {
                UpdateCreateRoleButton(i, true);
                SetRoleButton(list[i], i);
            }
        }
        // Runs after the slots are filled, because it may call ClickRoleInfo, which reads m_list.
        SetLastTimeChoose();
        // Registered here and set back to null in OnDestroy.
        IcCommonUIManager.Instance.RoleSelectedManage = this;
    }

    void UpdateCreateRoleButton(int i, bool hasRole)
    {
        // If either button of a slot is unassigned, that slot's visibility is left unchanged.
        if (m_RoleButton[i] != null && m_CreateButton[i] != null)
        {
            m_RoleButton[i].SetActive(hasRole);
            m_CreateButton[i].SetActive(!hasRole);
        }
    }

    void InitData()
    {
        for (int i = 0; i < 3; i++)
        {
            if (null != m_oRoleName[i])
                m_oRoleName[i].text = string.Empty;

            if (null != m_oRoleLvl[i])
                m_oRoleLvl[i].text = string.Empty;

            if (null != m_oRoleZY[i])
                m_oRoleZY[i].text = string.Empty;
        }
    }

    public void SetRoleButton(IcLoginRoleInfo info, sbyte iIndex)
    {
        if (info == null || info.m_pRoleTmp == null)
            return;

        // Indices outside 0..2 are ignored. The icon sprite is named after the template type id,
        // e.g. type 5 uses sprite "5".
        if (iIndex >= 0 && iIndex < 3)
        {
			if (null != m_oRoleIcon[iIndex])
                m_oRoleIcon[iIndex].spriteName = info.m_pRoleTmp.GetTypeId().ToString();

            if (null != m_oRoleName[iIndex])
                m_oRoleName[iIndex].text = info.m_strName;
        }
    }

    public void SetRoleInfo(IcLoginRoleInfo info)
    {
        if (info == null)
            return;
    }

    public static void DeleteRole(sbyte index)
    {
        // Sends the values 1100 (as a short) and 7 (as a byte), then the slot index, on the login
        // connection; nothing is sent if there is no connection or no packet.
        CNet conn = CGameWorld.GetApp().LoginNet;
        if (conn != null)
        {
            CG_CmdPacket packet = conn.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort(1100);
                packet.WriteByte((sbyte)7);
                packet.WriteByte(index);
                conn.Send(packet);
            }
        }
    }

    private void CreateRole()
    {
        // Requests the create-role game status, then empties and hides the login model display.
        CGameWorld.GetApp().NextGameStatus = EGameStatusType.EGameStatusCreateRole;
        IcLoginShow.instance.Clear();
        IcLoginShow.instance.Hide(true);
    }

    private void ReturnToLogin()
    {
        CGameWorld.GetGameHandler().LoginAgain();
        IcLoginShow.instance.Close();
    }

    #endregion
	
    #region Attribute definitions

    public string RoleIcon
    {
        set
        {
            if (null != m_roleIcon)
            {
                m_roleIcon.enabled = true;
                m_roleIcon.spriteName = value;
            }
        }
    }
 
	public int Index
	{
        get
        {
            if (m_index < 0 || m_index >= 3)
                return -1;

		    return m_index;
        }

        set
        {
            m_index = value;
        }
	}
    #endregion

    #region Private implementation

    public void ClickRoleInfo(int index, GameObject go)
    {
        // A second click on the slot already chosen returns before anything else runs.
        if (tempIndex != index)
            tempIndex = index;
        else
            return;
        SetClickEffect(go);
        // The setter stores the raw value and the getter clamps it, e.g. index 4 reads back as -1.
        // The method then returns, although the effect has already moved and tempIndex already
        // holds 4.
        Index = index;
        if (Index == -1)
            return;
        if (m_list[Index].m_iDataId != 0)
        {
            SetRoleInfo(m_list[Index]);

            IcLoginRoleInfo info = m_list[Index];

            if (info != null)
            {
                // Opens the display and removes the previous models before new ones are added.
                IcLoginShow.instance.Open();

                IcLoginShow.instance.Clear();

                if (info.m_pRoleTmp != null)
                {
                    long id = CGameWorld.GetApp().CreateId();
                    IcRole pRole = CGameWorld.GetRoleManager().CreateRole(info.m_pRoleTmp.GetTypeId(), id, false);
                    if (pRole != null)
                    {
                        bool bshow = true;
                        // Each of the 7 appearance parts with a nonzero show or effect value is
                        // applied; only when none is set does the role fall back to its default
                        // look.
                        for (int i = 0; i < 7; i++)
                        {
                            if (info.m_iShow[i] > 0 || info.m_iEffect[i] > 0)
                            {
                                pRole.SetShowType(i, info.m_iShow[i], info.m_iEffect[i], true);
                                bshow = false;
                            }
                        }
                        if (bshow)
                            pRole.SetRoleShowToDefault();
                        // The main role takes display position 0, and each servant i takes
                        // position i + 1.
                        IcLoginShow.instance.SetRoleShow(0, pRole);
                    }
                }

                // 判断是否有伙伴
                for (int i = 0; i < info.m_iServant.Length; i++)
                {
                    int typeId = info.m_iServant[i];
                    if (typeId > 0)
                    {
                        long id = CGameWorld.GetApp().CreateId();
                        IcRole pRole = CGameWorld.GetRoleManager().CreateRole(typeId, id, false);
                        if (pRole != null)
                        {
                            IcLoginShow.instance.SetRoleShow(i + 1, pRole);
                        }
                    }
                }
            }
            // Redraws the name, level and servant panel for the new Index.
            SetRoleInfo();
        }
        else
        {
            // Records which slot is being filled before switching to role creation.
            IcCommonUIManager.Instance.m_uiPos = index;
            CreateRole();
        }
    }

    void SetClickEffect(GameObject go)
    {
        if (null != m_effect)
        {
            // Moves the selection effect under the clicked button, centered at unit scale.
            m_effect.transform.parent = go.transform;
            m_effect.transform.localPosition = Vector3.zero;
            m_effect.transform.localScale = Vector3.one;
        }
    }

	void DeleteRole(GameObject go)
    {
        if (Index == -1)
            return;

        // A delete request is sent only for a slot that holds a role.
        if (m_list[Index] != null && m_list[Index].m_iDataId != 0)
        {
            DeleteRole((sbyte)Index);
        }
	}

    void IntoGame()
    {
        if (Index == -1)
            return;
		CGameWorld.GetGameHandler().SelectRole(Index);
	}
    #endregion
	
    #region Save SharedPreferences

    /// <summary>
    /// Chooses the starting slot: the saved index, or 0 if none is saved. If that slot is empty, it
    /// takes the first slot with a role, or -1 if all are empty. Example: saved 1, slot 1 empty,
    /// slot 0 filled gives Index 0. This needs m_list to have at least one entry.
    /// </summary>
    void SetLastTimeChoose()
    {
        UpdateUserInfo();
        if (Index == -1)
            Index = 0;
        if (m_list[Index].m_iDataId == 0)
        {
            for (int i = 0; i < m_list.Count; i++)
            {
                if (m_list[i].m_iDataId != 0)
                {
                    Index = i;
                    break;
                }
                else
                    Index = -1;
            }
        }
        GameObject go = null;
        if (Index != -1)
        {
            // Looks for the child IcLoginIntoMap with a matching Index to use as the click target.
            IcLoginIntoMap[] loginIcs = GetComponentsInChildren<IcLoginIntoMap>();
            foreach (IcLoginIntoMap item in loginIcs)
            {
                if (Index == item.Index)
                {
                    go = item.gameObject;
                    break;
                }
            }
        }
        if (null != go)
            ClickRoleInfo(Index, go);
        else
        {
            // With no slot to show, the display is emptied, the effect is parked off screen at x
            // -1000 and the panel is blanked.
            IcLoginShow.instance.Clear();
            if (null != m_effect)
            {
                m_effect.transform.parent = this.transform;
                m_effect.transform.localPosition = new Vector3(-1000, 0, 0);
            }
            SetRoleInfo();
        }
    }
    void OnDestroy()
    {
        SavePlayerPref();
        IcCommonUIManager.Instance.RoleSelectedManage = null;
    }

    /// <summary>
    /// Blanks the name, level and servant widgets, then fills them from m_list[Index] when Index is
    /// a valid slot. A null entry in any servant widget array ends the method at that point, so the
    /// panel stays blank.
    /// </summary>
    void SetRoleInfo()
    {
        if (m_modleName == null || m_modleLvl == null || m_modleBg == null)
            return;

        m_modleName.text = string.Empty;
        m_modleLvl.text = string.Empty;
        m_modleBg.SetActive(false);

        // 伙伴
        for (int i = 0; i < m_modleBgs.Length; i++)
        {
            if (m_modleBgs[i] == null)
                return;

            m_modleBgs[i].SetActive(false);
        }

        for (int i = 0; i < m_servantName.Length; i++)
        {
            if (m_servantName[i] == null)
                return;

            m_servantName[i].text = string.Empty;
        }

        for (int i = 0; i < m_servantLvl.Length; i++)
        {
            if (m_servantLvl[i] == null)
                return;

            m_servantLvl[i].text = string.Empty;
        }

        if (Index < 0 || Index > 2)
            return;

        IcLoginRoleInfo info = m_list[Index];
        m_modleName.text = info.m_strName;
        m_modleLvl.text = string.Format("Lv.{0}", info.m_iLevel);
        m_modleBg.SetActive(true);

        short[] servant = info.m_iServant;
        sbyte[] servantLvl = info.m_iServantLvl;

        // Reads two servant entries, so both arrays need at least two elements. A type with no
        // creature info leaves that servant row hidden.
        for (int i = 0; i < 2; i++)
        {
            IcRoleInfo partner = CGameWorld.GetRoleManager().FindCreatureTP(servant[i]);
            if (partner != null)
            {
                m_servantName[i].text = partner.GetName();
                m_servantLvl[i].text = string.Format("Lv.{0}", servantLvl[i]);
                m_modleBgs[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// A missing key gives -1. If reading throws, the error is logged and Index keeps its previous
    /// value.
    /// </summary>
    void UpdateUserInfo()
    {
        try
        {
            bool bHasKey = PlayerPrefs.HasKey("roleIndex");
            if (bHasKey)
            {
                Index = PlayerPrefs.GetInt("roleIndex");
            }
            else
            {
                // 默认没有角色登陆
                Index = -1;
            }

        }
        catch (System.Exception e)
        {
            IcLog.LogError("Failed to load player preference data.");
        }
    }

    void SavePlayerPref()
    {
        try
        {
            // Saves through the getter, so an out-of-range slot is stored as -1.
            PlayerPrefs.SetInt("roleIndex", Index);
        }
        catch (System.Exception e)
        {
            IcLog.LogError("Failed to save player preference data.");
        }
    }
    #endregion
}
