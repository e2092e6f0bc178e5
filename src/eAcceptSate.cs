/// <summary>
/// Bits of a skill's accept state (CUtil.IsBitSet).
/// </summary>
public enum eAcceptSate
{
	eAcceptSate_Only_Monster = 1,
}
