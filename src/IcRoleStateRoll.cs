/// <summary>
/// State bound to the roll animation, adding nothing beyond the base state.
/// </summary>
public class IcRoleStateRoll : IcRoleState
{
	public IcRoleStateRoll(IcRole owner)
		: base(owner, eAnimatorState.roll)
	{
	}
}
