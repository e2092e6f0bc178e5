/// <summary>
/// Hit results sent by the server (the HIT_ values of CmdDefine).
/// </summary>
public enum eHitState
{
	HS_HIT = 1,
	HT_LOSE_HP = 3,
	HT_FX_ZHILIAO = 8,
	IHS_COUNTER_ATTACK = 9,
	HT_G_XS = 20,
	HT_G_MIANYI_P = 22,
	HT_G_MIANYI_M = 23,
	HT_G_MIANYI = 24,
	HT_FX_FLYM_JIN = 25,
}
