/// <summary>
/// Team results, in the same switch as EToClientCmd (CmdDefine.TEAM_*).
/// </summary>
public enum TeamOperRet
{
	TOR_EXIT = CmdDefine.TEAM_LEAVE,
	TOR_JIESAN = CmdDefine.TEAM_DELETE,
	TOR_ERROR = CmdDefine.TEAM_KICKOUT,
	TOR_SETZZ = CmdDefine.TEAM_SETCAP,
	TOR_LXOFF = CmdDefine.TEAM_DIAOLINE,
}
