/// <summary>
/// Command ids of the client's requests, the same numbers as their names in CmdDefine.
/// </summary>
public enum NetCmd
{
    MSG_ASK_LOGIN = CmdDefine.c2l_login_server,         // C2RLoginAccount, answered on l2c_login_server and r2c_login
    MSG_REQ_CLIENT_ORDER = CmdDefine.c2r_leave_game,    // C2SOrder
    MSG_FIGHT_ORDER = CmdDefine.c2r_dungeon,            // C2SFightOrder
    MSG_ASK_RUN_SCRIPT = CmdDefine.c2r_run_script,      // RunScriptCommand
    MSG_ASK_RUN_TASK_SCRIPT = CmdDefine.c2r_task,       // ServerRunScriptType
    MSG_REQ_CHAT = CmdDefine.c2r_chat,
}
