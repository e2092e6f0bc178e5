/*
 * Drives a child Animator for a role through an integer state parameter and a dead flag.
 * InitAnimator must succeed first: it finds the Animator, sets state to born and dead to false,
 * and records the starting controller. SetState and PlayAnimatorState write requested states,
 * while Update reads back the actual layer-0 state every frame by mapping its tag hash to an
 * eAnimatorState. Stop, resume and speed share m_bAnimationStop and m_animatorSpeed, so resuming
 * restores the last speed set.
 */
using UnityEngine;
using System;
public class IcAnimator : MonoBehaviour
{
	protected IcRole m_owner = null;

	protected Animator		m_animator;
	
	/// <summary>
	/// Last state sampled from the Animator, not the last one requested.
	/// </summary>
	protected eAnimatorState m_curAnimatorState			= eAnimatorState.await;
	/// <summary>
	/// Compared with m_curAnimatorState each frame to detect a state change.
	/// </summary>
	protected eAnimatorState m_prevAnimatorState		= eAnimatorState.await;

	protected bool			m_bInTransition				= false;

	protected bool			m_bAnimationStop			= false;
	protected float			m_animatorSpeed				= 1.0f;

	protected bool			m_curDead					= false;

	private RuntimeAnimatorController		m_originalAnimatorController	;
	private RuntimeAnimatorController		m_curAnimatorController			;
	public RuntimeAnimatorController		GetOriginalAnimController()		{return m_originalAnimatorController;}
	public RuntimeAnimatorController		GetCurrentAnimController()		{return m_curAnimatorController;}

	public AnimatorStateInfo				GetCurrentAnimatorStateInfo()	{AnimatorStateInfo state=m_animator.GetCurrentAnimatorStateInfo(0);return state;}

	void Update()
	{
		LoopState();
	}

	public void	SetOwner(IcRole role)									{m_owner = role;}

	public void	SetAnimatorEnabled( bool enable )
	{
		if(m_animator!=null)
		{
			m_animator.enabled = enable;
		}
	}
	public bool	IsAnimatorEnabled()
	{
		if(m_animator!=null)
		{
			return m_animator.enabled;
		}
		return false;
	}
	public bool IsAnimationStop								()			{return m_bAnimationStop;}

	public void StopAnimation()
	{
		if(m_animator != null)
		{
			if(!m_bAnimationStop)
			{
				m_bAnimationStop = true;
				// Speed zero freezes playback without disabling the Animator; m_animatorSpeed
				// keeps the value to resume with.
				m_animator.speed = 0.0f;
			}
		}
	}
	public void ResumeAnimation()
	{
		if(m_animator != null)
		{
			if(m_bAnimationStop)
			{
				m_bAnimationStop = false;
				m_animator.speed = m_animatorSpeed;
			}
		}
	
	}
	public void SetAnimationSpeed(float speed)
	{
		if(m_animatorSpeed != speed)
		{
			if(m_animator != null)
			{
				// While stopped the new speed is not stored, so ResumeAnimation restores the speed
				// held before StopAnimation.
				if(!m_bAnimationStop)
				{
					m_animatorSpeed = speed;
					m_animator.speed = m_animatorSpeed;
				}
			}
		}
	}
	
	public bool IsInTransition(int layerIndex)
	{
		if(m_animator!=null)		return m_animator.IsInTransition(layerIndex);
		return false;
	}

	public virtual void SetState( eAnimatorState eState ) 
	{
		if(m_animator==null)
		{
			string role_name = m_owner!=null ? m_owner.GetLogName() : gameObject.name;
			IcLog.LogError(string.Format("{0} SetState failed, m_animator is null.", role_name));
			return;
		}
		// Skipping a state the parameter already holds avoids re-setting it.
		if((int)eState == m_animator.GetInteger( IcAnimatorState.state ))	return;

		m_animator.SetInteger( IcAnimatorState.state, ((int)eState));
	}
	public void	PlayAnimatorState		( string stateName,int layer=-1, float normalizedTime=Mathf.NegativeInfinity)
	{
		if(m_animator!=null)
		{
			m_animator.Play( stateName, layer, normalizedTime);
			// stateName must match an eAnimatorState member name, or Enum.Parse throws after Play
			// has already run.
			eAnimatorState estate = (eAnimatorState) Enum.Parse(typeof(eAnimatorState),stateName);
			m_animator.SetInteger( IcAnimatorState.state, ((int)estate));
		}
	}
	public void PlayAnimatorState( eAnimatorState state, int layer = -1, float normalizedTime = Mathf.NegativeInfinity)
	{
		if(m_animator != null)
		{
			int hash_state = IcAnimatorState.GetHash(state);
			m_animator.Play(hash_state, layer, normalizedTime);
			// Writes the same value SetState would hold, so the state parameter agrees with the
			// forced state.
			m_animator.SetInteger( IcAnimatorState.state, ((int)state));
		}
	}

	/// <summary>
	/// Lags requests: the value only changes when LoopState next samples the Animator.
	/// </summary>
	public eAnimatorState GetState()						{return m_curAnimatorState;}

	public void	SetParam_dead( bool bDead)
	{
		if(m_animator==null){return;}
		// Cached value skips redundant SetBool calls.
		if(bDead==m_curDead){return;}
		m_animator.SetBool( IcAnimatorState.dead, bDead);
		m_curDead = bDead;
	}

	public bool InitAnimator()
	{
		m_animator = GetComponentInChildren<Animator>();
		if(m_animator==null)
		{
			IcLog.LogWarning(string.Format("Animator not found."),this);
			return false;
		}
		// Script writes to a curve-controlled parameter do not hold, so initialisation fails
		// instead.
		if( m_animator.IsParameterControlledByCurve( IcAnimatorState.state ) )
		{
			IcLog.LogWarning(string.Format("roleAction cann't be curve controlled paramer."),this);
			return false;
		}
		m_animator.SetInteger( IcAnimatorState.state, ((int)eAnimatorState.born));

		if( m_animator.IsParameterControlledByCurve( IcAnimatorState.dead ) )
		{
			IcLog.LogWarning(string.Format("dead cann't be curve controlled paramer."),this);
			return false;
		}
		m_animator.SetBool( IcAnimatorState.dead, false);



		// Set only after every check passes, so RestoreAnimatorController returns false until init
		// succeeds.
		m_originalAnimatorController = m_animator.runtimeAnimatorController;

		return true;
	}

	protected virtual void LoopState()
	{
		if(m_animator==null){return;}

		AnimatorStateInfo state=m_animator.GetCurrentAnimatorStateInfo(0);
		int tag = state.tagHash;
		// Uses the tag hash, so every Animator state sharing a tag maps to the same
		// eAnimatorState.
		m_curAnimatorState = (eAnimatorState)IcAnimatorState.GetState(tag);
		m_bInTransition = m_animator.IsInTransition(0);

		
		if(m_prevAnimatorState != m_curAnimatorState) ChangeState();
	}

	protected void ChangeState()
	{
		// Only syncs the previous state; subclasses add their change handling around this call.
		m_prevAnimatorState=m_curAnimatorState;
	}
	public bool RestoreAnimatorController()
	{
		if(m_animator==null||m_originalAnimatorController==null)
		{
			return false;
		}
		m_animator.runtimeAnimatorController = m_originalAnimatorController;
		return true;
	}
	public bool SetAnimatorController(RuntimeAnimatorController controller)
	{
		// A null controller leaves the current one in place and returns false.
		if(controller!=null)
		{
			m_animator.runtimeAnimatorController=controller;
			return true;
		}
		return false;
	}
}
