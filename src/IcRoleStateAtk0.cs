/// <summary>
/// Normal attack 0: each OnHit event of the animation strikes with the skill handed in.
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
