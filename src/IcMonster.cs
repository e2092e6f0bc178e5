/*
 * Monster AI built on IcRole: it chooses skills and handles death. SelectSkillByAI first tries
 * skills triggered by HP thresholds, then falls back to RandomUseSkill. SelectCureSkill steps
 * through the usable skill list one entry per call. OnPreDead and OnDead do nothing for clones.
 * For monsters flagged slowMotion in their extra data, they record star events, focus the camera
 * or run a command, end client fights and send the kill with the star count. Other monsters in an
 * online multi-fight report their kill from OnPreDead.
 */
using UnityEngine;

/// <summary>
/// Battle Monster 等部分进入游戏后AI控制的npc
/// </summary>
// 怪物基类
public class IcMonster : IcRole
{
    /** 当前选择的治疗技能索引 */
    private int m_curCureSkillIdx;

	public override CBaseSkill SelectSkillByAI()
	{
        CBaseSkill skill = null;
        float cd = 0;
        float gcd = 0;

        // HP-triggered skills are only considered while the temporary HP attribute is below the
        // base HP attribute.
        if (GetTmpAttr((int)enumACTOR_ATTRIBUTE.ATTRIBUTE_HP) < GetAttr((int)enumACTOR_ATTRIBUTE.ATTRIBUTE_HP))
        {
            for (int i = 0; i < m_pHpTriggerSkill.Count; i++)
            {
                var hp = m_pHpTriggerSkill[i];
                if (hp.skill == null) continue;
                // Example: with max HP 1000 and hpRate 30, the entry qualifies once current HP is
                // at most 1000*30/100 = 300.
                if( GetAttr((int)enumACTOR_ATTRIBUTE.ATTRIBUTE_CUR_HP) <= GetAttr((int)enumACTOR_ATTRIBUTE.ATTRIBUTE_MAX_HP)*hp.hpRate/100)
                {
                    // Random.Range(0, 100) gives 0 to 99, so a triggerRate of 25 passes for 25 of
                    // the 100 values.
                    if (UnityEngine.Random.Range(0, 100) < hp.triggerRate)
                    {
                        bool bCD = hp.skill.GetCoolDownState(out cd, out gcd);
                        // A skill on cooldown lets the loop try the next entry.
                        if (bCD)
                            continue;
                        hp.skill.SetHost(this);
                        // After a skill passes the roll and is off cooldown, the loop stops
                        // whether or not TryUseSkill returns 0, so at most one HP skill is
                        // attempted per call.
                        if (hp.skill.TryUseSkill(false) == 0)
                        {
                            skill = hp.skill;
                            break;
                        }
                        else
                            break;
                    }
                }
            }
        }       
      
        if(skill==null)
        {
            skill = RandomUseSkill();
        }
		return skill;
	}

    public override CBaseSkill SelectCureSkill()
    {
        if (m_oUseSkill == null || m_oUseSkill.Count < 1)
            return null;
        float cd = 0;
        float gcd = 0;
        int count = m_oUseSkill.Count;
        // The modulo pulls the saved index back into range if the list has shrunk.
        m_curCureSkillIdx %= count;
        // The post-increment advances even when the chosen skill is rejected, so with 3 skills
        // successive calls test indices 0, 1, 2, 0.
        CBaseSkill skill = m_oUseSkill[m_curCureSkillIdx++];

        if (skill != null && skill.IsCure() && !skill.GetCoolDownState(out cd, out gcd))
            return skill;

        return null;
    }

