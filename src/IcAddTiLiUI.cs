/*
 * Panel showing the main role's TiLi and NaiLi against their caps, each with a recovery countdown,
 * plus a shop entry for buying each. UpdateInfo runs on every OnEnable. It fills both label pairs
 * from role attributes and timers, then refreshes the two shop items in UpdateBase. Closing
 * deactivates rather than destroys, so each reopen redraws through OnEnable.
 */
using UnityEngine;
public class IcAddTiLiUI : MonoBehaviour 
{
    #region 组件

    //关闭按钮
    [SerializeField]
    private UnityEngine.GameObject m_closeButton;

    //体力
    [SerializeField]
    private UILabel m_tiLi;
    //体力恢复时间
    [SerializeField]
    private UILabel m_tiLiRecoverTime;

    //精力
    [SerializeField]
    private UILabel m_naiLi;
    //精力恢复时间
    [SerializeField]
    private UILabel m_naiLiRecoverTime;

    //元宝体力
    [SerializeField]
    private IcShopItem m_tiLiItem;
    //元宝精力
    [SerializeField]
    private IcShopItem m_naiLiItem;

    #endregion
    
    #region 数据
    //刷新时间
    private IcRegulator m_refreshInfoTime;
    private IcPlayer m_mainRole;
    #endregion
    
    #region 属性
    string TiLi
    {
        set
        {
            if (m_tiLi != null)
                m_tiLi.text = value;
        }
    }

    string TiLiRecoverTime
    {
        set
        {
            if (m_tiLiRecoverTime != null)
            {
                m_tiLiRecoverTime.text = value;
            }
        }
    }
    string NaiLi
    {
        set
        {
            if (m_naiLi != null)
                m_naiLi.text = value;
        }
    }

    string NaiLiRecoverTime
    {
        set
        {
            if (m_naiLiRecoverTime != null)
            {
                m_naiLiRecoverTime.text = value;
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
    }

    //开启时更新信息
    void OnEnable()
    {
        // On first activation this runs before Start; UpdateInfo does not depend on anything Start
        // sets.
        UpdateInfo();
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
        gameObject.SetActive(false);
    }

    //设置体力精力物品信息
    void UpdateBase()
    {
        // Neither shop entry is filled unless both views are assigned.
        if (m_tiLiItem == null || m_naiLiItem == null)
            return;
        stVipShopData info = CGameWorld.GetItemManager().GetVipShopItem((int)E_SHOP_BUY_TYPE.TYPE_STRENG);
        if (info != null)
        {
            m_tiLiItem.UpdateInfo(info, null, false);
        }

        info = CGameWorld.GetItemManager().GetVipShopItem((int)E_SHOP_BUY_TYPE.TYPE_MEDITATION);
        if (info != null)
        {
            m_naiLiItem.UpdateInfo(info, null, false);
        }
    }
    #endregion
    
    #region 主界面接口
    //初始设置界面信息
    public void InitBaseInfo()
    {
        m_refreshInfoTime = new IcRegulator(1);
    }
    //更新界面信息
    public void UpdateInfo()
    {
        //获取基础数据
        m_mainRole = CGameWorld.MainRole();
        // Without a main role, every label keeps its previous text.
        if (m_mainRole == null)
            return;

        //获取体力相关信息
        int iTiLi = m_mainRole.GetSaveAttr((int)ERoleAttr.ERA_Vigour);
        int iTiLiDnTime = m_mainRole.GetPlayerDownTime(EPlayerTime.EPlayerTime_TiLi);
        //设置体力
        TiLi = string.Format("{0} {1}/{2}", Language.Get("TILI"), iTiLi, IcErrorCode.MAX_VIGOUR);
        // A countdown shows only while the timer is positive and TiLi is below MAX_VIGOUR;
        // otherwise the full text shows. NaiLi below follows the same rule against MAX_SPIRIT.
        if (iTiLiDnTime > 0 && iTiLi < IcErrorCode.MAX_VIGOUR)
        {
            TiLiRecoverTime = string.Format("{0} {1}", Language.Get("RECOVER_TIME"), CUtil.GetFromTimeNum(iTiLiDnTime, false));
        }
        else
        {
            TiLiRecoverTime = Language.Get("TextTiLiFull");
        }
        //获取精力信息
        int iNaiLi = m_mainRole.GetSaveAttr((int)ERoleAttr.ERA_Spirit);
        int iNaiLiDnTime = m_mainRole.GetPlayerDownTime(EPlayerTime.EPlayerTime_NaiLi);
        //设置精力
        NaiLi = string.Format("{0} {1}/{2}", Language.Get("NAILI"), iNaiLi.ToString(), IcErrorCode.MAX_SPIRIT);

        if (iNaiLiDnTime > 0 && iNaiLi < IcErrorCode.MAX_SPIRIT)
        {
            NaiLiRecoverTime = string.Format("{0} {1}", Language.Get("RECOVER_TIME"), CUtil.GetFromTimeNum(iNaiLiDnTime, false));
        }
        else
        {
            NaiLiRecoverTime = Language.Get("TextNaiLiFull");
        }
        //属性设置
        UpdateBase();
    }
    #endregion
}
