/// <summary>
/// One kill target of a task: the monster type to kill, how many, and how many are killed so far.
/// A class, so that a count added through an entry taken from the task's array stays in the task.
/// </summary>
public class stTaskKill
{
	public int m_killId;
	public int m_killCount;
	public int m_killNow;
}
