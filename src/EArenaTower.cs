/// <summary>
/// Sub-commands of EClientMapCmd.EMC_ArenaTower, sent as a byte.
/// </summary>
public enum EArenaTower
{
	ECS_ArenaTower_Open = 0,
	ECS_ArenaTower_ZhuShou,
	ECS_ArenaTower_Challenge,
	ECS_ArenaTower_FightWin,
}
