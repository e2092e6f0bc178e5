/// <summary>
/// Equipment parts of an npc; the loop runs to ENEQ_BUTTON inclusive.
/// </summary>
public enum ENpcEquipPart
{
	ENEQ_HEAD = 0,
	ENEQ_BODY,
	ENEQ_WEAPON,
	ENEQ_BUTTON,
}
