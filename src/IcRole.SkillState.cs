/*
 * Casts skills for a role and drives its animation state machine. UseSkill checks state, cooldown
 * and the allowed transition, picks or validates a target, then hands a copy of the skill to the
 * state machine through ChangeState with an IcStateParam. UseExtSkill runs a coroutine that plays
 * a pre-action, waits, casts through the private UseExtSkill overload, then returns the role to
 * await. The immediate-use paths apply damage or buffs with no animation, or queue them on the
 * game handler when delayed. Methods share m_pStateMachine, m_skillCoolDown,
 * m_iSkillAttackAreaEffect and the two stored coroutine handles.
 */
#region Using directives
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
#endregion

//IcRole : 培养RPG角色
public partial class IcRole : CBaseCreature {
    #region use skill
    /// <summary>
    /// Returns 0 on success. Returns -1 on a null argument, a failed copy, a rejected target, or a
    /// revive skill with no target. Returns 4 when TryUseSkill refuses the magic or non-magic kind,
    /// and 2 when the action state is not reachable. Returns 8 when a target exists but is out of
    /// range; the target is recorded with SetSkillTarget so it can be approached. Any other
    /// non-zero code comes from the skill's own TryUseSkill check.
    /// </summary>
    public int UseSkill(CBaseSkill temp, Vector3 position, Vector3 dir, IcRole target) {
        int errorCode = -1;
        if(temp == null || m_pStateMachine == null) {
            return errorCode;
        }

        int jt = temp.GetJoystickState();
        // Only joystick states -1 and 2 leave the role moving; every other value makes the success
        // paths call StopMove.
        bool bAttackMove = jt == -1 || jt == 2;
        eAnimatorState eState = temp.GetActionState();

        //check state
        if (!TryUseSkill(temp.IsMagic())) {
            return 4;
        }

        //check cd && magic value
        errorCode = temp.TryUseSkill(true);
        // Any non-zero code from the skill is passed straight back to the caller, so callers see
        // the skill's own codes next to 2, 4 and 8.
        if(errorCode != 0) {
            return errorCode;
        }

        //check state
        if(TryChangeState(eState, false) != 1) {
            return 2;
        }
        
        //check target in attack range
        IcRole targetRole = null;
        eEffectObject effectObject = temp.GetEffectObject();
        // Only single-friend, enemy and follow-scene skills need a target. Every other effect
        // object goes straight to TryUseSkillTarget with a null target.
        if(effectObject == eEffectObject.EFFECT_SINGLE_FRIEND || 
            effectObject == eEffectObject.EFFECT_ENEMY || 
            (effectObject == eEffectObject.EFFECT_SCENE && temp.IsOtherEven(25/*ISEVENT_FOLLOWSCENE*/))) {
            if(target != null) {
                // In drama mode the range check is skipped, so a given target is accepted at any
                // distance.
                if(!CGameWorld.GetApp().IsDrama() && 
                    !temp.IsTargetInAttackRange(target, false, Vector3.zero)) {
                    SetSkillTarget(temp, target);
                    return 8; //使用技能时，目标丢失.
                }
                targetRole = target;
            } else {
                // For end-do 1 or 2 the first role in the range and angle query is used. For any
                // other end-do the skill chooses its own target.
                if(temp.GetEndDo() == 1 ||
                    temp.GetEndDo() == 2) {
                    float angle = temp.GetAttackAngle(IsControlledByAI());
                    List<IcRole> targetList = CGameWorld.GetRoleManager().GetTargetsInRange(GetPosition(),
                        temp.GetAttackRange(), angle, GetForward(), temp.GetValidAttr(15), temp.GetEffectType(),
                        this);
                    if(targetList != null && targetList.Count > 0) {
                        targetRole = targetList[0];
                    }
                } else {
                    targetRole = temp.CalcTarget();
                }
                if(targetRole != null) {
                    // The caller's dir is replaced, so a later turn faces the found target rather
                    // than the input direction.
                    dir = (targetRole.GetPosition() - GetPosition()).normalized;
                } else {
                    //targeting system
                    if(!m_notUsingTargetingSystem) {
                        if(null != m_pTargSys) {
                            if(temp.IsOtherEven(40/*ISEVENT_ATTACH_TO_TARGET*/)) {
                                targetRole = m_pTargSys.GetTeleKillTarget();
                            } else if(temp.IsDoubleEdge()) {
                                targetRole = m_pTargSys.FindDoubleEdgeTarget();
                            } else {
                                targetRole = m_pTargSys.GetTarget(temp.IsPureCure());
                            }
                        }
                    }

                    // A target from the targeting system is treated as out of reach: it is
                    // recorded and 8 is returned without casting.
                    if(targetRole != null) {
                        SetSkillTarget(temp, targetRole);
                        return 8; //可攻击目标移动可攻击范围外
                    } else {
                        if(temp.IsOtherEven(44/*ISEVENT_REVIVE_SELECT*/)) {
                            string info = IcColorDB.GetColorFormatStr(Color.red, Language.Get("NoDeadUnitToRevive"));
                            IcChatUIData.PushMessage(info, string.Empty);
                            return -1;
                        } else if(effectObject == eEffectObject.EFFECT_SCENE &&
                            temp.IsOtherEven(25/*ISEVENT_FOLLOWSCENE*/)) {
                            targetRole = this;
                        } else if(temp.GetEndDo() != 2/*ENDDO_RUSH*/) {
                            ShowUseSkill(temp);
                            if(!bAttackMove) {
                                StopMove();
                            }

                            temp.UseSkill();
                            m_skillCoolDown = Time.time;
                            return 0;
                        }
                    }
                }
            }
        }
        
        //use skill
        if(!temp.TryUseSkillTarget(targetRole)) {
            return -1;
        }

        // Effect rotation defaults to the caster's facing. It is re-aimed only for skills that
        // turn and only when dir is non-zero, since LookRotation of a zero vector has no defined
        // direction.
        IcStateParam param = new IcStateParam();
        param.mSkillEffectRotation = GetRotation();
        if(temp.NeedTurn() && dir != Vector3.zero) {
            TurnToAttack(dir);
            param.mSkillEffectRotation = Quaternion.LookRotation(dir);
        }

        // The original skill is consumed and the cooldown time stamped before the copy is made. A
        // failed copy still leaves the skill used.
        temp.UseSkill();
        m_skillCoolDown = Time.time;
        //延迟技能，use a copy of skill instead of current skill 防止切换技能
        CBaseSkill skill = temp.CreateCopy();
        if(skill == null) {
            IcLog.LogWarning(string.Format("skill {0} CreateCopy failed.", temp.m_iTypeId));
            return -1;
        }
        // A magic skill's damage is split evenly across the hits of its animation. For example, a
        // hitCount of 3 gives a factor of 1/3, roughly 0.333 per hit, and a hitCount of 1 leaves
        // the factor unchanged.
        if(skill.m_eClassType == eClassType.CS_MAGIC) {
            IcAnimatorStateInfo stateInfo = GetAnimatorStateInfo(eState);
            if(stateInfo != null && stateInfo.hitCount > 1) {
                skill.m_skillDamageFactor = 1f / stateInfo.hitCount;
            }
        }

        skill.mPosition = position;
        // For scene effects the caller's position is ignored. The skill is centred on the caster,
        // or on the target when it follows the scene and a target was found.
        if(effectObject == eEffectObject.EFFECT_SCENE) {
            skill.mPosition = GetPosition();
            if(skill.IsOtherEven(25/*ISEVENT_FOLLOWSCENE*/) && targetRole != null) {
                skill.mPosition = targetRole.GetPosition();
            }
        }

        // Attach-to-target skills move the caster beside the target at once, before the state
        // change, and clear that state attribute.
        if(targetRole != null && skill.IsOtherEven(40/*ISEVENT_ATTACH_TO_TARGET*/)) {
            Vector3 position3 = CalcRushToPosition(targetRole);
            SetPosition(position3);
            SetStateAttr(262144L, false);//STATEATTR_MOVE_BY_SCREEN
        }

        // Teleport works out its end position from the attack range. Rush aims at the target, or
        // falls back to the teleport position when none was found. Rush also caches all its
        // targets now, at cast time.
        if(skill.GetEndDo() == 1/*ENDDO_TELEPORT*/) {
            skill.m_bDoEndDisplacement = true;
            skill.m_casterEndPosition = CalcTelePortToPosition(skill.GetAttackRange());
        } else if(skill.GetEndDo() == 2/*ENDDO_RUSH*/) {
            skill.m_bDoEndDisplacement = true;
            if(targetRole != null) {
                skill.m_casterEndPosition = CalcRushToPosition(targetRole);
            } else {
                skill.m_casterEndPosition = CalcTelePortToPosition(skill.GetAttackRange());
            }
            skill.CacheTargets(skill.CalcTargets());
        }

        skill.mCasterId = GetId();
        skill.CacheTarget(targetRole);

        param.mSkill = skill;
        // Only skl6 gets a fixed duration. Attribute 6 is divided by 1000, so 2500 becomes 2.5
        // seconds.
        if(eState == eAnimatorState.skl6) {
            float duration = skill.GetAttr(6) / 1000f;
            param.duration = duration;
        }

        // Last update skill pos, for some skill shown center by caster, such as rush.
        param.mSkillEffectPosition = GetPosition();
        // The copy reaches the new state only through param.mSkill. The cached target and end
        // displacement set above go with it.
        ChangeState(eState, param);

        DamageOnUseSkill();

        if(!bAttackMove) {
            StopMove();
        }

        return 0;
    }
    #endregion

