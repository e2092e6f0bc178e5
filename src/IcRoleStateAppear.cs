/// <summary>
/// The role's appear on entering the map. A monster is hidden until the animation starts playing.
/// </summary>
public class IcRoleStateAppear : IcRoleState
{
	public IcRoleStateAppear(IcRole owner)
		: base(owner, eAnimatorState.appear)
	{
	}

	public override void EnterAnimatorStateStart()
	{
		m_owner.Hide(false);
	}
}
