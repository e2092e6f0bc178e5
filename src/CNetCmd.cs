/// <summary>
/// Sub-commands of ENetCmd.NetCmd_RoleOperate (c2r_pet_command), on the numbers of CmdDefine.
/// </summary>
public static class CNetCmd
{
    public enum CG_RoleMsg
    {
        CG_MSG_DECOMPOSE_SERVANT = CmdDefine.SERVANT_DECOMPOSE,
    }
}
