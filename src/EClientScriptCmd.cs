/// <summary>
/// First byte of r2c_runscript, read by IcGameHandler.ClientRunScript.
/// </summary>
public enum EClientScriptCmd
{
    ECMD_SCRIPT,
    ECMD_SCRIPT_NEXT,
    ECMD_SCRIPT_ACCUMULATION,
    ECMD_SCRIPT_UI,
    ECMD_SCRIPT_SEND_NOTICE,
    ECMD_SCRIPT_CHARGE,
}
