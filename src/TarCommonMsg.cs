/// <summary>
/// Common messages about a target, sent as a byte (CmdDefine.CSL_CHENGHAO_*).
/// </summary>
public class TarCommonMsg
{
	public enum TAR_COMMON_MSG
	{
		COMMON_MSG_ADD_CHENGHAO = CmdDefine.CSL_CHENGHAO_MAPGET,
		COMMON_MSG_LOOK_CHENGHAO = CmdDefine.CSL_CHENGHAO_LOOK,
		COMMON_MSG_USE_CHENGHAO = CmdDefine.CSL_CHENGHAO_SET,
	}
}
