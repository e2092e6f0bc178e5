/// <summary>
/// Movement modes with fixed values: walking is zero and jumping is one.
/// </summary>
public enum ERoleMoveMode
{
	EMT_WALK = 0,
	EMT_JUMP = 1,
}
