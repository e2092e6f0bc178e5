/*
 * Screen listing every ChengHao, with a detail pane and a wear/remove button. UpdateList asks the
 * server for data, then builds the rows through UpdateFromServerList. On the first open ever
 * (static BFirstTime) that build goes through a UI data callback; later opens call it directly.
 * The selection lives in m_cHInfo and m_iIndex. SetInfo(info, index) fills the pane and moves the
 * highlight onto that row, while the parameterless SetInfo rebuilds the list and reapplies the
 * selection.
 */
using UnityEngine;
using System.Collections.Generic;
public class IcChengHaoUIManage : MonoBehaviour
{
    #region 组件
    [SerializeField]
    private UnityEngine.GameObject m_peiDaiButton; //佩戴按钮

    [SerializeField]
    private UnityEngine.GameObject m_chengHaoList; //称号栏

    [SerializeField]
    private UnityEngine.GameObject m_chengHaoPrefab;  //称号预设

    /// <summary>
    /// One label per attribute slot; SetInfo reads up to MAX_CHENGHAO_DUAN of them.
    /// </summary>
    [SerializeField]
    private UILabel[] m_allAttrs = new UILabel[IcChengHaoDataManage.MAX_CHENGHAO_DUAN];
	
    //所有称号项
    private UnityEngine.GameObject[] m_allItems;


    #endregion

    #region 数据

    //称号信息
    stChengHaoInfo m_cHInfo;
    int m_iIndex;
    /// <summary>
    /// While true, a list build auto-selects the worn entry. The parameterless SetInfo clears it so
    /// rebuilds keep the current selection.
    /// </summary>
    bool bFirst = true;

	//特效
	[SerializeField]
	private UISprite m_effect;
	//标志
	[SerializeField]
	private UISprite m_flag;
    //佩戴lab
    [SerializeField]
    private UILabel m_peiDaiLab;
    #endregion
    #region 属性
	//标志
	string Flag
	{
		set
		{
			if(m_flag != null)
			{
				m_flag.spriteName = value;
				// Resizes the sprite to its native pixel size after the swap.
				m_flag.MakePixelPerfect();
			}
		}
	}
    //称号图鉴
    [SerializeField]
    private UILabel m_chengHaoTuJing;
    string ChengHaoTuJing
    {
        set
        {
            if (m_chengHaoTuJing != null)
            {
                m_chengHaoTuJing.text = value;
            }
        }
    }
    string PeiDaiLab
    {
        set
        {
            if (m_peiDaiLab != null)
            {
                m_peiDaiLab.text = value;
            }
        }
    }
    #endregion
	
	// Use this for initialization
	void Start () 
    {
        //初始化按钮
        InitButtons();
        // The list is built before the screen registers itself with the manager.
        UpdateList();
        //属性赋值
        IcCommonUIManager.Instance.ChengHaoUI = this;
	}
    
	void OnDestroy()
	{
		//关闭的时候清空
		IcCommonUIManager.Instance.ChengHaoUI = null;
	}

    #region 组件逻辑

    //按钮逻辑
    private void InitButtons()
    {
        if(m_peiDaiButton != null)
        {
            UIEventListener.Get(m_peiDaiButton).onClick = TriggerPeiDaiButton;
        }
    }

    //佩戴按钮
    private void TriggerPeiDaiButton(UnityEngine.GameObject go)
    {
        // Nothing selected yet, so the button does nothing.
        if (m_cHInfo == null)
            return;
        //是否已经佩戴
        if (CGameWorld.FightRole().m_iChengHaoId != m_cHInfo.m_iId)
        {
            // Not worn yet, so the selected id is sent to be worn. Otherwise 0 is sent to take it
            // off.
            CGameWorld.GetChengHaoManage().UseChengHaoToServer(m_cHInfo.m_iId);
        }
        else//已经佩戴 赋0掉落称号
        {
            CGameWorld.GetChengHaoManage().UseChengHaoToServer(0);
        }
    }

    //更新称号列表
    private void UpdateList()
    {
        //请求服务器数据
        CGameWorld.GetChengHaoManage().LookChengHaoToServer();

        // Only on the first open ever is UpdateFromServerList handed to CallBackUI instead of
        // being called directly. The static flag is then cleared for all later opens.
        if (IcChengHaoDataManage.BFirstTime)
        {
            CGameWorld.GetUIDataManager().CallBackUI(UpdateFromServerList);
            IcChengHaoDataManage.BFirstTime = false;
        }
        else
        {
            UpdateFromServerList(null);
        }
        // In the deferred path bFirst is still true when the callback runs, so the worn entry gets
        // selected then.
        bFirst = true;
    }

