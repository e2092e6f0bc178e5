/// <summary>
/// 一套游戏配置（网址头、版本号），见 Resources/config/config.txt
/// </summary>
public class CConfig
{
	/// <summary>
	/// All fields are public and start empty or zero; nothing in this class fills or checks them,
	/// so whoever reads the config sets them.
	/// </summary>
	public string m_strName = string.Empty;
	public string m_strDesc = string.Empty;
	public string m_strUrlHead = string.Empty;     //网址头，{0}为文件名
	public string m_strUrlArea = string.Empty;     //区号
	public string m_strSiteKey = string.Empty;
	public int m_iNoticeId = 0;
	public int m_iInnerCopy = 0;
	public int m_iGameBigCopy = 0;
	public int m_iGameCopyRight = 0;
	public int m_iGamePackCopy = 0;
	public int m_iGameSmallCopy = 0;
}
