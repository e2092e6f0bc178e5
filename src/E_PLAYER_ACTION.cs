/// <summary>
/// Player actions of G2C_MSG_PLAYER_ACTION.
/// </summary>
public enum E_PLAYER_ACTION
{
	EPA_USE_ITEM = 0,
}
