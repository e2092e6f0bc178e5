/// <summary>
/// Role attribute ids, the indexes of the creature's attribute array (see the ATTR_ ids of CRoleDefine).
/// </summary>
public enum EAttributeType
{
	EATTR_HP_REGNER = 15,
	EAttributeType_SightRange = 19,
	EATTR_LEVEL = 22,
	eAttributeGrade = 22,
	EATTR_JOB_LEVEL = 26,
	EAttributeType_Faction = 24,
	EATTR_HP_RESTORE_THRESHOLD = 28,
	EAttributeType_ThreatValue = 37,
	EAttributeType_SightFOVDegree = 40,
	EATTR_AI = 41,
	EATTR_UPGRADE_LEVEL = 43,
	EATTR_HOLE_COUNT = 27,
	EATTR_CURE_EFFECT_ID = 17,
	EATTR_TWU = 0,
	EAttributeType_IsStickyHit = 0x1000,
}
