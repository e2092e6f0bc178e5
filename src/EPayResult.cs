public enum EPayResult
{
	EPAY_DONE = 0,      // 成功
	EPAY_PARAMERR,      // 参数错误
}
