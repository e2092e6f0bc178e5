/// <summary>
/// 充值结果
/// </summary>
public enum EPayResult
{
	EPAY_DONE = 0,      // 成功
	EPAY_PARAMERR,      // 参数错误
}
