/// <summary>
/// Dying: entering it does the death clean-up (OnPreDead: hud, movement, dead and relive skills);
/// when the die animation is over the death is reported (OnDead) and the role lies dead
/// (DisapearByDead) until it is resurrected or told to disappear.
/// </summary>
public class IcRoleStateDie : IcRoleState
{
	private bool m_bDead = false;

	public IcRoleStateDie(IcRole owner)
		: base(owner, eAnimatorState.die)
	{
	}

	public override void Enter()
	{
		base.Enter();
		m_bDead = false;
		m_owner.OnPreDead();
	}

	protected override void OnExit()
	{
		// The clip plays on while the role lies dead; its end is reported once.
		if (m_bDead || m_owner.IsDelete())
		{
			return;
		}
		m_bDead = true;
		m_owner.OnDead();
		m_owner.DisapearByDead();
	}
}
