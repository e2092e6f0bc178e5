/// <summary>
/// The end of a fall.
/// </summary>
public class IcRoleStateFall_E : IcRoleState
{
	public IcRoleStateFall_E(IcRole owner)
		: base(owner, eAnimatorState.fall_e)
	{
	}
}
