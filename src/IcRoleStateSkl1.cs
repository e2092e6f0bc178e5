/// <summary>
/// Skill state skl1; each hit timer event makes the owner hit with the parameter's skill, if one is
/// set.
/// </summary>
public class IcRoleStateSkl1 : IcRoleState
{
	public IcRoleStateSkl1(IcRole owner)
		: base(owner, eAnimatorState.skl1)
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
