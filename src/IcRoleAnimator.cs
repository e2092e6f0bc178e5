/*
 * Keeps the owner's IcRoleStateMachine in step: requested states are reported as starts, per-frame
 * tag changes as ends, and every sampled frame passes layer-0 normalized time to timer events.
 */
using UnityEngine;

public class IcRoleAnimator : IcAnimator
{
	public override void SetState(eAnimatorState eState )
	{
		// The base may return early on a null Animator or unchanged state, yet the state machine
		// is still notified.
		base.SetState(eState);

		if(m_owner!=null)
		{
			IcRoleStateMachine stateMachine = m_owner.GetStateMachine();
			if(stateMachine!=null)
			{
				stateMachine.EnterAnimatorStateStart(eState);
			}
		}
	}

	protected override void LoopState()
	{
		if(m_animator==null){return;}
		if(m_owner==null){return;}
		IcRoleStateMachine stateMachine = m_owner.GetStateMachine();
		// Without an owner or state machine nothing is sampled, so GetState keeps its last value.
		if(stateMachine==null){return;}

		AnimatorStateInfo state=m_animator.GetCurrentAnimatorStateInfo(0);
		int tag = state.tagHash;
		m_curAnimatorState = (eAnimatorState)IcAnimatorState.GetState(tag);
		m_bInTransition = m_animator.IsInTransition(0);

		if(m_prevAnimatorState != m_curAnimatorState)
		{
			stateMachine.EnterAnimatorStateEnd(m_curAnimatorState);
			ChangeState();
		}

		float normalizedTime = state.normalizedTime;
		stateMachine.LoopTimerEvent(normalizedTime,m_curAnimatorState);
	}
}
