/// <summary>
/// State bound to the up animation, adding nothing beyond the base state.
/// </summary>
public class IcRoleStateUp : IcRoleState
{
	public IcRoleStateUp(IcRole owner)
		: base(owner, eAnimatorState.up)
	{
	}
}
