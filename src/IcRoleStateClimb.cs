/// <summary>
/// The role's climb on entering the map. A monster is hidden until the animation starts playing.
/// </summary>
public class IcRoleStateClimb : IcRoleState
{
	public IcRoleStateClimb(IcRole owner)
		: base(owner, eAnimatorState.climb)
	{
	}

	public override void EnterAnimatorStateStart()
	{
		m_owner.Hide(false);
	}
}
