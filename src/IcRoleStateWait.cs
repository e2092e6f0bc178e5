/// <summary>
/// State bound to the wait animation, adding nothing beyond the base state.
/// </summary>
public class IcRoleStateWait : IcRoleState
{
	public IcRoleStateWait(IcRole owner)
		: base(owner, eAnimatorState.wait)
	{
	}
}
