/// <summary>
/// Indexes in the group EFunctionType.EFT_DailyEvent.
/// </summary>
public enum EDailyEventType
{
	EDET_BlackCity = CRoleDefine.AUTHORITY_CRYSTAL_SET,
}
