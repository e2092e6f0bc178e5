public static class CDataDefine
{
	/// <summary>
	/// Attack elements; EE_Metal to EE_Water are the four that have a tint colour
	/// (CRoleDefine.ATTACK_ATTR_FIRE to ATTACK_ATTR_LIGHTNING).
	/// </summary>
	public enum EElement
	{
		EE_None = 0,
		EE_Metal = 1,
		EE_Wood = 2,
		EE_Fire = 3,
		EE_Water = 4,
		EE_Earth = 5,
	}
}
