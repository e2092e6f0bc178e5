/// <summary>
/// Lying knocked down. A role struck again while down (mLoopFall) lies on for another turn of the
/// clip, knocked back again, before it goes on to the end of the fall.
/// </summary>
public class IcRoleStateFall : IcRoleState
{
	public IcRoleStateFall(IcRole owner)
		: base(owner, eAnimatorState.fall)
	{
	}

	protected override void OnExit()
	{
		if (m_param != null && m_param.mLoopFall)
		{
			m_param.mLoopFall = false;
			StartMotion();
			return;
		}
		base.OnExit();
	}
}
