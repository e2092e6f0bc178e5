/// <summary>
/// Lying knocked down. A role struck again while down (mLoopFall) rolls on: it is knocked back
/// again and lies for another turn of the clip.
/// </summary>
public class IcRoleStateFall : IcRoleState
{
	public IcRoleStateFall(IcRole owner)
		: base(owner, eAnimatorState.fall)
	{
	}

	public override void Execute()
	{
		if (m_param != null && m_param.mLoopFall)
		{
			m_param.mLoopFall = false;
			m_eventIndex = 0;
			m_loopCount = 0;
			m_enterTime = UnityEngine.Time.time;
			StartMotion();
		}
		base.Execute();
	}
}
