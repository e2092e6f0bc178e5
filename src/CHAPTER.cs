/// <summary>
/// Challenge team size: each of the two players fields CHAPTER_TEAM_NUM - 1 = 2 entries, all sides together CHAPTER_TEAM_NUM.
/// </summary>
public enum CHAPTER
{
	CHAPTER_TEAM_NUM = 3,
}
