/// <summary>
/// Skill state skl2; each hit timer event makes the owner hit with the parameter's skill, if one is
/// set.
/// </summary>
public class IcRoleStateSkl2 : IcRoleState
{
	public IcRoleStateSkl2(IcRole owner)
		: base(owner, eAnimatorState.skl2)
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
