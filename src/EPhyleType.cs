/// <summary>职业ID不要乱改 服务端也有对应职业</summary>
public enum EPhyleType
{
	/// <summary>
	/// The header says these IDs are shared with the server, so the values must not be renumbered.
	/// </summary>
	EPhyle_Null = 0,
	// 混乱
	EPhyle_Chaos = 1,
	// 守序
	EPhyle_Law = 2,
	// 邪恶
	EPhyle_Evil = 3,
    /// <summary>
    /// The count bound after the three real values 1 to 3.
    /// </summary>
    EPhyle_Max = 4,
}
