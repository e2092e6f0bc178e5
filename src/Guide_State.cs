public enum Guide_State
{
	EGS_None = 0,       // 无引导
	EGS_CityGuide,      // 主城引导
	EGS_LvlGuide,       // 等级引导
}
