/*
 * Servant role that picks skills for its AI and reacts to its own death and resurrection.
 * SortActiveSkill packs up to three usable active skills into activeSkill and counts the cure
 * skills. SelectSkillByAI tries one active slot per call and falls back to ordinary skills, with
 * three cursors kept between calls so that successive calls rotate through the slots. OnPreDead
 * decides whether the fight is lost and updates dungeon events and UI. OnDead routes the death by
 * map type or switches the fight servant, and OnResurrect notifies the server or returns to the
 * city depending on map and online state.
 */
using UnityEngine;

/// <summary>
/// Ic servant.
/// 先不考虑宠物被攻击的情况
/// </summary>
public class IcServant : IcRole
{
    /// <summary>
    /// Next active slot to try; it is wrapped to 0..2 before each read, so each SelectActiveSkill
    /// call checks exactly one slot.
    /// </summary>
    private int m_curActiveSkillIdx;  //控制间歇性释放技能
	/// <summary>
	/// Separate rotating cursor over the same activeSkill array, used only by SelectCureSkill.
	/// </summary>
	private int m_curCureSkillIdx;
	
    public override void SortActiveSkill()
	{
		if(m_pSkillpack == null)
		{
			// With no skill pack, every slot is cleared and the cure count reset, so both
			// selectors return null.
			System.Array.Clear(activeSkill, 0, 3);
			m_cureActiveSKill = 0;
			return;
		}

		// idx is the next free slot, so valid skills are packed to the front. Slot i is nulled
		// before its skill is placed at idx, which is at most i, so slots after the last valid
		// skill end up null. E.g. with slot 0 invalid and slots 1 and 2 valid, the array becomes
		// [s1, s2, null] before sorting.
		int idx = 0;
		for(int i = 0; i < 3; i++)
		{
			activeSkill[i] = null;
            if (GetActiveSkill(i) > 0)
            {
                CBaseSkill pSkill = m_pSkillpack.FindSkill(GetActiveSkill(i));
                if (pSkill != null)
                {
                    // 技能0级在动态加载技能时已经判定，此处不再验证0级技能
                    if (pSkill.m_iLevel < 1)
                    {
                        continue;
                    }

                    // Skills flagged as accepted only for monsters are never placed in a servant's
                    // active slots.
                    if (CUtil.IsBitSet(pSkill.GetSkillInfo().m_nAcceptState, (long)eAcceptSate.eAcceptSate_Only_Monster))
                    {
                        continue;
                    }

                    activeSkill[idx] = pSkill;
                    ++idx;
                    if (pSkill.IsCure())
                    {
                        ++m_cureActiveSKill;
                    }
                }
            }
		}
		
		// The final slot order after packing comes from CompByCoolDown.
		System.Array.Sort(activeSkill, new CompByCoolDown());
	}
	
	// 获取主动技能
    public override CBaseSkill SelectActiveSkill()
	{
        // 控制级次
        m_curActiveSkillIdx %= 3;
        // Reads the current slot and advances the cursor; e.g. a cursor at 2 reads slot 2, and the
        // next call wraps to slot 0. The skill is returned only when it is not pure cure and
        // GetCoolDownState returns false. Otherwise the result is null, even if another slot would
        // qualify.
        CBaseSkill pActiveSkill = activeSkill[m_curActiveSkillIdx++];
        float BaseCooldown = 0f;
        float currentCooldown = 0f;
        if (pActiveSkill != null && !pActiveSkill.IsPureCure() && !pActiveSkill.GetCoolDownState(out BaseCooldown, out currentCooldown))
		{
			return pActiveSkill;
		}
		
		return null;
	}
	
