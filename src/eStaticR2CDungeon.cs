/// <summary>
/// Sub-command byte of a server reply, read by CNetReceiver.net_r2c_dungeon.
/// </summary>
public enum eStaticR2CDungeon
{
    E_Dungeon_Enter,
    E_Dungeon_Client_Open_Map,
    E_Dungeon_Update_Arena,
    E_Dungeon_EnterFail,
    E_GrabDrop,
    E_Dungeon_Close,
    E_Dungeon_GetCourageCard,
    E_Dungeon_GetCourageCardRet,
    E_Dungeon_ReturnToCity,
    E_Dungeon_UpdateCard,
    E_ReportProcess,
    E_Dungeon_Update_WorldMap,
    E_Pvp_Result,
    E_Dungeon_Update_CopyMap,
    E_Dungeon_UpgradeJunXianResult,
}
