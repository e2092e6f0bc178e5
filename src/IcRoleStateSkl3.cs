/// <summary>
/// Skill state skl3; each hit timer event makes the owner hit with the parameter's skill, if one is
/// set.
/// </summary>
public class IcRoleStateSkl3 : IcRoleState
{
	public IcRoleStateSkl3(IcRole owner)
		: base(owner, eAnimatorState.skl3)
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
