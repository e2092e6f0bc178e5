/// <summary>
/// State bound to the fall_s animation, adding nothing beyond the base state.
/// </summary>
public class IcRoleStateFall_S : IcRoleState
{
	public IcRoleStateFall_S(IcRole owner)
		: base(owner, eAnimatorState.fall_s)
	{
	}
}
