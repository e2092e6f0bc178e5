/// <summary>
/// Has one member, E_WORLD, with value zero.
/// </summary>
public enum E_CHAT_TYPE
{
	E_WORLD = 0,
}
