/// <summary>
/// Getting up after a fall.
/// </summary>
public class IcRoleStateUp : IcRoleState
{
	public IcRoleStateUp(IcRole owner)
		: base(owner, eAnimatorState.up)
	{
	}
}
