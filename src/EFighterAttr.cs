/// <summary>
/// Fighter attribute ids, the indexes of the creature's attribute array (see CRoleDefine).
/// </summary>
public enum EFighterAttr
{
	EA_max_hp = 1,
	EA_speed = 17,
	EA_anim_speed = 18,
	FIGHTER_LEVEL = 22,
	FIGHTER_EXP = 23,
	EA_metier = 26,
}
