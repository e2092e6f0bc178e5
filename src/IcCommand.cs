/// <summary>
/// 剧情命令：按顺序执行的一串语句（IcCmdDatabase 从命令表读入，IcCmdParser 执行）
/// </summary>
public class IcCommand
{
	/// <summary>
	/// Head of a singly linked chain of statements; running starts here and follows each next.
	/// </summary>
	public IcStatement firstStatement = null;
	/// <summary>
	/// The tail is kept so that appending needs no walk along the chain.
	/// </summary>
	IcStatement m_lastStatement = null;

	public void AddStatement(IcStatement statement)
	{
		if (statement == null)
		{
			return;
		}
		if (firstStatement == null)
		{
			firstStatement = statement;
		}
		else
		{
			m_lastStatement.next = statement;
		}
		m_lastStatement = statement;
	}
}
