/*
 * Holds configuration records for maps, dungeons, world bosses, team battles, star objectives and
 * the courage adventure. Most of these are plain serializable field holders. IcMapSetting adds
 * lazily cached views of its name and description, and classifies a map by checking its type,
 * subtype and a bit-flag field. stStarEvent builds an objective's display text from a format
 * string, using the owning map's name or a creature looked up through the role manager. The
 * remaining classes hold the data for one table row each, with small helpers for level bands, time
 * windows and chat packets.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

#region Map相关信息
//地图数据
[Serializable]
public class IcMapSetting
{
    public int id; // Map ID
    public string name; // 地图的名字
    /// <summary>
    /// Cache for trimName; it stays null until the first read that finds a non-empty name.
    /// </summary>
    private string mTrimName;

    public eMapType mapType; //地图类型
    public eMapTypeSub subType; //地图子类型

    public int dungeonId; // 副本ID
    public eDungeonDifficulty dungeonDifficulty; //副本难度

    /// <summary>
    /// Bit flags; IsStateAttr and IsDynamicLvl test them with a bitwise AND.
    /// </summary>
    public long stateAttr;
    public string display;
    public int weather;

    public string path;
    public string streamedPath;
    public string fileName;
    public string sceneMusic;

    public int intoLvl; // 进入地图需要的最低等级
    public int recomFight; // 副本推荐战力
    public int exhaustion; // 每日副本消耗体力
    public int limitTime; // 进入副本时间限制 - 小时
    public int limitNum; // 副本挑战次数限制

    public int m_awardExp; // 打开后奖励玩家的经验
    public int m_awardMoney; // 打开后奖励玩家的金钱

    //地图目标
    public int[] m_awardItemId = new int[4];

    /// <summary>
    /// The three slots start as null references until they are filled.
    /// </summary>
    public stStarEvent[] m_pStarEvent = new stStarEvent[3];

    public int randomTypeId; // 随机地图类型 - 幻境，遭遇战
    public int randomCount; // 随机地图总数 - 遭遇战
    public string mapDesc; // 副本描述
    public bool bAccount = false;

    /// <summary>
    /// Returns the name cut at the first '(', full-width '（', space or full-width space, so "Forest
    /// (Hard)" gives "Forest". The result is cached after the first computation, so a later change
    /// to name is not reflected. An empty or null name returns null and is rechecked on each read.
    /// </summary>
    public string trimName
    {
        get
        {
            if ( mTrimName == null && string.IsNullOrEmpty( name ) == false )
            {
                mTrimName = name;
                char[] splitStr = { '(', '（', ' ', '　' };
                int index = name.IndexOfAny( splitStr );
                if ( index >= 0 )
                {
                    mTrimName = name.Remove( index );
                }
            }
            return mTrimName;
        }
    }

    private string[] mSplitDesc;
    /// <summary>
    /// Splits mapDesc on '@' once and caches the pieces, so "a@b" gives {"a", "b"}; an empty or
    /// null mapDesc yields null.
    /// </summary>
    public string[] SplitDesc
    {
        get
        {
            if ( mSplitDesc == null && string.IsNullOrEmpty( mapDesc ) == false )
            {
                char[] splitStr = { '@' };
                mSplitDesc = mapDesc.Split( splitStr );
            }
            return mSplitDesc;
        }
    }

    // 主角出生点
    public int bornPointX;
    public int bornPointY;
    public float bornRotation;
    public int dynamicLvlDiff;

    /// <summary>
    /// True when any bit of v is also set in stateAttr; with stateAttr 6 and v 4, 6 &amp; 4 = 4,
    /// which is non-zero, so the result is true.
    /// </summary>
    public bool IsStateAttr( long v )
    {
        long r = (v & stateAttr);
        return (r == 0) ? false : true;
    }

    public bool IsDynamicLvl()
    {
        // Needs both the 4L flag and the plain dungeon type; a team dungeon with the same flag
        // returns false.
        if ( IsStateAttr( 4L ) && mapType == eMapType.eMapType_dungeon )
        {
            return true;
        }
        return false;
    }

    public bool IsYuanZhengMap()
    {
        if ( mapType == eMapType.eMapType_dungeon && subType == eMapTypeSub.eMapTypeSub_YuanZheng )
        {
            return true;
        }
        return false;
    }

    public bool IsDungeonMap()
    {
        if ( mapType == eMapType.eMapType_dungeon && subType == eMapTypeSub.eMapTypeSub_Dungeon )
        {
            return true;
        }
        return false;
    }

    public bool IsShiLianMap()
    {
        if ( mapType == eMapType.eMapType_dungeon && subType == eMapTypeSub.eMapTypeSub_ShiLian )
        {
            return true;
        }
        return false;
    }

    public bool IsMoWangBoxMap()
    {
        if ( mapType == eMapType.eMapType_dungeon && subType == eMapTypeSub.eMapTypeSub_Box )
        {
            return true;
        }
        return false;
    }
    public bool IsGuildMap()
    {
        if ( mapType == eMapType.eMapType_dungeon && subType == eMapTypeSub.eMapTypeSub_Guild )
        {
            return true;
        }
        return false;
    }

    public bool IsSkillShowMap()
    {
        if ( mapType == eMapType.eMapType_dungeon && subType == eMapTypeSub.eMapTypeSub_SkillShow )
        {
            return true;
        }
        return false;
    }
    public bool IsTaskMap()
    {
        // Unlike the sibling checks, this one matches the team-dungeon map type rather than the
        // plain dungeon type.
        if ( mapType == eMapType.eMapType_dungeon_team && subType == eMapTypeSub.eMapTypeSub_FuMuo )
        {
            return true;
        }
        return false;
    }
    public bool IsChallengeMap()
    {
        if ( mapType == eMapType.eMapType_dungeon && subType == eMapTypeSub.eMapTypeSub_Challenge )
        {
            return true;
        }
        return false;
    }
    public bool IsCourageSeaMap()
    {
        if ( mapType == eMapType.eMapType_dungeon && subType == eMapTypeSub.eMapTypeSub_CourageSea )
        {
            return true;
        }
        return false;
    }
}

[Serializable]
public class IcDungeonInfo
{
    public int id;

    public string name;

    public string description;

    public float posX;
    public float posY;

    // 无限循环模式
    public int[] maps = new int[3];
}
[Serializable]
public class CBigBossBaseInfo
{
    public int m_iId;
    public string m_name = string.Empty;
    public int m_iMapId;
    public EBigBossType m_iStyle;
    public int m_iFbLvl;
}
public class CBigBossBaseInfoWorldTeam
{
    public CBigBossBaseInfo m_pInfo;
    public int m_iFriendId;
    /// <summary>
    /// Appends the link type as a byte, the boss id as a 16-bit value and the friend id as an int,
    /// in that order, so a reader must consume the fields in the same sequence; m_pInfo must be set
    /// before calling.
    /// </summary>
    public void WriteChatInfo( CG_CmdPacket pPacket )
    {
        pPacket.WriteByte( (sbyte)eLinkTp.eLinkTp_WorldTeam );
        pPacket.WriteShort( (short)m_pInfo.m_iId );
        pPacket.WriteInt( m_iFriendId );
    }
}

[Serializable]
public class stTuanZhanInfo
{
    public int iId;
    public string name;
    public bool bPk;
    public int iMaxRole;
    public int iBeginTime;
    public int iEndTime;
    public int[] iBrithX = new int[2];
    public int[] iBrithY = new int[2];
    public int[] iMinLvl = new int[3];
    public int[] iMaxLvl = new int[3];
    public IcMapSetting[] mapSetting = new IcMapSetting[3];
    /// <summary>
    /// Returns the first of the three inclusive level bands containing iMyLvl, or -1 when none
    /// matches. With min {1,30,60} and max {29,59,99}, level 45 returns 1; if bands overlap, the
    /// earlier one wins.
    /// </summary>
    public int GetIndex( int iMyLvl )
    {
        for ( int i = 0; i < 3; i++ )
        {
            if ( iMyLvl >= iMinLvl[i] && iMyLvl <= iMaxLvl[i] )
            {
                return i;
            }
        }
        return -1;
    }
    public bool CheckInTime()
    {
        // Encodes local clock time as HHMM, so 14:05 becomes 1405, and accepts it when it lies
        // between iBeginTime and iEndTime, both ends included. Because both bounds are compared
        // directly, a window whose begin exceeds its end never matches.
        DateTime time = DateTime.Now;
        int tTime = time.Hour * 100 + time.Minute;
        if ( tTime < iBeginTime || tTime > iEndTime )
        {
            return false;
        }
        return true;
    }
}


[Serializable]
public class stStarEvent
{
    public int m_iId;
    public string m_strName = string.Empty;
    public int m_iDefault;
    public int m_iValue1;
    public int m_iValue2;
    public string m_strFormatName = string.Empty;
    public eStarEventType m_eType = eStarEventType.EventMax;

    /// <summary>
    /// With no map, the raw name is returned. Otherwise m_strFormatName is filled according to the
    /// event type. Lookups that find no creature, and unlisted types, keep m_strName.
    /// </summary>
    public string GetName( IcMapSetting pMap )
    {
        if ( pMap == null )
            return m_strName;

        string strName = m_strName;
        switch ( m_eType )
        {
            case eStarEventType.EventPassMap:
                strName = string.Format( m_strFormatName, pMap.name );
                break;
            case eStarEventType.EventKillMonster:
            case eStarEventType.EventKillBox:
                // Resolves the creature template by m_iValue1 so the objective shows the
                // creature's display name.
                IcRoleInfo pMonster = CGameWorld.GetRoleManager().FindCreatureTP( m_iValue1 );
                if ( pMonster != null )
                {
                    strName = string.Format( m_strFormatName, pMonster.GetName() );
                }
                break;
            case eStarEventType.EventHeroDead:
                strName = string.Format( m_strFormatName, m_iValue1 );
                break;
            case eStarEventType.EventJiGuanDamage:
                strName = string.Format( m_strFormatName, m_iValue1 );
                break;
            case eStarEventType.EventNpc:
                IcRoleInfo pNpc = CGameWorld.GetRoleManager().FindCreatureTP( m_iValue1 );
                if ( pNpc != null )
                {
                    // NPC objectives take two placeholders: the NPC's name and m_iValue2.
                    strName = string.Format( m_strFormatName, pNpc.GetName(), m_iValue2 );
                }
                break;
            case eStarEventType.EventHeroZhen:
                IcRoleInfo pRole = CGameWorld.GetRoleManager().FindCreatureTP( m_iValue1 );
                if ( pRole != null )
                {
                    strName = string.Format( m_strFormatName, pRole.GetName() );
                }
                break;
            case eStarEventType.EventPlayerHp:
                // Player HP objectives format with m_iValue2, not m_iValue1.
                strName = string.Format( m_strFormatName, m_iValue2 );
                break;
            case eStarEventType.EventFriend:
            case eStarEventType.EventNoFriend:
                // Friend conditions use the format string as-is, with no placeholders filled.
                strName = m_strFormatName;
                break;
            case eStarEventType.EventUseHero:
                // m_iValue1 is cast to a fight position, and the label CRoleDefine.GetHeroHor
                // returns for it fills the placeholder.
                strName = string.Format( m_strFormatName, CRoleDefine.GetHeroHor( (eFightPosition)m_iValue1 ) );
                break;
            case eStarEventType.EventBossTime:
                IcRoleInfo pBoss = CGameWorld.GetRoleManager().FindCreatureTP( m_iValue1 );
                if ( pBoss != null )
                {
                    strName = string.Format( m_strFormatName, pBoss.GetName(), m_iValue2 );
                }
                break;
            default: break;
        }

        return strName;
    }
}

#endregion

#region 勇气大冒险
public class stCourageInfo
{
    public int m_iId;
    public int m_iOpenLvl;
    public int m_iMapId;
    /// <summary>
    /// Defaults to the origin until a position is assigned.
    /// </summary>
    public Vector3 m_iPosition = new Vector3(0.0f,0.0f,0.0f);
    public int[] m_iAwardType = new int[ 4 ];
    public int[] m_iAwardValue = new int[4];
    public int[] m_iMonsterId = new int[4];
}
#endregion
