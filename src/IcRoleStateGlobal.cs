/// <summary>
/// The role's global state: it runs beside every state and is never entered by a change.
/// </summary>
public class IcRoleStateGlobal : IcRoleState
{
	public IcRoleStateGlobal(IcRole owner)
		: base(owner, eAnimatorState.global)
	{
	}

	public override void Execute()
	{
	}
}
