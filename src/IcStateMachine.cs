/// <summary>
/// Finite state machine of an owner: a current state, the state before it and a global state
/// that runs every update beside the current one. A change exits the current state, hands the
/// parameter to the new one and enters it.
/// </summary>
public class IcStateMachine<T>
{
	protected T m_owner;

	protected IcRoleState m_pCurrentState = null;
	protected IcRoleState m_pPreviousState = null;
	protected IcRoleState m_pGlobalState = null;

	public IcStateMachine(T owner)
	{
		m_owner = owner;
	}

	public IcRoleState CurrentState()
	{
		return m_pCurrentState;
	}

	public IcRoleState PreviousState()
	{
		return m_pPreviousState;
	}

	public void SetGlobalState(IcRoleState state)
	{
		m_pGlobalState = state;
	}

	public void Update()
	{
		if (m_pGlobalState != null)
		{
			m_pGlobalState.Execute();
		}
		if (m_pCurrentState != null)
		{
			m_pCurrentState.Execute();
		}
	}

	/// <summary>
	/// Changes to pNewState. Without bForce, a change into the current state only hands over the
	/// new parameter and re-enters nothing.
	/// </summary>
	public bool ChangeState(IcRoleState pNewState, IcStateParam param, bool bForce)
	{
		if (pNewState == null)
		{
			return false;
		}
		if (!bForce && pNewState == m_pCurrentState)
		{
			if (param != null)
			{
				pNewState.SetParam(param);
			}
			return true;
		}

		m_pPreviousState = m_pCurrentState;
		if (m_pCurrentState != null)
		{
			m_pCurrentState.Exit();
		}
		m_pCurrentState = pNewState;
		m_pCurrentState.SetParam(param);
		m_pCurrentState.Enter();
		return true;
	}

	/// <summary>
	/// The current state answers first; the global state gets what it leaves.
	/// </summary>
	public bool HandleMessage(IcTelegram msg)
	{
		if (m_pCurrentState != null && m_pCurrentState.OnMessage(msg))
		{
			return true;
		}
		if (m_pGlobalState != null && m_pGlobalState.OnMessage(msg))
		{
			return true;
		}
		return false;
	}

	protected virtual string GetOwnerLogName()
	{
		return m_owner != null ? m_owner.ToString() : string.Empty;
	}
}
