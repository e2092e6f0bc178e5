/// <summary>
/// Results of a game-client call.
/// </summary>
public enum eGCError
{
	egc_SUCCESS = 0,
	egc_NULL,
}
