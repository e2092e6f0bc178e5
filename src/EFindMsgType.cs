/// <summary>
/// Kinds of find request.
/// </summary>
public enum EFindMsgType
{
	EFD_CheakEquip = 0,
}
