/// <summary>
/// State bound to the climbEnd animation, adding nothing beyond the base state.
/// </summary>
public class IcRoleStateClimbEnd : IcRoleState
{
	public IcRoleStateClimbEnd(IcRole owner)
		: base(owner, eAnimatorState.climbEnd)
	{
	}
}
