public enum EPubBarAddType 
{ 
    /// <summary>
    /// Starts at 1; 0 is not a member.
    /// </summary>
    PUBBAR_ATTR = 1,
	PUBBAR_VER,					//公会圣物
	PUBBAR_FRIEND,				//推送好友
	PUBBAR_FRIEND_ALL,			//推送独霸好友(黑暗森林)
}
