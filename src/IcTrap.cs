/*
 * Runs a trap role that, once its model loads, sets up frozen physics and collider scripts, reads
 * a comma-separated list of seconds from extra data, and repeatedly plays its attack state while
 * activated. Activation happens right away in attack mode, or on each throttled Update from a
 * sight check that turns the trap on while any attackable scene role is in view and off otherwise.
 * OnTriggerEnter and OnTriggerExit keep a list of roles inside the trap. Hit prunes dead or
 * vanished roles from that list, applies a random skill to each remaining target, then applies the
 * react skill to the trap itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IcTrap : IcRole
{
    bool m_bActivated = false;
    /// <summary>
    /// Fallback sequence of one zero interval, shared by every trap whose own list is empty.
    /// </summary>
    static List<float> s_trapIntervals = new List<float>() { 0f };
    List<float> m_intervals;
    IcCoroutine m_timerHandler;
    IcCollider[] m_scripts;
    /// <summary>
    /// Roles currently inside the trap's triggers, kept without duplicates by OnTriggerEnter.
    /// </summary>
    List<IcRole> m_triggerRoles = new List<IcRole>();
    /// <summary>
    /// Scratch list reused by GetHitRolesByTrigger so stale roles are removed after iteration
    /// rather than during it.
    /// </summary>
    List<IcRole> m_tmpTobeRemove = new List<IcRole>();

    protected override void EntityLoaded(UnityEngine.Object asset)
    {
        // Set before the null checks, so the role counts as loaded even when no model gets built.
        m_bRoleLoaded = true;
        if (asset == null)
            return;
        if (this.m_gameObject == null)
            return;
        UnityEngine.GameObject obj = UnityEngine.Object.Instantiate(asset) as UnityEngine.GameObject;
        if (obj == null)
            return;
        CUtil.AddChild(m_gameObject.transform, obj.transform, true);
        CUtil.SetLayerRecursively(m_gameObject, CUtil.TrapLayer_0_31);

        IcEntity entity = this.m_gameObject.AddComponent<IcEntity>();
        entity.SetOwner(this);

        if (this.GetRoleShowData() != null && this.GetRoleShowData().model != null)
        {
            float scale = GetRoleShowData().modelScale;
            Vector3 scaleDes = new Vector3(scale, scale, scale);
            m_gameObject.transform.localScale = scaleDes;
            m_gameObject.transform.rotation = this.m_initRotation;

            AdjustPosition();

            m_roleAction = m_gameObject.AddComponent<IcRoleAction>();
        }

        InitStateMachine();
        InitAnimator();

        InitActorNode();
        InitHud();

        m_pGoalArbitrationRegulator = new IcRegulator(0.5f, false);

        m_roleEffect = m_gameObject.AddComponent<IcRoleEffect>();

        this.Appear();
        InitColliders();

        // For example, "1.5,3" gives [1.5, 3]. Empty text leaves the list empty, so
        // SetTimerSequence falls back to s_trapIntervals. If an item fails to parse, parsing
        // stops, and the items before it are still used.
        List<float> intervals = new List<float>();
        ParseInterval(intervals, m_extraData.GetData("trapInterval"));
        SetTimerSequence(intervals);
        // Traps not in attack mode wait for LoopTrapSight to activate them.
        if (GetAttackMode() == EAttackModel.EAM_ATTACK)
            ActivateTrap();

        CUtil.Destroy(m_gameObject.GetComponentInChildren<IcAssetBundle>()); // Bundle only can be unload after model is destroyed (Model's material use bundle's shader)
    }

    /// <summary>
    /// Clears param and then adds each parsed item in order. Returns true only when every item
    /// parsed. Returns false without clearing param when m_extraData is null.
    /// </summary>
    public bool ParseInterval(List<float> param, string text)
    {
        if (param == null || m_extraData == null)
            return false;

        param.Clear();
        string source = text;
        if (String.IsNullOrEmpty(source))
            return false;
        string[] items = source.Split(',');
        if (items != null && items.Length > 0)
        {
            float floatValue = 0;
            for (int i = 0; i < items.Length; ++i)
            {
                // Invariant culture makes "0.5" parse the same way under any system locale.
                if (float.TryParse(items[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out floatValue))
                    param.Add(floatValue);
                else
                    return false;
            }
            return true;
        }
        return false;
    }

    public override void Update()
    {
        // Before the model exists, the role is created only once the map has loaded, and the rest
        // of the update is skipped.
        if (this.m_gameObject == null && (!IsLoaded() && m_bEnable))
        {
            if (GetMap() != null && GetMap().IsLoaded())
                CreateRole();
            return;
        }
        if (IsLoaded() && m_bEnable)
        {
            UpdateRoleState();
            UpdateRoleTaskIndictor();

            UpdateHud();

            if (m_pStateMachine != null)
                m_pStateMachine.Update();

            LoopTrapAI ();
        }
    }
    private void LoopTrapAI()
    {
        LoopTrapSight ();
    }
    private void LoopTrapSight()
    {
        // Sight checks run only when the regulator created in EntityLoaded reports ready, not
        // every frame.
        if (!IsGoalArbitrationReady())
            return;

        if (GetTrapActivateType() == eTrapActivateType.sightRange) 
        {
            bool bAnyRoleVisible = false;

            List<IcRole> roles = CGameWorld.GetRoleManager().GetSceneRole(true);
            if ((roles != null) && (roles.Count > 0)) 
            {
                for (int i = 0; i < roles.Count; i++) 
                {
                    IcRole role = roles [i];
                    if (TryActiveTrapBySightRange (role)) 
                    {
                        bAnyRoleVisible = true;
                        break;
                    }
                }
            }

            // This runs on every ready tick. Both calls return early when the state already
            // matches, so an active timer is never restarted.
            if (bAnyRoleVisible)
                ActivateTrap ();
            else
                DeactivateTrap ();
        }
    }
    public void ActivateTrap()
    {
        if (m_bActivated)
            return;

        m_bActivated = true;
        StartTimerSequence();
    }
    public void StartTimerSequence()
    {
        // Stops any running sequence so two timer loops never drive the same trap.
        if (m_timerHandler != null)
        {
            m_timerHandler.Stop();
        }
        if (m_intervals != null)
            m_timerHandler = new IcCoroutine(LoopTimerSequence(m_intervals), true);
    }
    public void DeactivateTrap()
    {
        if (!m_bActivated)
            return;

        m_bActivated = false;
        if (m_timerHandler != null)
        {
            m_timerHandler.Stop();
            m_timerHandler = null;
        }
    }

    /// <summary>
    /// Stores the list by reference. A null or empty list selects the shared fallback.
    /// </summary>
    public void SetTimerSequence(List<float> intervals)
    {
        if (intervals != null && intervals.Count > 0)
            m_intervals = intervals;
        else
            m_intervals = s_trapIntervals;
    }

    /// <summary>
    /// Waits intervals[0] once, then cycles from index 1, waiting intervals[idx] plus the
    /// attack-and-return animation time before each attack. With [1, 2] and a 0.5 s span: wait 1,
    /// wait 2.5 and attack, wait 1.5 and attack, wait 2.5, and so on. With the fallback [0], idx
    /// wraps to 0 each time, so the trap attacks every 0.5 s.
    /// </summary>
    IEnumerator LoopTimerSequence(List<float> intervals)
    {
        if (intervals != null && intervals.Count > 0)
        {
            int idx = 0;
            float animationSpan = GetTimeSpan(eAnimatorState.atk0);
            float animationSpan1 = GetTimeSpan(eAnimatorState.atk0, eAnimatorState.await);
            animationSpan += animationSpan1;

            if (intervals[idx] > 0)
                yield return new WaitForSeconds(intervals[idx]);
            for (; ; )
            {
                idx++;
                if (idx >= intervals.Count)
                    idx = 0;

                yield return new WaitForSeconds(intervals[idx] + animationSpan);
                // Retries every frame until the state machine accepts atk0, so an attack is
                // delayed, not dropped.
                while (!ChangeToAtk(animationSpan))
                {
                    yield return null;
                }
            }
        }
    }

    bool ChangeToAtk(float duration)
    {
        // Enters atk0 only when the trial change reports slot entry. It then spawns the state
        // effect at the missile node for the given duration and returns true.
        if ((eStateStatus)TryChangeState(eAnimatorState.atk0, false) == eStateStatus.State_EnterSlot)
        {
            float timeSpan = duration;
            ChangeState(eAnimatorState.atk0);
            if (this.GetStateEffectId() != 0)
            {
                CGameWorld.GetEffectManager().AddEffectPosition( this.GetStateEffectId(), this.GetNodePosition(eActorNode.missile), timeSpan, this.GetRotation(), 1f );
            }
            return true;
        }
        return false;
    }

    public override CBaseSkill SelectSkillByAI()
    {
        if (m_oUseSkill.Count > 0)
        {
            // The integer Range excludes its upper bound, so any index from 0 to Count-1 can be
            // picked.
            int randomId = UnityEngine.Random.Range(0, m_oUseSkill.Count);
            CBaseSkill skill = m_oUseSkill[randomId];
            skill.SetHost(this);
            return skill;
        }
        else
            return null;
    }

    /// <summary>
    /// Each valid target gets a freshly picked random skill, and hits on players also raise a star
    /// event. The react skill is used on the trap once, only if at least one role was hit.
    /// </summary>
    public override void Hit(int hitIndex)
    {
        bool bAnyHit = false;
        List<IcRole> roles = GetHitRolesByTrigger();
        foreach (IcRole role in roles)
        {
            if (TryAttack (role)) 
            {
                CBaseSkill skill = SelectSkillByAI();
                UseSkillImmediate(skill, role, 0);
                bAnyHit = true;
                if (role.GetPlayerType() == ERoleType.EROLE_PLAYER)
                    CGameWorld.GetMap().DoStarEvent(eStarEventType.EventJiGuanDamage, 0, 0);
            }
        }
        if (bAnyHit)
            UseSkillImmediate(m_pReactSkill, this, 0);
    }

    List<IcRole> GetHitRolesByTrigger()
    {
        // Removal uses two passes because changing m_triggerRoles inside its own foreach would
        // throw.
        m_tmpTobeRemove.Clear();
        foreach (IcRole role in m_triggerRoles)
        {
            if (role != null && (!role.IsAlive() || !role.IsExist()))
                m_tmpTobeRemove.Add(role);
        }
        foreach (IcRole role in m_tmpTobeRemove)
        {
            m_triggerRoles.Remove(role);
        }
        return m_triggerRoles;
    }

    public void OnTriggerEnter(IcRole role)
    {
        if (role == null)
            return;
        if (!m_triggerRoles.Contains(role))
            m_triggerRoles.Add(role);
    }

    public void OnTriggerExit(IcRole role)
    {
        if (role == null)
            return;
        m_triggerRoles.Remove(role);
    }

    /// <summary>
    /// Rejects null, the trap itself, roles that are dead or gone, and other traps.
    /// </summary>
    bool TryAttack(IcRole role)
    {
        if (role == null || role == this)
            return false;
        if (!role.IsExist() || !role.IsAlive())
            return false;
        if (role.GetPlayerType() == ERoleType.EROLE_TRAP)
            return false;

        return true;
    }

    bool TryActiveTrapBySightRange(IcRole role)
    {
        if (!TryAttack (role))
            return false;

        if (!IsInsideSightFOVRange(role.GetPosition(), role.GetBRadius()))
            return false;

        return true;
    }

    void InitColliders()
    {
        if (m_gameObject != null)
        {
            // Reuses a child Rigidbody if one exists. Freezing every constraint and disabling
            // gravity keeps the non-kinematic body from moving.
            Rigidbody rigidbody = m_gameObject.GetComponentInChildren<Rigidbody>();
            if (rigidbody == null)
            {
                rigidbody = m_gameObject.AddComponent<Rigidbody>();
            }
            rigidbody.isKinematic = false;
            rigidbody.useGravity = false;
            rigidbody.constraints = RigidbodyConstraints.FreezeAll;

            m_scripts = m_gameObject.GetComponentsInChildren<IcCollider>();
            if (m_scripts == null)
                return;
            foreach (var script in m_scripts)
            {
                if (script != null)
                {
                    // Links every collider script in the hierarchy to this trap and lets it adjust
                    // its layer after the whole hierarchy was moved to the trap layer in
                    // EntityLoaded.
                    script.SetOwner(this);
                    script.AdjustLayer();
                }
            }
        }
    }

    /// <summary>
    /// Left empty, so traps do nothing when dynamic blocks are cleared.
    /// </summary>
    public override void ClearDynamicBlock()
    {
    }
}
