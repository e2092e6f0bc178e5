/// <summary>
/// State bits of a friend (IcFriendData.IsState): 8 is set once stamina was given to the friend today.
/// </summary>
public enum ETeamMemberState
{
	ETMS_HaveBourn = 8,
}