    public override void OnPreDead()
    {
        if (GetPlayerType() == ERoleType.EROLE_CLONE)
        {
            /// 克隆怪死亡不发送到服务器
            return;
        }
        base.OnPreDead();
        CBaseMap map = CGameWorld.GetMap();
        // This condition means an online client dungeon that is not a Lou map; the same test is
        // repeated in OnDead.
        bool bMultiFight = CGameWorld.IsGameOnline() && (map != null) && map.IsClientDungeonMap() && !map.IsLouMap();
        bool slowMotion = m_extraData != null && m_extraData.GetInt("slowMotion") > 0;
        if (slowMotion)
        {
            if (!CGameWorld.MainRole().IsHaveFightServantAlive())
            {
                /// 伙伴都没出来...
                /// 老子不玩了！！
                return;
            }
            if (!map.ClientFight)
            {
                /// 每个BOSS只有一个
                /// 检查BOSS通关
                map.DoStarEvent(eStarEventType.EventBossTime, GetTypeId(), map.FightUseTime);
                /// 记录通关信息
                map.DoStarEvent(eStarEventType.EventPassMap, map.m_iId, 0);
                /// 记录主角血量
                map.DoStarEvent(eStarEventType.EventPlayerHp, CGameWorld.MainRole().GetMinHpRateByFightList(), 0);
                /// 记录最后被杀怪物                
                if (!map.IsHaveMonsterAlive())
                {
                    /// 最后一个怪物
                    map.DoStarEvent(eStarEventType.EventLastDead, 0, 0);
                }

                // A death command of 0 gives the boss camera focus; commands above 10000 run here,
                // and commands of 10000 or less, zero included, run at the end of OnDead.
                if (GetCommandOnDead() == 0)
                {
                    // Boss slow motion camera handle.
                    CGameWorld.GetSceneManager().CameraFocus(this, 0.3f, 8f, 1.0f, 2.0f, 1.0f);
                }
                else if (GetCommandOnDead() > 10000)
                {
                    IcCmdParser.instance.Excecute(GetCommandOnDead());
                }
            }

            if (bMultiFight)
            {
                /// 打开等待界面
                map.m_bShowReconnectWaitingUI = true;
                /// 怪物全灭
                map.MakeMonsterAllDead(true);
                /// 回收伙伴
                CGameWorld.MainRole().SetFightServantAutoFight(false);
            }
        }
        else if (bMultiFight && !map.ClientFight)
        {
            // Non-slowMotion monsters report their kill here, converting the position to server
            // coordinates and sending a star count of 0.
            int sx = 0;
            int sy = 0;
            Vector3 pos = GetPosition();
            CGameWorld.GetSceneManager().GetServerPosition(pos, out sx, out sy);
            CGameWorld.GetGameHandler().SendDungeonKillMonster(map.m_iId, m_iBornTypeId, sx, sy, 0);
            map.DoStarEvent(eStarEventType.EventKillMonster, GetTypeId(), 0);
            if (GetPlayerType() == ERoleType.EROLE_COLLECTION)
            {
                /// 杀死矿石,就像杀死怪物
                map.DoStarEvent(eStarEventType.EventKillBox, GetTypeId(), 0);
            }
        }
    }

    public override void OnDead()
    {
        if (GetPlayerType() == ERoleType.EROLE_CLONE)
        {
            /// 克隆怪死亡不发送到服务器
            return;
        }
        base.OnDead();
        bool slowMotion = m_extraData != null && m_extraData.GetInt("slowMotion") > 0;

        if (slowMotion)
        {
            CBaseMap map = CGameWorld.GetMap();
            if(CGameWorld.IsGameOnline() && (map != null) && map.IsClientDungeonMap() && !map.IsLouMap() && !map.ClientFight)
            {
                // SlowMotion monsters send their kill from OnDead, after OnPreDead has recorded
                // the star events, so the finished star count can go with it.
                sbyte starCount = map.GetFinishedStarEventNum();
                Vector3 pos = GetPosition();
                int sx = 0;
                int sy = 0;
                CGameWorld.GetSceneManager().GetServerPosition(pos, out sx, out sy);
                CGameWorld.GetGameHandler().SendDungeonKillMonster(map.m_iId, m_iBornTypeId, sx, sy, starCount);
            }
            // In a client fight the battle ends here: a ShiLian map ends its trial, a dungeon map
            // sends the win, and any other map returns to the city.
            if (map.ClientFight)
            {
                IcLog.Log ("client fight end !", null);
                if (map.IsShiLianMap())
                {
                    map.ShiLianEnd(true);
                }
                else if (map.IsDungeonMap())
                {
                    CGameWorld.MainRole().SendFightWinMijing();
                }
                else
                {
                    CGameWorld.GetSceneManager().ReturnToCity();
                }
            }
        }

        if (GetCommandOnDead() <= 10000)
        {
            IcCmdParser.instance.Excecute(GetCommandOnDead());
        }
    }
}