    //从服务器更新称号列表
    private void UpdateFromServerList(object[] args)
    {
        if (m_chengHaoList == null || m_chengHaoPrefab == null )
            return;
        //先删除所有子物体
        CUtil.DeleteAllChildren(m_chengHaoList);
        //得到数据
        List<stChengHaoInfo> listAllChengHao = CGameWorld.GetChengHaoManage().GetAllChengHaoInfo();
        int iCount = listAllChengHao.Count;
        //实例化items
        m_allItems = new UnityEngine.GameObject[iCount];
        //获得佩戴称号index
        int iIndex = CGameWorld.GetChengHaoManage().GetOwnChengHaoIndex();
        for (int i = 0; i < iCount; i++)
        {
            UnityEngine.GameObject go = CUtil.AddChild(m_chengHaoList, m_chengHaoPrefab);
            m_allItems[i] = go;
            IcChengHaoItemUI itemUI = go.GetComponent<IcChengHaoItemUI>();
            if (itemUI != null)
            {
                itemUI.SetInfo(listAllChengHao[i], this, i);
            }
            // Selects the worn row only on an auto-select build. If the worn index matches no row,
            // nothing is selected.
            if(bFirst&&i == iIndex)
            {
                SetInfo(listAllChengHao[i], i);
            }
        }
        //更新GRID
        UIGrid grid = m_chengHaoList.GetComponent<UIGrid>();
        if (grid != null)
        {
            // Re-lays out the grid after the new rows are added.
            grid.Reposition();
        }
    }

    //设置更新页面
    public void SetInfo()
    {
        //为空数据 不刷新
        if (m_cHInfo == null)
            return;
        bFirst = false;
        //重新设置列表 设置信息
        UpdateFromServerList(null);
        // Reapplied after the rebuild so the button label, attributes and highlight match the new
        // rows and the current wear state.
        SetInfo(m_cHInfo, m_iIndex);
    }

    //设置信息
    public void SetInfo(stChengHaoInfo info, int iIndex)
    {
        m_cHInfo = info;
        m_iIndex = iIndex;
        // Runs after m_iIndex is stored, since SetEffect reads it.
        SetEffect();
        //判断此称号是否拥有
        bool bExist = CGameWorld.GetChengHaoManage().IsExistChengHao(info.m_iId);
        //设置佩戴按钮
        if (m_peiDaiButton != null)
        {
            m_peiDaiButton.SetActive(bExist);
        }
        //设置佩戴lab
        if (CGameWorld.FightRole().m_iChengHaoId == info.m_iId)
        {
            PeiDaiLab = Language.Get("Text_ZhaiChu");
        }
        else
        {
            PeiDaiLab = Language.Get("Text_PeiDai");
        }
        //标志
		Flag = string.Format("f{0}", info.m_iId);
        //称号图鉴
        ChengHaoTuJing = info.m_strInfo;
        // A missing label ends the loop early, leaving later slots unchanged.
        for (int i = 0; i < IcChengHaoDataManage.MAX_CHENGHAO_DUAN; i++)
		{
            if (m_allAttrs[i] == null)
				return;
			//属性为0则禁用
            if (info.m_iIndex[i] == 0)
            {
                // An attribute index of 0 hides that slot.
                m_allAttrs[i].enabled = false;
            }
            else
            {
                m_allAttrs[i].enabled = true;
                //根据属性索引设置自动文本
                m_allAttrs[i].text = string.Format("{0}: {1}", CRoleDefine.GetRoleAttrString(info.m_iIndex[i]), info.m_iValue[i]);
            }
        }
    }
    //设置特效位置
    private void SetEffect()
	{
		// A negative index leaves the highlight where it is.
		if(m_iIndex < 0)
			return;
		if(m_effect != null)
		{
			m_effect.enabled = false;//刷新原项
			m_effect.enabled = true;//重新启用特效
			// Re-parents the highlight onto the selected row, 22 units above its origin; m_iIndex
			// must fall within m_allItems.
			m_effect.cachedTransform.parent = m_allItems[m_iIndex].transform;//到当前项为父物体下
			m_effect.cachedTransform.localPosition = new Vector3(0,22,0);
		}
	}
	
	#endregion
}
