/// <summary>
/// Sub-command of NetCmd.MSG_FIGHT_ORDER.
/// </summary>
public enum C2SFightOrder
{
    C2S_DUNGEON_PICK_ITEM,
    C2S_DUNGEON_CLEAR_MONSTER,
}
