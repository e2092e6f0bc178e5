/// <summary>
/// Attack state atk0; each hit timer event makes the owner hit with the parameter's skill, if one
/// is set.
/// </summary>
public class IcRoleStateAtk0 : IcRoleState
{
	public IcRoleStateAtk0(IcRole owner)
		: base(owner, eAnimatorState.atk0)
	{
	}

	protected override void OnHit(IcAnimatorTimerEvent e)
	{
		if (m_param != null && m_param.mSkill != null)
		{
			m_owner.Hit(m_param.mSkill, e.hitIndex);
		}
	}
}
