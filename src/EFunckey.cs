/// <summary>
/// Function keys of the team battle (tuan zhan) level table.
/// </summary>
public enum EFunckey
{
	EF_ZhanLing = 0,
}