    public override CBaseSkill SelectCureSkill()
	{
		// m_cureActiveSKill counts the cure skills found by SortActiveSkill; zero skips the slot
		// check.
		if(m_cureActiveSKill == 0)
		{
			return null;
		}
		
        // 控制级次
        m_curCureSkillIdx %= 3;
		
        // Same one-slot-per-call rotation as SelectActiveSkill, but only cure skills are accepted.
        CBaseSkill pCureSkill = activeSkill[m_curCureSkillIdx++];
        float BaseCooldown = 0f;
        float currentCooldown = 0f;
        if (pCureSkill != null && pCureSkill.IsCure() && !pCureSkill.GetCoolDownState(out BaseCooldown, out currentCooldown))
		{
			return pCureSkill;
		}

        return null;
	}

    // 顺序技能查找与使用
	private CBaseSkill SelectOrdinarySkill()
	{
		CBaseSkill skill = null;
        // 查找可以使用的普通技能
		for(int i = 0; i < 3; i++)
		{
            // curSearchIndex advances after every slot examined, so the next call resumes after
            // the last slot checked; e.g. starting at 1 the order is 1, 2, 0. If no slot yields a
            // non-pure-cure skill, the last FindSkill result is returned.
            int curSkillId = GetOrdinarySkill(curSearchIndex);
            curSearchIndex = ++curSearchIndex % 3;
			if(curSkillId < 1)
			{
				continue;
			}
			
			// Uses m_pSkillpack without a null check; SelectSkillByAI checks it before calling.
			skill = m_pSkillpack.FindSkill(curSkillId);
			if(skill != null && !skill.IsPureCure())
			{
				// 暂时返回第一个找到的技能
				break;
			}		
		}

		return skill;
	}

    private int curSearchIndex;
    /// <summary>
    /// 查找角色对应的技能：优先主动技能，再按顺序选择普通技能
    /// </summary>
    /// <returns>The skill by AI.</returns>
    public override CBaseSkill SelectSkillByAI()
    {
        CBaseSkill skill = null;
        // Without a skill pack neither selector runs and null is returned.
        if (m_pSkillpack != null)
        {
            // 1. 查找可以使用的主动技能
            skill = SelectActiveSkill();

            // 有主动技能则使用主动技能
            if (skill != null)
            {
                return skill;
            }

            //  2. 在没主动技能时按顺序使用普通技能
            skill = SelectOrdinarySkill();
        }

        return skill;
    }

    public override void OnPreDead()
    {
        base.OnPreDead();

        // The fight counts as lost when the main role has no living fight servant while monsters
        // remain, or when the born servant dies on the born map.
        bool bGameOver = false;
        if (!CGameWorld.MainRole().IsHaveFightServantAlive() && (true == CGameWorld.GetMap().IsHaveMonsterAlive()))
        {  
            bGameOver = true;
        }

        if (CGameWorld.MainRole().IsBornServant(this))
        {
            if (true == CGameWorld.IsGameOnline())
            {
                // When the born servant dies online in a client dungeon, except arena and
                // arena-tower maps, the map is flagged to show the reconnect-waiting UI.
                if ((null != CGameWorld.GetMap()) && (true == CGameWorld.GetMap().IsClientDungeonMap()) && (false == CGameWorld.GetMap().IsArenaMap()) && (false == CGameWorld.GetMap().IsArenaTowerMap()))
                {
                    CGameWorld.GetMap().m_bShowReconnectWaitingUI = true;
                }
            }

            //显示死亡Debug Tip
            if (m_killedBy != null)
            {
                string strTip = string.Format(Language.Get("KilledByTip"), GetName(), m_killedBy.GetName());
                IcMessageQueue.PushMessage(strTip);
            }			

            if (CGameWorld.GetMap().IsBornMap())
            {
                bGameOver = true;
            }
        }

        if (null != CGameWorld.GetMap())
        {
            if (CGameWorld.GetMap().IsClientDungeonMap())
            {
                // Star events fire only for servants that the main role owns, matched by data id.
                if (null != CGameWorld.MainRole().GetServantByDataId(m_iDataId))
                {
                    CGameWorld.GetMap().DoStarEvent(eStarEventType.EventHeroDead, 0, 0);

                    CGameWorld.GetMap().DoStarEvent(eStarEventType.EventPlayerHp, 0, 0);
                }

                // 存在仙人复活技能释放不能释放情况，此时，宠物状态为死亡仍能进行模拟自动战斗释放技能（此时为客户端假象）
                if (this == CGameWorld.FightRole() && !CanReliveViaSkill())
                {
                    // If another fight servant is alive, the fight UI button at its index is
                    // triggered.
                    IcRole role = CGameWorld.MainRole().GetAliveFightServant();
                    if (null != role)
                    {
                        int idx = 0;
                        if (true == CGameWorld.MainRole().GetFightServantIndex(role, out idx))
                        {
                            IcFightUIMessage iCFightUIMessage = IcCommonUIManager.Instance.FightUIMessageManage;
                            if (null != iCFightUIMessage)
                            {
                                iCFightUIMessage.TriggerServantButton(idx);
                            }
                        }
                    }
                }
            }
        }   
        
        // Arena maps and offline play never show the defeat window here.
        if (bGameOver && null != CGameWorld.GetMap() && false == CGameWorld.GetMap().IsArenaMap() && true == CGameWorld.IsGameOnline())
        {			
            //游戏结束，显示游戏失败ui
            // 副本中非竞技场非比武场的战斗结束设置游戏失败
            IcCommonUIManager.Instance.IsWin = false;
            IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        }
    }

