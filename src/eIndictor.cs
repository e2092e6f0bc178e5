/// <summary>
/// The quest mark over an npc.
/// </summary>
public enum eIndictor
{
	None = 0,
	Question,
	Question_Gray,
	Exclamation,
	Exclamation_Gray,
}
