/// <summary>
/// Skill state skl4; each hit timer event makes the owner hit with the parameter's skill, if one is
/// set.
/// </summary>
public class IcRoleStateSkl4 : IcRoleState
{
	public IcRoleStateSkl4(IcRole owner)
		: base(owner, eAnimatorState.skl4)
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
