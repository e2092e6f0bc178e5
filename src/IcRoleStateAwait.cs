/// <summary>
/// Standing ready to fight, the state every role comes back to.
/// </summary>
public class IcRoleStateAwait : IcRoleState
{
	public IcRoleStateAwait(IcRole owner)
		: base(owner, eAnimatorState.await)
	{
	}
}
