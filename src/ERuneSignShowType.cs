/// <summary>
/// Show types of a rune sign's content, the first field of "type_0_0_value".
/// </summary>
public enum ERuneSignShowType
{
	Ers_IntNum = eScreenText.Rank,
}
