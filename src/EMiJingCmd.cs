/// <summary>
/// Secret-realm sub-commands written as a byte.
/// </summary>
public enum EMiJingCmd
{
	EMiJingCmd_YuanZheng = 0,
}
