/// <summary>
/// 等级引导的步骤类型，取值即等级引导表中的步骤编号
/// </summary>
public enum Grade_Type
{
	None = 0,
}
