/// <summary>
/// Attack state atk3; each hit timer event makes the owner hit with the parameter's skill, if one
/// is set.
/// </summary>
public class IcRoleStateAtk3 : IcRoleState
{
	public IcRoleStateAtk3(IcRole owner)
		: base(owner, eAnimatorState.atk3)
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