    public override void OnDead()
    {
		// 只是释放死亡技能进行复活
		if(CanReliveViaSkill())
		{
			// When a relive skill is available, base.OnDead and all map handling below are
			// skipped.
			return;
		}

        base.OnDead();

        CBaseMap currentMap = CGameWorld.GetMap();
        if (null == currentMap)
        {
            return;
        }

        // Each special map type hands the death to its own manager and returns, so the
        // born-servant handling below runs only on other maps.
        if (currentMap.IsArenaMap() || currentMap.IsGuildLuanZhanMap())
        {
            CGameWorld.GetArenaDataManage().OnBattleRoleDead();
            return;
        }

        if (currentMap.IsChallengeMap())
        {
            CGameWorld.GetChallengeManage().OnBattleRoleDead(m_iDataId);
            return;
        }

        if (currentMap.IsArenaTowerMap())
        {
            IcArenaTower.Instance.OnBattleRoleDead();
            return;
        }
        else if (currentMap.IsYuanZhengOrShiLianMap())
        {
            // Only the death of the current fight role matters here. The next living fight servant
            // takes over, and when none is left YuanZhengEnd or ShiLianEnd is called with false.
            if (m_iDataId == CGameWorld.FightRole().m_iDataId)
            {
                IcRole role = CGameWorld.MainRole().GetAliveFightServant();
                if (null != role)
                {
                    CGameWorld.SetFightRole(role, true);
                }
                else
                {
                    if (true == currentMap.IsYuanZhengMap())
                    {
                        currentMap.YuanZhengEnd(false);
                    }
                    else
                    {
                        currentMap.ShiLianEnd(false);
                    }
                }
            }
            return;
        }

        if (CGameWorld.MainRole().IsBornServant(this))
        {
            if (currentMap.IsNormalClientDungeonMap())
            {
                // The main role's death in a dungeon offers revival (the resurrect panel).
                IcCommonUIManager.Instance.ShowResurrePanel();
            }
            else if (currentMap.IsWorldBossMap() || currentMap.IsTaskMap())
            {
                /*
                NPC前副本内挂机时，需要通过当前NPC信息来实现挂机逻辑，操纵角色移动和释放技能，当角色死亡时
                需要停止挂机，这里要注意这部分逻辑不要与世界BOSS副本内挂机逻辑有冲突
                */
                IcFightUIMessage fightUIMsg = IcCommonUIManager.Instance.FightUIMessageManage;
                if (null != fightUIMsg)
                {
                    fightUIMsg.SetAutoFight(false);
                }
            }
        }
        else
        {
            // A non-born servant's death hands control back to the born servant, online through a
            // server request and offline by setting the fight role directly; either way
            // m_bSwitchHeroByDead is set.
            if (true == CGameWorld.IsGameOnline())
            {
                IcRole bornServant = CGameWorld.MainRole().GetBornServant();
                if (null != bornServant)
                {
                    CGameWorld.GetRoleManager().SendChangeFightServant(bornServant.m_iDataId);
                }
                else
                {
                    IcLog.LogWarning("IcServant OnDead, BornServant is null.");
                }
            }
            else
            {
                CGameWorld.SetFightRole(CGameWorld.MainRole().GetBornServant(), true);
            }
            CGameWorld.GetGameHandler().m_bSwitchHeroByDead = true; 
        }
    }

