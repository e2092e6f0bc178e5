/// <summary>
/// Player sub-commands written as a byte.
/// </summary>
public enum EPlayerCmd
{
	EPlayerCmd_ZhenServant = 0,
	EPlayerCmd_NoZhenServant,
	EPlayerCmd_GiveServantJiang,
	EPlayerCmd_ChangeServantJiang,
}
