/// <summary>
/// The end of a fall. A role struck again before it is up (mLoopFall) goes back to lying down.
/// </summary>
public class IcRoleStateFall_E : IcRoleState
{
	public IcRoleStateFall_E(IcRole owner)
		: base(owner, eAnimatorState.fall_e)
	{
	}

	public override void Execute()
	{
		if (m_param != null && m_param.mLoopFall && m_owner.HasState(eAnimatorState.fall))
		{
			IcStateParam param = m_param;
			param.mLoopFall = false;
			m_owner.ChangeStateForce(eAnimatorState.fall, param);
			return;
		}
		base.Execute();
	}
}
