/// <summary>
/// Result codes where 0 is success and 1 is egc_NULL.
/// </summary>
public enum eGCError
{
	egc_SUCCESS = 0,
	egc_NULL,
}
