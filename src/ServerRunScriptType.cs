/// <summary>
/// Type byte of NetCmd.MSG_ASK_RUN_TASK_SCRIPT. Lua's ServerRunScript passes it as a number and
/// sends the script role's id for type 2, the NPC talk.
/// </summary>
public enum ServerRunScriptType
{
    ERST_AttackRole,
    ERST_Client_ScriptOver,
    ERST_Client_ScriptNPC,
    ERST_Client_ScriptSendCmd,
}
