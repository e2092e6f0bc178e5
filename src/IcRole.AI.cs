/*
 * Manages an IcRole's death and removal, animation timing, chase and follow links, movement target
 * points, targeting, appearance and role-type swaps, equipment, map entry, stage star records, Lua
 * script triggers and mounting. Dead sets a one-shot flag and zeroes HP. It then takes one of
 * three paths: restore a transformed role and play its die state after reload, show an effect and
 * tear the role down at once, or play the die animation. Every path ends by clearing chase links
 * and state attributes. Timing queries read IcAnimatorStateInfo, pass in the mount's clip length
 * and divide the result by the current animation speed. Appearance and role-type changes save the
 * current position and rotation as the initial pose, then call DestroyRole and CreateRole, so
 * callbacks that must run on the new model are attached to OnRoleLoaded.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// class IcRole自定义的Role类。
/// </summary>
public partial class IcRole : CBaseCreature 
{
	// 检查存活时间
	public void CheckLiveTime()
	{
        // The lifetime timer is only checked offline or in a client dungeon map. m_iLiveTime is
        // compared with Time.time, so it holds an absolute game time in seconds, and 0 means no
        // limit.
        if (!CGameWorld.IsGameOnline() ||
            (CGameWorld.GetMap() != null && CGameWorld.GetMap().IsClientDungeonMap()))
        {
            // Player roles never expire here, whatever m_iLiveTime holds.
            if (m_iLiveTime > 0 && GetPlayerType() != ERoleType.EROLE_PLAYER &&
                        Time.time >= m_iLiveTime)
            {
                // The timer is zeroed before Dead so the check cannot fire again on the next tick.
                m_iLiveTime = 0;
                this.Dead(false);
            }
        }
	}
	//---------------------------------------------------------------------

	/// <summary>
	/// 死亡
	/// </summary>
	public void Dead(bool bAni)
	{
		// The flag makes Dead run once: later calls return before HP, effects or chase links are
		// touched again.
		if (m_bAlreadyDead)
		{
			return;
		}

		m_bAlreadyDead = true;

        // 死亡立即修改对应的血量
        SetAttr((int)EAttribute.EATTR_HP, 0);
        // Both the stored and the temporary HP are zeroed, so a reader of either value sees the
        // role as dead at once.
        SetTmpAttr((int)EAttribute.EATTR_HP, 0);

		// Without an animation the role is torn down right away. With one, teardown happens only
		// when the role has no die state or TryChangeState returns -1.
		bool isNotify = !bAni;

		// 播放死亡动画
		if (bAni)
		{
			if (!HasState(eAnimatorState.die) || TryChangeState(eAnimatorState.die, false) == -1)
			{
				// 转换状态失败
				isNotify = true;
			}
		}

		bool bShowDeathEffect = ShouldShowDeathEffect();

		// Bit 4 is the one ChangeAppearance sets and RestoreAppearance clears. A transformed role
		// is first rebuilt with its own look, and only then told to play die, because CreateRole
		// replaces the model. This branch wins over the death effect and immediate teardown.
		bool isAppearancedRoleDead = IsStateAttr(4L);

		// 变身后的角色死亡直接播放动画
		if (isAppearancedRoleDead)
		{
			OnLoaded _onLoaded = delegate(IcRole role)
			{
				// The die state is requested on the reloaded role that the callback receives.
				role.ChangeStateAsync(eAnimatorState.die);
			};
			
			RestoreAppearance(_onLoaded);
		}
		else if (isNotify || bShowDeathEffect)
		{
			// The effect is spawned at the blood node before OnPreDead, OnDead and Delete run,
			// while the node still exists.
			if (bShowDeathEffect)
			{
				ShowDeathEffect();
			}

			OnPreDead();

			OnDead();

			// Delete only sets the m_bDelete flag, so code that polls IsDelete does the actual
			// removal.
			Delete();
		}
		else
		{
			// The die animation plays and the role stays until something else deletes it.
			ChangeStateAsync(eAnimatorState.die);
		}

		// These run on every branch. ClearChasers lets roles chasing this one stop, and
		// ClearChaseTarget removes this role from its own target's chaser list.
		ClearChaseTarget();
		ClearChasers();
		ClearStateAttr();

        // stop extSkill when dead
        StopUseExtSkill();
    }

    /// <summary>
    /// Players, bosses and elite monsters never get a death effect. Any other role gets one when
    /// IsStateAttr accepts the combined mask of the five bits that ShowDeathEffect maps to effect
    /// ids.
    /// </summary>
    private bool ShouldShowDeathEffect()
    {
        // IsPlayerType is checked separately from the two enum cases; both lead to false.
        if (IsPlayerType() || 
            GetPlayerType() == ERoleType.EROLE_BOSS ||
            GetPlayerType() == ERoleType.EROLE_MONSTER_ELITE)
        {
            return false;
        }

        // The mask is the OR of 32, 16777216, 65536, 4096 and 64, the same bits tested one by one
        // below.
        if (IsStateAttr(32L | 16777216L | 65536L | 4096L | 64L))
        {
            return true;
        }

        return false;
    }

    private void ShowDeathEffect()
    {
        // The bits are tested in a fixed order, 32, 16777216, 65536, 4096 and then 64, and the
        // first match picks the id. A role with bits 64 and 4096 both set gets effect 22.
        int effectId = 0;
        if (IsStateAttr(32L))
        {
            effectId = 25;
        }
        else if (IsStateAttr(16777216L))
        {
            effectId = 24;
        }
        else if (IsStateAttr(65536L))
        {
            effectId = 23;
        }
        else if (IsStateAttr(4096L))
        {
            effectId = 22;
        }
        else if (IsStateAttr(64L))
        {
            effectId = 21;
        }

        // When no bit matches, effectId stays 0 and no effect is spawned.
        if (effectId > 0)
        {
            CGameWorld.GetEffectManager().AddEffectPosition(effectId, GetNodePosition(eActorNode.blood));
        }
    }

	/// <summary>
	/// 隐藏角色
	/// </summary>
	public void Delete()
	{
		// The role is only marked here; IsDelete reports the mark to whoever removes roles.
		m_bDelete = true;
	}

	/// <summary>
	/// 慢慢消失
	/// </summary>
	public void Disappear()
	{
		// 1:消失
		if (GetDieType() == 1)			
		{
			// Die type 1 fades the role out over one second before deleting it. Any other die type
			// deletes it at once.
			CGameWorld.GetCoroutineManager().StartCoroutine(DyCoroutine(1.0f));
		}
		else
		{
			Delete();
		}
	}

    /// <summary>
    /// Runs on the world coroutine manager. Both the fade and the later Delete happen only when
    /// m_roleEffect is set.
    /// </summary>
    private IEnumerator DyCoroutine(float fadeTime)
    {
        if (m_roleEffect!=null)
        {
            m_roleEffect.Fade(1.0f, 0.0f, fadeTime);
            // The wait matches the fade time, so Delete lands when opacity reaches 0.
            yield return new WaitForSeconds(fadeTime);
            Delete();  
        }
    }

	/// <summary>
	/// 删除
	/// </summary>
	public bool IsDelete()
	{
		return m_bDelete;
	}

	/// <summary>
	/// 死亡消失
	/// </summary>
	public void DisapearByDead()
	{

	}

	protected bool IsGoalArbitrationReady()
	{
		// Not ready when the regulator is missing; otherwise its IsReady decides.
		if (m_pGoalArbitrationRegulator != null && m_pGoalArbitrationRegulator.IsReady())
		{
			return true;
		}
		return false;
	}

    //----------------------------------------------
    // animation speed
    //----------------------------------------------
    public float GetAnimationSpeed(eAnimatorState eState, IcAnimatorStateInfo info)
    {
        // The run state scales with real movement speed, attack and skill states use the attack
        // speed attribute, and every other state uses the default speed.
        float speed = 1.0f;
        if (eState == eAnimatorState.arun)
        {
            speed = CalcRunAnimationSpeed(info);
        }
        else if (IcAnimatorState.IsAtkState(eState) || IcAnimatorState.IsSklState(eState))
        {
            speed = GetAttackSpeed();
        }
        else
        {
            speed = GetDefaultAnimationSpeed();
        }

        return speed;
    }

    private float CalcRunAnimationSpeed(IcAnimatorStateInfo info)
    {
        float speed = 1.0f;

        if (info != null)
        {
            float actualSpeed = GetActualSpeed();
            // Playback is the ratio of actual speed to the clip's authored run speed. Actual 6
            // against runSpeed 4 plays the run clip at 1.5x. With no info the speed stays 1.
            speed = actualSpeed / info.runSpeed;
        }

        return speed;
    }

    //----------------------------------------------
    // animation span
    //----------------------------------------------
    public float GetMoveTimeSpan(eAnimatorState eState)
    {
        // Move spans and full spans share one path; only the info method used differs.
        return GetTimeSpan(eState, true);
    }

    public float GetTimeSpan(eAnimatorState eState)
    {
        return GetTimeSpan(eState, false);
    }

    private float GetTimeSpan(eAnimatorState eState, bool bMove)
    {
        // 1 second is the fallback when the state has no animator info.
        float duration = 1.0f;
        IcAnimatorStateInfo info = GetAnimatorStateInfo(eState);
        
        if (info != null)
        {
            float animationLength;
            // bRidden and animationLength come from the mount when one exists, so mounted clips
            // can differ in length.
            bool bRidden = GetAnimationLengthOnRide(eState, out animationLength);

            if (bMove)
            {
                duration = info.GetMoveTimeSpan(bRidden, animationLength);
            }
            else
            {
                duration = info.GetTimeSpan(bRidden, animationLength);
            }

            // Spans shrink as playback speeds up: a 1.2 s span at speed 1.5 becomes 0.8 s.
            duration = AdjustTimeSpanByAniSpeed(duration, eState, info);
        }

        return duration;
    }

    public float GetHitDelayTime(eAnimatorState eState)
    {
        float duration = 0;

        // Only attack and skill states have a hit moment; every other state returns 0.
        if (!IcAnimatorState.IsAtkState(eState) && 
            !IcAnimatorState.IsSklState(eState))
        {
            return duration;
        }

        IcAnimatorStateInfo info = GetAnimatorStateInfo(eState);
        
        if (info != null)
        {
            float animationLength;
            bool bRidden = GetAnimationLengthOnRide(eState, out animationLength);

            // The hit time goes through the same speed scaling as spans, so hit frames stay in
            // step with the animation.
            duration = info.GetOnHitTime(bRidden, animationLength);
            duration = AdjustTimeSpanByAniSpeed(duration, eState, info);
        }

        return duration;
    }

    private float AdjustTimeSpanByAniSpeed(float time, eAnimatorState eState, IcAnimatorStateInfo info)
    {
        float adjustedTime = time;

        float speed = GetAnimationSpeed(eState, info);

        // A speed near 0 leaves the time unscaled instead of dividing by it.
        if (!Mathf.Approximately(speed, 0.0f))
        {
            adjustedTime = adjustedTime / speed;
        }

        return adjustedTime;
    }

    public float GetTimeSpan(eAnimatorState eState, eAnimatorState eStateTo)
    {
        // Unlike the other spans, a missing info gives 0 here, meaning no transition time.
        float duration = 0.0f;
        IcAnimatorStateInfo info = GetAnimatorStateInfo(eState);
        
        if (info != null)
        {
            float animationLength;
            bool bRidden = GetAnimationLengthOnRide(eState, out animationLength);

            duration = info.GetTransitionTimeSpan(eStateTo, bRidden, animationLength);

            // Transition times scale by m_roleSpeedRate rather than by animation speed: 0.3 s at
            // rate 2 becomes 0.15 s. A zero duration or a near-zero rate skips the division.
            if (duration != 0.0f && !Mathf.Approximately(m_roleSpeedRate, 0.0f))
            {
                duration = duration / m_roleSpeedRate;
            }
        }
        
        return duration;
    }

	public bool GetAnimationLengthOnRide(eAnimatorState eState, out float animationLength)
	{
		// The out value is set first so callers read 0 when there is no mount.
		animationLength = 0.0f;

		IcRide ride = GetRide();
		if (ride == null)
		{
			return false;
		}

		// The mount decides whether it has its own clip for this state.
		return ride.GetAnimationLength(eState, out animationLength);
	}

    //----------------------------------------------
    // state name
    //----------------------------------------------
	public eAnimatorState GetDefaultToState()
	{
        // When the current state has no info, the fallback next state is await.
        eAnimatorState eState = eAnimatorState.@await;
		IcAnimatorStateInfo info = GetAnimatorStateInfo(GetState());
		if (info != null)
		{
			eState = info.eStateTo;
		}
        return eState;
	}

    //----------------------------------------------
    // change fight target
    //----------------------------------------------
	/// <summary>
	/// 向原目标角色申请，并清除角色追逐目标。
	/// </summary>
	public void ClearChaseTarget()
	{
		// The old target is asked to drop this role's id before the reference is cleared, so the
		// target keeps no stale chaser entry.
		if (m_fight != null && m_fight.GetChaseTarget() != null)
		{
			m_fight.GetChaseTarget().RemoveChaser(GetId());
			m_fight.SetChaseTarget(null);
		}
	}

	/// <summary>
	/// 清空所有追随者。
	/// </summary>
	private void ClearChasers()
	{
		if (m_fight != null)
		{
			m_fight.ClearChasers();
		}
	}

	/// <summary>
	/// 重置ai状态。包括将角色AI恢复至初始状态，清空怪物计数器。
	/// </summary>
	public void ResetAiPhase()
	{
		// The reset is delegated to the fight component; roles without one are left unchanged.
		if (m_fight != null)
		{
			m_fight.ResetAiPhase();
		}
	}	

	/// <summary>
	/// 角色开启追逐他人，与目标角色建立相关联系。需要注意的是仅有怪物需要对应的追逐逻辑。
	/// </summary>
	public void Chase(IcRole target, float radius)
	{
		// A null target or missing fight component leaves existing chase links unchanged.
		if (target == null || m_fight == null)
		{
			return;
		}
        
		// The previous target is released first, so through this method a role is registered as
		// chaser of one target at a time.
		ClearChaseTarget();
		// The target records this role with the radius. That record only exists if the target has
		// its own fight component.
		target.AddChaser(this, radius);
		m_fight.SetChaseTarget(target);				   
	}
	
	/// <summary>
	/// 添加追随者，并设置ai状态为追随。
	/// </summary>
	public void AddChaser(IcRole chaser, float radius)
	{
		if (m_fight != null)
		{
			m_fight.AddChaser(chaser, radius);
		}
	}
	
	
	/// <summary>
	/// 复位待机时间，设置为输入值。角色默认为0
	/// </summary>
	public void ResetIdleTimer(float iTime)
	{
		// Each of these wrappers does nothing when the role has no fight component.
		if (m_fight != null)
		{
			m_fight.ResetIdleTimer(iTime);
		}
	}

	/// <summary>
	/// 去除某个追随者
	/// </summary>
	public void RemoveChaser(long roleId)
	{
		if (m_fight != null)
		{
			m_fight.RemoveChaser(roleId);
		}
	}

	/// <summary>
	/// 清空AI，并设置ai进入指定时间的idle状态。
	/// </summary>
	public void ClearFightAI(float time = 1.0f)
	{
		if (m_fight != null)
		{
			// Clearing the AI here means putting the fight component into idle for the given
			// seconds, 1 by default.
			m_fight.SetIdle(time);
		}
	}

	/// <summary>
	/// 清空角色的战斗数据。不会清空角色状态。
	/// </summary>
	public void ClearFightData()
	{
		if (m_fight != null)
		{
			m_fight.ClearFightData();
		}
	}


    //----------------------------------------------
    // calculate position
    //----------------------------------------------
    /// <summary>
    /// 获取指定目标附近的一个位置，
    /// 位于当前角色和指定目标的连线上
    /// 与目标表面的距离等于当前角色的攻击范围
    /// </summary>
    public Vector3 CalcRushToPosition(IcRole target)
    {
        // Starting from the role's own position means a null target returns where the role already
        // stands.
        Vector3 targetPosition = GetPosition();

        if (target != null)
        {
            Vector3 posTar = target.GetPosition();
            // The direction points from the target to this role, so the result lies on the near
            // side of the target.
            Vector3 dir = (GetPosition() - posTar).normalized;
            // The offset is the sum of both bounding radii, so the two surfaces just touch.
            // Example: target at the origin, self at (10,0,0), radii 1 and 0.5 gives (1.5,0,0)
            // before the reachability clamp.
            float range = target.GetBRadius() + GetBRadius();
            targetPosition = posTar + dir * range;
            // The raw point is passed through the map reachability check before it is returned.
            targetPosition = CalcPositionReachable(targetPosition);
        }
        
        return targetPosition;
    }

    /// <summary>
    /// 获取指定目标附近的一个位置，
    /// 位于当前角色和指定目标的连线上
    /// 与目标表面的距离等于攻击者的攻击范围
    /// </summary>
    public Vector3 CalcChaseToPosition(IcRole target)
    {
        Vector3 targetPosition = GetPosition();

        if (target != null)
        {
            Vector3 posTar = target.GetPosition();
            Vector3 dir = (GetPosition() - posTar).normalized;
            // Only the target's radius is used, so this point lies on the target's surface, closer
            // than the rush point.
            float range = target.GetBRadius();
            targetPosition = posTar + dir * range;
            targetPosition = CalcPositionReachable(targetPosition);
        }

        return targetPosition;
    }

    /// <summary>
    /// 获取当前角色面向方向，距离
    /// 指定半径（冲锋距离）的一个位置
    /// </summary>
    public Vector3 CalcRushToPosition(float radius)
    {
        Vector3 dir = GetForward();
        // The point lies radius units along the current facing, then is clamped to a reachable
        // spot.
        Vector3 targetPosition = GetPosition() + dir * radius;
        targetPosition = CalcPositionReachable(targetPosition);

        return targetPosition;
    }

    /// <summary>
    /// 获取指定方向，距离
    /// 指定半径（冲锋距离）的一个位置
    /// 用于辅助控制
    /// </summary>
    public Vector3 CalcRushToPosition(float radius, Vector3 forward)
    {
        Vector3 dir = forward;
        // The direction is normalized so radius is the distance whatever the length of forward.
        dir.Normalize();
        Vector3 targetPosition = GetPosition() + dir * radius;
        targetPosition = CalcPositionReachable(targetPosition);

        return targetPosition;
    }

    /// <summary>
    /// 获取当前角色面向方向，距离
    /// 指定半径（最小冲锋距离）的一个位置
    /// </summary>
    public Vector3 CalcTelePortToPosition(float radius)
    {
        Vector3 dir = GetForward();

        // 客户端使用方向操作杆控制方向
        if (this == CGameWorld.FightRole() && m_joystickDir != Vector3.zero)
        {
            dir = m_joystickDir;
        }

        Vector3 targetPosition = GetPosition() + dir * radius;
        targetPosition = CalcPositionReachable(targetPosition);

        return targetPosition;
    }

    /// <summary>
    /// 获取角色背后指定半径的一个位置
    /// </summary>
    public Vector3 CalcSummonPosition(float radius = 2.0f)
    {
        Vector3 right = GetRight();
        // The point is offset along GetRight, to the role's side: radius 2 puts it 2 units to the
        // right, before the clamp.
        Vector3 targetPosition = GetPosition() + right * radius;
        targetPosition = CalcPositionReachable(targetPosition);
        return targetPosition;
    }

    public Vector3 CalcRandomPositionNearby(bool bUseInitPosition = false)
    {
        // insideUnitCircle times 2 gives a point within radius 2. Adding 1.5 to x and z centres
        // the disc at (1.5, 0, 1.5) from the base, so each axis offset falls in [-0.5, 3.5].
        // Height is unchanged.
        Vector2 dir = UnityEngine.Random.insideUnitCircle * 2.0f;
        Vector3 offset = new Vector3(dir.x + 1.5f, 0, dir.y + 1.5f);
        Vector3 pos = GetPosition() + offset;

        if (bUseInitPosition)
        {
            // With the flag set, the same offset is applied around the spawn point stored by the
            // appearance and role-type methods.
            pos = m_initPosition + offset;
        }

        if (GetMap() != null)
        {
            Vector3 to;
            bool bReachable = GetMap().IsPositionReachable(pos, out to);
            // When the point is unreachable, the map supplies a replacement in the out value.
            if (!bReachable)
            {
                pos = to;
            }
        }

        return pos;
    }

    public Vector3 CalcAssistPosition(bool bUseInitPosition, bool bClockwise)
    {
        Vector3 to = GetForward();
        if (bUseInitPosition)
        {
            // The saved initial rotation gives the facing, so the assist spot is relative to the
            // spawn pose rather than the current heading.
            to = (m_initRotation * Vector3.forward).normalized;
        }

        // A 135 degree yaw turns the facing to behind and to one side. The sign picks the side,
        // and the result is normalized to 1 unit from the base.
        float angle = 135.0f;
        if (!bClockwise)
        {
            angle = -135.0f;
        }

        Vector3 direction = (Quaternion.Euler(0, angle, 0) * to).normalized * 1.0f;
        Vector3 pos = GetPosition() + direction;
        if (bUseInitPosition)
        {
            pos = m_initPosition + direction;
        }

        if (GetMap() != null)
        {
            Vector3 rto;
            bool bReachable = GetMap().IsPositionReachable(pos, out rto);
            if (!bReachable)
            {
                pos = rto;
            }
        }

        return pos;
    }

    //----------------------------------------------
    // skill control combo control
    //----------------------------------------------
    public List<eAnimatorState> GetNextSklStateCandidate(eAnimatorState eState)
    {
        List<eAnimatorState> stateList = null;

        // Candidates exist for skill states, and for the model's last attack state when show data
        // and model are present. In any other case, or when the state has no info, the result is
        // null.
        if ((IcAnimatorState.IsSklState(eState) ||
            (GetRoleShowData() != null) &&
            (GetRoleShowData().model != null) &&
            GetRoleShowData().model.IsLastAtk(eState)))
        {
            IcAnimatorStateInfo info = GetAnimatorStateInfo(eState);
            if (info != null)
            {
                // The info's list is returned as is, not a copy.
                stateList = info.transitionsToAtkSkl;
            }
        }

        return stateList;
    }

    public CBaseSkill GetNextComboSkill(eAnimatorState eState)
    {
        // The combo skill is always null here; CacheNextComboSkill stores one separately.
        return null;
    }

    /// <summary>
    /// 根据AI行为随机选择一个技能使用。
    /// </summary>
    public virtual CBaseSkill SelectSkillByAI()
    {
        // The base AI falls back to a random ready skill; subclasses can override it.
        return RandomUseSkill();
    }

	/// <summary>
	/// 随机使用一个技能。
	/// </summary>
	protected CBaseSkill RandomUseSkill()
	{
		// This makes Count random draws with replacement. The first drawn skill that is non-null
		// and not cooling down is bound to this role through SetHost and returned.
		if (m_oUseSkill.Count > 0)
		{
			int iCount = m_oUseSkill.Count;
			for (int j = iCount; j > 0; --j)
			{
				int randIndex = UnityEngine.Random.Range(0, iCount);
				CBaseSkill pSkill = m_oUseSkill[randIndex];
				float fElapsedTime, fTotalTime;
				if (pSkill != null && !pSkill.GetCoolDownState(out fElapsedTime, out fTotalTime))
				{
					pSkill.SetHost(this);
					return pSkill;
				}
			}
		}

		// Null means the list was empty or no draw hit a ready skill.
		return null;
	}
    
	/// <summary>
	/// 将技能按照权重排序。AI角色需要根据自身属性重载该操作。
	/// </summary>
	public virtual void SortActiveSkill()
	{
	}
    
	/// <summary>
	/// 在被动技能中选择下一个主动技能使用。
	/// </summary>
	public virtual CBaseSkill SelectActiveSkill()
	{
		return null;
	}
    
	/// <summary>
	/// 在被动技能中选择下一个治疗技能使用。
	/// </summary>
	public virtual CBaseSkill SelectCureSkill()
	{
		return null;
	}

    public void CacheNextComboSkill(CBaseSkill skill)
    {
        // The skill is only stored; nothing here runs it.
        m_nextComboSkill = skill;
    }

    //-------------------------------
    public float GetMinMoveDistance()
    {
        // Without a move controller the minimum move distance reads as 0.
        if (moveController != null)
        {
            return moveController.minMoveDistance;
        }
        return 0;
    }

    public Animator GetMoveAnimator()
    {
        if (moveController != null)
        {
            // The animator is looked up on the move controller's children on every call.
            return moveController.GetComponentInChildren<Animator>();
        }
        return null;
    }

	//-------------------------------
    public float GetRollDistance()
    {
        IcAnimatorStateInfo info = GetAnimatorStateInfo(eAnimatorState.roll);
        if (info != null)
        {
            return info.motionDistance;
        }
        // 6 is the roll distance used when there is no roll state info.
        return 6.0f;
    }

    /// <summary>
    /// 目标是否在当前角色的攻击范围内
    /// </summary>
    public bool IsInAttackRange(IcRole pTarget, CBaseSkill pSkill = null)
    {
        if (pTarget == null)
        {
            return false;
        }
        
        Vector3 posTar = pTarget.GetPosition();
        float radiusTar = pTarget.GetBRadius();

        float radius = 0.0f;
        if (pSkill == null)
        {
            // The attack distance attribute is divided by 100, so 250 gives 2.5 units, plus the
            // target's radius. A given skill uses its own range instead.
            radius = GetValidAttr((int)EAttribute.EATTR_ATTACK_DISTANCE) / 100.0f + radiusTar;
        }
        else
        {
            radius = pSkill.GetAttackRange() + radiusTar;
        }

        // Squared XZ distances are compared, so height is ignored and no square root is needed. A
        // target exactly on the edge is out of range.
        return ((radius * radius) > IcMathUtil.SqrMagnitudeXZ(posTar, GetPosition()));
    }

    //----------------------------------------------
    // target
    //----------------------------------------------
    /// <summary>
    /// 获取攻击目标
    /// </summary>
    public IcRole GetAttackTarget()
    {
        IcRole pRole = null;
        if (m_pTargSys != null)
        {
            // Target queries go through the targeting system and return null without one.
            pRole = m_pTargSys.GetAttackTarget();
        }
        return pRole;
    }

    /// <summary>
    /// 依据条件从周围角色中筛选指定目标类型的对象。
    /// </summary>
	public IcRole GetTarget(int iTypeId, IcRole_TargetingSystem.eNearestEnemyCriterion criterion = IcRole_TargetingSystem.eNearestEnemyCriterion.angle_distance)
    {
        IcRole pRole = null;
        if (m_pTargSys != null)
        {
            pRole = m_pTargSys.GetTarget(iTypeId, criterion);
        }
        return pRole;
    }
    
    public void GetAttackTargetAsync(IcRole_TargetingSystem.OnTargetFound callback)
    {
        if (m_pTargSys != null)
        {
            // Without a targeting system the callback still runs, at once and with null, so
            // callers waiting on it are not left hanging.
            m_pTargSys.GetAttackTargetAsync(callback);
        }
        else
        {
            if (callback != null)
            {
                callback(null);
            }
        }
    }
    
    /// <summary>
    /// 获取治疗目标
    /// </summary>
    public IcRole GetCureTarget(CBaseSkill pSkill = null)
    {
        IcRole pRole = null;
        if (m_pTargSys != null)
        {
            pRole = m_pTargSys.GetCureTarget(pSkill);
        }
        return pRole;
    }

    //----------------------------------------------
    // threat
    //----------------------------------------------
    public void AddThreatValue(int roleId, int num)
    {
        if (m_pSensoryMem != null)
        {
            // Threat is kept in sensory memory; without it the value is dropped.
            m_pSensoryMem.AddThreatValue(roleId, num);
        }
    }

    //----------------------------------------------
    // check valid or visible
    //----------------------------------------------
    public bool IsVisible(IcRole observer)
    {
        // Invisible when the role does not exist or state bit 128 is set; the observer does not
        // change the result.
        if (!IsExist())
        {
            return false;
        }

        if (IsStateAttr(128L))
        {
            return false;
        }

        return true;
    }

    public bool IsExist()
    {
        // A role exists only when loaded, enabled and holding a GameObject.
        if (!IsLoaded() || !m_bEnable || m_gameObject == null)
        {
            return false;
        }
        return true;
    }

    //----------------------------------------------
    // equip prop, state attr, etc.
    //----------------------------------------------
    public void ChangeAppearance(int roleTypeId)
    {
        // An unknown template id leaves the role untouched.
        IcRoleInfo pInfo = CGameWorld.GetRoleManager().FindCreatureTP(roleTypeId);
        if (pInfo == null)
        {
            return;
        }

        // save prop: state attribute
        SetStateAttr(4L, true);

        // Bit 4 is set before copying, marking the role as transformed for RestoreAppearance and
        // Dead.
        CopyRoleAppearance(pInfo);

        // A positive slowMotion value in extra data sets the boss info panel up for this role.
        if (m_extraData != null && m_extraData.GetInt("slowMotion") > 0)
        {
            IcFightUIMessage uiFight = IcCommonUIManager.Instance.FightUIMessageManage;
            if (uiFight != null)
            {
                uiFight.InitBossInfo(this);
            }
        }

        // save prop: init position
        Vector3 pos = GetPosition();
        Quaternion rot = GetRotation();
        // The current pose becomes the initial pose, so the rebuilt model appears where the old
        // one stood.
        m_initPosition = pos;
        m_initRotation = rot;

        // Destroy comes before create so the new model replaces the old one.
        DestroyRole();

        CreateRole();
    }

    public void RestoreAppearance(OnLoaded onLoaded = null)
    {
        // Only a role with bit 4 set is restored; any other role is left alone and onLoaded is
        // never attached.
        bool isAppearanceRole = IsStateAttr(4L);
        
        if (isAppearanceRole)
        {
            // restore state attribute
            SetStateAttr(4L, false);

            // The role's own template info supplies the original look.
            CopyRoleAppearance(m_roleInfo);

            // When the main role reports this role as its born servant, the equipment display is
            // put back.
            if (CGameWorld.MainRole().IsBornServant(this))
            {
                SetRoleShowToEquip();
            }

            // save prop: init position
            Vector3 pos = GetPosition();
            Quaternion rot = GetRotation();
            m_initPosition = pos;
            m_initRotation = rot;

            DestroyRole();

            if (onLoaded != null)
            {
                // The callback is attached before CreateRole so it fires once the rebuilt model
                // loads.
                OnRoleLoaded += onLoaded;
            }
            
            CreateRole();
        }
    }

    public void ChangeRoleType(int roleTypeId)
    {
        // Unlike ChangeAppearance, this copies role data too and re-runs AI setup. It does not set
        // bit 4, so RestoreAppearance will not revert it.
        IcRoleInfo pInfo = CGameWorld.GetRoleManager().FindCreatureTP(roleTypeId);
        if (pInfo == null)
        {
            return;
        }

        CopyChangeRole(pInfo);
        CopyRoleAppearance(pInfo);
        
        // InitAI runs before DestroyRole, so its impact skill is deferred to OnRoleLoaded if
        // IsExist already reports false.
        InitAI();

        if (m_extraData != null && m_extraData.GetInt("slowMotion") > 0)
        {
            IcFightUIMessage uiFight = IcCommonUIManager.Instance.FightUIMessageManage;
            if (uiFight != null)
            {
                uiFight.InitBossInfo(this);
            }
        }

        // save prop: init position
        Vector3 pos = GetPosition();
        Quaternion rot = GetRotation();
        m_initPosition = pos;
        m_initRotation = rot;

        DestroyRole();

        CreateRole();
    }

    public bool OnEquip(TEquipNode equip, bool resetAction, int cxEffectId, int cxAttr, int cxEffectLevel)
    {
        if (equip == null)
        {
            return false;
        }
            
        // The asset path is the equip path and name joined with a slash.
        string weaponPath = string.Format("{0}/{1}", equip.equipPath, equip.equipName);
        if (string.IsNullOrEmpty(weaponPath))
        {
            return false;
        }

        bool bWeapon = (equip.equipPart == (int)ISOEquipType.Weapon || 
                        equip.equipPart == (int)ISOEquipType.Weapon1);
        bool rst = true;
        // Weapon slots on a role that passes IsJianXian go through SetSword; every other piece
        // goes through ChangeEquipment.
        if (bWeapon && IsJianXian())
        {
            rst = m_equipManager.SetSword(weaponPath);
        }
        else
        {
            rst = m_equipManager.ChangeEquipment(equip.equipTypeId, weaponPath, equip.equipPart, 1.0f);
        }
        return rst;
    }

    public void ApplySwordOffset(Vector3 offset)
    {
        // The sword offset calls do nothing without an equipment manager.
        if (m_equipManager != null)
        {
            m_equipManager.ApplySwordOffset(offset);
        }
    }

    public void ReverseSwordOffset()
    {
        if (m_equipManager != null)
        {
            m_equipManager.ReverseSwordOffset();
        }
    }

    public IcRide GetRide()
    {
        if (m_equipManager == null)
        {
            return null;
        }
        // The mount sits in the Mount equipment slot; anything there that is not an IcRide reads
        // as null.
        return m_equipManager.GetEquipment(ISOEquipType.Mount) as IcRide;
    }

    public bool HasRide()
    {
        IcRide ride = GetRide();
        // A mount only counts once it has finished loading.
        if (ride != null && ride.loaded)
        {
            return true;
        }

        return false;
    }

    // on upgrade
    public void OnLevelUp()
    {
    }

    public void ChangeStateAttr(int stateAttr)
    {
        // The whole state attribute value is replaced, not one bit.
        m_StateAttr = stateAttr;
    }

    //----------------------------------------------
    // ai
    //----------------------------------------------
    public void InitAI()
    {
        // Skills are set up first, then the impact skill is applied to this role. If the model is
        // not loaded yet, that is deferred to the load callback, which passes the loaded role.
        InitRoleSkill();
        if (IsExist())
        {
            UseSkillImmediate(m_pImpactSkill, this);
        }
        else
        {
            OnLoaded _onRoleLoaded = delegate(IcRole r)
            {
                UseSkillImmediate(m_pImpactSkill, r);
            };
            OnRoleLoaded += _onRoleLoaded;
        }

        // AI control is switched on right away, whether or not the impact skill has run yet.
        SetControlledByAI(true);
    }

    private void InitNPCPathAndTriggerCommand()
    {
        // Applies only on escort maps to roles with a positive path id.
        if (GetMap() != null && GetMap().IsEscortMap() && GetPathId() > 0)
        {
            IcNPCPath path = CGameWorld.GetRoleManager().GetNPCPath(GetPathId());
            if (path != null)
            {
                // Only a path the fight component accepts makes this role the map's trigger
                // command and escort role.
                if (SetNPCPath(path))
                {
                    GetMap().m_triggerCommand = this;
                    GetMap().escortRole = m_iId;
                }
            }
            else
            {
                // A missing path is logged as a warning and the role keeps no path.
                IcLog.LogWarning(string.Format("{0} NPCPath {1} not found.", GetLogName(), GetPathId()));
            }
        }
    }

    private void InitEscortMapFollow()
    {
    }

    private void EnterMap()
    {
        if (m_NowMap == null)
        {
            return;
        }

        // stop prev enter map exec
        if (m_enterMapHandler != null)
        {
            // Any running handler from an earlier entry is stopped so tips do not stack.
            m_enterMapHandler.Stop();
        }

        if (this == CGameWorld.FightRole() &&
            m_NowMap.IsWorldMap() &&			   // 只有出城地图显示
             m_NowMap.m_iId != 521 &&			   // 排除新手村
            m_NowMap.m_iId != 103)               // 排除起始地图
        {
            // Only the fight role on a world map other than the two excluded ids gets the delayed
            // tip.
            m_enterMapHandler = new IcCoroutine(ShowTuanZhanMapTip(), true);
        }
    }

    private IEnumerator ShowTuanZhanMapTip()
    {
        // make delay for map changed complete
        yield return new WaitForSeconds(3.5f);

        int phyle = this.GetAttr((int)EAttribute.EATTR_PHYLE);
        // The text key ends with the phyle attribute: phyle 2 reads Tuanzhan_Start_Tip_2.
        string key = "Tuanzhan_Start_Tip_" + phyle;
        string strInfo = Language.Get(key);
        IcMessageQueue.PushMessage(strInfo);
    }

	public bool SetNPCPath(IcNPCPath path)
	{
		// The damage counter is created, or reset if it already exists, only when the fight
		// component accepts the path.
		if (m_fight != null && m_fight.SetNPCPath(path))
		{
			if (m_damageCounter == null)
			{
				m_damageCounter = new IcDamageCounter();
			}
			else
			{
				m_damageCounter.Reset();
			}
			return true;
		}
		return false;
	}

	public bool IsDamageCounterZero()
	{
		if (m_damageCounter == null)
		{
			// With no counter the answer is false, not zero.
			return false;
		}
		return m_damageCounter.GetHitCount() == 0;
	}

    private void InitLight()
    {
        // Only the fight role on a loaded, non-world map gets the light.
        if (this != CGameWorld.FightRole())
        {
            return;
        }
        
        if (CGameWorld.GetMap() == null ||
            CGameWorld.GetMap().GetMapType() == eMapType.eMapType_World)
        {
            return;
        }

        // fightrole light
        Light light = CGameWorld.GetResources().FightRoleLight;

        if (light != null)
        {
            GameObject copy = (GameObject)GameObject.Instantiate(light.gameObject);
            if (copy != null)
            {
                // A clone of the shared light is parented under the center node, so it follows the
                // role.
                CUtil.AddChild(GetNode(eActorNode.center).transform, copy.transform, true);
            }
            else
            {
                IcLog.LogWarning(string.Format("instantiate asset {0} failed.", light.name));
            }
        }
    }

    private void InitSpecialShader()
    {
        if(!IsPlayerType())
        {
        }
    }

    //----------------------------------------------
    public void SetAutoFight(bool enable)
    {
        SetControlledByAI(enable);
    }

    public void ClearSkillCoolDown()
    {
        if (m_pSkillpack != null)
        {
            m_pSkillpack.ClearCoolDown();
        }
    }

    //----------------------------------------------
    public void DrawAssist()
    {
    }

    private void DrawServerPosition()
    {
        // Draws only when assist drawing is on, the game is online and the map is not a client
        // dungeon.
        if (!CGameWorld.GetDebugGizmos().m_drawAssist)
        {
            return;
        }

        if (!CGameWorld.IsGameOnline())
        {
            return;
        }

        if (CGameWorld.GetMap() == null ||
            CGameWorld.GetMap().IsClientDungeonMap())
        {
            return;
        }

        // The server X/Z is given a height by raycast before the red marker is drawn.
        m_serverPosition = CGameWorld.GetSceneManager().GetPosition(m_serverPositionX, m_serverPositionZ, eMapHeightType.raycast);
        CGameWorld.GetDebugGizmos().DrawSphere(eDebugGizmosType.serverRolePosition,
                                                GetId(),
                                                m_serverPosition, 0.2f, Color.red);
    }

    // ------------------------------
    public bool ReadPlayerSeeInfo(CG_CmdPacket pPacket)
	{
		if (pPacket == null)
		{
			return false;
		}
        
		// Fields are read in the fixed order the packet is written. Every read consumes bytes, so
		// a skipped or extra read shifts every later field.
		m_iDataId = pPacket.ReadInt();

		// 职业类别-战士(1),弓箭手(2),法师(3)
        int tpId = pPacket.ReadShort();
        SetAttr((int)EAttribute.EATTR_TP, tpId);
        // Attributes are recounted after the type is set so derived values match it.
        CountAttr();

		int nSex = pPacket.ReadSByte();
		SetAttr((int)EAttribute.EATTR_SEX, nSex);

		m_name = pPacket.ReadString();

        ReadShow(pPacket);

		// The top info string is present only when the role's state attribute test passes at this
		// point, so the sender must use the same test.
		if (IsStateAttr(33554436L))
		{
			m_newTopInfo = pPacket.ReadString();
		}

		// Each set bit in this byte means more fields follow, in this order: guild id and name,
		// enemy guild id, title id and quality, JunXian byte, VIP byte.
		int maskTop = pPacket.ReadSByte();

		if (CUtil.IsBitSet(maskTop, (int)ETopMask.GUILD))
		{
			m_iGuildId = pPacket.ReadInt();
			guildName = pPacket.ReadString();
		}
		if (CUtil.IsBitSet(maskTop, (int)ETopMask.ENEMY_GUILD))
		{
			m_iEnemyGuildId = pPacket.ReadInt();
		}

		if (CUtil.IsBitSet(maskTop, (int)ETopMask.CHENGHAO))
		{
			m_iChengHaoId = pPacket.ReadShort();
			// The quality byte is read to keep the stream aligned.
			int chenghaoQuality = pPacket.ReadSByte();
			UpdateTitle();
		}
        
		if (CUtil.IsBitSet(maskTop, (int)ETopMask.XUNXIAN))
		{
			SetJunXian(pPacket.ReadSByte());
			UpdateTitle();
		}

		if (CUtil.IsBitSet(maskTop, (int)ETopMask.VIPLVL))
		{
			m_iVipLvl = (int)pPacket.ReadSByte();
			SetVipEffect(m_iVipLvl);
			UpdateTitle();
		}

		return true;
	}
	
    // 增加关卡星级
   	public void AddGuanKaStar(int iGuanId, int iStar, int iWinNum)
	{
		stGuanInfo guanInfo = null;
		// Existing stages have their stars and win count overwritten; new ones are added.
		if (m_guanKaStar.TryGetValue(iGuanId, out guanInfo))
		{ // 找到关卡信息
            guanInfo.m_iStar = iStar;
			guanInfo.m_WinNum = iWinNum;
		}
		else
		{ // 没找到，新添加一个
			guanInfo = new stGuanInfo();
			guanInfo.m_iStar = iStar;
			guanInfo.m_WinNum = iWinNum;
			m_guanKaStar.Add(iGuanId, guanInfo);
		}
	}
	
	// 获取所有关卡星星总数
	public int GetAllGuanKaStarSum()
    {
		int iTotalStar = 0;
		// The total covers every recorded stage.
		foreach(stGuanInfo starTp in m_guanKaStar.Values)
        {
            iTotalStar += starTp.m_iStar;
        }
        return iTotalStar;
    }

	public int GetDungeonStar(int dungeonId)
	{
		int iTotalStar = 0;
        
        IcDungeonInfo dungeonInfo = CGameWorld.GetSceneManager().GetDungeonInfo(dungeonId);
        if (dungeonInfo != null)
        {
            // Only the first three map ids of the dungeon count, ids of 0 or less are skipped, and
            // each is read as a stage id.
            for (int i = 0; i < 3; i++)
            {
                if (dungeonInfo.maps[i] > 0)
                {
                    iTotalStar += GetGuanStar((short)dungeonInfo.maps[i]);
                }
            }
        }
		return iTotalStar;
	}

	//返回指定章节的星级
	public int GetGuanStar(short iGuanId)
	{
        stGuanInfo starTp = null;
        // Stages with no record give 0.
        if (m_guanKaStar.TryGetValue((int)iGuanId, out starTp))
        {                     
            return starTp.m_iStar;
        }
		
        return 0;
	}

    // 返回吃鸡干掉的怪数量
    public int GetGuanNum(short iGuanId)
    {
        stGuanInfo starTp = null;
        if (m_guanKaStar.TryGetValue((int)iGuanId, out starTp))
        {
            return starTp.m_WinNum;
        }

        return 0;
    }
	// 返回指定章节的星级
	public int GetChapterStar(int iTraceId, stMapNodeTrace pTrace = null)
    {
        if (pTrace == null)
        {
            // The trace is looked up by id only when the caller passes none; if none is found, the
            // chapter has 0 stars.
            pTrace = IcWorldMap.instance.FindLevelTrace(iTraceId);
        }
        if (pTrace == null)
        {
            return 0;
        }
        
        int iTotalStar = 0;
        for (int j = pTrace.nodeList.Count, i = 0; i < j; ++i)
        {
            // The chapter total sums every node's stage stars.
            iTotalStar += GetGuanStar((short)pTrace.nodeList[i]);
        }
		return iTotalStar;
	}

	// 清空关卡信息
	public void ClearGuanInfo()
	{
		m_guanKaStar.Clear();
	}

    public stMapNodeTrace ChapterBox
	{
		set
		{
			// The chosen chapter box; CleckChapterBox recomputes it.
			m_pChapterBox = value;
		}
		get
		{
			return m_pChapterBox;
		}
	}

	public void CleckChapterBox()
	{
		// The box is reset first, so it stays null unless an unclaimed, earned box is found.
		m_pChapterBox = null;
		IcWorldMap pMap = IcWorldMap.instance;
		if (null == pMap)
		{
			return;
		}
        foreach(stMapNodeTrace pTrace in pMap.mapNodeTrace.Values)
        {
            int iTraceStar = GetChapterStar(0, pTrace);
            if (iTraceStar < 1)
            {
                // The first trace with no stars ends the whole scan.
                return;
            }
                        
            // The per-box step equals the node count. Box j needs count*(j+1) stars: with 4 nodes
            // and 9 stars the thresholds are 4, 8 and 12, so boxes 0 and 1 are earned.
            int iTmpIndex = pTrace.nodeList.Count * 3 / 3;
			for (int j = 0; j < 3; ++j)
            {
                if (iTraceStar < iTmpIndex * (j+1))
                {
                    break;
                }

                // The first earned box not yet claimed sets m_pChapterBox and ends the search.
                if(!pMap.IsGetChapterBox(pTrace.id, j))
				{
					m_pChapterBox = pTrace;
					return;
				}
            }
        }
    }

	public int GetMaxHelpIndex()	// 演练场的怪物索引
	{
		// The index reads the main role's level, not this role's: below 25 gives 0, otherwise 3.
		int iPlayerLevel = CGameWorld.MainRole().GetLevel();

		if (iPlayerLevel < 25)
		{
			return 0;
		}
		else
		{
			return 3;
		}
	}

    //=================================================
    // script
    //=================================================
    public bool RunLostHpScript()
    {
        // HP scripts run only offline or in client dungeons.
        if (CGameWorld.IsGameOnline() && CGameWorld.GetMap() != null &&
            !CGameWorld.GetMap().IsClientDungeonMap())
        {
            return false;
        }

        int hpNow = GetAttr((int)EAttribute.EATTR_HP);
        
        if (hpNow <= 0)
        {
            return false;
        }
        
        for (int i = 0; i < 2; ++i)
        {
            // Each threshold is a percentage of max HP from GetNewEvenNum(3) or GetNewEvenNum(4):
            // max 1000 and a value of 50 give 500.
            int hpThreshold = Mathf.RoundToInt(GetAttr((int)EAttribute.EATTR_MAX_HP) / 100.0f * GetNewEvenNum(i + 3));
            if (!m_bNewScriptValid[i] && hpNow <= hpThreshold)
            {
                // The flag makes each threshold script fire once, and a call runs at most one
                // script.
                m_bNewScriptValid[i] = true;

                IcRole oldScriptRole = CGameWorld.g_ScriptRole;
                // The global script role is swapped in so the Lua file acts on this role, then the
                // previous value is put back.
                CGameWorld.g_ScriptRole = this;
                IcLuaEngine.ExecLuaFile("otherdata/lua/role/" + GetTypeId() + "/losehp" + i);
                CGameWorld.g_ScriptRole = oldScriptRole;

                return true;
            }
        }
        return false;
    }

    public bool RunSkillScript()
    {
        if (CGameWorld.IsGameOnline() && CGameWorld.GetMap() != null &&
            !CGameWorld.GetMap().IsClientDungeonMap())
        {
            return false;
        }
        
        // The skill script runs only when the regulator exists and is ready, using the same swap
        // of the global script role.
        if ((m_skillScriptRegulator != null) && m_skillScriptRegulator.IsReady())
        {
            IcRole oldScriptRole = CGameWorld.g_ScriptRole;
            CGameWorld.g_ScriptRole = this;
            IcLuaEngine.ExecLuaFile("otherdata/lua/role/" + GetTypeId() + "/skill");
            CGameWorld.g_ScriptRole = oldScriptRole;
            return true;
        }

        return false;
    }

	// 乾坤袋石人专用
    public void StopAI(float time)
    {
		if (m_fight != null)
		{
			// The AI waits in the find-target phase for the given time.
			m_fight.Wait(eRoleFightAIPhase.findTarget, time);
		}
    }

    // 用于变身效果中角色之间的外貌互相拷贝，
    // 拷贝过程中不拷贝武器（剑仙装备属于武器）
    public bool CopyRoleAppearance(IcRoleInfo pTmp)
	{
		if (pTmp == null)
		{
			return false;
		}
		
		//copy appearance
		m_roleShowData = pTmp.GetRoleShowData();
		if (m_roleShowData != null)
		{
			// The template's show table is copied over the start of m_showType; the effect and
			// old-value arrays are then zeroed.
			Array.Copy(m_roleShowData.showEquipTable, m_showType, m_roleShowData.showEquipTable.Length);
		}

        Array.Clear(m_showEffect, 0, m_showEffect.Length);
        Array.Clear(m_showTypeOld, 0, m_showTypeOld.Length);
        Array.Clear(m_showEffectOld, 0, m_showEffectOld.Length);
		
        // Footstep data comes from the template as well.
        m_footStep = pTmp.GetFootStep();
		return true;
	}

    // 用于角色之间的拷贝操作
    public bool CopyRoleAppearance(IcRole pTmp, bool bIncludeEquip)
    {
        if (pTmp == null)
        {
            return false;
        }

        m_roleShowData = pTmp.GetRoleShowData();
        Array.Clear(m_showEffect, 0, m_showEffect.Length);
        Array.Clear(m_showTypeOld, 0, m_showTypeOld.Length);
        Array.Clear(m_showEffectOld, 0, m_showEffectOld.Length);
		
        m_footStep = pTmp.GetFootStep();
		
		if (bIncludeEquip)
		{
			// init show equip type
			SetRoleShowToDefault();

			// Seven int entries, 28 bytes, of show type and effect are copied, so both roles'
			// arrays must hold at least seven.
			Buffer.BlockCopy(pTmp.m_showType, 0, m_showType, 0, sizeof(int) * 7);
			Buffer.BlockCopy(pTmp.m_showEffect, 0, m_showEffect, 0, sizeof(int) * 7);
		}

        return true;
    }

    // 跟随目标角色
    public void SetFollowTarget(IcRole role)
    {
        if (m_fight != null && role != this)
        {
            // The follow distance is random between 2 and 3 units. A role never follows itself.
            m_fight.SetFollowTarget(role, 2.0f + UnityEngine.Random.Range(0, 1.0f));
        }
    }

    // 清空跟随角色
    public void ClearFollowTarget()
    {
        if (m_fight != null)
        {
            // A null target with distance 0 clears following.
            m_fight.SetFollowTarget(null, 0.0f);
        }
    }

    //=================================================
    // mount and dismount
    //=================================================
    public void Mount(RuntimeAnimatorController controller)
    {
        if (m_animator != null && 
            m_animator.SetAnimatorController(controller))
        {
            // The state machine is reset only when the controller actually changed.
            ResetStateMachine();
        }
    }

    public void Dismount()
    {
        if (m_animator != null && 
            m_animator.RestoreAnimatorController())
        {
            // Dismount restores the previous controller and resets the state machine the same way.
            ResetStateMachine();
        }
    }

	public bool IsNoDeleteRole
	{
		set
		{
			// The flag is only stored here.
			m_isNoDeleteRole = value;
		}
		get
		{
			return m_isNoDeleteRole;
		}
	}
}
