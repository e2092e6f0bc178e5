/// <summary>
/// Stepping off at the top of a climb.
/// </summary>
public class IcRoleStateClimbEnd : IcRoleState
{
	public IcRoleStateClimbEnd(IcRole owner)
		: base(owner, eAnimatorState.climbEnd)
	{
	}
}