    #region use ext skill
    /// <summary>
    /// 使用技能扩展：用于怪物技能
    /// </summary>
    /// <param name="temp"></param>
    public void UseExtSkill(CBaseSkill temp, IcRole target) {
        // Only one ext-skill coroutine runs per role. Starting a new one stops the old one before
        // its later steps run.
        if(m_useExtSkillHandler != null) {
            m_useExtSkillHandler.Stop();
        }
        SetAIPhase(eRoleFightAIPhase.usingSkill);
        // The handle is kept so that a later UseExtSkill or StopUseExtSkill can stop this
        // sequence.
        m_useExtSkillHandler = new IcCoroutine(DoUseExtSkill(temp, target));
    }

    /// <summary>
    /// Does nothing when the role has no fight component, so roles without fight AI can still run
    /// these paths.
    /// </summary>
    private void SetAIPhase(eRoleFightAIPhase phase) {
        if(m_fight != null) {
            m_fight.SetAIPhase(phase);
        }
    }

    /// <summary>
    /// 使用技能扩展：用于怪物技能
    /// </summary>
    /// <param name="skill"></param>
    private IEnumerator DoUseExtSkill(CBaseSkill skill, IcRole target) {
        // Timeline: the pre-action plays for m_preTime, an optional fall takes m_extTime, the
        // skill is cast, then the coroutine waits the action's cost time, switches to await, waits
        // 0.2 s more and clears the fight AI.
        if(!IsAlive()) {
            yield break;
        }
        SetAIPhase(eRoleFightAIPhase.usingSkill);

        // Each early exit returns the AI to findTarget so it can look for a new target.
        if(target == null || skill == null || !skill.IsExtSkill() || skill.m_pInfoExt == null) {
            SetAIPhase(eRoleFightAIPhase.findTarget);
            yield break;
        }

        if(CGameWorld.GetDebugGizmos().m_drawSkill) {
            IcDebugGizmos.DrawCircle(target.GetPosition(), 1f, IcColorDB.red, 0.5f, 2f);
        }

        int rt = TryUseExtSkill(skill);
        if(rt != 0) {
            SetAIPhase(eRoleFightAIPhase.findTarget);
            yield break;
        }

        // The target position is captured once. Later teleport, fall and cast all use this spot
        // even if the target moves during the waits.
        Vector3 enemyPosition = target.GetPosition();//target position
        Vector3 myPosition = GetPosition();
        Vector3 dir = enemyPosition - myPosition;
        // The vertical part is dropped so the turn stays horizontal. The vector is normalised
        // after that, so height differences do not shorten it.
        dir.y = 0f;
        dir = dir.normalized;
        float aniSpeed = GetAttackSpeed();
        CSkillInfoExt infoExt = skill.m_pInfoExt;
        if(infoExt.m_preExtAction == eRoleSkillExtAction.disapear_up &&
            m_roleAction != null) {
            Vector3 p1 = myPosition;
            // The disappear-up pre-action lifts the role 10 units straight up over 0.2 seconds
            // from its current spot.
            Vector3 p2 = p1 + new Vector3(0f, 10f, 0f);
            m_roleAction.Translate(p1, p2, 0.2f);
        }

        if(infoExt.m_preExtAction == eRoleSkillExtAction.turnBack) {
            TurnToAttack(dir * -1);
        } else {
            TurnToAttack(dir);
        }

        if(infoExt.m_preAnimatorState != eAnimatorState.none &&
            infoExt.m_preAnimatorState != eAnimatorState.global) {
            // Pre-states none and global are skipped. The async change retries every frame until
            // the machine accepts it.
            ChangeStateAsync(infoExt.m_preAnimatorState, null);
        }

        if(infoExt.m_preEffectId != 0) {
            long iId = 0;
            if(infoExt.m_bPreEffectFollow) {
                iId = CGameWorld.GetEffectManager().AddEffectFollow(infoExt.m_preEffectId, GetNode(infoExt.m_preEffectNode), this, 
                    infoExt.m_preTime, true, false, aniSpeed);
            } else {
                iId = CGameWorld.GetEffectManager().AddEffectPosition(infoExt.m_preEffectId, GetPosition(), 0f, GetRotation(), aniSpeed);
            }
            // The effect is scaled to the role's original model scale, so larger models get larger
            // effects.
            CGameWorld.GetEffectManager().SetEffectScale(iId, GetOrigiModelScale());
        }

        // The area hint covers the whole pre and ext phase. For example, 1.0 s pre and 0.5 s ext
        // gives a 1.5 s hint.
        float duration = infoExt.m_preTime + infoExt.m_extTime;
        ShowSkillAttackAreaEffect(skill, myPosition, enemyPosition, dir, duration);

        yield return new WaitForSeconds(infoExt.m_preTime);
        // The role may die during any wait, so liveness is checked again after each one before
        // acting.
        if(!IsAlive()) {
            yield break;
        }
        
        // Moves the caster onto the captured target position before the optional fall lands there.
        if(infoExt.m_bExtUseTargetPosition) {
            SetPosition(enemyPosition);
        }

        if(infoExt.m_extAction == eRoleSkillExtAction.fall &&
            m_roleAction != null) {
            Vector3 p2 = enemyPosition;
            // The fall starts 10 units above the captured target position and ends on it, taking
            // m_extTime.
            Vector3 p1 = p2 + new Vector3(0f, 10f, 0f);
            m_roleAction.Translate(p1, p2, infoExt.m_extTime);
            yield return new WaitForSeconds(infoExt.m_extTime);
        }

        //使用技能
        if(!IsAlive()) {
            yield break;
        }
        // Casts at the captured position with the flattened direction. No range check is made at
        // this point.
        UseExtSkill(skill, enemyPosition, dir, target);
        float skillCostTime = GetSkillCostTime(skill.GetActionState());
        yield return new WaitForSeconds(skillCostTime);
        
        ChangeStateAsync(eAnimatorState.await, null);
        // Only the 0.2 s wait affects timing; retargetTime is not read afterwards.
        float retargetTime = skillCostTime + 0.2f;
        yield return new WaitForSeconds(0.2f);
        ClearFightAI(0.2f);
    }

