public class IcRoleStateArun : IcRoleState
{
	public IcRoleStateArun(IcRole owner)
		: base(owner, eAnimatorState.arun)
	{
	}
}
