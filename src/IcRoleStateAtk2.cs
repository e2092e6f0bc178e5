/// <summary>
/// Attack state atk2; each hit timer event makes the owner hit with the parameter's skill, if one
/// is set.
/// </summary>
public class IcRoleStateAtk2 : IcRoleState
{
	public IcRoleStateAtk2(IcRole owner)
		: base(owner, eAnimatorState.atk2)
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
