/*
 * Decides which surrounding roles are shown according to filterMask, and keeps a dictionary per
 * kind of the roles it enabled. PerformFilter clears those dictionaries and sorts the scene roles
 * by XZ distance to the fight role. It then feeds each role to FilterRole, so under a player cap
 * the nearest players take the slots. IsRoleVisible and Remove read and update the same
 * dictionaries. NPCs and monsters are keyed by m_iHandleId and players by m_iDataId. Initialize
 * must run before instance is anything but null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IcSurroundProcessor
{
    /// <summary>
    /// For NPCs and monsters, a set bit hides that kind. For players, FilterPlayer turns on a cap
    /// of playerCount shown players.
    /// </summary>
    public const int FilterNpc = (1 << 0);
    public const int FilterPlayer = (1 << 1);
    public const int FilterMonster = (1 << 2);

    static IcSurroundProcessor mInstance;

    Dictionary<long, IcRole> m_visibleNPC = new Dictionary<long, IcRole>();
    Dictionary<long, IcRole> m_visibleMonster = new Dictionary<long, IcRole>();
    Dictionary<long, IcRole> m_visiblePlayer = new Dictionary<long, IcRole>();
    
    public static IcSurroundProcessor instance
    {
        get { return mInstance; }
    }

    public static void Initialize()
    {
        mInstance = new IcSurroundProcessor();
    }

    public uint playerCount
    {
        get;
        set;
    }

    public int filterMask
    {
        get;
        set;
    }

    public void Clear()
    {
        m_visibleMonster.Clear();
        m_visibleNPC.Clear();
        m_visiblePlayer.Clear();
    }

    public void PerformFilter()
    {
        Clear();
        List<IcRole> roleList = CGameWorld.GetRoleManager().GetSceneRole(true);
        if (roleList != null && roleList.Count > 0)
        {
            
            IcRole fightRole__ = CGameWorld.FightRole();
            if (fightRole__ != null)
            {
                Vector3 playerPos = fightRole__.GetPosition();
                // Sorted ascending by squared XZ distance. Without a fight role, the list stays in
                // the role manager's order.
                roleList.Sort((left, right) =>
                {
                    float distance1 = IcMathUtil.SqrMagnitudeXZ(left.GetPosition(), playerPos);
                    float distance2 = IcMathUtil.SqrMagnitudeXZ(right.GetPosition(), playerPos);
                    return distance1 > distance2 ? 1 : (distance1 < distance2 ? -1 : 0);

                });
            }
            for (int i = 0; i < roleList.Count; ++i)
            {
                IcRole role = roleList[i];

                FilterRole(role);
            }
        }
    }

    public void FilterRole(IcRole pRole)
    {
        // The main role is never filtered.
        if (pRole == null || pRole == CGameWorld.MainRole())
        {
            return;
        }

        if (pRole.GetPlayerType() == ERoleType.EROLE_NPC)
        {
            if (CUtil.IsBitSet(filterMask, FilterNpc))
            {
                // hide
                pRole.Disable();
                m_visibleNPC.Remove(pRole.m_iHandleId);
            }
            else
            {
                // show
                if (!m_visibleNPC.ContainsKey(pRole.m_iHandleId))
                {
                    m_visibleNPC.Add(pRole.m_iHandleId, pRole);
                }
                pRole.Enable();
            }
        }
        else if (pRole.IsMonster(true))
        {
            if (CUtil.IsBitSet(filterMask, FilterMonster))
            {
                // hide
                pRole.Disable();
                m_visibleMonster.Remove(pRole.m_iHandleId);
            }
            else
            {
                // show
                if (!m_visibleMonster.ContainsKey(pRole.m_iHandleId))
                {
                    m_visibleMonster.Add(pRole.m_iHandleId, pRole);
                }
                pRole.Enable();
            }
        }
        else if (pRole.GetPlayerType() == ERoleType.EROLE_PLAYER && pRole != CGameWorld.FightRole())
        {
            bool flag = false;

            if (CGameWorld.IsGameOnline() && CUtil.IsBitSet(filterMask, FilterPlayer))
            {
                // Example with playerCount 2: the first two unrecorded players get recorded and
                // enabled. A third unrecorded player is disabled. A player already recorded when
                // the cap is reached is left as it is.
                if (m_visiblePlayer.Count >= playerCount)
                {
                    if (!m_visiblePlayer.ContainsKey(pRole.m_iDataId))
                    {
                        pRole.Disable();

                    }
                }
                else
                {
                    flag = true;
                }
            }

            if (flag)
            {
                // show
                if (!m_visiblePlayer.ContainsKey(pRole.m_iDataId))
                {
                    m_visiblePlayer.Add(pRole.m_iDataId, pRole);
                }
                pRole.Enable();
            }
        }

    }

    public bool IsRoleVisible(IcRole pRole)
    {
        if (pRole == null)
        {
            return false;
        }

        if (pRole.GetPlayerType() == ERoleType.EROLE_NPC)
        {
            return m_visibleNPC.ContainsKey(pRole.m_iHandleId);
        }
        else if (pRole.GetPlayerType() == ERoleType.EROLE_PLAYER)
        {
            // Offline, players always count as not visible.
            return CGameWorld.IsGameOnline() && m_visiblePlayer.ContainsKey(pRole.m_iDataId);
        }
        else if (pRole.IsMonster(true))
        {
            return m_visibleMonster.ContainsKey(pRole.m_iHandleId);
        }

        return false;
    }

    /// <summary>
    /// Drops the role from its dictionary without enabling or disabling it.
    /// </summary>
    public void Remove(IcRole pRole)
    {
        if (pRole == null)
        {
            return;
        }
        if (pRole.GetPlayerType() == ERoleType.EROLE_NPC)
        {
            m_visibleNPC.Remove(pRole.m_iHandleId);
        }
        else if (pRole.GetPlayerType() == ERoleType.EROLE_PLAYER)
        {
            m_visiblePlayer.Remove(pRole.m_iDataId);
        }
        else if (pRole.IsMonster(true))
        {
            m_visibleMonster.Remove(pRole.m_iHandleId);
        }
    }

    public void OnSceneDestroy()
    {
        Clear();
    }


}
