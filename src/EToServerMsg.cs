/// <summary>
/// Sub-commands of the big boss (team boss) requests, sent as a byte. They share 1090 with the
/// friend requests, so they keep clear of those sub-codes; the friend team's invite, agree and
/// refuse take the numbers of their replies (1104 sub 58, 59, 60).
/// </summary>
public enum EToServerMsg
{
	EToServerMsg_AddBigBoss = 0,
	EToServerMsg_RemoveBigBoss,
	EToServerMsg_AddFriendToBigBoss = 58,
	EToServerMsg_AgreeAddFriendToBigBoss,
	EToServerMsg_RefuseAddFriendToBigBoss,
	EToServerMsg_CreateFriendBigBoss,
	EToServerMsg_LockBigBossFighting = 65,
}
