/// <summary>
/// Sub-commands of the big boss (team boss) requests, sent as a byte.
/// </summary>
public enum EToServerMsg
{
	EToServerMsg_AddBigBoss = 0,
	EToServerMsg_RemoveBigBoss,
	EToServerMsg_AddFriendToBigBoss,
	EToServerMsg_AgreeAddFriendToBigBoss,
	EToServerMsg_RefuseAddFriendToBigBoss,
	EToServerMsg_CreateFriendBigBoss,
	EToServerMsg_LockBigBossFighting,
}
