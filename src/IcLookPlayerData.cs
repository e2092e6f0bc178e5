/*
 * Builds a set of up to three roles from a packet for viewing another player, then shows the
 * "lookpanel" window after a short wait. LoadData releases the roles from any earlier load before
 * reading new ones. It sets the first role to show its equipment. It then starts a coroutine that
 * closes the wait state and opens the window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 角色属性数据
/// </summary>
public class IcLookPlayerData
{
    // 玩家列表
    List<IcRole> m_pPlayerList = new List<IcRole>();

    /// <summary>
    /// 构造函数
    /// </summary>
    public IcLookPlayerData()
    {

    }

    /// <summary>
    /// 数据
    /// </summary>
    public void LoadData( CG_CmdPacket pPacket )
    {
        Clear();

        int showId = pPacket.ReadInt();

        int iTypeId;
        IcRole pRole = null;
        short sPlayerTypeId = 0;

        // The packet holds three slots, each a short type id; the look item data follows only when
        // the id is positive, so slots with 0 or less read nothing more.
        for (int i = 0; i < 3; i++)
        {
            sPlayerTypeId = pPacket.ReadShort();

            if(sPlayerTypeId > 0)
            {
				iTypeId = sPlayerTypeId;

                // 创建玩家
                pRole = (IcRole)CGameWorld.GetRoleManager().CreateRole(iTypeId, 0, false);
                if (pRole != null)
                {
                    // 读取装备信息
                    pRole.ReadLookItem(pPacket);

                    // 加入列表
                    m_pPlayerList.Add(pRole);
                }
            }
        }

        // Only the first created role, not necessarily slot 0, shows its equipment.
        if (m_pPlayerList.Count > 0)
        {
            m_pPlayerList[0].SetRoleShowToEquip(true);
        }

        // 等待
		IcCoroutine waitCoroutine = new IcCoroutine(WaitSameTime(), true);
    }


    /// <summary>
    /// Waits 0.2 seconds before ending the look-player wait state and opening the window.
    /// </summary>
    IEnumerator WaitSameTime()
    {
        yield return new WaitForSeconds(0.2f);

        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLookPlayer);
        IcCommonUIManager.Instance.ShowWindow("lookpanel");
    }


    /// <summary>
    /// 获取玩家
    /// </summary>
    public List<IcRole> GetPlayerList()
    {
        // Returns the list itself, so changes made by the caller are seen here and are undone by
        // the next Clear.
        return m_pPlayerList;
    }

    /// <summary>
    /// 获取第一个
    /// </summary>
    public IcRole GetFirstRole()
    {
        if (m_pPlayerList.Count > 0)
        {
            return m_pPlayerList[0];
        }

        return null;
    }

    /// <summary>
    /// 查找
    /// </summary>
    public IcRole FindRole(int iTypeId)
    {
        // Returns the first role whose type id matches, skipping null entries, or null if none
        // does.
        for (int i = 0; i < m_pPlayerList.Count; i++)
        {
            if (m_pPlayerList[i] != null && m_pPlayerList[i].GetTypeId() == iTypeId)
            {
                return m_pPlayerList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// 清除
    /// </summary>
    public void Clear()
    {
        // Each role is deleted before the list is emptied, so roles from an earlier load are
        // released and not just dropped.
        for (int i = 0; i < m_pPlayerList.Count; i++)
        {
            if(m_pPlayerList[i] != null)
            {
                m_pPlayerList[i].Delete();
            }
        }

        m_pPlayerList.Clear();
    }
}
