using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One animation state of a role. Entering it sets the animator's state; the animator then reports
/// the played time (LoopTimerEvent), and the model's timer events of the state fire in time order:
/// OnHit strikes the state's skill, OnExit ends the state into its default follow-up. A role
/// without an animator counts the time itself, from the state's time span.
/// </summary>
public class IcRoleState
{
	protected IcRole m_owner;
	protected eAnimatorState m_eState;
	protected IcStateParam m_param = null;

	protected List<IcAnimatorTimerEvent> m_events = null;
	protected int m_eventIndex = 0;
	protected int m_loopCount = 0;
	protected float m_enterTime = 0.0f;

	public IcRoleState(IcRole owner, eAnimatorState eState)
	{
		m_owner = owner;
		m_eState = eState;
	}

	public eAnimatorState GetState()
	{
		return m_eState;
	}

	public void SetParam(IcStateParam param)
	{
		m_param = param;
	}

	public IcStateParam GetOrCreateParam()
	{
		if (m_param == null)
		{
			m_param = new IcStateParam();
		}
		return m_param;
	}

	public virtual void Enter()
	{
		m_eventIndex = 0;
		m_loopCount = 0;
		m_enterTime = Time.time;
		m_events = m_owner.GetAnimatorTimerEventList(m_eState);
		m_owner.ChangeAnimatorState(m_eState);
		StartMotion();
	}

	/// <summary>
	/// The motion handed in with the state: a move to the target position (an attack placed by the
	/// server), or a knock-back that happens at mBeatBackRate percent. It takes the state's move
	/// time span.
	/// </summary>
	protected void StartMotion()
	{
		if (m_param == null || m_owner.m_roleAction == null)
		{
			return;
		}
		bool bMove = m_param.mMoveToTarget;
		if (!bMove && m_param.mMotionDistance > 0.0f)
		{
			bMove = Random.Range(0, 100) < m_param.mBeatBackRate;
		}
		if (bMove)
		{
			m_owner.m_roleAction.Translate(m_owner.GetPosition(), m_param.mTargetPosition, m_owner.GetMoveTimeSpan(m_eState));
		}
	}

	public virtual void Execute()
	{
		AnimatorStateInfo info;
		if (!m_owner.GetCurrentAnimatorStateInfo(out info))
		{
			float span = m_owner.GetTimeSpan(m_eState);
			if (span > 0.0f)
			{
				LoopTimerEvent((Time.time - m_enterTime) / span);
			}
		}
	}

	public virtual void Exit()
	{
		m_param = null;
	}

	/// <summary>
	/// normalizedTime as the animator gives it: the integer part counts the finished loops. Events
	/// of a loop left behind fire before those of the new loop.
	/// </summary>
	public virtual void LoopTimerEvent(float normalizedTime)
	{
		int loop = (int)normalizedTime;
		if (loop > m_loopCount)
		{
			if (!FireEvents(float.MaxValue))
			{
				return;
			}
			m_loopCount = loop;
			m_eventIndex = 0;
		}
		FireEvents(normalizedTime - loop);
	}

	/// <summary>
	/// Fires the events due by time t; false once an event has left this state.
	/// </summary>
	private bool FireEvents(float t)
	{
		while (m_events != null && m_eventIndex < m_events.Count && m_events[m_eventIndex].normalizedTime <= t)
		{
			IcAnimatorTimerEvent e = m_events[m_eventIndex++];
			OnTimerEvent(e);
			if (!IsCurrent())
			{
				return false;
			}
		}
		return true;
	}

	protected bool IsCurrent()
	{
		IcRoleStateMachine machine = m_owner.GetStateMachine();
		return machine != null && machine.CurrentState() == this;
	}

	protected virtual void OnTimerEvent(IcAnimatorTimerEvent e)
	{
		if (e == null)
		{
			return;
		}
		if (e.eventType == "OnHit")
		{
			OnHit(e);
		}
		else if (e.eventType == "OnExit")
		{
			OnExit();
		}
	}

	protected virtual void OnHit(IcAnimatorTimerEvent e)
	{
	}

	/// <summary>
	/// The state's animation is over: the role goes on to the state's default follow-up. A state
	/// that follows itself just plays on.
	/// </summary>
	protected virtual void OnExit()
	{
		eAnimatorState eTo = m_owner.GetDefaultToState();
		if (!m_owner.GetToState(m_eState, ref eTo) || eTo == m_eState)
		{
			return;
		}
		m_owner.ChangeStateForce(eTo, null);
	}

	public virtual void EnterAnimatorStateStart()
	{
	}

	public virtual void EnterAnimatorStateEnd()
	{
	}

	public virtual bool OnMessage(IcTelegram msg)
	{
		return false;
	}
}
