// SDK类型
public enum ESDKType
{
    /// <summary>
    /// -1 and 0 are distinct, so callers must not treat them as the same.
    /// </summary>
    Null = -1,
	None = 0, // 没有SDK 
    ESDK_INDO_GARSAVO = 11, // 印尼
    ESDK_def = 99, // 临时用的SDK 
	ESDK_i_IAP	= 200,	//	支付验证
	/// <summary>
	/// Bound just above the largest value, 200.
	/// </summary>
	Max = 201,
};