    /// <summary>
    /// Stopping the coroutine mid-sequence leaves whatever animation or effect it had started. Only
    /// the AI phase is reset, to idle.
    /// </summary>
    private void StopUseExtSkill() {
        if(m_useExtSkillHandler != null) {
            m_useExtSkillHandler.Stop();
            m_useExtSkillHandler = null;
        }
        SetAIPhase(eRoleFightAIPhase.idle);
    }

    /// <summary>
    /// Return codes follow UseSkill where they overlap: -1 for null input or a missing animator
    /// transition, 2 for an unreachable pre-state, 4 for a refused kind, otherwise the skill's own
    /// code.
    /// </summary>
    public int TryUseExtSkill(CBaseSkill temp) {
        int errorCode = -1;
        if(temp == null || temp.m_pInfoExt == null || m_pStateMachine == null) {
            return errorCode;
        }
        CSkillInfoExt infoExt = temp.m_pInfoExt;
        //check transition
        if(infoExt.m_preAnimatorState != eAnimatorState.none) {
            // Only -1 fails here, so a pre-state that is allowed but out of sync with the animator
            // (result 0) is accepted, unlike UseSkill, which requires 1.
            if(TryChangeState(infoExt.m_preAnimatorState, true) == -1) {
                return 2;
            }
            // The action state must be reachable from the pre-state in the animator data. With no
            // pre-state, it must be reachable from the current animator state.
            if(!TryTransition(infoExt.m_preAnimatorState, temp.GetActionState())) {
                IcLog.LogWarning(string.Format("try use ext skill, trans {0}->{1} not found.", infoExt.m_preAnimatorState, temp.GetActionState()));
                return errorCode;
            }
        } else {
            if(!TryTransition(GetAnimatorState(), temp.GetActionState())) {
                IcLog.LogWarning(string.Format("try use ext skill, trans {0}->{1} not found.", GetAnimatorState(), temp.GetActionState()));
                return errorCode;
            }
        }
        //check state
        if(!TryUseSkill(temp.IsMagic())) {
            return 4;
        }
        //check cd && magic value
        errorCode = temp.TryUseSkill(true);
        if(errorCode != 0) {
            return errorCode;
        }
        return 0;
    }

