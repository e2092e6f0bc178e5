/// <summary>
/// Lying knocked down.
/// </summary>
public class IcRoleStateFall : IcRoleState
{
	public IcRoleStateFall(IcRole owner)
		: base(owner, eAnimatorState.fall)
	{
	}
}