    public override void OnResurrect(int type)
    {
        base.OnResurrect(type);

        if (CGameWorld.MainRole().IsBornServant(this))
        {
            if (true == CGameWorld.IsGameOnline())
            {
                // Online maps other than client dungeons report the resurrection to the server.
                // The flag is 1 for type 1, which also caches the dead scene id, and 0 for any
                // other type.
                if (null != CGameWorld.GetMap() && false == CGameWorld.GetMap().IsClientDungeonMap())
                {
                    CNet net = CGameWorld.GetApp().MapNet;
                    if (null != net)
                    {
                        CG_CmdPacket packet = net.BeginWrite();
                        if (null != packet)
                        {
                            sbyte flag = 0;
                            if (1 == type)
                            {
                                flag = 1;
                                CGameWorld.MainRole().CacheDeadSceneId();
                            }
                            packet.WriteShort(1019);
                            packet.WriteByte(flag);
                            net.Send(packet);
                        }
                    }
                }
                else
                {
                    // In client dungeons, and offline, type 0 returns to the city and type 1 revives
                    // in place, without telling the server.
                    if (0 == type)
                    {
                        CGameWorld.GetSceneManager().ReturnToCity();
                    }
                    else
                    {
                        CGameWorld.MainRole().ResurrectAll();
                    }
                }
            }
            else
            {
                // Offline, only type 0 does anything (return to city); other types leave the scene
                // as it is.
                if (0 == type)
                {
                    CGameWorld.GetSceneManager().ReturnToCity();
                }
            }
        }
        else
        {
            if (true == CGameWorld.IsGameOnline())
            {
                // Non-born servants send nothing on server maps; elsewhere online, only type 0
                // returns to the city, and offline nothing happens.
                if (null != CGameWorld.GetMap() && false == CGameWorld.GetMap().IsClientDungeonMap())
                {

                }
                else
                {
                    if (0 == type)
                    {
                        CGameWorld.GetSceneManager().ReturnToCity();
                    }
                }
            }
        }

    }

    /// <summary>
    /// 使角色复活
    /// </summary>
    // 此处不要有逻辑
    public override void Resurrect()
    {
        base.Resurrect();
    }

    /// <summary>
    /// 加载后检查
    /// </summary>
    protected override void CheckAfterEntityLoaded()
    {
        //检查角色状态，排除浮空悬挂，增加凌空落下的动作的转换，协助表现
        for(var i = 0; i < 3; ++i)
        {
            // Each of the three ordinary slots is checked; empty ids and skills that are not found
            // are skipped.
            int skillId = GetOrdinarySkill(i);
            if(skillId < 1)
            {
                continue;
            }

            CBaseSkill skill = FindSkill(skillId);
            if(skill == null) 
            {
                continue;
            }

            // 如果不是受击后进行浮空状态，则判定对应技能的自身动作为，
            bool isStickHitUp = IsStateAttr((long)EAttributeType.EAttributeType_IsStickyHit);
            if(!isStickHitUp)
            {
                eAnimatorState skillstate = skill.GetActionState();
                if(!HasState(skillstate))
                {
                }
            }
        }
    }
}
