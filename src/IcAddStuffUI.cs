/*
 * Popup for one shop entry that restores a role resource. It shows the current value against a
 * cap, a recovery countdown or full message, and the shop item. The entry lives in m_pInfo: either
 * assigned from outside on the public field or loaded by SetStuffInfo from a shop index.
 * SetBaseInfo maps the entry's item id to a role attribute and its shop index to a cap, timer and
 * full text. Start draws once and registers with IcCommonUIManager; OnDestroy clears that, and the
 * close button destroys the object.
 */
using UnityEngine;

public class IcAddStuffUI : MonoBehaviour 
{
    #region 组件

    //关闭按钮
    [SerializeField]
    private UnityEngine.GameObject m_closeButton;

    //物品名称
    [SerializeField]
    private UILabel m_stuff;
    //物品恢复时间
    [SerializeField]
    private UILabel m_stuffRecoverTime;
    //物品
    [SerializeField]
    private IcShopItem m_stuffItem;

    //信息
    public stVipShopData m_pInfo;

    #endregion
    
    #region 数据
    //刷新时间
    private IcRegulator m_refreshInfoTime;
    //玩家
    private IcPlayer m_mainRole;
    #endregion
    
    #region 属性

    string Stuff
    {
        set
        {
            if (m_stuff != null)
                m_stuff.text = value;
        }
    }

    string StuffRecoverTime
    {
        set
        {
            if (m_stuffRecoverTime != null)
            {
                m_stuffRecoverTime.text = value;
            }
        }
    }

    #endregion
    
    #region 组件逻辑
    // Use this for initialization
    void Start()
    {
        //初始化按钮
        InitButtons();
        //初始信息
        InitBaseInfo();
        //更新信息
        UpdateInfo();
        //对属性赋值
        IcCommonUIManager.Instance.AddStuffUIManage = this;
    }

    void OnDestroy()
    {
        //关闭时删除
        IcCommonUIManager.Instance.AddStuffUIManage = null;
    }
    
