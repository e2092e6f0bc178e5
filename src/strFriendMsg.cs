/// <summary>
/// Queued friend notice, deduplicated by target; state 0 means unmarked.
/// </summary>
public class strFriendMsg
{
	public sbyte m_iType;

	public int m_iTarId;

	public string m_strTarName = string.Empty;

	public string m_strInfo = string.Empty;

	public int m_iDoTime;

	public int state;
}
