/*
 * One row of the selection list, filled by one of three UpdateInfo overloads: one for a role, one
 * for a mercenary and one for a guild member. Each overload clears the labels, stores the owning
 * IcServantSelect and its data, and rebuilds a single IcSlot portrait under m_jiang from a
 * template. ClickSelect passes the stored data to the matching callback on the owner. If the row
 * has a fight state, ClickSelect shows a message instead. A null data argument returns before the
 * owner is stored, so that row ignores clicks.
 */
using UnityEngine;

public class IcServantSelectItem : MonoBehaviour
{
    /// <summary>
    /// Sprite names for m_selIcon: role and mercenary rows use Select_Icon, member rows use
    /// Invite_Icon.
    /// </summary>
    private const string Select_Icon = "icon_061";
    private const string Invite_Icon = "icon_074";

    [SerializeField] private UIAtlas                    m_shareUIAtlas;

    /// <summary>
    /// Filled by CacheAtlas, which only the member overload calls; it is used to block further
    /// clicks after an invite.
    /// </summary>
    private BoxCollider m_buttonCollider;

    [SerializeField] private UILabel                    m_lableNameLvl;     // 名称等级
    [SerializeField] private UILabel                    m_lableZhanLi;      // 战力
    [SerializeField] private UILabel                    m_lableHireMoney;   // 雇佣金钱
    [SerializeField] private GameObject                 m_button;           // 按钮
    [SerializeField] private GameObject                 m_jiang;            // 武将
    [SerializeField] private GameObject                 m_templateSlot;     // 武将模板  
    [SerializeField] private UISprite                   m_selIcon;          // 按钮

    private IcRole                                      m_pNowRole;         // 服将实例
    private stGuildMecenary                             m_pNowMecenary;     // 佣兵实例
    private stGuildMemberData                           m_pNowMemberData;   // 军团宣阳城成员信息
    /// <summary>
    /// Null until Start has run, hence the checks before it is used.
    /// </summary>
    private UIButton									m_selectButton;		// 按钮

    private IcServantSelect                             m_pSelect;          // 选择实例
	/// <summary>
	/// Any value other than None marks a role that can't be chosen in this list; the role overload
	/// resets it on each call.
	/// </summary>
	private EServantFightState                          m_iFightState = EServantFightState.None;

    private void CacheAtlas()
    {
        if (m_shareUIAtlas != null)
        {
            CGameWorld.GetUIDataManager().SetAtlas(m_shareUIAtlas);
        }

        if (m_button != null && m_buttonCollider == null)
        {
            m_buttonCollider = m_button.GetComponent<BoxCollider>();
        }
    }

    private string SelIcon
    {
        set
        {
            if (m_selIcon != null)
            {
                m_selIcon.spriteName = value;
            }
        }
    }

    void Start()
    {
        if (null != m_button)
        {
            UIEventListener.Get(m_button, -1).onClick = ClickSelect;
            m_selectButton = m_button.GetComponent<UIButton>();
        }
    }

    void Clear()
    {
        m_lableNameLvl.text = string.Empty;
        m_lableZhanLi.text = string.Empty;
        m_lableHireMoney.text = string.Empty;
    }

    /// <summary>
    /// The checks run in order: owner, then fight state, then role, mercenary and member data; the
    /// first non-null data reference decides which callback runs.
    /// </summary>
    void ClickSelect(GameObject go)
    {
        if (null == m_pSelect)
        {
            return;
        }

		// 出战状态则吐消息
		if (m_iFightState != EServantFightState.None)
		{
			// The key comes from the state's integer value; a value of 2 would read
			// "Text_FightState2".
			IcMessageQueue.PushMessage(Language.Get(string.Format("Text_FightState{0}", (int)m_iFightState)));
			
			return;
		}

        if (m_pNowRole != null)
        {
            Clear();
            m_pSelect.ClickServant(m_pNowRole);
        }
        else if (m_pNowMecenary != null)
        {
            Clear();
            m_pSelect.ClickYuanZhengMecenary(m_pNowMecenary);
        }
        else if (m_pNowMemberData != null)
        {
            // After one invite the row is switched off: its sprites are changed and its collider
            // is disabled, while the panel stays open.
            m_pSelect.ClickGuildDuoChengServant(m_pNowMemberData);

            CGameWorld.GetUIDataManager().SetSpritesAtlas(m_button, true);

            if (m_buttonCollider != null)
            {
                m_buttonCollider.enabled = false;
            }
        }

        if (IcNewGuideManagerUI.Instance != null)
        {
            IcNewGuideManagerUI.Instance.HandleGuild();
        }
    }

