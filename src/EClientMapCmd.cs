/// <summary>
/// Map server commands of the arena tower.
/// </summary>
public enum EClientMapCmd
{
	EMC_ArenaTower = 1120,
}
