/*
 * Handles a role's side of combat hits, hurt reactions, damage display, target rules, touch
 * gestures and movement. Hit sends a skill that carries fight data to HitOfFightData, which
 * applies state attributes, resolves the hit at once, or queues a projectile copy of the skill in
 * the skill pack with the hit index it owns. Damage arrives through AddHpEvent, which can play a
 * reaction through Beaten and CheckFallAndBeaten and queues an event that ShowDamage later turns
 * into floating text, local HP changes or death. Movement goes through either a navmesh agent or a
 * move controller, and a stop is reported to the server only for the fight role while online
 * outside client dungeons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public partial class IcRole  : CBaseCreature
{
    #region 战斗
    /// <summary>
    /// Resolves one hit of a skill that carries fight data. Camera shake is only considered when
    /// this role is the fight role. The branch is chosen by the skill's effect object: self and
    /// team effects apply the fight data's state attributes; enemy, single-friend and center
    /// effects either spawn path copies of the skill or hit all targets at once; pet and scene
    /// effects do nothing.
    /// </summary>
    private void HitOfFightData(CBaseSkill skill, IcFightData fightData, int hitIndex)
    {
        if (skill == null || fightData == null)
        {
            return;
        }
		if( this == CGameWorld.FightRole() )
		{
			// SATTR_SHAKE works as a percent chance. With val 30, randVal is drawn from 0..99 and
			// the camera shakes for 0..29, which is 30 of 100 values; 0 never shakes and 100 or
			// more always does.
			int randVal = UnityEngine.Random.Range(0,100);
			int val = skill.GetAttr((int)eEffectData.SATTR_SHAKE);
			if( val > randVal )
			{
				CGameWorld.GetCameraManager().ShakeCamera();
			}
		}
		
        eEffectObject eEffectObj = skill.GetEffectObject();

        switch (eEffectObj)
        {
            case eEffectObject.EFFECT_SELF:
            case eEffectObject.EFFECT_TEAM:
                {
					SetStateAttr(fightData.m_roleStateAttr);
                }

                break;
            case eEffectObject.EFFECT_ENEMY:
            case eEffectObject.EFFECT_SINGLE_FRIEND:
            case eEffectObject.EFFECT_CENTER:
                {
                    // Every path branch below makes a copy of the skill, gives it the caster id
                    // and hit index, and records hitIndex + 1 as the used hit count (hit index 2
                    // records 3). The branches differ in whether a target is needed and in when
                    // the count is recorded.
                    if (skill.IsPathSkill())
                    {
                        int effectId = skill.GetAttr((int)eEffectData.SATTR_FLY_ID);
                        // A zero fly id only logs a warning; the code carries on and passes 0 to
                        // the effect manager.
                        if (effectId == 0)
                        {
                            IcLog.LogWarning(string.Format("skill effect SATTR_FLY_ID is 0, skillId={0}.", skill.m_iTypeId));
                        }
						// Normal and missile skills build a tracer from this role's launch node to
						// the cached target's blood node. With no cached target nothing is spawned
						// and the used hit count stays as it was.
						if( skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_NORMAL ||
                            skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_MISSILE)
                        {
							IcRole fightTarget = skill.GetCachedTarget();
							if( fightTarget != null )
							{
								// create new path skill
								CBaseSkill pathSkill = skill.CreateCopy();
								pathSkill.mFightData = skill.mFightData;
								pathSkill.mCasterId = GetId();
								
								eActorNode actorNode = pathSkill.GetSkillInfo().m_actorNode;
								GameObject trackNodeGO = GetNode(actorNode);
								if (trackNodeGO != null)
								{
									pathSkill.mEffectId = CGameWorld.GetEffectManager().AddEffectTracer(effectId, trackNodeGO, fightTarget.GetNode(eActorNode.blood), pathSkill.GetFlySpeed());
									pathSkill.mPosition = trackNodeGO.transform.position;
									pathSkill.mHitIndex = hitIndex;

                                    // The count is only recorded after the tracer exists; if the
                                    // launch node is missing, the warning below is logged and
                                    // neither the effect nor the count is set.
                                    fightData.SetUsedHitCount(hitIndex + 1);

                                    // Without a skill pack the copy is not queued, although the
                                    // tracer effect has already been created.
                                    if (m_pSkillpack != null)
                                    {
									    m_pSkillpack.AddPathSkill(pathSkill);
                                    }
								}
								else
								{
									IcLog.LogWarning(string.Format("role {0} missileNode not found.", GetLogName()));
								}
							}
						}
						else if( skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_EMISSION ) //发射的特效
						{
							// Emission effects fire along the caster's facing direction and need
							// no target. Count limit, maximum distance and interval all come from
							// the copy's attributes.
							CBaseSkill pathSkill = skill.CreateCopy();
							pathSkill.mFightData = skill.mFightData;
							pathSkill.mCasterId = GetId();
							
							eActorNode actorNode = pathSkill.GetSkillInfo().m_actorNode;
							GameObject trackNodeGO = GetNode(actorNode);
							if (trackNodeGO != null)
							{
								Vector3 vDir = GetForward();
                                int countLimit = pathSkill.GetAttr((int)eEffectData.SATTR_EMISSION_COUNT);
                                // The distance attribute is an int converted to float, so it
                                // carries whole units only.
                                float maxDistance = pathSkill.GetAttr((int)eEffectData.SATTR_EMISSION_MAX_DISTANCE);
                                int interval = pathSkill.GetAttr((int)eEffectData.SATTR_EMISSION_INTERVAL);
                                pathSkill.mEffectId = CGameWorld.GetEffectManager().AddEffectEmission(effectId, trackNodeGO, pathSkill.GetDamageRange(), vDir,
                                                    countLimit, maxDistance, pathSkill.GetFlySpeed(), interval);
								pathSkill.mPosition = trackNodeGO.transform.position;
								pathSkill.mHitIndex = hitIndex;

                                fightData.SetUsedHitCount(hitIndex + 1);

                                if (m_pSkillpack != null)
                                {
								    m_pSkillpack.AddPathSkill(pathSkill);
                                }
							}
							else
							{
								IcLog.LogWarning(string.Format("role {0} missileNode not found.", GetLogName()));
							}
						}
                        else if (skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_THROW_AT)//飞到目标头顶摔之类
                        {
                            // A direct cast, so a copy that is not an IcSkillPath throws
                            // InvalidCastException; the null check only guards a null copy or a
                            // copy without skill info.
                            IcSkillPath pathSkill = (IcSkillPath)skill.CreateCopy();
                            if (pathSkill != null && pathSkill.GetSkillInfo() != null)
                            {
                                pathSkill.mFightData = skill.mFightData;
                                pathSkill.mCasterId = GetId();
                                pathSkill.mHitIndex = hitIndex;
                                // Here the used hit count is recorded before the motion is built,
                                // so it advances even when no target is found.
                                fightData.SetUsedHitCount(hitIndex + 1);

                                List<IcRole> targets = skill.GetCachedTargets();
                                int angle = pathSkill.GetAttr((int)eEffectData.SATTR_FLY_ANGLE);
                                eActorNode actorNode = pathSkill.GetSkillInfo().m_actorNode;
                                float effectParam = skill.GetEffectObjectClientParam();
                                // Only the first cached target is used, and only when it still has
                                // a game object. An effect parameter of zero aims at the target's
                                // blood node; any other value aims at the target's root transform.
                                if (targets != null && targets.Count > 0 && targets[0] != null && targets[0].GetGameObject() != null)
                                {
                                    Transform targetPositionTf = null;
                                    if (Mathf.Approximately(effectParam, 0f))
                                    {
                                        targetPositionTf = targets[0].GetNodeTransform(eActorNode.blood);
                                    }
                                    else//摔到目标身边地面上，方便做游戏摔倒等动作动画
                                    {
                                        targetPositionTf = targets[0].GetGameObject().transform;
                                    }
                                    pathSkill.m_motion = ThrowAt(actorNode, targetPositionTf, effectId, effectParam, 1080.0f, pathSkill.GetFlyTime(), angle);
                                }
                                else
                                {
                                    // With no usable target the throw lands a point attack range
                                    // ahead. For a zero parameter it is measured from the launch
                                    // node, otherwise from the role position: position (10,0,10),
                                    // forward (0,0,1) and range 5 give (10,0,15).
                                    Vector3 targetPos = Vector3.zero;
                                    if (Mathf.Approximately(effectParam, 0f))
                                    {
                                        targetPos = GetNodePosition(actorNode) + GetForward() * pathSkill.GetAttackRange();
                                    }
                                    else//摔到目标身边地面上，方便做游戏摔倒等动作动画
                                    {
                                        targetPos = GetPosition() + GetForward() * pathSkill.GetAttackRange();
                                    }

                                    pathSkill.m_motion = ThrowAt(actorNode, targetPos, effectId, effectParam, 1080.0f, pathSkill.GetFlyTime(), angle);
                                }

                                if (m_pSkillpack != null)
                                {
                                    m_pSkillpack.AddPathSkill(pathSkill);
                                }
                            }
                        }
                        else if (skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_VAMPIRE)
                        {
                            // Vampire effects make one path copy per non-null cached target. Each
                            // copy gets fight data created for that target's id, and ThrowAt is
                            // called on the target, from its blood node to this caster's node, so
                            // the effect travels back to the caster. A null or empty target list
                            // spawns nothing.
                            List<IcRole> targets = skill.GetCachedTargets();
                            if (targets != null && targets.Count > 0)
                            {
                                int angle = 0;
                                eActorNode actorNode = skill.GetSkillInfo().m_actorNode;
                                Transform casterNodeTf = GetNodeTransform(actorNode);
                                // Despite the variable name, this holds the fly time, and it is
                                // passed to ThrowAt in the same position the other branch uses for
                                // GetFlyTime.
                                float speed = skill.GetFlyTime();

                                for (int targetIter = 0; targetIter < targets.Count; ++targetIter)
                                {
                                    IcRole target = targets[targetIter];
                                    if (target != null)
                                    {
                                        IcSkillPath pathSkill = (IcSkillPath)skill.CreateCopy();
                                        if (pathSkill != null && pathSkill.GetSkillInfo() != null)
                                        {
                                            pathSkill.mFightData = fightData.CreateFightData(target.GetId());
                                            pathSkill.mCasterId = GetId();
                                            pathSkill.mHitIndex = hitIndex;
                                            // Every target writes the same hitIndex + 1, so
                                            // repeated calls leave one value.
                                            fightData.SetUsedHitCount(hitIndex + 1);
                                            pathSkill.m_motion = target.ThrowAt(eActorNode.blood, casterNodeTf, effectId, 2f, 1080f, speed, angle);

                                            if (m_pSkillpack != null)
                                            {
                                                m_pSkillpack.AddPathSkill(pathSkill);
                                            }
                                        }
                                    }
                                }
                            }
                        }
						else // 发射武器,或者追踪,绕技能释放者圆心转圈.
						{
							// Remaining client effect kinds launch a weapon. Only linear chase and
							// rotate-around read the cached targets; the others pass null, so
							// CalcSwordFlyTime returns the unscaled fly time.
							CBaseSkill pathSkill = skill.CreateCopy();
							pathSkill.mFightData = skill.mFightData;
							pathSkill.mCasterId = GetId();
                            pathSkill.mHitIndex = hitIndex;
                            fightData.SetUsedHitCount(hitIndex + 1);
									
							List<IcRole> targets = null;
							if( skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_LINEAR_CHASE || skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_ROTATE_AROUND )
							{
								targets = skill.GetCachedTargets();
							}

                            // The sector angle is read with an ESkillAttr key, not with the
                            // eEffectData keys used elsewhere in this method.
                            float attackScope = pathSkill.GetAttr((int)ESkillAttr.ESATTR_SECTOR_ANGLE);
                            float flyTimeRatio = CalcSwordFlyTime(pathSkill, targets);
							
							// The effect id is packed into the float array next to the fly-time
							// ratio, the sector angle and the range, in LaunchSwordAttack's order.
							pathSkill.mEffectId = LaunchSwordAttack(skill.GetEffectObjectClient(),targets,new float[]{flyTimeRatio,effectId,attackScope,pathSkill.GetDamageRange()});

                            if (m_pSkillpack != null)
                            {
                                m_pSkillpack.AddPathSkill(pathSkill);
                            }

						}
                    }
                    else
                    {
                        // Skills without a path resolve at once: the fight data applies the hit to
                        // all its targets, and the hit index is then marked as used.
                        fightData.HitAllTargets(skill, this, hitIndex);

                        fightData.SetUsedHitCount(hitIndex + 1);
                    }
                }
                break;
            case eEffectObject.EFFECT_PET:
                break;
            case eEffectObject.EFFECT_SCENE:
                break;
            default:
                // Unknown effect objects only log an error; no hit is applied.
                IcLog.LogError(string.Format("unimplement skill eEffectObject={0}.", eEffectObj));
                break;
        }
    }

    /// <summary>
    /// Entry point for a skill hit. A null skill is ignored. Skills with fight data go to
    /// HitOfFightData; skills without it go to HitOfSkill.
    /// </summary>
    public void Hit(CBaseSkill skill, int hitIndex)
    {
        if (skill == null)
        {
            return;
        }

        IcFightData fightData = skill.mFightData;
        if (fightData != null)
        {
            HitOfFightData(skill, fightData, hitIndex);
        }
        else
        {
            HitOfSkill(skill, hitIndex);
        }
    }

    /// <summary>
    /// Virtual hook that does nothing in this class.
    /// </summary>
    public virtual void Hit(int hitIndex)
    {

    }

    //计算剑飞行法术的时间比
    private float CalcSwordFlyTime(CBaseSkill pathSkill, List<IcRole> targets)
    {
        float time = 0;
        if (pathSkill != null)
        {
            time = pathSkill.GetFlyTime();
            if (targets != null && targets.Count > 0)
            {
                // Squared distances are compared so that only one square root is taken, after the
                // loop.
                float targetMaxDistanceSqr = 0;
                for (int targetIter = 0; targetIter < targets.Count; ++targetIter)
                {
                    if (targets[targetIter] != null)
                    {
                        float distanceSqr = (targets[targetIter].GetPosition() - GetPosition()).sqrMagnitude;
                        if (distanceSqr > targetMaxDistanceSqr)
                        {
                            targetMaxDistanceSqr = distanceSqr;
                        }
                    }
                }
                //保证法弹弹到目标位置前就消失
                float targetDistanceRatio = Mathf.Sqrt(targetMaxDistanceSqr) / pathSkill.GetDamageRange();
                if (targetDistanceRatio > 1)
                {
                    targetDistanceRatio = 1;
                }
                time *= targetDistanceRatio;
            }
        }

        return time;
    }
    
    #endregion

    #region 状态
    /// <summary>
    /// Returns false for a none target state and leaves it as it is. When eState passes
    /// IcAnimatorState.IsHitEndState and the role has not reached its move target, the target state
    /// is replaced with arun, so the role resumes running after the hit. Any other state is
    /// accepted without change.
    /// </summary>
    public virtual bool GetToState(eAnimatorState eState, ref eAnimatorState eToState)
    {
        if (eToState == eAnimatorState.none)
        {
            return false;
        }

        if (IcAnimatorState.IsHitEndState(eState) && !TargetReached())
        {
            eToState = eAnimatorState.arun;
        }

        return true;
    }		
	#endregion

    #region hud

    /// <summary>
    /// Only becoming visible adjusts the HUD height; hiding does nothing here.
    /// </summary>
    private void OnVisible(bool visible)
    {
        if (visible)
        {
            this.AdjustHudHeight(true);
        }
    }
    
    /// <summary>
    /// ShowDamage calls this for each damage event, so a hit on a live role brings up its HUD,
    /// health bar and title.
    /// </summary>
    public void OnBeatenShowHud()
    {
		if(IsAlive()) // 死亡时不响应.
		{
	        ShowHud(true);

	        if (m_hud != null)
	        {
	            m_hud.ShowHealthBar(true);
	            m_hud.ShowTitle(true);
	        }
		}
    }
    #endregion

    #region hit out by beaten
    /// <summary>
    /// Fills a knock-back parameter, reusing the given object or creating one when it is null. With
    /// no enemy only the rate is zeroed and the distance and target are left unchanged. Otherwise
    /// the push points away from the enemy and the distance is in hundredths of a unit:
    /// backDistance 150 moves 1.5 units. The raw value goes into mMotionDistance, and the end point
    /// is passed through CalcPositionReachable. If both roles share a position, the normalized
    /// direction is zero and the target equals the role's own position.
    /// </summary>
    private IcStateParam InitHitStateParam(IcStateParam stateParam, int backDistance, int backRate, IcRole enemy)
    {
        if (stateParam == null)
        {
            stateParam = new IcStateParam();
        }

        if (enemy == null)
        {
            stateParam.mBeatBackRate = 0;
        }
        else
        {
            Vector3 posSelf = GetPosition();

            Vector3 backDir = (posSelf - enemy.GetPosition()).normalized * ((float)backDistance*0.01f);

            stateParam.mMotionDistance  = backDistance;

            Vector3 posTarget = posSelf + backDir;
            posTarget = CalcPositionReachable(posTarget);

            stateParam.mTargetPosition  = posTarget;

            stateParam.mBeatBackRate    = backRate;
        }

        return stateParam;
    }

    /// <summary>
    /// Plays any hurt reaction now and queues the number for ShowDamage. Reactions need a non-zero
    /// amount: reflected damage always reacts, main damage only with a skill, and a main hit from a
    /// fight servant also adds 1 to the main role's hit counter. Every event is queued, zero
    /// amounts included, so misses and immunities still get text.
    /// </summary>
    public void AddHpEvent(eHpEventType eType, int hitState, int num, float delay, IcRole caster, CBaseSkill skill)
    {
        if (Mathf.Abs(num) > 0)
        {
            if (eType == eHpEventType.fangshang)
            {
                Beaten(hitState, skill, caster);
            }
            else if (eType == eHpEventType.main)
            {
                if (skill != null)
                {
                    if (caster != null && caster.IsFightServant)
                    {
                        CGameWorld.MainRole().IncreaseHitCounter(1);
                    }
                    Beaten(hitState, skill, caster);
                }
            }
        }

        IcHpEvent hpEvent = new IcHpEvent();
        hpEvent.eType       = eType;
        hpEvent.hitState    = hitState;
        hpEvent.num         = num;
        // The start time is stored as an absolute time, delay seconds from now.
        hpEvent.startTime   = Time.time + delay;
        hpEvent.caster      = caster;

        m_hpEvents.Add(hpEvent);
    }

    /// <summary>
    /// Decides whether a hit can knock the role down, play the beaten reaction, how strongly (coef
    /// scales the roll chance) and which cooldowns to set afterwards. The defaults mean no
    /// reaction, coef 1 and no cooldowns, and they are kept for a null skill or caster and for any
    /// caster/target pair not listed below.
    /// </summary>
    private void CheckFallAndBeaten(CBaseSkill skill, IcRole caster, out bool fall, out bool beaten, out float coef, out float fallCD, out float beatenCD)
    {
        fall = false;
        beaten = false;
        coef = 1;
        fallCD = 0;
        beatenCD = 0;
        if (skill == null || caster == null)
        {
            return;
        }

        int iAttackedFall = skill.GetValidAttr((int)eEffectData.SATTR_MADE_FALL);
        int iAttackedControl = skill.GetValidAttr((int)eEffectData.SATTR_MADE_CONTROL);
        bool isOrdinarySkill = skill.GetCategory() == eSkillCategroy.Ordinary;

        // Player caster on a player: ordinary skills and skills whose fall attribute is 0 cause
        // nothing; anything else plays beaten, and also a fall unless the target is riding, with
        // no cooldowns.
        if (caster.IsPlayerType())
        {
            if (IsPlayerType())
            {
                if (isOrdinarySkill)
                {
                    return;
                }

                if (iAttackedFall == 0)
                {
                    return;
                }

                if (HasRide())
                {
                    fall = false ;
                }
                else
                {
                    fall = true;
                }

                beaten = true;
                coef = 1;
            }
            else if (IsControllSkillImm())
            {
                if (isOrdinarySkill)
                {
                    return;
                }

                beatenCD = 6;

                if (iAttackedControl == 0)
                {
                    fall = false;
                    beaten = true;
                    coef = 0.1f;
                }
                else
                {
                    fall = true;
                    beaten = true;
                    coef = 1;

                    fallCD = 6;
                }
            }
            else if (IsMonster(true))
            {
                fall = true;
                beaten = true;
                coef = 1;
            }
        }
        else if(IsPlayerType())
        {
            if (caster.IsControllSkillImm())
            {
                beatenCD = 3;

                if (isOrdinarySkill)
                {
                    fall = false;
                    beaten = true;
                    coef = 1;
                }
                else
                {
                    if (HasRide())
                    {
                        fall = false;
                    }
                    else
                    {
                        fall = true;
                        fallCD = 3;
                    }
                    beaten = true;
                    coef = 1;
                }
            }
            else if (caster.IsMonster(true))
            {
                fall = false;
                beaten = true;
                coef = 1;

                beatenCD = 3;
            }
        }
    }

    /// <summary>
    /// Plays the effects of being hit and may start a fall or beaten state. The order matters: the
    /// hit effect plays before the pure-cure check, so cures show it too, but only damaging skills
    /// get the alarm, highlight, sound and the reaction rolls. Dead roles and null skills do
    /// nothing.
    /// </summary>
    public void Beaten(int hitState, CBaseSkill skill, IcRole caster)
    {
        if (skill == null)
        {
            return;
        }

		if(!IsAlive())
		{
			return;
		}
		
        // The hit effect needs an id above 0 and a known effect parameter; it is placed at the
        // node named by that parameter.
        int hitSfxId = skill.GetAttr((int)eEffectData.SATTR_EFFECT_HIT);
        if (hitSfxId > 0)
        {
			IcEffectParam sfxParam = CGameWorld.GetEffectManager().GetEffectParam(hitSfxId);
			if(sfxParam != null)
			{
            	CGameWorld.GetEffectManager().AddEffectPosition(hitSfxId, GetNodePosition(sfxParam.m_node));
			}
        }

        if (skill.IsPureCure())
        {
            return;
        }
		
		// The alarm only shows on the fight role, and only when the caster's IsControllSkillImm is
		// true.
		if(caster != null && this == CGameWorld.FightRole() && caster.IsControllSkillImm())
		{
		    IcFightUIMessage msgUI = IcCommonUIManager.Instance.FightUIMessageManage;
		    if(msgUI != null)
		    {
		        msgUI.ShowAlarm();
		    }
		}


        if (m_roleEffect != null)
        {
            m_roleEffect.SetHighLight(Color.white, 0.2f);
        }

        //播放受击声音
        {
            // The string "0" marks a skill without a hit sound. The skill's previous hit audio is
            // cancelled first, so one skill keeps at most one hit sound playing.
            if (skill.GetSkillInfo().m_szSkillHitSound != "0")
            {
                skill.CancelHitAudio();
                skill.hitAudio = PlayAudio(skill.GetSkillInfo().m_szSkillHitSound, 1, false, eRoleAudio.Beaten);
            }
        }
        
        // A cooldown of 0.01 or more blocks that reaction; smaller values count as expired.
        bool bCanFallCD = true;
        bool bCanBeatenCD = true;
        if (m_beatenCD >= 0.01f)
        {
            bCanBeatenCD = false;
        }
        if (m_fallCD >= 0.01f)
        {
            bCanFallCD = false;
        }

        bool bFall;
        bool bBeaten;
        float coef;
        float fallCD;
        float beatenCD;

        CheckFallAndBeaten(skill, caster, out bFall, out bBeaten, out coef, out fallCD, out beatenCD);

        // A role that is already falling gets a 10 percent chance (randVal 0..9 out of 0..99) to
        // loop the fall. The current state parameter is updated in place with the new push, the
        // fall cooldown is set and the method returns. Otherwise it goes on to the normal rolls.
        if (bCanFallCD && bFall)
        {
            if (IsInState(eAnimatorState.fall) ||
                IsInState(eAnimatorState.fall_e))
            {
                int randVal = UnityEngine.Random.Range(0, 100);
                if (randVal < 10)
                {
                    IcStateParam stateParam = GetCurrentStateParam();
                    InitHitStateParam(stateParam, skill.GetValidAttr((int)eEffectData.SATTR_BEATEN_MADE_DISTANCE), skill.GetValidAttr((int)eEffectData.SATTR_BEATEN_MADE_SUCCESS), caster);
                    if (stateParam != null)
                    {
                        stateParam.mLoopFall = true;
                    }
                    m_fallCD = fallCD;
                    return;
                }
            }
        }
		
		int randVal2 = UnityEngine.Random.Range(0, 100);
		
		// Falls never start on arena or arena tower maps, nor when there is no map. The role must
		// already be in fall_s or be allowed to move into it. The chance is the fall attribute
		// times coef, compared against a 0..99 roll.
		if(bCanFallCD && bFall && (CGameWorld.GetMap()!=null && !CGameWorld.GetMap().IsArenaMap () && !CGameWorld.GetMap().IsArenaTowerMap()))
		{
			int fallSAttackedFall = skill.GetValidAttr((int)eEffectData.SATTR_ATTACKED_FALL);
            if (IsInState(eAnimatorState.fall_s) || TryTransition(GetState(),eAnimatorState.fall_s))
			{
				if(randVal2 < fallSAttackedFall*coef)
				{
					IcStateParam stateParam = InitHitStateParam(null, skill.GetValidAttr((int)eEffectData.SATTR_BEATEN_MADE_DISTANCE), skill.GetValidAttr((int)eEffectData.SATTR_BEATEN_MADE_SUCCESS), caster);
                    // A result of 1 takes the normal state change; any other result forces the
                    // change, because the transition check above has already allowed it.
                    if (TryChangeState(eAnimatorState.fall_s, false) == 1)
                    {
                        ChangeState(eAnimatorState.fall_s, stateParam);
                    }
                    else
                    {
                        ChangeStateForce(eAnimatorState.fall_s, stateParam);
                    }
					m_fallCD  = fallCD;
					
					return;
				}
			}
		}
		
		// A fresh roll is drawn, so the beaten chance does not depend on the fall roll. Example:
		// attribute 40 with coef 0.1 gives 4, so only rolls 0..3 succeed, a 4 percent chance.
		randVal2 = UnityEngine.Random.Range(0, 100);
        if (bCanBeatenCD && bBeaten)
        {
            int beatenAttackedRand = skill.GetValidAttr((int)eEffectData.SATTR_ATTACKED_BEATEN);
            if (IsInState(eAnimatorState.beaten) || TryTransition(GetState(), eAnimatorState.beaten))
            {
                if (randVal2 < beatenAttackedRand * coef)
                {
                    IcStateParam stateParam = InitHitStateParam(null, skill.GetValidAttr((int)eEffectData.SATTR_BEATEN_DISTANCE), skill.GetValidAttr((int)eEffectData.SATTR_BEATEN_SUCCESS), caster);
                    // Skills whose m_iAoYiRand is 2 mark the beaten state with mBeatenUpdown.
                    if (skill.GetSkillInfo() != null && skill.GetSkillInfo().m_iAoYiRand == 2)
                    {
                        stateParam.mBeatenUpdown = true;
                    }
                    if (TryChangeState(eAnimatorState.beaten, false) == 1)
                    {
                        ChangeState(eAnimatorState.beaten, stateParam);
                    }
                    else
                    {
                        ChangeStateForce(eAnimatorState.beaten, stateParam);
                    }
                    m_beatenCD = beatenCD;

                    return;
                }
            }
        }
    }

    /// <summary>
    /// Turns every queued hp event into floating text and then clears the queue. The role counts as
    /// friendly when it is one of the main role's fight servants or a team avatar matched by
    /// m_iDataId. Friendly roles show Parry instead of Miss and Hit instead of Normal.
    /// </summary>
    public void ShowDamage()
    {
        if (m_hpEvents.Count == 0)
        {
            return;
        }

        bool bMonster = true;
        int iFightIndex = 0;

        if (CGameWorld.MainRole().GetFightServantIndex(this, out iFightIndex))
        {
            bMonster = false;
        }
        else
        {
            IcTeam team = CGameWorld.GetTeamManager().GetTeam();
            if (team != null && team.GetAvatarRole(m_iDataId) != null)
            {
                bMonster = false;
            }
        }

        for (int iEvent = 0; iEvent < m_hpEvents.Count; ++iEvent)
        {
            IcHpEvent hpEvent = m_hpEvents[iEvent];
            if (hpEvent == null)
            {
                continue;
            }

            int num = hpEvent.num;
            // Positive amounts are heals; the HT_FX_ZHILIAO hit state uses the fight heal text.
            if (num > 0)
            {
                if (hpEvent.hitState == (int)eHitState.HT_FX_ZHILIAO)
                {
                    AddDamageUIText(eDamageType.FightAddHp, num);
                }
                else
                {
                    AddDamageUIText(eDamageType.AddHp, num);
                }
            }
            else if (num == 0)
            {
                // A zero amount shows text only when the hit state does not pass
                // CmdDefine.IsHitGoodState. Absorb and the three immune states have their own
                // text; any other state is a parry or a miss.
                if (!CmdDefine.IsHitGoodState(hpEvent.hitState))
                {
                    if (hpEvent.hitState == (int)eHitState.HT_G_XS)
                    {
                        AddDamageUIText(eDamageType.XiShou, num);
                    }
                    else if (hpEvent.hitState == (int)eHitState.HT_G_MIANYI)
                    {
                        AddDamageUIText(eDamageType.Immune, num);
                    }
                    else if (hpEvent.hitState == (int)eHitState.HT_G_MIANYI_P)
                    {
                        AddDamageUIText(eDamageType.Immune_p, num);
                    }
                    else if (hpEvent.hitState == (int)eHitState.HT_G_MIANYI_M)
                    {
                        AddDamageUIText(eDamageType.Immune_m, num);
                    }
                    else
                    {
                        if (!bMonster)
                        {
                            AddDamageUIText(eDamageType.Parry, num);
                        }
                        else
                        {
                            AddDamageUIText(eDamageType.Miss, num);
                        }
                    }
                }
            }
            else
            {
						// Negative amounts are damage and bring up the HUD before the number is
						// shown.
						OnBeatenShowHud();
                    if (CmdDefine.IsHitEleAttState(hpEvent.hitState))
                    {
                        // Element text is found by offset. A hit state two past HT_FX_FLYM_JIN
                        // maps to eDamageType.Element + 2, so both enums must keep their element
                        // entries in the same order.
                        int eleTextType = hpEvent.hitState - (int)eHitState.HT_FX_FLYM_JIN + (int)eDamageType.Element;
                        AddDamageUIText((eDamageType)eleTextType, num);
                    }
                    else if (CmdDefine.IsHitDoubleState(hpEvent.hitState))
                    {
                        AddDamageUIText(eDamageType.CriticalStrike, num);
                    }
                    else
                    {
                        if (hpEvent.eType == eHpEventType.fangshang)
                        {
                            AddDamageUIText(eDamageType.Refelect, num);
                        }
                        else
                        {
                            if (!bMonster)
                            {
                                AddDamageUIText(eDamageType.Hit, num);
                            }
                            else
                            {
                                AddDamageUIText(eDamageType.Normal, num);
                            }
                        }
                    }
            }

            // HP changes locally only when offline or in a client dungeon; otherwise the number is
            // shown but the HP value is left alone. OnDamage runs only for negative amounts.
            if (!CGameWorld.IsGameOnline() || (CGameWorld.GetMap() != null && CGameWorld.GetMap().IsClientDungeonMap()))
            {
                AddHp(num);

                if (num < 0)
                {
                    OnDamage();
                }
            }

            // A lose-HP event kills the role, unless, when HP is handled locally, one of two
            // scripted low-HP events takes over. Slot i reads event HpLower3 + i. The first slot
            // not yet used with a value above 0 is marked as used, sets HP to that percent of max
            // HP (max 1000 and value 30 give 300), runs the role's Lua script with g_ScriptRole
            // set to this role and then restored, and cancels the death. Each slot fires at most
            // once per role.
            if (hpEvent.hitState == (int)eHitState.HT_LOSE_HP)
            {
                bool bWaitServerMsg = CGameWorld.IsGameOnline() && CGameWorld.GetMap() != null && !CGameWorld.GetMap().IsClientDungeonMap();
                if (!bWaitServerMsg)
                {
                    // Played here, the hit kills unless a script below takes it.
                    bWaitServerMsg = true;
                    for (int i = 0; i < 2; i++)
                    {
                        if (!m_bNewScriptValid[i] && GetNewEvenNum(i + (int)eNewEvent.HpLower3) > 0)
                        {
                            m_bNewScriptValid[i] = true;

                            IcRole oldRole = CGameWorld.g_ScriptRole;
                            CGameWorld.g_ScriptRole = this;

                            bWaitServerMsg = false;

                            int maxHp = GetAttr((int)eRoleBaseAttr.ROLEBASE_MAXHP);
                            float newHp = GetNewEvenNum(i + (int)eNewEvent.HpLower3) / 100.0f;

                            SetAttr((int)eRoleBaseAttr.ROLEBASE_HP, (int)((float)maxHp * newHp));

                            IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/role/{0}/losehp{1}", GetTypeId(), i));
                            CGameWorld.g_ScriptRole = oldRole;
                            break;
                        }
                    }
                }
                // Death clears the queue and returns at once, so events still queued after this
                // one are dropped without text.
                if (bWaitServerMsg)
                {
                    m_killedBy = hpEvent.caster;

                    Dead(true);
                    m_hpEvents.Clear();

                    return;
                }
            }
        }
        m_hpEvents.Clear();
    }

    #endregion

    #region visible & attackable
    /// <summary>
    /// The fight role and the main role's servants report the main role's guild instead of their
    /// own.
    /// </summary>
    public int GetGuildId()
    {
        int guildId = m_iGuildId;
        if (this == CGameWorld.FightRole() || CGameWorld.MainRole().IsServant(this))
        {
            guildId = CGameWorld.MainRole().m_iGuildId;
        }
        return guildId;
    }

    /// <summary>
    /// Tells whether the enemy may attack this role. It fails for the IMM beaten model, dead or
    /// server-dead roles, roles that do not exist, the hide or jump state, or roles the enemy
    /// cannot see. A null enemy skips the relation checks. Normally the roles must be in different
    /// camps; on map 531 names and guilds decide instead. With bSamePhyle the camp rule is reversed
    /// and the camps must match.
    /// </summary>
    public bool CanAttackBy(IcRole enemy, bool bSamePhyle = false)
    {
        if (GetBeatenModel() == EBeatenModel.EBeatenModel_IMM)//护盾血量
        {
            return false;
        }
        
        if (!IsAlive())
        {
            return false;
        }

        if (m_bServerDead)
        {
            return false;
        }

        if (!IsExist())
        {
            return false;
        }
        // HIDE and JUMP are combined into one mask for a single check.
        if (IsStateAttr(eHitStatus.LS_STATUS_HIDE|eHitStatus.LS_STATUS_JUMP))
        {
            return false;
        }
        
        if (!IsVisible(enemy))
        {
            return false;
        }

        if (enemy != null)
        {
            if (!bSamePhyle)
            {
                //arena check guild
                if (CGameWorld.GetMap().m_iId == 531)
                {
                    if (this.GetName() != enemy.GetName())
                    {
                        if (m_iGuildId == 0 || m_iGuildId != enemy.GetGuildId())
                        {
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    if (GetAttr((int)eRoleBaseAttr.RELATION_CAMP) == enemy.GetAttr((int)eRoleBaseAttr.RELATION_CAMP))
                    {
                        return false;
                    }
                }
            }
            else
            {// only for functional skill, is used with AI action in Script.
                if (GetAttr((int)eRoleBaseAttr.RELATION_CAMP) != enemy.GetAttr((int)eRoleBaseAttr.RELATION_CAMP))
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Curing needs a live, existing role that is not dead on the server, and a friend from the
    /// same camp; a null friend skips the camp check. Visibility and the beaten model are not
    /// checked here.
    /// </summary>
    public bool CanCureBy(IcRole friend)
    {
        if (!IsAlive())
        {
            return false;
        }

        if (m_bServerDead)
        {
            return false;
        }

        if (!IsExist())
        {
            return false;
        }

        if (friend != null)
        {
            if (GetAttr((int)eRoleBaseAttr.RELATION_CAMP) != friend.GetAttr((int)eRoleBaseAttr.RELATION_CAMP))
            {
                return false;
            }
        }

        return true;
    }

    //在 Map 如果是可以复活的。并且对方未死亡则不能复活
    public bool CanReviveBy(IcRole friend)
    {
        if (IsAlive())
        {
            return false;
        }
        CBaseMap map = CGameWorld.GetMap();
        if (map == null||(!map.IsClientDungeonMap() && !m_bServerDead))
        {
            return false;
        }
        if (!IsExist())
        {
            return false;
        }

        if (friend != null)
        {
            if (GetAttr((int)eRoleBaseAttr.RELATION_CAMP) != friend.GetAttr((int)eRoleBaseAttr.RELATION_CAMP))
            {
                return false;
            }
        }

        return true;
    }

    //规则2：在目标的  nextGanRanTime 时间之后

    //规则3: 同阵营之间可以互怼，如弓箭手组队时可以射队友死队友
    public bool CanGanRanBy(IcRole caster,int skillType)
    {
        if (this == caster)
        {
            return false;
        }

        if (!CanAttackBy(caster, true))
        {
            return false;
        }

        if (m_nextGanRanTime > Time.time)
        {
            return false;
        }

        if (m_pSkillpack != null && m_pSkillpack.HasBuf(skillType))
        {
            return false;
        }
        //受技能影响，不能被施加技能

        return true;
    }
    
    //只判断了状态
    public bool CanAttack()
    {
        if (!IsAlive())
        {
            return false;
        }

        if (TryChangeState(eAnimatorState.atk0, false) != 1)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// bMagic chooses the check: IsSkillState for magic, IsAttackState otherwise. No other
    /// condition is checked.
    /// </summary>
    public bool TryUseSkill(bool bMagic = true)
    {
        if (bMagic)
        {
            if (!IsSkillState())
            {
                return false;
            }
        }
        else
        {
            if (!IsAttackState())
            {
                return false;
            }
        }

        return true;
    }

    #endregion

    #region gesture skill

    /// <summary>
    /// The int is cast straight to eSkillGestureType. Without a skill pack the call does nothing,
    /// and the getters below return null.
    /// </summary>
    public void SetGestureSkill(int gestureType, int skillId)
    {
        if (m_pSkillpack != null)
        {
            m_pSkillpack.SetGestureSkill((eSkillGestureType)gestureType, skillId);
        }
    }

    public CBaseSkill GetGestureSkill(eSkillGestureType gestureType)
    {
        if (m_pSkillpack != null)
        {
            return m_pSkillpack.GetGestureSkill(gestureType);
        }
        return null;
    }

    public CBaseSkill GetQTESkill(eAnimatorState eState)
    {        
        if (m_pSkillpack != null)
        {
            return m_pSkillpack.GetQTESkill(eState);
        }
        return null;
    }

    /// <summary>
    /// Handles a touch gesture for this role. The selected NPC is cleared first, then set again
    /// only by a role tap. Ground taps only clear fight AI; double taps and the long-press kinds do
    /// nothing.
    /// </summary>
    public void OnGesture(GestureParam param)
    {
        CGameWorld.GetTaskManager().NowSelectNpc = null;

        switch (param.m_type)
        {
            case GestureType.Tap_Ground:
                {
                    ClearFightAI(1);
                }
                break;
            case GestureType.Tap_Role:
                {
                    // A tapped player opens the role function menu. A tapped NPC runs its onTap
                    // script when it is the current task NPC and its onFun script otherwise, with
                    // g_ScriptRole set around the call; it then updates the UI, stops the role and
                    // plays the dialog audio unless that is "0". Any tapped role, this one
                    // included, becomes the selected NPC.
                    bool bProcessSelection = false;
                    IcRole select = param.m_entity as IcRole;
                    if (select != null)
                    {
                        if (select != this)
                        {
                            if( select.IsPlayerType() )
		                    {
                                bProcessSelection = true;
                                IcRole old = CGameWorld.g_ScriptRole;
                                CGameWorld.g_ScriptRole = select;
                                CGameWorld.g_ScriptRole = old;
                                IcCommonUIManager.Instance.ShowRoleFunSelection();
                                IcCommonUIManager.Instance.SetNPCRole(select);
                            }
                            if (select.GetPlayerType() == ERoleType.EROLE_NPC)
                            {
                                bProcessSelection = true;
                                IcRole old = CGameWorld.g_ScriptRole;
                                CGameWorld.g_ScriptRole = select;
                                if (CGameWorld.GetTaskManager().IsNowTaskNpc(select.GetTypeId()))
                                {
                                    IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/role/{0}/onTap", select.GetTypeId()));
                                }
                                else
                                {
                                    IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/role/{0}/onFun", select.GetTypeId()));
                                }
                                CGameWorld.g_ScriptRole = old;
                                IcCommonUIManager.Instance.SetNPCRole(select);
                                IcCommonUIManager.Instance.SetNPCRoleId(select.GetTypeId());
                                IcCommonUIManager.Instance.SetMusic(select);

                                CGameWorld.GetApp().SetRoleStop();

                                //播放声音
                                if (select.GetDialogAudio() != "0")
                                {
                                    string sound = string.Format("dialog/{0}", select.GetDialogAudio());
                                    select.PlayAudio(sound, 1, false, eRoleAudio.Talk);
                                }
                            }
                        }
                        CGameWorld.GetTaskManager().NowSelectNpc = select;
                    }

                    // When nothing took the tap (no role, this role, or a role that is neither a
                    // player nor an NPC), fight AI is cleared, navigation stops and the role runs
                    // to the tap point.
                    if (!bProcessSelection)
                    {
                        ClearFightAI(1);
                        if (IcNavigationSystem.IsInNavgation())
                        {
                            IcNavigationSystem.Stop();
                        }
                        RunTo(param.m_vector3, true, false);
                    }
                }
                break;
            case GestureType.DBTap_Ground:
                break;
            case GestureType.Swipe:
                {
                    // A swipe starts a roll, and it is ignored while a roll is already playing.
                    // The destination is the swipe direction times the roll state's motion
                    // distance, added to the position: direction (1,0,0), distance 4 and position
                    // (2,0,2) give (6,0,2).
                    if (IsInState(eAnimatorState.roll))
                    {
                        return;
                    }

                    IcAnimatorStateInfo stateInfo = GetAnimatorStateInfo(eAnimatorState.roll);
                    if (stateInfo != null)
                    {
                        Vector3 move = param.m_vector3 * stateInfo.motionDistance + GetPosition();
                        TurnTo(param.m_vector3, 36f);

                        ClearFightAI(1);
                        // From arun or await, the roll is set only when MoveTo succeeds; from any
                        // other state RunTo is tried and the roll is set whatever it returns.
                        if (IsInState(eAnimatorState.arun) || IsInState(eAnimatorState.await))
                        {
                            if (MoveTo(move, true, false, true))
                            {
                                SetRoll(true);
                            }
                        }
                        else
                        {
                            RunTo(move, true, false);
                            SetRoll(true);
                        }
                    }
                }
                break;
            case GestureType.LongPress_ShowHint:
                {
                   
                }
                break;
            case GestureType.LongPress_ReleaseSkill:
                break;
            default:
                break;
        }
    }
    ////touch
    public void RunOnTouch(Vector3 mousePos)
    {
        // If the screen point does not hit the ground, nothing happens.
        Vector3 touchPos;
        if (CGameWorld.GetSceneManager().ScreenToGroundPosition(mousePos, out touchPos))
        {
            RunTo(touchPos, true, false);
        }

    }

    /// <summary>
    /// Starts a run toward worldPos and returns whether it started. Only the fight role may send
    /// the move to the server, and the role must exist, be in a move state and not be rolling.
    /// While already running, the navmesh agent is preferred and the state is kept. From other
    /// states arun must be allowed (anything but -1); here the move controller is preferred and
    /// arun is forced. Every success clears target-reached and removes the attack area effect.
    /// </summary>
    public bool RunTo(Vector3 worldPos, bool bSendToServer = true, bool straight = false)
    {
        if (!IsExist())
        {
            return false;
        }

        if (!IsMoveState())
        {
            return false;
        }

        if (bSendToServer)
        {
            if (this != CGameWorld.FightRole())
            {
                bSendToServer = false;
            }
        }

        if (IsInState(eAnimatorState.roll))
        {
            return false;
        }
        if (IsInState(eAnimatorState.arun))
        {
            if (navmeshAgent != null)
            {
                if (navmeshAgent.MoveTo(worldPos, bSendToServer))
                {
                    m_bTargetReached = false;
                    RemoveSkillAttackAreaEffect();
                    return true;
                }
            }
            else if (moveController != null)
            {
                bool bMoved = moveController.MoveTo(worldPos, bSendToServer, straight, false);
                if (bMoved)
                {
                    m_bTargetReached = false;
                    RemoveSkillAttackAreaEffect();
                    return true;
                }
            }
        }
        else
        {
            int change = TryChangeState(eAnimatorState.arun, false);

            if (change != -1)
            {
                if (moveController != null)
                {
                    bool bMoved = moveController.MoveTo(worldPos, bSendToServer, straight, false);
                    if (bMoved)
                    {
                        m_bTargetReached = false;
                        ChangeStateForce(eAnimatorState.arun);
                        RemoveSkillAttackAreaEffect();
                        return true;
                    }
                }
                else if (navmeshAgent != null)
                {
                    // The agent's result is not checked on this path, so it always reports
                    // success.
                    navmeshAgent.MoveTo(worldPos, bSendToServer);
                    m_bTargetReached = false;
                    ChangeStateForce(eAnimatorState.arun);
                    RemoveSkillAttackAreaEffect();

                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Without a move controller the search does not run and false is returned.
    /// </summary>
    public bool SearchNearestRole(List<IcRole> roles, IcAstarPath.OnPathComplete callback)
    {
        if (moveController == null)
        {
            return false;
        }

        return moveController.SearchNearestRole(roles, callback);
    }

    /// <summary>
    /// With the navmesh enabled, returns the first path segment, not normalized. It returns zero
    /// when there is no agent, no path, or only one corner. Without the navmesh it returns the
    /// straight offset from the role's position.
    /// </summary>
    public Vector3 CalculateMoveDir(Vector3 destination)
    {
        if (CGameWorld.GetApp().m_useNavMesh)
        {
            NavMeshPath path = new NavMeshPath();
            if (navmeshAgent != null && navmeshAgent.navmeshAgent.CalculatePath(destination, path) && path.corners.Length > 1)
            {
                // Reads corners[1], so it needs a path with at least two corners. The check above
                // guarantees that.
                return path.corners[1] - path.corners[0];
            }
        }
        else
        {
            return destination -GetPosition();
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Moves without changing the animator state or checking for a roll. Server sending is limited
    /// to the fight role. The move controller is preferred and reports its own result; the navmesh
    /// agent path always returns true.
    /// </summary>
    public bool MoveTo(Vector3 worldPos, bool bSendToServer, bool straight, bool bLockRotation)
    {
        if (bSendToServer)
        {
            if (this != CGameWorld.FightRole())
            {
                bSendToServer = false;
            }
        }
        if (!IsMoveState())
        {
            return false;
        }

        if (moveController != null)
        {
            bool bMoved = moveController.MoveTo(worldPos, bSendToServer, straight, bLockRotation);
            if (bMoved)
            {
                m_bTargetReached = false;
                return true;
            }
        }
        else if (navmeshAgent != null)
        {
            navmeshAgent.MoveTo(worldPos, true, bSendToServer);
            m_bTargetReached = false;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Halts the local move first, then reports the current position through StopServerMove.
    /// </summary>
    public void StopMove()
    {
        if (navmeshAgent != null)
        {
            navmeshAgent.targetReached = true;
        }
        else if (moveController != null)
        {
            moveController.Stop();
        }

        StopServerMove(GetPosition());
    }

    /// <summary>
    /// Acts only for the fight role, online and outside client dungeons. It converts the stop
    /// position to server coordinates and raises m_bServerMoveSendDirectly; no packet is sent here.
    /// </summary>
    public void StopServerMove(Vector3 worldPos)
    {
        if (!CGameWorld.IsGameOnline() || this != CGameWorld.FightRole())
        {
			return ;
		}
		if( CGameWorld.GetMap() != null && CGameWorld.GetMap().IsClientDungeonMap() )
		{
			return ; // 单机的时候不发送协议
		}

        m_bServerMove = false;

        CGameWorld.GetSceneManager().GetServerPosition(worldPos, out m_moveDestServerX, out m_moveDestServerY);
        m_bServerMoveSendDirectly = true;
    }

    /// <summary>
    /// Writes the visit command followed by the two server coordinates, in that order. The
    /// last-sent coordinates are updated only after Send, and nothing happens when there is no net
    /// or no packet. With the assist gizmos on, the sent point is drawn as a blue sphere.
    /// </summary>
    void SendServerMoveTo(short serverX, short serverY)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort((int)CS_Command.CMD_CS_VISIT);
                packet.WriteShort(serverX);
                packet.WriteShort(serverY);

                net.Send(packet);
                m_lastSendMoveDestServerX = serverX;
                m_lastSendMoveDestServerY = serverY;

                if (CGameWorld.GetDebugGizmos().m_drawAssist)
                {
                    Vector3 pos = CGameWorld.GetSceneManager().GetPosition(serverX, serverY, eMapHeightType.raycast);
                    CGameWorld.GetDebugGizmos().DrawSphere(eDebugGizmosType.sendRolePosition, GetId(), pos, 0.2f, Color.blue);
                }
            }
        }
    }
    #endregion
    
}
