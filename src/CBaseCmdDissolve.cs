/// <summary>
/// Base command ids and login error codes of the rename request.
/// </summary>
public class CBaseCmdDissolve
{
    public enum Enum_Macro_Base_Cmd
    {
        enumBASE_CMD_MODIFY_INFO = CmdDefine.c2r_even,  // + CmdDefine.CSL_EVENT_MODIFYNAME
    }

    /// <summary>
    /// Shown as the "LoginInError_{n}" texts.
    /// </summary>
    public enum Enum_LoginErrorCode
    {
        enumRetCode_UserNameInValile = 1,
        enumErrorCode_ServerError = 2,
    }
}
