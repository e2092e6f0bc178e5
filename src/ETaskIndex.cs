public enum ETaskIndex
{
	/// <summary>
	/// -1 marks an invalid index; the valid ones are 0 to 3.
	/// </summary>
	TaskIndexError = -1,
    TaskNormal = 0,         // 普通    0
    TaskDaily,              // 每日    1
	TaskTuanZhan,           // 团战    2
	GuildTuanZhan,			//公会团战 3
	TaskIndexMax,           // max 
};
