/// <summary>
/// The role's global state: it runs beside every state and is never entered by a change. Each
/// frame it shows the hits taken since the last one (their damage numbers and hit points).
/// </summary>
public class IcRoleStateGlobal : IcRoleState
{
	public IcRoleStateGlobal(IcRole owner)
		: base(owner, eAnimatorState.global)
	{
	}

	public override void Execute()
	{
		m_owner.ShowDamage();
	}
}
