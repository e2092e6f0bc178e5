/*
 * A timed buff or effect skill attached to a role (m_owner). Init attaches a follow effect, may
 * change the owner's attack attribute, and calls UseSkillTaget. UseSkillTaget rolls an effect-hit
 * chance and applies appearance and state changes, attributes, model scale and a first life/mana
 * change. Update runs every tick: it deletes the buff when its remaining time is negative, waits
 * out the space interval, then does per-tick work for CS_EFFECT or CS_IMPACT. Clear undoes only
 * what was applied, guided by m_bEffectWork and m_bAttrApplied. Delete also starts a coroutine
 * that may spawn a clone one frame later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IcSkillBuf: CBaseSkill
{

    /// <summary>
    /// Set once attributes and scale have been applied, so that Clear reverses them only in that
    /// case and only once.
    /// </summary>
    private bool m_bAttrApplied = false;

    public IcSkillBuf()
    {
    }

    /// <summary>
    /// Does nothing without an owner. The follow effect and any attack-attribute change both use
    /// GetLastTime as their duration, and AA_COMMON means the attack attribute is left alone.
    /// </summary>
    public override void Init()
    {
        if (m_owner == null)
        {
            return;
        }
        int effectId = GetAttr((int)EDynamicActorAttriType.SPELL_EFFECT_ID);
        if (effectId > 0)
        {
            IcEffectParam effectParam = CGameWorld.GetEffectManager().GetEffectParam(effectId);
            GameObject node = null;
            if (effectParam != null)
            {
                node = m_owner.GetNode((eActorNode)effectParam.m_node);
                m_followOwnerEffectId = CGameWorld.GetEffectManager().AddEffectFollow(effectId, node, m_owner, GetLastTime());
            }
            
        }

        int changeAttackAttr = GetAttr((int)EDynamicActorAttriType.ATTACK_STATE);
        if (changeAttackAttr != (int)eAttackAttr.AA_COMMON)
        {
            m_owner.SetAttackAttr(changeAttackAttr, GetLastTime());
        }

        UseSkillTaget(GetCaster(), m_owner);
    }

    /// <summary>
    /// With EFFECT_SELF, the caster replaces the given target and must be non-null. When
    /// SkillDamage returns 0 and EOE_ADD_BUF_ALWAYS is not set, only an hp event is raised and
    /// nothing is applied. Every path past the first two checks returns 0, including
    /// USF_IGNORE_NOCAUSE, which still records the start time.
    /// </summary>
    public override int UseSkillTaget( IcRole pPlayer, IcRole pTagetPlayer, bool bHost = false )
    {
        if (pTagetPlayer == null || GetSkillInfo() == null)
        {
            return (int)eUseSkillFail.USF_TARGET_UNAVAILABLE;
        }

        if (GetEffectObject() == eEffectObject.EFFECT_SELF)
        {
            if (pPlayer == null)
            {
                return (int)eUseSkillFail.USF_TARGET_UNAVAILABLE;
            }
            pTagetPlayer = pPlayer;
        }

        int nError = SkillDamage( pPlayer, pTagetPlayer, true );
        if (nError == 0 && !IsOtherEven((int)eOtherEven.EOE_ADD_BUF_ALWAYS))
        {
            pTagetPlayer.AddHpEvent(eHpEventType.none, nError, 0, 0, pPlayer, this);
            return 0;
        }

        SetSkill_StartTime( Time.time );

        if (nError != (int)eUseSkillFail.USF_IGNORE_NOCAUSE )
        {
            //效果命中
            int iHitChance = GetValidAttr((int)EDynamicActorAttriType.EFFECT_HIT_CHANGE) + (m_iLevel - pTagetPlayer.GetAttr((int)EDynamicActorAttriType.LEVEL) )*5 ;
            if (iHitChance>=100 || UnityEngine.Random.Range(0, 100) < iHitChance)
            {
                ChangeApearance();//变身
                ChangeRoleState(pPlayer); //状态
                m_bEffectWork = true;
            }

            // Attributes, scale and the first life/mana change are applied whether or not the hit
            // roll succeeded. Only appearance and role state depend on it, which is why Clear
            // tracks the two with separate flags.
            ChangeRoleAttr(null);//被动应用角色属性

            //变大变小处理
            ChangeModelScale();
            m_bAttrApplied = true;

            AddLifeMpFirst( pPlayer, pTagetPlayer ); //first加血

            //锁定某人
            if (GetSkillInfo().IsEven((int)eActionState.EAS_SD))
            {
                pTagetPlayer.m_pSuoDingAttack = pPlayer;
            }

        }
        return 0;
    }

    /// <summary>
    /// Resetting both flags after the reversal means a second Clear undoes nothing again.
    /// </summary>
    public override void Clear()
    {
        if (m_owner == null)
        {
            return;
        }

        if (m_bEffectWork)
        {
            DecRoleState();
            RestoreAppearance(); //还变
        }
        if (m_bAttrApplied)
        {
            DecRoleAttr(null); //去除被动应用角色属性

            //还原变大变小
            InvertChangeModelScale();
        }
        m_bAttrApplied = false;
        m_bEffectWork = false;

        //结束锁定某人
        if (GetSkillInfo().IsEven((int)eActionState.EAS_SD) && m_owner as CBaseCreature)
        {
            m_owner.m_pSuoDingAttack = null;
        }

        RemoveFollowOwnerEffect();

        // For a CS_EFFECT buff with EFFECT_CENTER, the owner changes state only when GetToState
        // finds a transition from its current state.
        if (m_eClassType == eClassType.CS_EFFECT && GetEffectObject() == eEffectObject.EFFECT_CENTER)
        {
            eAnimatorState state = m_owner.GetDefaultToState();
            eAnimatorState istate = m_owner.GetState();
            if (m_owner.GetToState(istate, ref state))
            {
                m_owner.ChangeState(state);
            }
        }
    }

    /// <summary>
    /// Waits one frame, then acts only with EOE_HATCHOVER set and a positive caster id.
    /// Random.Range(0, 2) returns 0 or 1, so the spawn goes ahead half the time. The clone's value
    /// for attribute 14 is scaled by coe = 10 + 4 * (caster attribute 22) per thousand. For
    /// example, 20 and 5000 give coe 90 and 5000 * 90 / 1000 = 450. Attribute 50 gets this buff's
    /// attribute 10, raised to at least 1000.
    /// </summary>
    IEnumerator HatchOnDelete()
    {
        yield return null;
        if (IsOtherEven((int)(eOtherEven.EOE_HATCHOVER)) && mCasterId > 0)
        {
            int rand = UnityEngine.Random.Range(0, 2);
            if (rand > 0)
            {
                yield break;
            }
            IcRole pCaster = CGameWorld.GetRoleManager().GetRole(mCasterId);
            if (pCaster != null)
            {
                int iRoleType = GetAttr((int)(EDynamicActorAttriType.TARGET_ID));
                long roleId = CGameWorld.GetApp().CreateId();
                IcRole summonRole = CGameWorld.GetRoleManager().CreateRole(iRoleType, roleId, false, pCaster is IcServant);
                if (summonRole != null)
                {
                    summonRole.m_initPosition = m_owner.CalcSummonPosition();
                    summonRole.m_initRotation = m_owner.GetRotation();
                    pCaster.CopyDataToSummonRole(summonRole);
                    // Following the caster is deferred to the load callback, so it runs once the
                    // clone has finished loading.
                    IcRole.OnLoaded onRoleLoaded = (r) =>
                    {
                        r.SetFollowTarget(pCaster);
                    };
                    summonRole.OnRoleLoaded += onRoleLoaded;
                    summonRole.SetPlayerType(ERoleType.EROLE_CLONE);
                    int casterLvl = pCaster.GetAttr(22);
                    int casterHP = pCaster.GetAttr(14);
                    int coe = 10 + 4 * casterLvl;
                    int hp = (int)(casterHP * coe / 1000f);
                    summonRole.SetAttr(14, hp);
                    summonRole.SetAttr(1, hp);
                    summonRole.SetAttr(49, coe);
                    int rate = GetValidAttr(10);
					rate = Mathf.Max(1000, rate);
                    summonRole.SetAttr(50, rate);
                    
                    

                    summonRole.InitAI();
                    // Each skill already in m_oUseSkill is learned again by its type id.
                    for (int i = 0; i < summonRole.m_oUseSkill.Count; i++)
                    {
                        CBaseSkill pSkill = summonRole.m_oUseSkill[i];
                        if (pSkill != null)
                        {
                            summonRole.LearnSkill(pSkill.m_iTypeId);
                        }
                    }
                    summonRole.SetAutoFight(true);
                    // 持续时间
                    float liveTime = GetAttr((int)(EDynamicActorAttriType.ALIVETIME));
                    summonRole.SetLiveTime(liveTime);
                }
            }
        }      
    }

    public override void Delete()
    {
        base.Delete();
        // Runs after base.Delete, and the coroutine does its work only on a later frame.
        CGameWorld.GetCoroutineManager().StartCoroutine(HatchOnDelete());
    }

    /// <summary>
    /// Order matters: deleted buffs and ownerless buffs are ignored, a negative remaining time
    /// deletes the buff, and a positive space time skips the tick. The space timestamp is set
    /// before the work, so the next tick comes one interval after this one.
    /// </summary>
    public override void Update()
    {
        if (IsDelete())
        {
            return;
        }
        if (m_owner == null)
        {
            return;
        }

        //技能持续时间完成
        if (GetRemainTime() < 0)
        {
            Delete();
            return;
        }

        //间隔时间
        if (GetRemainSpaceTime() > 0)
        {
            return;
        }

        SetSkill_SpaceTime(Time.time);

        if (m_eClassType == eClassType.CS_EFFECT)
        {
            if (LoopCountEffect(m_owner))
            {
                Delete();
                return;
            }
        }
        else if (m_eClassType == eClassType.CS_IMPACT)
        {
            if (LoopCountImpct(m_owner))
            {
                Delete();
                return;
            }
        }

        return;
    }

    private bool LoopCountImpct(IcRole pPlayer)
    {
        if (CheckEndBufState(pPlayer))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns true, ending the buff, only through CheckEndBufState. EDA_ROUND damages or heals
    /// everyone around the owner. Otherwise life/mana is applied to the owner, attackers are
    /// cleared when that succeeds with HS_HIT, and EDA_GANRAN also spreads copies.
    /// </summary>
    private bool LoopCountEffect(IcRole pPlayer)
    {
        if (CheckEndBufState(pPlayer))
        {
            return true;
        }
        if (CheckSkipThisTurn(pPlayer))
        {
            return false;
        }
        if (GetEndDo() == (int)eEndDoAction.EDA_ROUND)
        {
            DamageRound(pPlayer);
        }
        else
        {
            if (AddLifeMp(pPlayer, GetCaster()) && GetHitState() == (int)eHitState.HS_HIT)
            {
                pPlayer.ClearAttackedMe();
            }

            if (GetEndDo() == (int)eEndDoAction.EDA_GANRAN)
            {
                GanRanRound(pPlayer);
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true only for a null role; any other role gives false.
    /// </summary>
    private  bool CheckEndBufState( IcRole pPlayer )
    {
        if( pPlayer == null)
        {
            return true;
        }
        int stateId = GetSkillInfo().m_nMustState;

        return false;
    }

    private bool CheckSkipThisTurn(IcRole pPlayer)
    {
        if (pPlayer == null)
        {
            return true;
        }

        // With EOE_MOVING_END set, a tick is skipped while the role is in the arun or run state.
        if (IsOtherEven((int)eOtherEven.EOE_MOVING_END))
        {
            if (pPlayer.IsInState(eAnimatorState.arun) || pPlayer.IsInState(eAnimatorState.run))
            {
                return true;
            }
        }

        return false;
    }

    private void DamageRound(IcRole caster)
    {
        if (caster == null)
        {
            return;
        }
        List<IcRole> targets = GetRoundTargets(caster);
        if (targets != null && targets.Count > 0)
        {
            foreach (IcRole pTarget in targets)
            {
                DamageRoundTarget(caster, pTarget);
            }
        }
    }

    private void DamageRoundTarget(IcRole caster, IcRole target)
    {
        if (caster == null || target == null)
        {
            return;
        }

        // A cure skill heals each target. Otherwise damage is dealt, and an hp event is raised
        // only when SkillDamage returns 0.
        if (IsCure())   
        {
            AddLifeMp(target, caster);
        }
        else
        {
            int nError = SkillDamage(caster, target, false);
            if (nError == 0)
            {
                target.AddHpEvent(eHpEventType.none, nError, 0, 0, caster, this);
            }
        }
    }

    private void GanRanRound(IcRole caster)
    {
        // Spreading stops once the role is dead.
        if (caster == null || !caster.IsAlive())
        {
            return;
        }
        List<IcRole> targets = GetRoundTargets(caster);
        if (targets != null && targets.Count > 0)
        {
            foreach (IcRole pTarget in targets)
            {
                GanRanRoundTarget(caster, pTarget);
            }
        }
    }

    private void GanRanRoundTarget(IcRole caster, IcRole target)
    {
        if (caster == null || target == null)
        {
            return;
        }
        // The copy takes the spreading role as its caster. The target's next spread time is set
        // three last-times ahead: a last time of 4 gives Time.time + 12.
        if (target.CanGanRanBy(caster, this.m_iTypeId))
        {
            CBaseSkill pSkill = CreateCopy();
            pSkill.mCasterId = caster.GetId();
            target.AddBuf(pSkill);
            target.m_nextGanRanTime = Time.time + GetLastTime() * 3;
        }
    }

    private List<IcRole> GetRoundTargets(IcRole caster)
    {
        if (caster == null)
        {
            return null;
        }
        // A full 360-degree search around the role, using GetDamageRange as radius, with iCenter
        // 100 and the skill's effect type passed to the role manager. When debug drawing is on, a
        // circle of that radius is drawn.
        int iCenter = 100;
        float range = 360;

        List<IcRole> targets = CGameWorld.GetRoleManager().GetTargetsInRange(caster.GetPosition(), GetDamageRange(), range, caster.GetForward(), iCenter, m_pAttrInfo.m_eSkillEffectType, caster);
        
        if (IsDrawDebug())
        {
            if (range >= 360)
            {
                IcDebugGizmos.DrawCircle(caster.GetPosition(), GetDamageRange());
            }
            else
            {
                IcDebugGizmos.DrawArc(caster.GetPosition(), caster.GetForward(), GetDamageRange(), range);
            }
        }
        DrawTargets(targets);
        return targets;
    }
}