    /// <summary>
    /// Ext variant of the cast. There is no target search, and for both teleport and rush the end
    /// position is the passed position, which is the captured target position.
    /// </summary>
    private void UseExtSkill(CBaseSkill temp, Vector3 position, Vector3 dir, IcRole targetRole) {
        temp.UseSkill();
        // As in UseSkill, the original is consumed and timed before copying, so a failed copy
        // still costs the skill.
        m_skillCoolDown = Time.time;

        CBaseSkill skill = temp.CreateCopy();
        if(skill == null) {
            IcLog.LogWarning(string.Format("skill {0} CreateCopy failed.", temp.m_iTypeId));
            return;
        }

        eAnimatorState eState = temp.GetActionState();
        if(skill.m_eClassType == eClassType.CS_MAGIC) {
            IcAnimatorStateInfo stateInfo = GetAnimatorStateInfo(eState);
            if(stateInfo != null && stateInfo.hitCount > 1) {
                skill.m_skillDamageFactor = 1f / stateInfo.hitCount;
            }
        }
        IcStateParam param = new IcStateParam();
        param.mSkillEffectRotation = GetRotation();
        // The effect position and rotation are taken before any displacement, from the caster's
        // current transform.
        param.mSkillEffectPosition = GetPosition();

        skill.mCasterId = GetId();
        skill.CacheTarget(targetRole);
        skill.mPosition = position;
        if(skill.GetEndDo() == 1/*ENDDO_TELEPORT*/) {
            skill.m_bDoEndDisplacement = true;
            skill.m_casterEndPosition = position;
        } else if(skill.GetEndDo() == 2/*ENDDO_RUSH*/) {
            skill.m_bDoEndDisplacement = true;
            skill.m_casterEndPosition = position;
            // A centre-effect rush gathers the roles around the destination, using the skill's
            // range, angle and filters. Other rushes let the skill compute its own targets.
            if(skill.GetEffectObject() == eEffectObject.EFFECT_CENTER) {
                float angle = skill.GetAttackAngle(IsControlledByAI());
                List<IcRole> targetList = CGameWorld.GetRoleManager().GetTargetsInRange(position,
                    skill.GetAttackRange(), angle, GetForward(), skill.GetValidAttr(15), skill.GetEffectType(),
                    this);
                skill.CacheTargets(targetList);
            } else {
                skill.CacheTargets(skill.CalcTargets());
            }
        }

        param.mSkill = skill;
        if(eState == eAnimatorState.skl6) {
            float duration = skill.GetAttr(6) / 1000f;
            param.duration = duration;
        }

        ChangeState(eState, param);

        DamageOnUseSkill();
    }

    public void UseSkillImmediate(CBaseSkill skill, IcRole target, float delayTime = 0f) {
        UseSkillImmediateClient(skill, target, delayTime);
    }

    public void UseSkillImmediate(CBaseSkill skill, List<IcRole> targets, float delayTime = 0f) {
        UseSkillImmediateClient(skill, targets, delayTime);
    }

    /// <summary>
    /// Each target is handled on its own. A positive delay queues it by caster and target id on the
    /// game handler; a delay of zero or less applies it at once. An empty or null list does
    /// nothing.
    /// </summary>
    public void UseSkillImmediateClient(CBaseSkill skill, List<IcRole> targets, float delayTime) {
        if(skill == null || targets == null || targets.Count < 1) {
            return;
        }
        foreach(IcRole target in targets) {
            if(delayTime > 0) {
                CGameWorld.GetGameHandler().AddDelaySkill(delayTime, GetId(), target.GetId(), skill);
            } else {
                UseSkillImmediateClient(skill, target);
            }
        }
    }

    /// <summary>
    /// Same split as the list overload, for a single target. A null skill or target does nothing.
    /// </summary>
    public void UseSkillImmediateClient(CBaseSkill skill, IcRole target, float delayTime) {
        if(skill == null || target == null) {
            return;
        }
        if(delayTime > 0) {
            CGameWorld.GetGameHandler().AddDelaySkill(delayTime, GetId(), target.GetId(), skill);
        } else {
            UseSkillImmediateClient(skill, target);
        }
    }

    //use immediate clienet, not contain load skill-action/skill-effect
    public void UseSkillImmediateClient(CBaseSkill skill, IcRole target) {
        // Applies the result only, with no animation and no state change. Magic skills deal damage
        // through UseSkillTaget; effect and impact skills put a buff copy on the target. Any other
        // class type only reaches the final UseSkill.
        if(skill == null || target == null) {
            return;
        }
        int errorCode = 0;
        if(skill.m_eClassType == eClassType.CS_MAGIC) {
            //show magic damage effect
            int iDamageEffectId = skill.GetAttr(18);
            if(iDamageEffectId > 0) {
                CGameWorld.GetEffectManager().AddEffectFollow(iDamageEffectId, target.GetNode(eActorNode.blood), target, 0,
                    true, true, 1f);
            }
            errorCode = skill.UseSkillTaget(this, target, false);
        } else if(skill.m_eClassType == eClassType.CS_EFFECT ||
            skill.m_eClassType == eClassType.CS_IMPACT) {
            // Each target gets its own copy as a buff, tagged with this caster's id, so several
            // targets do not share one instance.
            CBaseSkill skill2 = skill.CreateCopy();
            skill2.mCasterId = GetId();
            target.AddBuf(skill2);

            int iDamageEffectId = skill.GetAttr(18);
            if(iDamageEffectId > 0) {
                // Skills whose first role attribute is 51 show their effect at the blood node; all
                // others show it at the head node.
                if(skill.GetSkillInfo().m_iRoleAttr1 == 51/*ROLEATTRID_ANGER_ADD*/) {
                    CGameWorld.GetEffectManager().AddEffectFollow(iDamageEffectId, target.GetNode(eActorNode.blood), target, 0, 
                        false, true, 1f);
                } else {
                    CGameWorld.GetEffectManager().AddEffectFollow(iDamageEffectId, target.GetNode(eActorNode.head), target, 0,
                        false, true, 1f);
                }
            }
        }
        // Only the magic path can set a non-zero code. Effect and impact skills are therefore
        // consumed every time they get here.
        if(errorCode == 0) {
            skill.UseSkill();
        }
    }

