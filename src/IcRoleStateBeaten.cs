/// <summary>
/// Struck: plays the beaten animation, then the role goes back to its default state.
/// </summary>
public class IcRoleStateBeaten : IcRoleState
{
	public IcRoleStateBeaten(IcRole owner)
		: base(owner, eAnimatorState.beaten)
	{
	}
}