    //按钮逻辑
    private void InitButtons()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = TriggerCloseButton;
        }
    }

    private void TriggerCloseButton(GameObject go)
    {
        CUtil.Destroy(this.gameObject);
    }
    #endregion
    
    #region 主界面接口
    //设置物品信息
    public void SetStuffInfo(int iShopIndex = -1)
    {
        // A negative index keeps the current entry, so UpdateInfo's default call only redraws it.
        if (m_stuffItem == null )
            return;
        if (iShopIndex>=0)
        {
            m_pInfo = CGameWorld.GetItemManager().GetVipShopItem(iShopIndex);
        }
        //设置物品
        if (m_pInfo != null)
        {
            m_stuffItem.UpdateInfo(m_pInfo, null, false);
        }
    }
    //初始设置界面信息
    public void InitBaseInfo()
    {
        m_refreshInfoTime = new IcRegulator(1);
    }
    //更新界面信息
    public void UpdateInfo()
    {
        //设置基本信息
        SetBaseInfo();
        //设置物品
        SetStuffInfo();
    }

    //设置基本信息
    void SetBaseInfo()
    {
        //获取基础数据
        if (m_mainRole == null)
        {
            m_mainRole = CGameWorld.MainRole();
        }
        // The role is cached once here, though GetRoleDownTime and GetRoleStuffFull fetch it
        // again. Nothing is drawn until an entry exists.
        if (m_mainRole == null || m_pInfo == null)
            return;

        // The entry's item id is read as an EAwardType. Types outside the four handled ones give a
        // value of 0.
        int iValue = GetRoleAttr((EAwardType)m_pInfo.m_iItemId);
		int iDnTime = GetRoleDownTime(m_pInfo.m_iIndex);
        //设置体力或者精力
        if(m_pInfo.m_iItemId != (int)EAwardType.eAward_Money)
        {
            // Non-money entries show name value/cap, with the cap chosen by shop index.
            Stuff = string.Format("{0} {1}/{2}", GetAwardString((EAwardType)m_pInfo.m_iItemId), iValue, GetRoleMaxAttr(m_pInfo.m_iIndex));
        }
        else
        {
            // Money uses the award type's own format string, filled with just the value.
            Stuff = string.Format(CItemDefine.GetAwardTypeString(EAwardType.eAward_Money), iValue);
        }
        // The cap is 0 for shop indices outside the three handled. For example, a value of 30 then
        // fails the check and falls to the full text, which is empty for such an index.
        if (iDnTime > 0 && iValue < GetRoleMaxAttr(m_pInfo.m_iIndex))
        {
            StuffRecoverTime = string.Format("{0} {1}", Language.Get("RECOVER_TIME"), CUtil.GetFromTimeNum(iDnTime, false));
        }
        else
        {
            StuffRecoverTime = GetRoleStuffFull(m_pInfo.m_iIndex);
        }
    }
    //获取角色最大属性值
    private int GetRoleMaxAttr(int iShopIndex)
    {
        // Shop indices other than these three give a cap of 0.
        int iValue = 0;
        switch (iShopIndex)
        {
            case (int)E_SHOP_BUY_TYPE.TYPE_STRENG:
                iValue = IcErrorCode.MAX_VIGOUR;
                break;
            case (int)E_SHOP_BUY_TYPE.TYPE_MEDITATION:
                iValue = IcErrorCode.MAX_SPIRIT;
                break;
            case (int)E_SHOP_BUY_TYPE.TYPE_SKILL_L:
                iValue = IcErrorCode.SKILL_LIMIT;break;
            default:
                break;
        }
        return iValue;
    }
    private int GetRoleAttr(EAwardType iType)
    {
        int iValue = 0;
        switch (iType)
        {
            case EAwardType.eAward_TiLi:
                iValue = m_mainRole.GetSaveAttr((int)ERoleAttr.ERA_Vigour);
                break;
            case EAwardType.eAward_NaiLi:
                iValue = m_mainRole.GetSaveAttr((int)ERoleAttr.ERA_Spirit);
                break;
            case EAwardType.eAward_SkillPoint:
                iValue = m_mainRole.GetSaveAttr((int)ERoleAttr.ERA_SkillPoint);
                break;
            case EAwardType.eAward_Money:
                iValue = m_mainRole.GetSaveAttr((int)ERoleAttr.ERA_Money);
                break;
            default:
                break;
        }
        return iValue;
    }
    private string GetAwardString(EAwardType iType)
    {
        switch (iType)
        {
            case EAwardType.eAward_TiLi:
                return Language.Get("TILI");
            case EAwardType.eAward_NaiLi:
                return Language.Get("NAILI");
            case EAwardType.eAward_SkillPoint:
                return Language.Get("SkillPoint");
            case EAwardType.eAward_Money:
                return Language.Get("Gold");
            default:
                break;
        }
        return string.Empty;
    }
    private int GetRoleDownTime(int iShopIndex)
    {
        int iValue = 0;
        // Re-fetches the main role on every call and overwrites the cached field.
        m_mainRole = CGameWorld.MainRole();
        if (m_mainRole != null)
        {
            switch (iShopIndex)
            {
                case (int)E_SHOP_BUY_TYPE.TYPE_STRENG:
                    iValue = m_mainRole.GetPlayerDownTime(EPlayerTime.EPlayerTime_TiLi);
                    break;
                case (int)E_SHOP_BUY_TYPE.TYPE_MEDITATION:
                    iValue = m_mainRole.GetPlayerDownTime(EPlayerTime.EPlayerTime_NaiLi);
                    break;
                case (int)E_SHOP_BUY_TYPE.TYPE_SKILL_L:
					iValue = m_mainRole.GetPlayerDownTime(EPlayerTime.EPlayerTime_Skill);
                    break;
				default:break;
            }
        }
        return iValue;
    }
    private string GetRoleStuffFull(int iShopIndex)
    {
        // Returns an empty string when the role is missing or the index is not one of the three
        // handled.
        string strError = string.Empty;
        m_mainRole = CGameWorld.MainRole();
        if (m_mainRole != null)
        {
            switch (iShopIndex)
            {
                case (int)E_SHOP_BUY_TYPE.TYPE_STRENG:
                    strError = Language.Get("TextTiLiFull");
                    break;
                case (int)E_SHOP_BUY_TYPE.TYPE_MEDITATION:
                    strError = Language.Get("TextNaiLiFull");
                    break;
                case (int)E_SHOP_BUY_TYPE.TYPE_SKILL_L:
                    strError = Language.Get("TextSkillFull");break;
                default:break;
            }
        }
        return strError;
    }
    #endregion
}
