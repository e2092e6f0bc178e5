/*
 * Drives a travelling skill each frame and applies its hits. It picks an update path from the
 * client effect-object type: sword-style effects whose positions come from the owner, thrown
 * motions, or effects kept by the effect manager. While the effect lives, hits come from box tests
 * at its attack positions, and m_hitRole excludes roles already struck. Once the effect ends, the
 * remaining hit is applied through mFightData or the cached target(s), and the skill deletes
 * itself. UseSkillTaget turns each hit into either a buff on the target or direct damage.
 */
using System.Collections.Generic;
using UnityEngine;

//////////////////////////////////////////////////
// 自动施法的技能
//////////////////////////////////////////////////
public class IcSkillPath : CBaseSkill
{
	public IcMotion m_motion = null;
	private Vector3 motionPos;
	/// <summary>
	/// Ids of roles already hit by this skill instance; they are passed to the collision query so
	/// each role is struck at most once per cast.
	/// </summary>
	private List<long> m_hitRole = new List<long>();
	private List<long> m_hitRoleTmp = new List<long>();
	
	private List<Vector3> m_atkPositions = new List<Vector3>();
	
	public IcSkillPath()
	{
	}
	
	public override void Init()
	{
	}
	
	public override void Update()
	{
		if(IsDelete())
		{
			return;
		}
		
		if(m_owner == null)
		{
			Delete();
			return;
		}

		if(GetEffectObjectClient() == eEffectObjectClient.EFFECT_LINEAR_CHASE || 
			GetEffectObjectClient() == eEffectObjectClient.EFFECT_ROTATE_AROUND ||
			GetEffectObjectClient() == eEffectObjectClient.EFFECT_SPLIT_SHOT)
		{
			UpdateSwordSkill();
		}
		else if(GetEffectObjectClient() == eEffectObjectClient.EFFECT_THROW_AT ||
				GetEffectObjectClient() == eEffectObjectClient.EFFECT_VAMPIRE)
		{
			UpdateThrowAtSkill();
		}
		else
		{
			UpdateEffectSkill();
		}
	}

	private void UpdateEffectSkill()
	{
		IcEffectBase pEff = CGameWorld.GetEffectManager().GetEffect(mEffectId);
		// A null effect means it has finished, so the final hit is applied here and the skill is
		// removed.
		if(pEff == null)
		{
			// 客户端战场角色保留最后的飞行碰撞攻击
			if(mFightData != null)
			{
				mFightData.HitAllTargets(this, GetCaster(), mHitIndex);
			}
			else if(GetEffectObjectClient() == eEffectObjectClient.EFFECT_NORMAL)
			{
				IcRole pTaget = GetCachedTarget();
				if(pTaget != null)
				{// 攻击目标
					UseSkillTaget(m_owner, pTaget, false);
				}
			}
			
			Delete();
		}
		else
		{
			// Normal effects and fight-data skills do not test collisions in flight; they hit only
			// when the effect ends.
			if(GetEffectObjectClient() == eEffectObjectClient.EFFECT_NORMAL)
			{
				return;
			}
			
			// 客户端战场角色仍旧只在最后一帧做碰撞检测
			if(mFightData != null)
			{
				return;
			}
			
			float f = GetFlyColliderSize();
			
			List<Vector3> positions = pEff.GetAttackPositions();
			
			for(int i=positions.Count-1; i>=0; i--)
			{
				Vector3 pos = positions[i];
				
				// 检测碰撞
				IcRole pRole = CGameWorld.GetRoleManager().GetEnemyBoundsIntersectsEffectBounds_ExtendY(m_owner, pos, f, m_hitRole, IsDoubleEdge());
				if(pRole != null)
				{
					if(CGameWorld.GetDebugGizmos().m_drawSkill)
					{
						CGameWorld.GetDebugGizmos().DrawCube(eDebugGizmosType.general, 0, pos, Vector3.one * f, Color.blue);
					}
					
					UseSkillTaget(m_owner, pRole, false);
					m_hitRole.Add(pRole.GetId());
					
					// Removes the instance that hit so it cannot strike again. The loop counts
					// down, so a removal leaves the lower indices still tied to the positions list
					// read before it.
					pEff.RemoveInstance(i);
				}
			}
		}
	}
	
