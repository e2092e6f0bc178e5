/// <summary>
/// Sub-command byte of a server reply, read by CNetReceiver.net_r2c_change_scene.
/// </summary>
public enum eStaticR2CChangeScene
{
    E_GotoWildMap,
    E_GotoDungeon_Full,
}
