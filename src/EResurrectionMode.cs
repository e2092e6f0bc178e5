/// <summary>
/// How a dead role comes back (the RESURRECT_ values of CRoleDefine).
/// </summary>
public enum EResurrectionMode
{
	EResurrectionMode_BackToCity = CRoleDefine.RESURRECT_BACK_TO_CITY,
	EResurrectionMode_Local = CRoleDefine.RESURRECT_AT_PLACE,
}
