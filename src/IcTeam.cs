/*
 * Keeps the client's copy of the player's party: the member slots filled from a team packet, the
 * leader among them, and the reward-mode and quest fields sent with them. ReadAllInfo rebuilds
 * everything and points each member's role back at this team through SetRoleTeam. LeaveTeam and
 * ClearAll undo that link, and OffLine only moves leadership. Position queries first try a cached
 * scene Transform for the data id, then a live role from the role manager, and last the position
 * that ReadTeamXYInfo stored on the member.
 */
using System.Collections.Generic;
using UnityEngine;


public class IcTeam
{
    public int m_iId;
    /// <summary>
    /// Member slots in packet order; a null entry is an empty slot.
    /// </summary>
    private IcRole[] m_role = new IcRole[3];
    /// <summary>
    /// Refers to one of the objects in m_role rather than a copy; it stays null when no member's
    /// data id matched the leader id in the packet.
    /// </summary>
    private IcRole m_leader;
    public int m_cExpModel;
    public int m_cItemModel;
    public int m_iQuestFbId;
	/// <summary>
	/// Caches the Transform of each member's spawned object so position queries skip the role
	/// manager. A destroyed Unity object compares equal to null, so a stale entry is detected on
	/// use and removed.
	/// </summary>
	private Dictionary <int, Transform> mDataIdToTrans = new Dictionary<int, Transform>();

    public IcTeam()
    {
    }

    public IcRole[] GetAllAvatarRole() { return m_role; }
    /// <summary>
    /// Linear scan over the slots; returns null when the data id belongs to no member.
    /// </summary>
    public IcRole GetAvatarRole(int dataId)
    {
        for (int i = 0; i < IcUtil.MAX_TEAM_MEMNUM; ++i)
        {
            if (m_role[i] != null && m_role[i].m_iDataId == dataId)
                return m_role[i];
        }
        return null;
    }
    public bool IsLeader(int dataId)
    {
        if (m_leader != null && m_leader.m_iDataId == dataId)
            return true;
        return false;
    }
    public void DeleteTeam()
    {
        ClearAll();
    }
    /// <summary>
    /// One pass both removes the leaver and finds the new leader. Because of the else-if, when
    /// leaveId equals newLeaderId the member is removed and m_leader is left as it was.
    /// </summary>
    public void LeaveTeam(int leaveId, int newLeaderId)
    {
        for (int i = 0; i < IcUtil.MAX_TEAM_MEMNUM; ++i)
        {
            if (m_role[i] != null)
            {
                if (m_role[i].m_iDataId == leaveId)
                {
                    SetRoleTeam(leaveId, null);
                    m_role[i] = null;
                }
                else if (m_role[i].m_iDataId == newLeaderId)
                {
                    m_leader = m_role[i];
                }
            }
        }
		// Without this, a later position query could return the leaver's cached Transform.
		mDataIdToTrans.Remove(leaveId);
    }
    /// <summary>
    /// An offline member keeps its slot and its team link; only leadership moves, and it stays
    /// unchanged when newLeaderId matches no member.
    /// </summary>
    public void OffLine(int leaveId, int newLeaderId)
    {	
        for (int i = 0; i < IcUtil.MAX_TEAM_MEMNUM; ++i)
        {
            if (m_role[i] != null && m_role[i].m_iDataId == newLeaderId)
            {
                m_leader = m_role[i];
            }
        }
    }

    /// <summary>
    /// Each member's role is unlinked before its slot is cleared, since the data id is needed for
    /// the lookup in SetRoleTeam.
    /// </summary>
    private void ClearAll()
    {
        m_iId = 0;
        m_leader = null;
        for (int i = 0; i < IcUtil.MAX_TEAM_MEMNUM; ++i)
        {
            if (m_role[i] != null)
                SetRoleTeam(m_role[i].m_iDataId, null);
            m_role[i] = null;
        }
		mDataIdToTrans.Clear();
    }

