/*
 * Holds a guide step and an optional collider for a UI element. It exposes the step, the element's
 * position in the common UI manager's local space, and the collider's size and center, so guide
 * code can outline the element.
 */
using UnityEngine;

public class IcGuideUI : MonoBehaviour 
{
	[SerializeField]
	private EGuideStep 				m_guideStep = EGuideStep.EGS_NONE;	// 引导步骤
	
	private Transform					m_centerTransform;
	private Vector3						m_centerV3;
	[SerializeField]
	private BoxCollider					m_guideCollider;

	void Start()
	{
		m_centerTransform = IcCommonUIManager.Instance.transform;
		m_centerV3 = m_centerTransform.position;
		
		SetGuild();
	}
	
	private void SetGuild()
	{
		if (m_guideStep == EGuideStep.EGS_NONE)
		{
			return;
		}
		EGuideStep fStep = CGameWorld.GetGuideManager().GuideStep;
		if (fStep == m_guideStep)
		{
		}
	}
	
	// 转换为以评论中心为标准的 局部坐标系坐标
	// 是离评论中心的距离，左正右负
    public Vector3 GetWorldPos()
    {
        return m_centerTransform.InverseTransformPoint(transform.position);
    }
	
	public int GetGuideSetp
	{
		get
		{
			return  (int)m_guideStep;
		}
	}
	
	// 获得包围盒大小
	public Vector3 GetGuildCollider
	{
		get
		{
			// Without an assigned collider, size and center both report Vector3.zero, which
			// callers cannot tell apart from a zero-size box.
			if (m_guideCollider != null)
			{
				return m_guideCollider.size;			
			}
			return Vector3.zero;
		}
	}
	
	public Vector3 GetGuildCenter
	{
		get
		{
			if (m_guideCollider != null)
			{
				return m_guideCollider.center;			
			}
			return Vector3.zero;
		}
	}
}
