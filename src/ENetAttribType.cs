/// <summary>
/// Saved attribute indexes (SAVE_ATTR_ of CRoleDefine).
/// </summary>
public enum ENetAttribType
{
	ENA_YuanZhengTongGuanRenShu = 24,
}
