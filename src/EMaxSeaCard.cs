/// <summary>
/// Cards of the sea of courage (CRoleDefine.MAX_COURATE_SEA_CARD).
/// </summary>
public enum EMaxSeaCard
{
	EMaxSeaCard_Num = CRoleDefine.MAX_COURATE_SEA_CARD,
}
