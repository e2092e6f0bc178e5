/*
 * Runs a persistent area skill placed on the map. Init plays its effect at mPosition and records
 * the start time. For client skills, Update repeats an area hit each time the interval between
 * hits runs out, until the remaining time drops below zero. Each tick gathers targets in a circle
 * or sector around mPosition and applies life and MP changes to each.
 */
using System.Collections.Generic;
using UnityEngine;

//////////////////////////////////////////////////
// 场景技能
//////////////////////////////////////////////////

public class IcSkillScene : CBaseSkill		// 地图持续技能
{
	// 是否是客户端的技能
	public bool m_bClientSkill = false;
	public IcSkillScene()
	{
	}
	
	public override void Init()
	{
		// 播放循环特效
		int effectId = GetAttr(16);
		if(effectId > 0)
		{
			CGameWorld.GetEffectManager().AddEffectPosition(effectId, mPosition, GetLastTime(), Quaternion.identity, 1f);
		}
		
		if(m_bClientSkill && m_owner != null)
		{
			// 计算客户端角色的伤害
			UseSkillMap();
		}
		else
		{
			// Non-client scene skills only record their start time, and Update does nothing
			// further for them.
			SetSkill_StartTime(Time.time);
		}
	}
	
	// 计算伤害
	private int UseSkillMap()
	{// 使用技能
		if(m_owner == null || !m_owner.IsAlive())
		{
			return -1;
		}

		AddLifeMpFirst(m_owner, null);

		SetSkill_StartTime(Time.time);

		return 0;
	}
	
	public override void Clear()
	{
	}
	
	public override void Update()
	{
		if(IsDelete())
		{
			return;
		}
		
		if(m_bClientSkill)
		{
			if(GetRemainTime() < 0)
			{// 技能时间到
				Delete();
				return;
			}
		
			// A positive remaining interval means the next tick is not due yet.
			if(GetRemainSpaceTime() > 0)
			{
				return;
			}
		
			SetSkill_SpaceTime(Time.time);
		
			LoopCountMap();
		}
	}
	
	// 却剩余伤害间隔时间
	private void LoopCountMap()
	{
		int iEffect = GetValidAttr(15);
		float fAngle = GetAttr(30);
		
		List<IcRole> targets = CGameWorld.GetRoleManager().GetTargetsInRange(mPosition, GetDamageRange(), fAngle, m_owner.GetForward(), iEffect, m_pAttrInfo.m_eSkillEffectType, m_owner);

		if(IsDrawDebug())
		{
			// An angle of 360 or more is drawn as a full circle; anything smaller is drawn as an
			// arc facing the owner's forward direction.
			if(fAngle >= 360)
			{
				IcDebugGizmos.DrawCircle(mPosition, GetDamageRange());
			}
			else
			{
				IcDebugGizmos.DrawArc(mPosition, m_owner.GetForward(), GetDamageRange(), fAngle);
			}
		}
		
		DrawTargets(targets);

		if(targets != null && targets.Count > 0)
		{
			foreach(IcRole pRole in targets)
			{
				AddLifeMp(pRole, m_owner);
				if(GetHitState() == (int)eHitState.IHS_COUNTER_ATTACK)
				{
					pRole.ClearAttackedMe();
					pRole.ClearHideMoveBuf();
				}
			}
		}
	}
}
