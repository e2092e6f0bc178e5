/// <summary>
/// Slots of the trial buttons of the activity panel; the first two are the trials of EHeroShiLian.
/// </summary>
public enum EHeroShiLianType
{
	ETTieXueKuBaZhan = EHeroShiLian.EHS_HeiShi_ZhanXi,
	ETHuangBaoLieMingHun = EHeroShiLian.EHS_HeiShi_GongXi,
	ETChallenge = 3,
}
