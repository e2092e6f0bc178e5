/// <summary>
/// Flags of a player's secret-realm record: fight i done is bit i, so the last fight done means all are.
/// </summary>
public enum eMiJingState
{
	ELastFightAll = 1<<(CRoleDefine.MAX_MIJING_NUM-1),
}
