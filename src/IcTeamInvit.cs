using System.Collections.Generic;

/// <summary>
/// The friends' invitations to fight a big boss together, oldest first, until the player
/// answers them (the city's team button shows the first one).
/// </summary>
public class IcTeamInvit
{
    private List<IcInvitData> m_oInvits = new List<IcInvitData>();

    public void AddInvit(int iFriendId, int iFightId, CBigBossBaseInfo pInfo)
    {
        IcInvitData data = new IcInvitData();
        data.m_iFriendId = iFriendId;
        data.m_iFightId = iFightId;
        data.m_pInfo = pInfo;
        m_oInvits.Add(data);
    }

    public IcInvitData GetInvitData()
    {
        return m_oInvits.Count > 0 ? m_oInvits[0] : null;
    }

    /// <summary>
    /// Drops the invitation that was answered, the oldest one.
    /// </summary>
    public void RemoveInvit()
    {
        if (m_oInvits.Count > 0)
        {
            m_oInvits.RemoveAt(0);
        }
    }
}
