/// <summary>
/// Skill state skl6; each hit timer event makes the owner hit with the parameter's skill, if one is
/// set.
/// </summary>
public class IcRoleStateSkl6 : IcRoleState
{
	public IcRoleStateSkl6(IcRole owner)
		: base(owner, eAnimatorState.skl6)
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
