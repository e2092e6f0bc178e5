/*
 * Panel showing the main role's skill points against a cap of 10, a recovery countdown, and two
 * skill shop entries. UpdateInfo reads the role, fills both labels, then refreshes the shop items
 * through UpdateBase. It runs on each OnEnable and whenever the one-unit regulator created in
 * Start reports ready in Update. Closing only deactivates the object, so reopening redraws through
 * OnEnable.
 */
using UnityEngine;

public class IcAddSkillUI : MonoBehaviour
{
	#region 工作变量 逻辑
	//技能点刷新周期
	private IcRegulator m_regulator;		
	#endregion

	#region 组件
	//关闭按钮
	[SerializeField]
	private UnityEngine.GameObject m_closeButton;

	//技能点
	[SerializeField]
	private UILabel m_skill;
    //技能点恢复时间
    [SerializeField]
    private UILabel m_skillRecoverTime;
    //技能点商品
    [SerializeField]
    private IcShopItem m_skillLItem;

    [SerializeField]
    private IcShopItem m_skillBItem;
	#endregion

	#region 数据
	//刷新时间
	private IcRegulator m_refreshInfoTime;
    //玩家
    private IcPlayer m_mainRole;
	#endregion

	#region 属性
	/// <summary>
	/// Despite its name, this writes to the skill point label.
	/// </summary>
	string TiLi
	{
		set
		{
			if(m_skill != null)
				m_skill.text = value;
        }
	}
    string SkillRecoverTime
    {
        set
        {
            if (m_skillRecoverTime != null)
            {
                m_skillRecoverTime.text = value;
            }
        }
    }
	#endregion
	
	#region 组件逻辑
	// Use this for initialization
	void Start () 
	{
		//初始化按钮
		InitButtons();
		//初始信息
		InitBaseInfo();
		//设置刷新周期
        m_regulator = new IcRegulator(1);
	}

    //开启时更新信息
    void OnEnable()
    {
        // On first activation OnEnable runs before Start, so m_regulator is still null here.
        // Update checks for that.
        UpdateInfo();
    }
	//设置技能点商品信息
	void UpdateBase()
	{
        // Neither shop entry is filled unless both views are assigned.
        if (m_skillLItem == null || m_skillBItem == null)
			return;
		stVipShopData info = CGameWorld.GetItemManager().GetVipShopItem((int)E_SHOP_BUY_TYPE.TYPE_SKILL_L);
		if(info != null)
		{
            m_skillLItem.UpdateInfo(info, null, false);
        }

        info = CGameWorld.GetItemManager().GetVipShopItem((int)E_SHOP_BUY_TYPE.TYPE_SKILL_B);
		if(info != null)
		{
            m_skillBItem.UpdateInfo(info, null, false);
		}
	}
	// Update is called once per frame
	void Update () 
	{
        //定时刷新
        if (m_regulator != null && m_regulator.IsReady())
        {
            UpdateInfo();
        }
	}

	//按钮逻辑
	private void InitButtons()
	{
		if(m_closeButton != null)
		{
			UIEventListener.Get(m_closeButton).onClick = TriggerCloseButton;
		}
    }

	private void TriggerCloseButton(GameObject go)
	{
		// Only hides the panel; the object and its regulator stay alive for the next OnEnable.
		gameObject.SetActive(false);
	}
	#endregion
	
	#region 主界面接口
	//初始设置界面信息
	public void InitBaseInfo()
	{
        m_refreshInfoTime = new IcRegulator(1);
	}
	//更新技能点信息
	public void UpdateInfo()
	{
        m_mainRole = CGameWorld.MainRole();
        if (m_mainRole == null)
            return;
        int iValue = m_mainRole.GetSaveAttr((int)ERoleAttr.ERA_SkillPoint);
        int iDnTime = m_mainRole.GetPlayerDownTime(EPlayerTime.EPlayerTime_Skill);
        TiLi = string.Format("{0} {1}/{2}", Language.Get("SkillPoint"), iValue, 10);
        // The countdown shows only while the timer is positive and the value is below 10. For
        // example, 7 points with 120 left shows the recovery text; 10 points shows the full text.
        if (iDnTime > 0 && iValue < 10)
        {
            SkillRecoverTime = string.Format("{0} {1}", Language.Get("RECOVER_TIME"), CUtil.GetFromTimeNum(iDnTime, false));
        }
        else
        {
            SkillRecoverTime = Language.Get("TextSkillFull");
        }
		UpdateBase();
	}
	#endregion
}
