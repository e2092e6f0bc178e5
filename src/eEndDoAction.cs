/// <summary>
/// What a buff does when it ends.
/// </summary>
public enum eEndDoAction
{
	EDA_NONE = 0,
	EDA_ROUND = 1,
	EDA_GANRAN = 2,
}
