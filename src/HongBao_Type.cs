/// <summary>
/// Kinds with HB_None as zero and HB_Diamond as one.
/// </summary>
public enum HongBao_Type
{
	HB_None = 0,
	HB_Diamond,         // 钻石红包
}
