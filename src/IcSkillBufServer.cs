/*
 * Applies a buff in two stages. Init stamps the time it was added, and Update waits until the
 * skill's m_iSkillLastTime milliseconds have passed. DelayInit then applies the role state, model
 * scale, follow effect and attack bonus once. Clear undoes the scale only if that stage ran.
 */
using UnityEngine;

//////////////////////////////////////////////////
// 服务器buffer
//////////////////////////////////////////////////
public class IcSkillBufServer : CBaseSkill		// 战士变身
{
	public int m_roleState;
	public int m_remainMilliSeconds;
	
	private bool m_bBufInit = false;
	/// <summary>
	/// MaxValue keeps the elapsed time negative until Init sets the real add time, so the delayed
	/// stage cannot fire before Init.
	/// </summary>
	private float m_bufAddTime = float.MaxValue;
	public IcSkillBufServer()
	{
		
	}
	
	public override void Init()
	{		
		m_bufAddTime = Time.time;
		m_bBufInit = false;
	}
	
	public override void Clear()
	{
		if(m_bBufInit)
		{
			// Scale is inverted only after DelayInit changed it, which keeps an early Clear from
			// undoing a scale change that never happened.
			InvertChangeModelScale();
		}
		
		RemoveFollowOwnerEffect();
	}
	
	public override void Update()
	{
		// 延时m_iSkillLastTime毫秒后再播放其他相关状态
		if(!m_bBufInit && m_pAttrInfo != null && ((Time.time - m_bufAddTime) * 1000.0f >= m_pAttrInfo.m_iSkillLastTime))
		{
			m_bBufInit = true;
			DelayInit();
		}
	}
	
	private void DelayInit()
	{
		if(m_owner == null || m_pAttrInfo == null)
		{
			return;
		}
		
		m_owner.SetStateAttr(m_roleState);
		
		ChangeModelScale();
		
		int effectId = GetAttr(38);
		if(effectId > 0)
		{
			GameObject parentNode = null;
			IcEffectParam effectParam = CGameWorld.GetEffectManager().GetEffectParam(effectId);
			if(effectParam != null)
			{
				parentNode = m_owner.GetNode(effectParam.m_node);
				m_followOwnerEffectId = CGameWorld.GetEffectManager().AddEffectFollow(effectId, parentNode, m_owner, GetLastTime(), false, false, 1f);
			}
		}
		
		int iAtkAdd = GetAttr(23);
		if(iAtkAdd != 0)
		{
			m_owner.SetAttackAttr(iAtkAdd, GetLastTime());
		}
		
		// 延时播放时剩余时间要减去延迟部分
		float tempTime = (m_remainMilliSeconds - m_pAttrInfo.m_iSkillLastTime) / 1000.0f;
		// For example, 5000 ms remaining with a 1000 ms delay leaves 4 seconds.
		SetRemainTime(tempTime);
	}
}
