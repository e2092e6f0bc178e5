/*
 * Registers role states by animator-state key and switches among them for an IcRole owner. Forced
 * or explicit changes go through ChangeState. TryChangeState instead leaves the decision to the
 * owner's transition rules. Animator callbacks are forwarded only to the current state, and only
 * when the callback's state matches it. The current and previous state, plus the owner, live in
 * the base machine.
 */
using UnityEngine;
using System.Collections.Generic;


public class IcRoleStateMachine : IcStateMachine<IcRole>
{
    private IcRole icRole;

    /// <summary>
    /// Holds one state per enum key. AddState fills it, and every lookup here goes through
    /// GetState.
    /// </summary>
    protected Dictionary<eAnimatorState, IcRoleState> m_states = new Dictionary<eAnimatorState, IcRoleState>();
    public IcRoleStateMachine(IcRole owner)
        : base(owner)
    {

    }

    /// <summary>
    /// 状态转换
    /// </summary>
    public bool ChangeState(eAnimatorState eState, IcStateParam param, bool bForce = false)
    {
        IcRoleState pState = GetState(eState);
        // An unregistered key is logged as an error and reported as false, and the base machine is
        // never called.
        if (pState == null)
        {
            IcLog.LogError(string.Format("{0} not found  {1}.", eState, GetOwnerLogName()));
            return false;
        }

        // Hands the resolved state to the base overload, which decides the actual switch, using
        // param and bForce.
        return ChangeState(pState, param, bForce);
    }

    /// <summary>
    /// 尝试状态转换
    /// </summary>
    public bool TryChangeState(eAnimatorState eState)
    {
        // Returns exactly the owner's verdict. It is false when there is no current state yet.
        if (TryTransitionTo(eState))
        {
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// 尝试从当前状态转换到下个状态
    /// </summary>
    protected bool TryTransitionTo(eAnimatorState toState)
    {
        if (m_pCurrentState != null)
        {
            // The owner judges the move from the current state's enum to the target.
            return m_owner.TryTransition(m_pCurrentState.GetState(), toState);
        }
        return false;
    }

    /// <summary>
    /// 添加状态
    /// </summary>
    public void AddState(eAnimatorState eState, IcRoleState state)
    {
        // A null state is silently ignored.
        if (state == null)
        {
            return;
        }

        // For a duplicate key, the first registration is kept and the second is only logged.
        if (m_states.ContainsKey(eState))
        {
            IcLog.Log(string.Format("state {0} duplicate {1}.", eState, GetOwnerLogName()));
        }
        else
        {
            m_states.Add(eState, state);
        }
    }

    /// <summary>
    /// 当前状态
    /// </summary>
    public void SetCurrentState(eAnimatorState eState)
    {
        // Assigns directly without going through ChangeState. An unregistered key leaves the
        // current state null.
        m_pCurrentState = GetState(eState);
    }

    /// <summary>
    /// 上一个状态
    /// </summary>
    public void SetPreviousState(eAnimatorState eState)
    {
        // Same as for the current state: an unknown key stores null.
        m_pPreviousState = GetState(eState);
    }

    /// <summary>
    /// 是否在状态
    /// </summary>
    public bool IsInState(eAnimatorState eState)
    {
        // Matching is done on the state's own GetState() enum, not on the dictionary key.
        if (m_pCurrentState != null && m_pCurrentState.GetState() == eState)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 是否存在状态
    /// </summary>
    public bool HasState(eAnimatorState eState)
    {
        if (GetState(eState) != null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 播放问题：帧数未播完，又进入下一个状态，导致部分状态监听事件未完成
    /// 这个是当前状态
    /// </summary>
    public void LoopTimerEvent(float normalizedTime, eAnimatorState eState)
    {
        // A timer tick from an animator state that has already been left is dropped, so events
        // cannot reach the wrong state object.
        if (IsInState(eState))
        {
            m_pCurrentState.LoopTimerEvent(normalizedTime);
        }
    }

    public void EnterAnimatorStateStart(eAnimatorState curState)
    {
        if (IsInState(curState))
        {
            m_pCurrentState.EnterAnimatorStateStart();
        }
    }

    public void EnterAnimatorStateEnd(eAnimatorState curState)
    {
        if (IsInState(curState))
        {
            m_pCurrentState.EnterAnimatorStateEnd();
        }
    }

    /// <summary>
    /// 获取状态
    /// </summary>
    protected IcRoleState GetState(eAnimatorState eState)
    {
        IcRoleState state = null;
        // TryGetValue leaves state null when the key is missing, so callers receive null rather
        // than an exception.
        m_states.TryGetValue(eState, out state);
        return state;
    }

    protected override string GetOwnerLogName()
    {
        return m_owner.GetLogName();
    }

}