    /// <summary>
    /// Layout: leader id, exp mode, item mode, quest id, then one member record per slot. ClearAll
    /// runs first so members from the previous packet lose their team link. Returns false only for
    /// a null packet.
    /// </summary>
    public bool ReadAllInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        ClearAll();
        int iLeaderId = pPacket.ReadInt();
        m_cExpModel = pPacket.ReadSByte();
        m_cItemModel = pPacket.ReadSByte();
        m_iQuestFbId = pPacket.ReadShort();
        for (int i = 0; i < IcUtil.MAX_TEAM_MEMNUM; ++i)
        {
            IcRole role = ReadTeamMemberInfo(pPacket);
            // A zero data id ends the list, and so does a member whose template is unknown; the
            // slots after it stay null.
            if (role == null)
                return true;
            m_role[i] = role;
            if (role.m_iDataId == iLeaderId)
                m_leader = role;
            SetRoleTeam(role.m_iDataId, this);
        }
        return true;
    }
    /// <summary>
    /// Reads map id, grid x and y, an int and hp. It only acts when dataId is a member, so for
    /// anyone else the block is left unread.
    /// </summary>
    public void ReadTeamXYInfo(int dataId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return;
        IcRole role = GetAvatarRole(dataId);
        if (role != null)
        {
            role.m_iMapId = pPacket.ReadShort();
            int x = pPacket.ReadShort();
            int y = pPacket.ReadShort();
            int UID = pPacket.ReadInt();
            int hp = pPacket.ReadInt();
            Vector3 pos = Vector3.zero;
            // Grid coordinates are converted only when the member is on the currently loaded map;
            // otherwise the stored position is Vector3.zero.
            if (CGameWorld.GetMap() != null && CGameWorld.GetMap().m_iId == role.m_iMapId)
                pos = CGameWorld.GetSceneManager().GetPosition(x, y);
            role.SetPosition(pos);
            role.SetAttr(1, hp);
            role.SetAttr(14, hp);
        }
    }
    /// <summary>
    /// Member record: data id, template id, level, name. The level goes into the
    /// CHAR_INFOINT_NIMBUS attribute. When the template is unknown the record is still consumed,
    /// but null is returned.
    /// </summary>
    private IcRole ReadTeamMemberInfo(CG_CmdPacket pPacket)
    {
        IcRole role = null;
        if (pPacket == null)
            return role;
        int dataId = pPacket.ReadInt();
        if (dataId == 0)
            return null;
        int creatureTpId = pPacket.ReadShort();
        int lvl = pPacket.ReadShort();
        string name = pPacket.ReadString();

        IcRoleInfo roleInfo = CGameWorld.GetRoleManager().FindCreatureTP(creatureTpId);
        if (roleInfo != null)
        {
            role = new IcRole();
            role.Init(roleInfo);
            role.m_iDataId = dataId;
            role.SetAttr((int)(CHAR_INFOINT.CHAR_INFOINT_NIMBUS), lvl);
            role.SetName(name);
        }
        return role;
    }

    /// <summary>
    /// The main role is matched by data id and set directly; any other id goes through the role
    /// manager, and an id it does not find is skipped.
    /// </summary>
    private void SetRoleTeam(int iDataId, IcTeam team)
    {
        if (iDataId == CGameWorld.MainRole().m_iDataId)
            CGameWorld.MainRole().m_team = team;
        else
        {
            IcRole role = CGameWorld.GetRoleManager().GetRoleByDataId(iDataId);
            if (role != null)
                role.m_team = team;
        }
    }
	
	/// <summary>
	/// Same three-step fallback as GetRolePosition, but by slot index 0–2. On a cache hit the live
	/// position is also written back into the member role. Returns false only for an out-of-range
	/// index or an empty slot.
	/// </summary>
	public bool GetRolePositionIndex(int iIndex, out Vector3 pos)
	{
		if (iIndex < 0 || iIndex >= 3)
		{
			pos = Vector3.zero;
			return false;
		}
		IcRole role = m_role[iIndex];
		if(role != null)
        {
			int dataId = role.m_iDataId;
      		Transform trans;
        	if (mDataIdToTrans.TryGetValue(dataId, out trans))
        	{
            	if (trans != null)
            	{
                	pos = trans.position;
					role.SetPosition(pos);
                	return true;
            	}
            	mDataIdToTrans.Remove(dataId);
        	}
        	IcRole role2 = CGameWorld.GetRoleManager().GetRoleByDataId(dataId);
        	if (role2 != null && role2.IsExist())
        	{
            	trans = role2.GetGameObject().transform;
            	mDataIdToTrans.Add(dataId, trans);
            	pos = trans.position;
            	return true;
        	}
			pos = role.GetPosition();
        	return true;
		}
		pos = Vector3.zero;
        return false;
	}
	
    /// <summary>
    /// Order: cached Transform, then a live role from the role manager (its Transform is cached for
    /// the next call), then the position stored on the team member. Returns false with Vector3.zero
    /// when the id is found nowhere.
    /// </summary>
    public bool GetRolePosition(int iDataId,out Vector3 pos)
    {
        Transform trans;
        if (mDataIdToTrans.TryGetValue(iDataId, out trans))
        {
            if (trans != null)
            {
                pos = trans.position;
                return true;
            }
            mDataIdToTrans.Remove(iDataId);
        }
        IcRole role = CGameWorld.GetRoleManager().GetRoleByDataId(iDataId);
        if (role != null && role.IsExist())
        {
            trans = role.GetGameObject().transform;
            mDataIdToTrans.Add(iDataId, trans);
            pos = trans.position;
            return true;
        }

        role = GetAvatarRole(iDataId);
        if (role != null)
        {
            pos = role.GetPosition();
            return true;
        }
        pos = Vector3.zero;
        return false;
    }
}
