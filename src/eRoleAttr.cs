/// <summary>
/// Role attribute ids, the indexes of the creature's attribute array (see CRoleDefine).
/// </summary>
public enum eRoleAttr
{
	eRA_maxhp = 1,
	eRA_hp = 14,
	HP = 14,
	eRA_mp = 5,
	eRA_minjie = 3,
	eRA_constitution = 4,
	eRA_Defense = 31,
	eRA_PhysicalDefense = 31,
	eRA_MagicDefense = 36,
	eRA_alldefend = 35,
	eRA_defendpercent = 32,
	eRA_FormWuli = 20,
	eRA_FormMofa = 21,
	SIGHT_RANGE = 19,
	eRA_level = 22,
	eRA_alllevel = 43,
	eRA_NowExe = 23,
	TriggerAlert = 34,
	eRA_QiuLi = 37,
	eRA_Quenlily = 42,
}
