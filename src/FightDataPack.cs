/*
 * Holds the outcome of one skill strike: a caster plus per-target damage and hit state. It replays
 * that outcome onto roles as HP events. IcFightData collects TFightTarget entries through
 * AddFightDataTarget and resolves their ids to live roles through the role manager. For a given
 * hit index, HitAllTargets asks each TFightTarget for that index's damage and state.
 * SetMaxHitCount and SetUsedHitCount record how many hits exist and how many were already played,
 * so ProcessRemainedHit can fire the rest. CreateFightData splits out a copy that carries a single
 * target.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;



public class TFightTarget
{
	public long m_iTargetId;
	public int m_iDamageHp;
	public int m_iHitState;
	public int m_doubleIdx = 0;

	public List<int> m_damages;

	public long m_iDamageMp;
	public long m_iDamageAttr;
	public long m_iTargetBlend;
	public int m_iEffectId;
	public long m_iRoleAttr;
	public bool m_bUpdateAttr;
	
	public TFightTarget()
	{
	}
	
	/// <summary>
	/// Returns the damage for one hit when m_damages has an entry at hitIndex. Otherwise it returns
	/// the total m_iDamageHp: for a null list, a negative index or an index past the end. Example:
	/// with damages {10, 20}, index 1 gives 20 and index 2 gives m_iDamageHp.
	/// </summary>
	public int GetDamageHp(int hitIndex)
	{
		if (m_damages == null || hitIndex < 0 || hitIndex >= m_damages.Count)
		{
			return m_iDamageHp;
		}
		return m_damages[hitIndex];
	}

	/// <summary>
	/// Maps the overall hit state to the state of one hit. In the double state, only the hit at
	/// m_doubleIdx reports 4 and every other hit reports 1. State 3 is reported only on the last
	/// hit and earlier hits report 1. Any other state passes through unchanged.
	/// </summary>
	public int GetHitState(int hitIndex)
	{
		if(CmdDefine.IsHitDoubleState(m_iHitState))
		{
			if(hitIndex == m_doubleIdx)
			{
				return 4;
			}
			else
			{
				return 1;
			}
		}
		else if(m_iHitState == 3)
		{
			// With three damages, indices 0, 1 and 2 give 1, 1 and 3. With no damage list, every
			// index gives 3.
			if (m_damages == null || hitIndex >= (m_damages.Count - 1))
			{
				return 3;
			}
			else
			{
				return 1;
			}
		}
		return m_iHitState;
	}

}




// 攻防数据信息 
// a ------> b
public class IcFightData
{
	public bool m_bJiFa;
	public int m_roleStateAttr = 0;
	public int m_dir;
	public bool m_bDoEndDisplacement;
	public Vector3 m_casterEndPosition;
	// 施法者
	public long m_casterId;
	// 受击者
	public List<TFightTarget> m_targetFightList = new List<TFightTarget>();
	
	/// <summary>
	/// 根据server发出的技能命中包数（命中事件包）e.g. XMUpdateSpriteSkillNotifyMsg
	/// </summary>
	int m_maxHitCount = 0;
	/// <summary>
	/// Animation中的Emit事件的已使用计数.
	/// </summary>
	int m_usedHitCount = 0;

	public int m_iSkillId = 0;
	public int m_iSkillLvl = 0;
	
	public IcFightData()
	{
	}
	
	public void SetFightData(int skillId, int skillLvl)
	{
		m_iSkillId = skillId;
		m_iSkillLvl = skillLvl;
	}

	/// <summary>
	/// The damages list is stored by reference, so later changes made by the caller show through
	/// here.
	/// </summary>
	public void AddFightDataTarget(long targetId, int damageHp, int hitState, List<int> damages, int doubleIdx)
	{
		TFightTarget _new = new TFightTarget();
		_new.m_iTargetId = targetId;
		_new.m_iDamageHp = damageHp;
		_new.m_iHitState = hitState;
		_new.m_doubleIdx = doubleIdx;
		_new.m_damages = damages;

		m_targetFightList.Add(_new);
	}

	/// <summary>
	/// On failure, dir stays zero and false is returned. This happens when me is null or does not
	/// exist, or when the first target cannot be resolved. If the two positions coincide,
	/// normalized yields zero but true is still returned.
	/// </summary>
	public bool GetTurnDir(IcRole me, out Vector3 dir)
	{
		dir = Vector3.zero;
		if (me == null || !me.IsExist())
		{
			return false;
		}

		IcRole role = GetTarget();
		if (role == null)
		{
			return false;
		}
		
		dir = role.GetPosition() - me.GetPosition();
		dir = dir.normalized;
		return true;
	}

	/// <summary>
	/// Only the first entry is used. The result is null when the list is empty, that entry is null,
	/// or the role manager has no role with its id.
	/// </summary>
	public IcRole GetTarget()
	{
		IcRole target = null;
		if (m_targetFightList.Count > 0 && m_targetFightList[0] != null)
		{
			long targetId = m_targetFightList[0].m_iTargetId;
			target = CGameWorld.GetRoleManager().GetRole(targetId);
		}
		return target;
	}
	
	/// <summary>
	/// Targets the role manager no longer finds are skipped, so the result can be shorter than
	/// m_targetFightList.
	/// </summary>
	public List<IcRole> GetTargets()
	{
		List<IcRole> list = new List<IcRole>();
		foreach (TFightTarget targetInfo in m_targetFightList)
		{
			if (targetInfo == null)
			{
				continue;
			}
			long targetId = targetInfo.m_iTargetId;
			IcRole target = CGameWorld.GetRoleManager().GetRole(targetId);
			if (target != null)
			{
				list.Add(target);
			}

		}
		return list;
	}

	public void SetMaxHitCount(int hitCount)
	{
		m_maxHitCount = hitCount;
	}
	
	public void SetUsedHitCount(int hitCount)
	{
		m_usedHitCount = hitCount;
	}

	/// <summary>
	/// Fires every hit index from m_usedHitCount up to m_maxHitCount - 1. Example: max 3 and used 1
	/// fires indices 1 and 2. m_usedHitCount itself is not advanced here.
	/// </summary>
	public void ProcessRemainedHit(CBaseSkill skill, IcRole caster)
	{
		if (m_maxHitCount == 0 || m_usedHitCount >= m_maxHitCount)
		{
			return;
		}
		for (int i = m_usedHitCount; i < m_maxHitCount; i++)
		{
			HitAllTargets(skill, caster, i);
		}
	}
	
	public void HitAllTargets(CBaseSkill skill, IcRole caster, int hitIndex)
	{
		if (skill == null)
		{
			return;
		}
		
		foreach (var targetInfo in m_targetFightList)
		{
			if (targetInfo == null)
			{
				continue;
			}
			long targetId = targetInfo.m_iTargetId;
			IcRole target = CGameWorld.GetRoleManager().GetRole(targetId);
			if (target != null)
			{
				// For good-state hits the damage is passed as a positive value. For every other
				// state it is negated, so the sign passed to AddHpEvent follows the state.
				if(CmdDefine.IsHitGoodState(targetInfo.m_iHitState))
				{
					target.AddHpEvent(eHpEventType.main, targetInfo.GetHitState(hitIndex), targetInfo.GetDamageHp(hitIndex), 0, caster, skill);
				}
				else
				{
					target.AddHpEvent(eHpEventType.main, targetInfo.GetHitState(hitIndex), -targetInfo.GetDamageHp(hitIndex),0,caster,skill);
				}
			}
		}
	}

	private TFightTarget GetFightTarget(long targetId)
	{
		foreach (var targetInfo in m_targetFightList)
		{
			if (targetInfo != null && targetInfo.m_iTargetId == targetId)
			{
				return targetInfo;
			}
		}
		return null;
	}

	/// <summary>
	/// Copies the scalar fields, including m_maxHitCount. It does not copy m_usedHitCount or the
	/// target list, so the copy starts with a used count of 0 and an empty list.
	/// </summary>
	private void Copy(IcFightData src)
	{
		if (src == null)
		{
			return;
		}
		m_iSkillId = src.m_iSkillId;
		m_iSkillLvl = src.m_iSkillLvl;
		m_bJiFa = src.m_bJiFa;
		m_roleStateAttr = src.m_roleStateAttr;
		m_dir = src.m_dir;
		m_bDoEndDisplacement = src.m_bDoEndDisplacement;
		m_casterEndPosition = src.m_casterEndPosition;
		m_casterId = src.m_casterId;
		m_maxHitCount = src.m_maxHitCount;
	}

	/// <summary>
	/// Returns null when targetId is not in the list. Otherwise the new instance holds the same
	/// TFightTarget object as this one, not a copy.
	/// </summary>
	public IcFightData CreateFightData(long targetId)
	{
		IcFightData fightData = null;
		TFightTarget targetInfo = GetFightTarget(targetId);
		if (targetInfo != null)
		{
			fightData = new IcFightData();
			fightData.Copy(this);
			fightData.m_targetFightList.Add(targetInfo);
		}
		return fightData;
	}
}
