/// <summary>
/// Sub-commands of the chat command.
/// </summary>
public enum ESubChatType
{
	ESCT_UPJUNXIAN = 0,
}
