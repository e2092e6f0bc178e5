/*
 * Publishes this sprite's guide step, and its position relative to the common UI manager, through
 * IcCommonUIManager.OnGuide so guide code elsewhere can point at it. It announces once after login
 * completes, and again on each enable when m_reGuide is set, each time first resetting
 * stGuideChange to Default. While isPosChange is on, Update watches for the sprite moving. When it
 * has moved and the current guide's begin step equals this sprite's step, it republishes with a
 * change record that marks the position change and names the step.
 */
using UnityEngine;

// 引导图片尽量不要做scale缩放
// 即不要改变对应引导图片的大小

public class IcGuideSpriteUI : MonoBehaviour 
{
	private const int		SPACING_NUM = 5;			// 引导图片之间间隔
    [SerializeField]
    public bool m_reGuide = false;//每次打开是否要引导
    [SerializeField]
	private EGuideStep 		m_guideStep = EGuideStep.EGS_NONE;	// 引导步骤
	[HideInInspector]
	private bool			m_sendGuide = false;		// 是否发送了引导信息
    private Transform m_centerTransform;
	private Transform 		m_transform;
	private UISprite 		m_sprite;
	
	private Vector3 m_initPos = Vector3.zero;
	public bool isPosChange = true;

	void OnEnable()
	{
		if (null != IcCommonUIManager.Instance)
		{
			m_centerTransform = IcCommonUIManager.Instance.transform; 
		}
        if (m_reGuide)
        {
            CGameWorld.GetUIDataManager().stGuideChange = StNewGuideChange.Default;
            SetGuild();
        }
	}
    // Use this for initialization
    void Start() 
    {
        m_centerTransform = IcCommonUIManager.Instance.transform;
        m_sprite 		  = GetComponent<UISprite>();
		// Baseline for movement detection in Update; any later difference triggers a republish and
		// then becomes the new baseline.
		m_initPos = CacheTransform.position;
    }

    void Update() 
    {
		if (CGameWorld.GetApp().LoginAllOk)
		{
			if (!m_sendGuide)
			{
				CGameWorld.GetUIDataManager().stGuideChange = StNewGuideChange.Default;
				SetGuild();
				m_sendGuide = true;
			}			
		}
		
		if (isPosChange && CGameWorld.GetApp().LoginAllOk)
		{
			if (m_initPos != CacheTransform.position)
			{
				// These early returns leave m_initPos unchanged, so the check repeats on every
				// later frame while the sprite stays moved.
				stGuide fGuide = CGameWorld.GetGuideManager().StGuide;
				if (fGuide == null)
				{
					return;
				}
				if (fGuide.m_iBeginStep != (int)m_guideStep)
				{
					return;
				}
				StNewGuideChange fGuideChange = new StNewGuideChange();
				fGuideChange.bChangePos = true;
				fGuideChange.egs = m_guideStep;
				CGameWorld.GetUIDataManager().stGuideChange = fGuideChange;
				SetGuild();
				m_initPos = CacheTransform.position;
			}
		}
        		
    }
	
	public void SetNewGuide()
	{
		CGameWorld.GetUIDataManager().stGuideChange = StNewGuideChange.Default;
		SetGuild();
		m_sendGuide = true;
	}
	
	// 发送指导信息
	// 有统一的地方发送该指导信息
	// 相当于一个数据发生改变，通知其它地方
	private void SetGuild()
	{
		if (null != IcCommonUIManager.Instance && IcCommonUIManager.Instance.OnGuide != null)
		{
			IcCommonUIManager.Instance.OnGuide(m_guideStep, GetWorldPos());
		}
	}
	
	private Transform CacheTransform
	{
		get
		{
			if(m_transform == null)
			{
				m_transform = transform;
			}
			return m_transform;
		}
	}
	
	// 转换为以评论中心为标准的 局部坐标系坐标
	// 是离评论中心的距离，左正右负
    public Vector3 GetWorldPos()
    {
        // Gives the point in the manager's local space, so the result does not depend on where the
        // manager sits in the world.
        return m_centerTransform.InverseTransformPoint(CacheTransform.position);
    }
	
	public int GetGuideSetp
	{
		get
		{
			return (int)m_guideStep;
		}
	}
	
	public Vector3 GetSpriteScale
	{
		get
		{
			if (m_sprite != null)
			{
				return m_sprite.cachedTransform.localScale;
			}
			return Vector3.zero;
		}
	}
}
