/// <summary>
/// State bound to the beaten animation, adding nothing beyond the base state.
/// </summary>
public class IcRoleStateBeaten : IcRoleState
{
	public IcRoleStateBeaten(IcRole owner)
		: base(owner, eAnimatorState.beaten)
	{
	}
}
