/// <summary>
/// Standing idle out of a fight.
/// </summary>
public class IcRoleStateWait : IcRoleState
{
	public IcRoleStateWait(IcRole owner)
		: base(owner, eAnimatorState.wait)
	{
	}
}