	private void UpdateSwordSkill()
	{
		long effId = 0;
		bool purge = false;
		m_atkPositions.Clear();
		m_owner.GetSwordStatus(out effId, out purge, m_atkPositions);
		
		// The skill ends when the owner reports a different sword effect id or a purge.
		if(mEffectId != effId || purge)
		{// 技能消失
			if(mFightData != null)
			{
				mFightData.HitAllTargets(this, GetCaster(), mHitIndex);
			}
			else if(GetEffectObjectClient() == eEffectObjectClient.EFFECT_LINEAR_CHASE || GetEffectObjectClient() == eEffectObjectClient.EFFECT_ROTATE_AROUND)
			{
				List<IcRole> pTagets = GetCachedTargets();
				if(pTagets != null && pTagets.Count > 0)
				{// 攻击 目标s
					foreach(IcRole pRole in pTagets)
					{
						UseSkillTaget(m_owner, pRole, false);
					}
				}
			}
			
			Delete();
		}
		else
		{// 技能存在
			// Of the three sword types, only split shot reaches the per-frame collision test;
			// linear chase and rotate-around hit their cached targets when they end.
			if(GetEffectObjectClient() == eEffectObjectClient.EFFECT_LINEAR_CHASE || GetEffectObjectClient() == eEffectObjectClient.EFFECT_ROTATE_AROUND)
			{
				return;
			}
			
			// 客户端战场角色仍旧只在最后一帧做碰撞检测
			if(mFightData != null)
			{
				return;
			}
			
			float f = GetFlyColliderSize();
			
			// 单次cast中，仅在1帧中一个该技能的碰撞目标做单次伤害计算
			for(int i=0; i<m_atkPositions.Count; i++)
			{
				Vector3 pos = m_atkPositions[i];
				
				// 检测碰撞
				IcRole pRole = CGameWorld.GetRoleManager().GetEnemyBoundsIntersectsEffectBounds_ExtendY(m_owner, pos, f, m_hitRole, IsDoubleEdge());
				if(pRole != null)
				{
					if(CGameWorld.GetDebugGizmos().m_drawSkill)
					{
						CGameWorld.GetDebugGizmos().DrawCube(eDebugGizmosType.general, 0, pos, Vector3.one * f, Color.blue);
					}
					
					UseSkillTaget(m_owner, pRole, false);
					// Sword positions are not removed after a hit, so a position can strike a
					// different role on a later frame, while m_hitRole still blocks repeat hits on
					// the same role.
					m_hitRole.Add(pRole.GetId());
				}
			}
		}
	}
	
	private void UpdateThrowAtSkill()
	{
		// While the motion exists, only its position is recorded; once it is gone, that last
		// position becomes the centre of any area hit.
		if(m_motion == null)
		{
			if(mFightData != null)
			{
				mFightData.HitAllTargets(this, GetCaster(), mHitIndex);
			}
			else if(IsOtherEven(25))
			{
				// When IsOtherEven(25) holds, every target in range of the last motion position is
				// hit instead of the single cached target.
				List<IcRole> targets = CGameWorld.GetRoleManager().GetTargetsInRange(motionPos, GetDamageRange(), 0, Vector3.forward, GetValidAttr(15), GetEffectType(), m_owner);
				if(targets != null && targets.Count > 0)
				{
					foreach(IcRole target in targets)
					{
						UseSkillTaget(m_owner, target, false);
					}
				}
			}
			else
			{
				IcRole pRole = GetCachedTarget();
				if(pRole != null)
				{// 攻击目标
					UseSkillTaget(m_owner, pRole, false);
				}

			}
			
			Delete();
		}
		else
		{
			motionPos = m_motion.GetPosition();
		}
	}
	
	//----------------------------------------------
	// 对目标使用技能 Buffer or 效果？
	//----------------------------------------------
	public override int UseSkillTaget(IcRole pCaster, IcRole pTaget, bool bHost = false)
	{
		// Returns -1 only when the caster is missing or dead; every other path returns 0.
		if(pCaster == null || !pCaster.IsAlive())
		{
			return -1;
		}
		
		if(pTaget != null)
		{// 如果是居接技能影响的目标是自己，那么受到影响的是对方
			// Effect and impact skills not aimed at the scene add a buff to the target and return
			// without applying direct damage.
			if(m_eClassType == eClassType.CS_EFFECT || m_eClassType == eClassType.CS_IMPACT)
			{
				if(GetEffectObject() != eEffectObject.EFFECT_SCENE)
				{// 给target加buffer
					CBaseSkill pSkill = CreateBufSkill();
					pSkill.mCasterId = pCaster.GetId();
					
					pTaget.AddBuf(pSkill);
					
					return 0; // buffer会跑 doDamage
				}
			}
		}
		
		int iRet = SkillDamage(pCaster, pTaget, true);
		if(iRet == 3)// 闪避
		{
			return 0;
		}
		
		if(iRet == 0)// 没有伤害 其他buff效果而已
		{
			pTaget.AddHpEvent(eHpEventType.none, iRet, 0, 0, pCaster, this);
		}
		
		// AddLifeMpFirst runs for every hit that was not dodged, including hits that dealt no
		// damage.
		AddLifeMpFirst(pCaster, pTaget);
		
		return 0;
	}
}
