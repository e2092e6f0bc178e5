/// <summary>
/// Constants of the ride war.
/// </summary>
public enum eRideWarConstant
{
	BeginMap = 1,
}
