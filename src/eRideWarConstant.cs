/// <summary>
/// Holds ride war constants, with BeginMap set to 1.
/// </summary>
public enum eRideWarConstant
{
	BeginMap = 1,
}