    #region 服将
    public void UpdateInfo(IcServantSelect pSelect, IcRole pRole, EServantSelectType type)
    {
        Clear();
		SelIcon = Select_Icon;

        if (pRole == null)
        {
            return;
        }

        m_pSelect = pSelect;
        m_pNowRole = pRole;

		// 出战状态
		m_iFightState = EServantFightState.None;

		// Type_Zhen blocks roles that are found as my mercenaries; Type_YongBing blocks roles that
		// hold a formation slot, that is, with m_iZhenIndex 0 or more.
		if (type == EServantSelectType.Type_Zhen)
		{
			if (CGameWorld.GetGuildDataManage().FindMyMecenary(pRole.m_iDataId) != null)
				m_iFightState = EServantFightState.Mecenary;
		}
		else if (type == EServantSelectType.Type_YongBing)
		{
			if (pRole.m_iZhenIndex >= 0)
				m_iFightState = EServantFightState.Zhen;
		}

		if (m_iFightState == EServantFightState.None)
		{
			m_lableNameLvl.text = string.Format("{0} Lv.{1}", pRole.GetName(), pRole.GetAttr(RoleAttr.ROLE_ATT_LEVEL));
			
			if (m_selectButton)
				m_selectButton.isEnabled = true;
		}
		else
		{
			// A blocked row adds the state text after the level, inside NGUI color markup, and
			// disables the button.
			m_lableNameLvl.text = string.Format("[626262]{0} Lv.{1} {2}[-]", pRole.GetName(), pRole.GetAttr(RoleAttr.ROLE_ATT_LEVEL), Language.Get(string.Format("Text_FightState{0}", (int)m_iFightState)));
			
			if (m_selectButton)
				m_selectButton.isEnabled = false;
		}

        m_lableZhanLi.text = pRole.GetZhanLi().ToString();

        CUtil.DeleteAllChildren(m_jiang);

        IcSlot item = CUtil.AddChild(m_jiang, m_templateSlot).GetComponent<IcSlot>();

        if (null != item)
        {
            item.ServedObj = pRole;
            item.ShowJiangHor(pRole.GetRoleInfo());
            item.IsShowLvl = false;
            item.IsEnable = false;
        }
    }
    #endregion

    #region 佣兵
    public void UpdateInfo(IcServantSelect pSelect, stGuildMecenary pMecenary)
    {
        Clear();
		SelIcon = Select_Icon;

        if (pMecenary == null)
        {
            return;
        }

        m_pSelect = pSelect;
        m_pNowMecenary = pMecenary;

        int iLvl = pMecenary.m_pCre.GetAttr(RoleAttr.ROLE_ATT_LEVEL);

        m_lableNameLvl.text = string.Format("{0} Lv.{1}", pMecenary.m_pCre.GetName(), iLvl);
        m_lableZhanLi.text = pMecenary.m_iZhanLi.ToString();

        int iMoney = pMecenary.GetGuYongMoney();
        // Colors the cost by what the player can afford: with 80 saved gold and a cost of 100 the
        // first markup is used; with 100 or more gold the second is used.
        if (CGameWorld.MainRole().GetSaveAttr((int)RoleAttr.ROLE_ATT_GOLD) < iMoney)
        {
            m_lableHireMoney.text = string.Format(Language.Get("Text_NeedGlod") + "[ff0000]{0}[-]",iMoney);
        }
        else
        {
            m_lableHireMoney.text = string.Format(Language.Get("Text_NeedGlod") + "[00ff00]{0}[-]", iMoney);
        }
        

        CUtil.DeleteAllChildren(m_jiang);

        IcSlot item = CUtil.AddChild(m_jiang, m_templateSlot).GetComponent<IcSlot>();

        if (null != item)
        {
            item.ServedObj = pMecenary.m_pCre;
            item.ShowJiangHor(pMecenary.m_pCre.GetRoleInfo());
            item.IsShowLvl = false;
            item.IsEnable = false;
        }

    }
    #endregion

    #region 军团宣阳城

    public void UpdateInfo(IcServantSelect pSelect, stGuildMemberData pRole)
    {
        // Runs first so that the collider is cached before ClickSelect needs it.
        CacheAtlas();
        Clear();
        SelIcon = Invite_Icon;
        if (pRole == null)
        {
            return;
        }

        m_pSelect = pSelect;
        m_pNowMemberData = pRole;

        IcRoleInfo pInfo = CGameWorld.GetRoleManager().FindCreatureTP(pRole.m_iType);
        // This return comes after the member is stored, so the row still reacts to clicks but
        // shows blank labels.
        if (pInfo == null)
            return;
        m_lableNameLvl.text = string.Format("{0} Lv.{1}", pRole.m_iName, pRole.m_iLevel);
        m_lableZhanLi.text = pRole.m_iZhanLi.ToString();
        CUtil.DeleteAllChildren(m_jiang);
        IcSlot item = CUtil.AddChild(m_jiang, m_templateSlot).GetComponent<IcSlot>();

        if (null != item)
        {
            item.ServedObj = pInfo;
            item.ShowJiangHor(pInfo);
            item.IsShowLvl = false;
        }
    }

    #endregion
}
