/// <summary>
/// Has one member, EFD_CheakEquip, with value zero.
/// </summary>
public enum EFindMsgType
{
	EFD_CheakEquip = 0,
}
