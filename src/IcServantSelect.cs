/*
 * A pop-up list for picking a servant, a mercenary or a guild member, with its behavior chosen by
 * SelectType. OnEnable rebuilds the list each time the object is shown, so callers set SelectType
 * and Index before activating it, as IcZhenPanel does. Each row is an IcServantSelectItem cloned
 * from a template. A click on a row calls back into ClickServant, ClickYuanZhengMecenary or
 * ClickGuildDuoChengServant, which pass the choice to the game-world managers. Closing hides the
 * object for the Zhen, Challenge and ArenaTower types and destroys it for every other type.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcServantSelect : MonoBehaviour 
{
    [SerializeField] private UILabel                m_lableTip;         // 提示
    [SerializeField] private GameObject             m_close;            // 关闭
	[SerializeField] private GameObject             m_downZhen;         // 下阵按钮
    [SerializeField] private GameObject             m_list;             // 列表
	[SerializeField] private GameObject             m_templateList;     // 列表模板

    /// <summary>
    /// Decides which list UpdateInfo builds and how clicks and closing are handled; it is read on
    /// each call.
    /// </summary>
    public EServantSelectType SelectType
    {
        get;
        set;
    }

    public ESelectMecenaryType MecenaryType
    {
        get;
        set;
    }

    /// <summary>
    /// Formation slot that a Zhen choice and the down button act on; it is cast to sbyte when a
    /// removal is sent.
    /// </summary>
    public int Index
    {
        get;
        set;
    }

    /// <summary>
    /// Mercenary held from the moment the confirmation box opens until its callback runs.
    /// </summary>
    private stGuildMecenary     m_pNowMecenary = null; // 当前

    void Start()
    {
        UIEventListener.Get(m_close, -1).onClick = OnClose;

		if (m_downZhen != null)
		{
			UIEventListener.Get(m_downZhen, -1).onClick = TriggerDownZhenButton;
		}
    }

	/// <summary>
	/// Runs on every activation, so a panel that is hidden and shown again lists current data.
	/// </summary>
	void OnEnable()
	{
		UpdateInfo();
	}

    #region 关闭
    void OnClose(GameObject go)
    {
        // These three types are reopened with SetActive and keep their instance; any other type is
        // a one-shot window.
        if (SelectType == EServantSelectType.Type_Zhen
            || SelectType == EServantSelectType.Type_Challenge
            || SelectType == EServantSelectType.Type_ArenaTower)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            CUtil.Destroy(this.gameObject);
        }
    }
    #endregion

	private void TriggerDownZhenButton(GameObject go)
	{
		if (SelectType == EServantSelectType.Type_ArenaTower)
		{
			IcCommonUIManager.Instance.ArenaTower.SetServant(null);
			OnClose(null);
		}
		else
		{
			// An empty slot has nothing to remove, so the panel stays open.
			if (CGameWorld.MainRole().GetZhenServant(Index) == null)
				return;
			
			// The wait for EWaitTypeServant starts and the panel closes only when the send reports
			// true.
			if(CGameWorld.MainRole().SendRemoveZhenServant((sbyte)Index))
			{
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeServant);
				OnClose(null);
			}
		}
	}

    public void UpdateInfo()
    {
        if (null != m_lableTip)
        {
            m_lableTip.text = Language.Get("TextSelectHero");
        }

        // At most one of the three lists is filled, by the branch that matches SelectType; an
        // unmatched type leaves all three null and the list empty.
        List<IcRole> array = null;
        List<stGuildMecenary> marray = null;
        List<stGuildMemberData> marray2 = null;

        if (SelectType == EServantSelectType.Type_Zhen)
        {
            array = CGameWorld.MainRole().GetAllServantListNoZhen();
            // The Zhen list is the one sorted here; the other lists keep the order their managers
            // return.
            array.Sort(Compare);
        }
        else if (SelectType == EServantSelectType.Type_Servant)
        {
            array = CGameWorld.MainRole().GetServantListByLvl(0);
        }
        else if (SelectType == EServantSelectType.Type_YongBing)
        {
            array = CGameWorld.MainRole().GetGuildYongBingList();
        }
        else if (SelectType == EServantSelectType.Type_Mecenary)
        {
            if (null != m_lableTip)
            {
                m_lableTip.text = Language.Get("TextSelectMecenary");
            }
            marray = CGameWorld.GetGuildDataManage().GetAllYuanZhengMecenary(20);
            
        }
        else if (SelectType == EServantSelectType.Type_DuoCheng)
        {
            marray2 = CGameWorld.GetGuildDataManage().GetAllGuildInviteMembers();
        }
		else if (SelectType == EServantSelectType.Type_Challenge)
		{
			array = CGameWorld.GetChallengeManage().GetServantListByZhanLi();
			
		}
		else if (SelectType == EServantSelectType.Type_ArenaTower)
		{
			array = IcArenaTowerPanel.Instance.GetServantListByZhanLi();
		}

        // Old rows are removed before cloning, so a rebuild never doubles the entries.
        CUtil.DeleteAllChildren(m_list);

        if (array != null)
        {
            for (int i = 0; i < array.Count; i++)
            {
                // A row is cloned even for a null entry; it is left without data.
                IcServantSelectItem item = CUtil.AddChild(m_list, m_templateList).GetComponent<IcServantSelectItem>();

                if (null != item && array[i] != null)
                {
                    item.UpdateInfo(this, array[i], SelectType);
                }
            }
        }
        else if (marray != null)
        {
            for (int i = 0; i < marray.Count; i++)
            {
                IcServantSelectItem item = CUtil.AddChild(m_list, m_templateList).GetComponent<IcServantSelectItem>();

                if (null != item && marray[i] != null)
                {
                    item.UpdateInfo(this, marray[i]);
                }
            }
        }
        else if (marray2 != null)
        {
            for (int i = 0; i < marray2.Count; i++)
            {
                IcServantSelectItem item = CUtil.AddChild(m_list, m_templateList).GetComponent<IcServantSelectItem>();

                if (null != item && marray2[i] != null)
                {
                    item.UpdateInfo(this, marray2[i]);
                }
            }
        }

        m_list.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// Sort order for the Zhen list: nulls first, then roles that FindMyMecenary finds nothing for,
    /// then higher GetZhanLi, then higher level. Example: if neither role is found, x has ZhanLi
    /// 500 and y has 300, the result is -1 and x comes first; at equal ZhanLi, levels 30 and 25
    /// also put x first.
    /// </summary>
    public static int Compare(IcRole x, IcRole y)
    {
        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }
            return -1;
        }
        else
        {
            if (y == null)
            {
                return 1;
            }
            else
            {
                // True when the role is not found, despite the name; such roles sort ahead of
                // found ones.
                bool bMercX = null == CGameWorld.GetGuildDataManage().FindMyMecenary(x.m_iDataId);
                bool bMercY = null == CGameWorld.GetGuildDataManage().FindMyMecenary(y.m_iDataId);

                if (bMercX && !bMercY)
                    return -1;
                if (!bMercX && bMercY)
                    return 1;

                int iZhanLiX = x.GetZhanLi(); 
                int iZhanLiY = y.GetZhanLi();
                if (iZhanLiX > iZhanLiY)
                    return -1;
                else if (iZhanLiX < iZhanLiY)
                    return 1;

                iZhanLiX = x.GetAttr(RoleAttr.ROLE_ATT_LEVEL);
                iZhanLiY = y.GetAttr(RoleAttr.ROLE_ATT_LEVEL);
                if (iZhanLiX > iZhanLiY)
                    return -1;
                else if (iZhanLiX < iZhanLiY)
                    return 1;

                return 0;
            }
        }
    }

	#region 服将选择
	/// <summary>
	/// Zhen adds the role to slot Index and leaves the panel open; Challenge and ArenaTower hand
	/// the role off and close. Every other type closes and passes the role through the UI data
	/// manager to the first panel manager that exists, in the order below.
	/// </summary>
	public void ClickServant(IcRole pRole)
    {
        if (pRole == null)
            return;

        // 阵上
        if (SelectType == EServantSelectType.Type_Zhen)
        {
			if(CGameWorld.MainRole().AddZhenServant(pRole, Index))
			{
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeServant);
			}
        }
		else if (SelectType == EServantSelectType.Type_Challenge)
		{
			ClickChallengeServant(pRole);
		}
		else if (SelectType == EServantSelectType.Type_ArenaTower)
		{
			IcCommonUIManager.Instance.ArenaTower.SetServant(pRole);
			OnClose(null);
		}
        else
        {
            OnClose(null);

            CGameWorld.GetUIDataManager().SelectRole = pRole;
            CGameWorld.GetUIDataManager().SelectItem = null;

            if (IcCommonUIManager.Instance.MakePanelManage != null)
            {
                IcCommonUIManager.Instance.MakePanelManage.SelectRoleUpdateInfo();
            }
            else if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
            {
                // SelectRole is reset here because the guild panel receives the role as an
                // argument instead.
                CGameWorld.GetUIDataManager().SelectRole = null;
                IcCommonUIManager.Instance.MyGuildPanelManage.SelServantAddYongBing(pRole);
            }
            else if (IcCommonUIManager.Instance.ActivityManage != null)
            {
                IcCommonUIManager.Instance.ActivityManage.UpdateSelectQiYuan();
            }
        }
    }
    #endregion

	#region 擂台挑战
	/// <summary>
	/// Clears the pending UI selection, then sends the role's data id; pRole must be non-null,
	/// which ClickServant checks.
	/// </summary>
	public void ClickChallengeServant(IcRole pRole)
	{
		OnClose(null);
		
		CGameWorld.GetUIDataManager().SelectRole = null;
		CGameWorld.GetUIDataManager().SelectItem = null;

		CGameWorld.GetChallengeManage().SendSelectRole(pRole.m_iDataId);
	}
	#endregion

    #region 佣兵

    /// <summary>
    /// The pending mercenary is reset first, so a rejected click leaves nothing stale for the
    /// callback. A mercenary whose level is above the main role's is refused with a message;
    /// otherwise a confirmation box shows the hire cost and its callback does the hire.
    /// </summary>
    public void ClickYuanZhengMecenary(stGuildMecenary pMecenary)
    {
        m_pNowMecenary = null;

        if (pMecenary == null)
            return;

        if (pMecenary.m_pCre.GetAttr(RoleAttr.ROLE_ATT_LEVEL) > CGameWorld.MainRole().GetLevel())
        {
            IcMessageQueue.PushMessage(Language.Get("TextMecenaryLvlError"));
            return;
        }

        m_pNowMecenary = pMecenary;
        IcMessageBox.ShowMessage(string.Format(Language.Get("FormatAskSelectMecenary"),pMecenary.GetGuYongMoney()), MsgCallBackSendHireMecenary);
    }

    /// <summary>
    /// Uses the m_pNowMecenary stored by ClickYuanZhengMecenary together with MecenaryType, then
    /// clears it.
    /// </summary>
    private void MsgCallBackSendHireMecenary(object[] arg)
    {
        OnClose(null);

        CGameWorld.GetUIDataManager().SelectRole = null;
        CGameWorld.GetUIDataManager().SelectItem = null;

        CGameWorld.GetGuildDataManage().SendHireMecenary(m_pNowMecenary, this.MecenaryType);
        m_pNowMecenary = null;
    }

    #endregion

    #region 宣阳多城
    /// <summary>
    /// Unlike the other handlers, this one keeps the panel open; the row disables its own button
    /// after the call.
    /// </summary>
    public void ClickGuildDuoChengServant(stGuildMemberData pData)
    {
        CGameWorld.GetUIDataManager().SelectRole = null;
        CGameWorld.GetUIDataManager().SelectItem = null;

        IcMessageQueue.PushMessage(Language.Get("Text_YaoQing"));

        CGameWorld.GetGuildDataManage().LookXinYangCityInvite(pData.m_iDataId);
    }
    #endregion
}
