/// <summary>
/// 好友发来的一次组队打大Boss邀请
/// </summary>
public class IcInvitData
{
	public int m_iFriendId;
	public int m_iFightId;
	public CBigBossBaseInfo m_pInfo;
}
