/// <summary>
/// Dying: when the die animation is over the role is reported dead and deleted, as IcRole.Dead
/// does at once for a role without the animation.
/// </summary>
public class IcRoleStateDie : IcRoleState
{
	public IcRoleStateDie(IcRole owner)
		: base(owner, eAnimatorState.die)
	{
	}

	protected override void OnExit()
	{
		if (m_owner.IsDelete())
		{
			return;
		}
		m_owner.OnPreDead();
		m_owner.OnDead();
		m_owner.Delete();
	}
}
