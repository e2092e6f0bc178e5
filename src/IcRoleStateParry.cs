/// <summary>
/// State bound to the parry animation, adding nothing beyond the base state.
/// </summary>
public class IcRoleStateParry : IcRoleState
{
	public IcRoleStateParry(IcRole owner)
		: base(owner, eAnimatorState.parry)
	{
	}
}
