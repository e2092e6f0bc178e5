/// <summary>
/// Run state that forces a switch to await with no parameter once it is current and the owner
/// reaches its target.
/// </summary>
public class IcRoleStateArun : IcRoleState
{
	public IcRoleStateArun(IcRole owner)
		: base(owner, eAnimatorState.arun)
	{
	}

	public override void Execute()
	{
		base.Execute();
		if (IsCurrent() && m_owner.TargetReached())
		{
			m_owner.ChangeStateForce(eAnimatorState.await, null);
		}
	}
}
