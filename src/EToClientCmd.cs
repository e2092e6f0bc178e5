/// <summary>
/// Team messages, sent as a byte (CmdDefine.TEAM_*).
/// </summary>
public enum EToClientCmd
{
	ECC_Pk = CmdDefine.TEAM_UPDATA,
	ECC_MyTeam = CmdDefine.TEAM_INFO,
}
