/// <summary>
/// Saved attributes (CRoleDefine.SAVE_ATTR_*) of the trial: thousands hold the best floor, the rest the current one.
/// </summary>
public enum eSaveAttr
{
	eSave_NowTrial_Wave = CRoleDefine.SAVE_ATTR_LOU_INFO,
}
