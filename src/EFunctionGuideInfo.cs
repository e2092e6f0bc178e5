/// <summary>
/// Keys of the function guide of the challenge panel.
/// </summary>
public enum EFunctionGuideInfo
{
	EFGI_DuoFuWen_Heicheng = 0,
}