    /// <summary>
    /// Plays a skill's animation and effect without any target or range check. It runs only when
    /// TryChangeState returns exactly 1, consumes the skill on success and returns whether the
    /// state was entered.
    /// </summary>
    public bool ShowUseSkill(CBaseSkill skill) {
        if(skill != null) {
            eAnimatorState eState = skill.GetActionState();
            if(TryChangeState(eState, false) == 1) {
                skill.UseSkill();
                Vector3 targetDir;
                // Turns only when fight data exists and provides a direction.
                if(skill.mFightData != null && skill.mFightData.GetTurnDir(this, out targetDir)) {
                    TurnToAttack(targetDir);
                }
                IcStateParam param = new IcStateParam();
                param.mSkillEffectRotation = GetRotation();
                // Update skill position immediately.
                param.mSkillEffectPosition = GetPosition();
                param.mSkill = skill;
                // Only centre effect skills get a fixed duration here, taken from attribute 6 in
                // thousandths of a second.
                if(skill.m_eClassType == eClassType.CS_EFFECT &&
                    skill.GetEffectObject() == eEffectObject.EFFECT_CENTER) {
                    float duration = skill.GetAttr(6) / 1000f;
                    param.duration = duration;
                }
                ChangeState(eState, param);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Stores the result sent by the server on the skill, including end displacement, and queues it
    /// on the fight component. Nothing is queued when the role has no fight component.
    /// </summary>
    public void ServerUseSkill(CBaseSkill skill, IcFightData fightData) {
        if(skill == null || fightData == null) {
            return;
        }
        skill.mFightData = fightData;
        skill.m_bDoEndDisplacement = fightData.m_bDoEndDisplacement;
        skill.m_casterEndPosition = fightData.m_casterEndPosition;
        AddFightData(skill);
    }

    public void ShowSkillEffect(CBaseSkill skill, Vector3 position, Quaternion rotation) {
        if(skill == null) {
            return;
        }
        // Attribute 17 is read as the action effect id; a value of 0 or less skips the visual but
        // still allows the sound.
        int iSkillActionEffectId = skill.GetAttr(17);
        if(iSkillActionEffectId > 0) {
            float aniSpeed = GetAttackSpeed();
            bool bFollow = skill.GetAttr(22) != 0;
            long iId = 0;
            if(bFollow) {
                IcEffectParam effectParam = CGameWorld.GetEffectManager().GetEffectParam(iSkillActionEffectId);
                // Follow effects attach to the node named in the effect's parameters, or to the
                // role's root object when no parameters are found.
                GameObject followParent = effectParam != null ? GetNode(effectParam.m_node) : GetGameObject();
                // For skl6 the follow effect lasts the skill duration and its id is kept on the
                // skill as m_followOwnerEffectId.
                if(skill.GetActionState() == eAnimatorState.skl6) {
                    float duration = skill.GetAttr(6) / 1000f;
                    skill.m_followOwnerEffectId = CGameWorld.GetEffectManager().AddEffectFollow(iSkillActionEffectId, followParent,
                        this, duration, true, false, aniSpeed);
                } else {
                    iId = CGameWorld.GetEffectManager().AddEffectFollow(iSkillActionEffectId, followParent,
                        this, 0, true, false, aniSpeed);
                }
            } else {
                iId = CGameWorld.GetEffectManager().AddEffectPosition(iSkillActionEffectId, position, 0, rotation, aniSpeed);
            }
            CGameWorld.GetEffectManager().SetEffectScale(iId, m_origiModelScale);
        }
        // A sound name of "0" means the skill has no use sound.
        if(skill.GetSkillInfo().m_szUseSkillSound != "0") {
            skill.attackAudio = PlayMultiAudio(skill.GetSkillInfo().m_szUseSkillSound, 
                IcAudioSystem.Instance.m_UIRoot, 1f, false);
        }
    }

    public void AddEffect(stRoleEffectData data) {
        if(data == null) {
            return;
        }
        // Uses the death effect id, node and follow flag from the data record; null data does
        // nothing.
        AddEffect(data.deathEffectId, data.actorNode, data.bFollow);
    }
    public void AddEffect(int effectId, eActorNode node, bool bFollow, float aniSpeed = 1f) {
        // An id of 0 means no effect. Follow effects attach to the given node, others are placed
        // at the role's current position and rotation.
        if(effectId == 0) {
            return;
        }
        long iId = 0;
        if(bFollow) {
            iId = CGameWorld.GetEffectManager().AddEffectFollow(effectId, GetNode(node), this, 0, true, false, aniSpeed);
        } else {
            iId = CGameWorld.GetEffectManager().AddEffectPosition(effectId, GetPosition(), 0, GetRotation(), aniSpeed);
        }
        CGameWorld.GetEffectManager().SetEffectScale(iId, m_origiModelScale);
    }

    /// <summary>
    /// 使用技能区域提示特效
    /// </summary>
    /// <param name="skill"></param>
    /// <param name="myPosition"></param>
    /// <param name="dir"></param>
    /// <param name="duration"></param>
    public void ShowSkillAttackAreaEffect(CBaseSkill skill, Vector3 myPosition, Vector3 enemyPosition,
        Vector3 dir, float duration) {
        if(skill == null || skill.m_pAttrInfo == null) {
            return;
        }

        // Any previous hint is removed first, so a role shows at most one area hint at a time.
        RemoveSkillAttackAreaEffect();

        // Effect object 0 gets no hint, but the previous hint has already been cleared.
        if((int)skill.GetEffectObject() == 0/* EFFECT_NONE */) {
            return;
        }

        float angle = skill.GetAttr(30);
        float attackRange = skill.GetAttackRange();
        bool bLine = false;
        bool bEnemy = false;
        int effectIdOfs = 0;
        // Ext skills use effect ids 3 higher than normal skills for every shape.
        if(skill.IsExtSkill()) {
            effectIdOfs = 3;
        }
        if(skill.GetEffectObject() == eEffectObject.EFFECT_LINE) {
            //when effectobject is line, imply effectobjectclient is one of normal or missile.
            bLine = true;
        }
        if(skill.IsPathSkill()) {
            if(skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_MISSILE ||
                skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_NORMAL) {
                bLine = true;
            }
        }
        // Rush and teleport always draw a line, because the caster travels along the direction.
        if(skill.GetEndDo() == 2/*ENDDO_RUSH*/ ||
            skill.GetEndDo() == 1/*ENDDO_TELEPORT*/) {
            bLine = true;
        }
        // For centre effects the hint shows the damage area, not the cast range.
        if(skill.GetEffectObject() == eEffectObject.EFFECT_CENTER) {
            attackRange = skill.GetDamageRange();
        }
        if(skill.GetEffectObject() == eEffectObject.EFFECT_SCENE &&
            skill.IsOtherEven(25/*ISEVENT_FOLLOWSCENE*/)) {
            bEnemy = true;
            attackRange = skill.GetDamageRange();
        }
        // A centre-effect ext rush draws a circle or fan at the target instead of a line, because
        // it hits around the landing spot.
        if(skill.GetEffectObject() == eEffectObject.EFFECT_CENTER &&
            skill.IsExtSkill() &&
            skill.GetEndDo() == 2/*ENDDO_RUSH*/) {
            bLine = false;
            bEnemy = true;
            attackRange = skill.GetDamageRange();
        }

        // The hint is raised 0.2 units so it draws above the ground.
        Vector3 startPosition = bEnemy ? enemyPosition : myPosition;
        startPosition.y += 0.2f;//fix skill zone overlay with 
        Vector3 effectScale = Vector3.one;
        if(bLine) {
            // magic range 7 animate type circle.
            m_iSkillAttackAreaEffect = CGameWorld.GetEffectManager().AddEffectPosition(56/*EFFECT_ID_SKILL_RANGE_CIRCLE_DYNAMIC*/ + effectIdOfs,
                startPosition, duration, Quaternion.LookRotation(dir), 1f);
            // The line is stretched along its facing axis to the range and made 1.5 times the
            // role's radius wide; the ids 55, 56 and 57 pick the circle, line and fan shapes.
            effectScale.z = attackRange;
            effectScale.x = GetBRadius() * 1.5f;
            CGameWorld.GetEffectManager().SetEffectScale(m_iSkillAttackAreaEffect, effectScale);
        } else if(angle < 360) {
            // note : use effect manager asset.
            m_iSkillAttackAreaEffect = CGameWorld.GetEffectManager().AddEffectFan(57/*EFFECT_ID_SKILL_RANGE_SECTOR*/ + effectIdOfs,
                startPosition, duration, Quaternion.LookRotation(dir), attackRange, angle);
        } else {
            // scene effect asset 9 already has two.
            m_iSkillAttackAreaEffect = CGameWorld.GetEffectManager().AddEffectPosition(55/*EFFECT_ID_SKILL_RANGE_CIRCLE*/ + effectIdOfs,
                startPosition, duration, Quaternion.identity, 1f);//circle  asset   attackRange
            // The circle asset is scaled by diameter. For example, a range of 4 gives a scale of 8
            // on x and z.
            effectScale.z = attackRange * 2;
            effectScale.x = attackRange * 2;
            CGameWorld.GetEffectManager().SetEffectScale(m_iSkillAttackAreaEffect, effectScale);
        }
    }

    public void RemoveSkillAttackAreaEffect() {
        // An id of 0 means no hint is shown; resetting it makes repeated calls harmless.
        if(m_iSkillAttackAreaEffect != 0) {
            CGameWorld.GetEffectManager().RemoveEffect(m_iSkillAttackAreaEffect);
            m_iSkillAttackAreaEffect = 0;
        }
    }
    
    /// <summary>
    /// 获取技能耗时
    /// </summary>
    /// <param name="eState"></param>
    /// <returns></returns>
    public float GetSkillCostTime(eAnimatorState eState) {
        return GetTimeSpan(eState);
    }

    /// <summary>
    /// Does nothing when the role has no fight component.
    /// </summary>
    public void AddFightData(CBaseSkill skill) {
        if(m_fight != null) {
            m_fight.AddFightData(skill);
        }
    }
    #endregion

    #region Initialize
    protected void InitAnimator() {
        if(m_gameObject == null) {
            return;
        }
        // An IcRoleAnimator is added to the root only when the model has an Animator somewhere in
        // its children. Without one, m_animator stays unset.
        Animator animator = m_gameObject.GetComponentInChildren<Animator>();
        if(animator == null) {
            return;
        }

        m_animator = m_gameObject.AddComponent<IcRoleAnimator>();
        if(m_animator == null) {
            IcLog.LogWarning(string.Format("IcAnimator not found, role={0}", GetLogName()));
            return;
        }
        m_animator.SetOwner(this);
        // On failure the component stays attached and m_animator stays set; only an error is
        // logged.
        if(!m_animator.InitAnimator()) {
            IcLog.LogError(string.Format("InitAnimator failed, role={0}", GetLogName()));
            return;
        }
    }

    /// <summary>
    /// Returns null when there is no show data or no model.
    /// </summary>
    public List<IcAnimatorTimerEvent> GetAnimatorTimerEventList(eAnimatorState eState) {
        if(GetRoleShowData() != null && GetRoleShowData().model != null) {
            return GetRoleShowData().model.GetAnimatorTimerEventList(eState);
        }
        return null;
    }

    /// <summary>
    /// Lazily creates one audio source per audio type. The enum value indexes a three-slot array.
    /// </summary>
    protected IcAudioSource VarifyAudio(eRoleAudio type) {
        IcAudioSource iAudio = GetAudioSource(type);
        if(iAudio != null) {
            return iAudio;
        }
        if(m_audioSource == null) {
            m_audioSource = new IcAudioSource[3];
        }
        int iType = (int)type;
        //add component to ui gameobject, destory info
        if(m_gameObject != null) {
            AudioSource audio = null;
            // Components go on the UI audio root when it exists, otherwise on the role object. The
            // UI-root case lets them outlive the role's object until DestoryAudio removes them.
            if(IcAudioSystem.Instance.m_UIRoot != null) {
                GameObject go = IcAudioSystem.Instance.m_UIRoot.gameObject;
                m_audioSource[iType] = go.AddComponent<IcAudioSource>();
                audio = go.AddComponent<AudioSource>();
            } else {
                m_audioSource[iType] = m_gameObject.AddComponent<IcAudioSource>();
                audio = m_gameObject.AddComponent<AudioSource>();
            }
            m_audioSource[iType].audio = audio;

            // Registered as a sound effect with the audio system. It is set not to play on awake
            // and uses a 5 to 50 unit distance range.
            IcAudioSystem.Instance.AddAudio(m_audioSource[iType], eAudioType.SoundEffect);
            audio.playOnAwake = false;
            audio.minDistance = 5f;
            audio.maxDistance = 50f;
        }
        // With no role object, the slot stays empty and null is returned.
        return m_audioSource[iType];
    }

    protected void DestoryAudio() {
        if(m_audioSource != null) {
            //let icaudiosystem destory audio, because unity ios crush problem
            for(int i = 0; i < 3; i++) {
                IcAudioSource audio = m_audioSource[i];
                if(audio != null) {
                    // Only the IcAudioSource components are destroyed here. Dropping the array
                    // afterwards makes the next VarifyAudio build new ones.
                    CUtil.Destroy(audio);
                }
            }
            m_audioSource = null;
        }
    }

    protected void InitStateMachine() {
        // The machine holds only the states the model lists. States with no matching class are
        // skipped with a warning, so changing to them later fails.
        List<eAnimatorState> lStates = null;
        if(GetRoleShowData() != null && GetRoleShowData().model != null) {
            lStates = GetRoleShowData().model.GetStates();
        }
        if(lStates == null) {
            IcLog.LogWarning("InitStateMachine failed");
            return;
        }
        m_pStateMachine = new IcRoleStateMachine(this);
        foreach(eAnimatorState state in lStates) {
            IcRoleState s = CreateState(state);
            if(s == null) {
                IcLog.LogWarning(string.Format("CreateState failed. state={0}, role={1}", state, GetLogName()));
                continue;
            }
            m_pStateMachine.AddState(state, s);
        }
        m_pStateMachine.SetGlobalState(new IcRoleStateGlobal(this));
        // A new machine starts in await, with await also as its previous state.
        ResetStateMachine();
    }
    private void ResetStateMachine(bool bExecuteExit = false) {
        if(m_pStateMachine != null) {
            // Exit runs only when asked, so the first reset does not call Exit on a state that was
            // never entered.
            if(bExecuteExit && m_pStateMachine.CurrentState() != null) {
                m_pStateMachine.CurrentState().Exit();
            }
            m_pStateMachine.SetCurrentState(eAnimatorState.await);
            m_pStateMachine.SetPreviousState(eAnimatorState.await);
            if(m_pStateMachine.CurrentState() != null) {
                m_pStateMachine.CurrentState().Enter();
            }
        }
    }
    /// <summary>
    /// Maps each animator state to its state class; any state not listed here returns null.
    /// </summary>
    private IcRoleState CreateState(eAnimatorState state) {
        IcRoleState roleState = null;
        if(state == eAnimatorState.wait) {
            roleState = new IcRoleStateWait(this);
        } else if(state == eAnimatorState.await) {
            roleState = new IcRoleStateAwait(this);
        } else if(state == eAnimatorState.arun) {
            roleState = new IcRoleStateArun(this);
        } else if(state == eAnimatorState.atk0) {
            roleState = new IcRoleStateAtk0(this);
        } else if(state == eAnimatorState.atk1) {
            roleState = new IcRoleStateAtk1(this);
        } else if(state == eAnimatorState.atk2) {
            roleState = new IcRoleStateAtk2(this);
        } else if(state == eAnimatorState.atk3) {
            roleState = new IcRoleStateAtk3(this);
        } else if(state == eAnimatorState.skl0) {
            roleState = new IcRoleStateSkl0(this);
        } else if(state == eAnimatorState.skl1) {
            roleState = new IcRoleStateSkl1(this);
        } else if(state == eAnimatorState.skl2) {
            roleState = new IcRoleStateSkl2(this);
        } else if(state == eAnimatorState.skl3) {
            roleState = new IcRoleStateSkl3(this);
        } else if(state == eAnimatorState.skl4) {
            roleState = new IcRoleStateSkl4(this);
        } else if(state == eAnimatorState.skl5) {
            roleState = new IcRoleStateSkl5(this);
        } else if(state == eAnimatorState.skl6) {
            roleState = new IcRoleStateSkl6(this);
        } else if(state == eAnimatorState.die) {
            roleState = new IcRoleStateDie(this);
        } else if(state == eAnimatorState.beaten) {
            roleState = new IcRoleStateBeaten(this);
        } else if(state == eAnimatorState.parry) {
            roleState = new IcRoleStateParry(this);
        } else if(state == eAnimatorState.fall_s) {
            roleState = new IcRoleStateFall_S(this);
        } else if(state == eAnimatorState.fall) {
            roleState = new IcRoleStateFall(this);
        } else if(state == eAnimatorState.fall_e) {
            roleState = new IcRoleStateFall_E(this);
        } else if(state == eAnimatorState.up) {
            roleState = new IcRoleStateUp(this);
        } else if(state == eAnimatorState.roll) {
            roleState = new IcRoleStateRoll(this);
        } else if(state == eAnimatorState.appear) {
            roleState = new IcRoleStateAppear(this);
        } else if(state == eAnimatorState.climb) {
            roleState = new IcRoleStateClimb(this);
        } else if(state == eAnimatorState.climbEnd) {
            roleState = new IcRoleStateClimbEnd(this);
        }
        return roleState;
    }
    #endregion

    #region state machine
    public bool ChangeState(eAnimatorState eState) {
        return ChangeState(eState, null);
    }

    public bool ChangeState(eAnimatorState eState, IcStateParam param) {
        // Changing to the current state succeeds at once and does not apply the new param.
        if(IsInState(eState)) {
            return true;
        }
        if(m_pStateMachine != null) {
            // Requires exactly 1, so a machine that is out of sync with the animator also refuses
            // the change.
            if(TryChangeState(eState, true) != 1) {
                return false;
            }
            return m_pStateMachine.ChangeState(eState, param, false);
        }
        return false;
    }

    /// <summary>
    /// states that can be changed to.
    /// </summary>
    /// <param name="eState"></param>
    /// <param name="bLog"></param>
    /// <returns></returns>
    public int TryChangeState(eAnimatorState eState, bool bLog = false) {
        // Returns -1 when there is no machine or the transition is not allowed, 0 when it is
        // allowed but the machine's current state differs from the animator state, and 1 when both
        // agree.
        if(m_pStateMachine == null) {
            return -1;
        }
        if(!m_pStateMachine.TryChangeState(eState)) {
            if(bLog) {
                string fromState = m_pStateMachine.CurrentState() == null ? string.Empty : m_pStateMachine.CurrentState().GetState().ToString();
                IcLog.LogWarning(string.Format("{0} ChangeState failed. transition not found : {1}.{2}.", GetLogName(),
                    fromState, eState));
            }
            return -1;
        }
        if(!m_pStateMachine.IsInState(GetAnimatorState())) {
            return 0;
        }
        return 1;
    }

    /// <summary>
    /// force change state, don't check transition.
    /// </summary>
    /// <param name="eState"></param>
    /// <param name="param"></param>
    public void ChangeStateForce(eAnimatorState eState, IcStateParam param = null) {
        // Skips TryChangeState and its sync check entirely, so it can enter a state from anywhere.
        if(m_pStateMachine != null) {
            m_pStateMachine.ChangeState(eState, param, true);
        }
    }

    public bool TryTransition(eAnimatorState fromState, eAnimatorState toState) {
        IcAnimatorStateInfo animatorStateInfo = GetAnimatorStateInfo(fromState);
        // Uses the animator's transition data for fromState, not the state machine. An unknown
        // fromState yields false.
        if(animatorStateInfo != null && animatorStateInfo.TryTransitionTo(toState)) {
            return true;
        }
        return false;
    }

    public IcStateParam GetCurrentStateParam() {
        if(m_pStateMachine != null && m_pStateMachine.CurrentState() != null) {
            // Returns the current state's param, creating one if none exists; null with no machine
            // or no current state.
            return m_pStateMachine.CurrentState().GetOrCreateParam();
        }
        return null;
    }

    public bool IsInState(eAnimatorState eState) {
        if(m_pStateMachine == null) {
            return false;
        }
        return m_pStateMachine.IsInState(eState);
    }

    public eAnimatorState GetState() {
        if(m_pStateMachine != null && m_pStateMachine.CurrentState() != null) {
            return m_pStateMachine.CurrentState().GetState();
        }
        // Without a machine or current state, await is reported so callers always get a state.
        return eAnimatorState.await;
    }
    public eAnimatorState GetPrevState() {
        if(m_pStateMachine != null && m_pStateMachine.PreviousState() != null) {
            return m_pStateMachine.PreviousState().GetState();
        }
        return eAnimatorState.await;
    }

    public bool HasState(eAnimatorState eState) {
        if(m_pStateMachine != null) {
            return m_pStateMachine.HasState(eState);
        }
        return false;
    }

    public void ChangeStateAsync(eAnimatorState eState, IcStateParam param = null) {
        // Only one pending change is kept; a new request cancels the one before it, even if that
        // one has not applied yet.
        if(m_changeStateHandler != null) {
            m_changeStateHandler.Stop();
        }
        m_changeStateHandler = new IcCoroutine(LoopChangeState(eState, param));
    }

    private IEnumerator LoopChangeState(eAnimatorState eState, IcStateParam param) {
        // Retries once per frame until the change succeeds. It keeps retrying until it is stopped
        // or replaced by another ChangeStateAsync call.
        while(!ChangeState(eState, param)) {
            yield return null;
        }
    }
    #endregion

    #region Ai
    public bool IsChasing() {
        // False when the role has no fight component.
        if(m_fight != null && m_fight.IsChasing()) {
            return true;
        }
        return false;
    }

    #endregion
}
