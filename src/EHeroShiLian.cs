/// <summary>
/// Hero trials of IcActivityHeroUI.SetBaseInfo, one a slot of the trial buttons.
/// </summary>
public enum EHeroShiLian
{
	EHS_HeiShi_ZhanXi = 0,
	EHS_HeiShi_GongXi = 1,
	EHS_Hero_Max = 4,
}
