/*
 * Decodes the server's combat packets and applies them to roles: skill use, buffs, HP changes,
 * revival, and roles entering or leaving view. It also builds the outgoing skill-use packet. Each
 * Recv method reads fields in a fixed order from a CG_CmdPacket, so every read must happen even
 * when its value is not used. The outgoing path runs UseSkill(int) and then
 * UseSkill(CBaseSkill...) and SendUseSkill. Each request starts with the short 1004 and the skill
 * id, and skill.UseSkill() runs only after net.Send succeeds. GetRole resolves the main role's id
 * to the fight role. SendUseSkill reverses that mapping when it writes target ids.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcFightManager
{
    #region all init
    //list init all
    public bool InitAll()
    {
        return true;
    }
    #endregion

    #region Update
    public void Update()
    {
    }
    #endregion
    #region p2p_network
    /// <summary>
    /// Handles a skill cast from the server. It reads a common header, then fields that depend on
    /// the skill's effect object, and fills an IcFightData that is passed to caster.ServerUseSkill.
    /// The self, team, pet and scene branches finish and return inside the switch. The enemy,
    /// center and single-friend branches fall through to the per-target list and the trailing
    /// end-position block.
    /// </summary>
    public void RecvUseSkill(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return;
        }
        // The header is read in this order: an int caster id, a short skill id and a byte skill
        // level.
        int targetID = pPacket.ReadInt(); //战斗角色的ID
        int skillId = pPacket.ReadShort();
        int skillLvl = pPacket.ReadByte();
        bool bJifa = false;
        // A negative skill id sets bJifa. Its absolute value is the real id, so -120 becomes skill
        // 120 with bJifa true.
        if (skillId < 0)
        {
            bJifa = true;
            skillId = -skillId;
        }
        // GetRole turns the main role's id into CGameWorld.FightRole(). A cast by the local player
        // therefore reaches the fight role object.
        IcRole caster = GetRole(targetID);
        if (caster == null)
        {
            return;
        }
        // The skill's effect object decides how the rest of the packet is laid out. If the skill
        // cannot be resolved, the remaining bytes are left unread and the cast is dropped.
        CBaseSkill recvSkill = GetRecvSkill(skillId, skillLvl, caster, bJifa);
        if (recvSkill == null || recvSkill.GetSkillInfo() == null)
        {
            return;
        }
        IcFightData fightData = new IcFightData();
        fightData.SetFightData(skillId, skillLvl);
        fightData.m_bJiFa = bJifa;
        fightData.m_casterId = caster.GetId();
        eEffectObject ceo = recvSkill.GetEffectObject();

        switch(ceo)
        {
            case eEffectObject.EFFECT_SELF:
            case eEffectObject.EFFECT_TEAM:
                {
                    // Self and team skills carry one int state attribute and no target list.
                    int roleStateAttr = pPacket.ReadInt();
                    fightData.m_roleStateAttr = roleStateAttr;
                    // Only a self skill whose GetEndDo() is 2 also carries the end-position block.
                    // Team skills never read it.
                    if(ceo == eEffectObject.EFFECT_SELF && recvSkill.GetEndDo() == 2)
                    {
                        RecvUseSkillEndPos(pPacket, fightData);
                    }
                    caster.ServerUseSkill(recvSkill, fightData);
                    return;
                }
            // These three cases leave the switch, so the target count and target entries below are
            // read only for them.
            case eEffectObject.EFFECT_ENEMY:
            case eEffectObject.EFFECT_CENTER:
            case eEffectObject.EFFECT_SINGLE_FRIEND:
                {
                }
                break;
            case eEffectObject.EFFECT_PET:
                {
                    // The summon role id is stored on the caster before the skill runs.
                    // RecvBeginSee later compares incoming role ids with it to create the role as
                    // a pet.
                    caster.m_serverSummonRoleId = pPacket.ReadInt();
                    caster.ServerUseSkill(recvSkill, fightData);
                    return;
                }
            case eEffectObject.EFFECT_SCENE:
                {
                    // Both coordinates are always read to consume them. They only become an end
                    // displacement when GetEndDo() is 1.
                    int tX = pPacket.ReadShort();
                    int tY = pPacket.ReadShort();
                    //单体冲锋
                    if (recvSkill.GetEndDo() == 1)
                    {
                        fightData.m_bDoEndDisplacement = true;
                        fightData.m_casterEndPosition = CGameWorld.GetSceneManager().GetPosition(tX, tY);
                    }
                    caster.ServerUseSkill(recvSkill, fightData);
                    return;
                }
            default:
                {
                    IcLog.LogError(string.Format("unimplement skill eEffectObject={0}.", ceo));
                }
                return;
        }
 
        //接受被攻击者目标个数
        int num = pPacket.ReadByte();
        //接受目标信息
        for (int i = 0; i < num; ++i)
        {
            // An id of 0 stops this entry here: no HP, hit state or other fields are read for it.
            long beTargetID = pPacket.ReadInt();    //攻击目标ID
            if (beTargetID == 0)        //服务器发过来0 是虚拟道具
            {
                continue;
            }
          
            // Each entry continues with an int HP loss and a byte hit state. Both are recorded
            // even when the hit state is a dodge.
            int losehp = pPacket.ReadInt();     //攻击失血
            int hitState = pPacket.ReadByte();  //攻击状态
            IcRole target = GetRole(beTargetID);    //攻击角色
            if (target == null)
            {
                continue;
            }
            // The id is replaced by the resolved role's own id. A packet naming the main role is
            // therefore recorded against the fight role's id.
            beTargetID = target.GetId();
            int doubleIdx = -1;
            int hitCount = 1;
            // The HP loss is split into per-hit amounts that follow the caster's animation hit
            // count. The largest hit count reported for any target becomes the fight data's
            // maximum.
            List<int> lsSplitDamage = SplitDamage(caster, recvSkill.GetActionState(), losehp, hitState, out doubleIdx, out hitCount);
            fightData.AddFightDataTarget(beTargetID, losehp, hitState, lsSplitDamage, doubleIdx);
            fightData.SetMaxHitCount(hitCount);
            if (hitState == 5)      //闪避
            {
                continue;
            }
            else if(hitState == 3)
            {
                // Hit state 3 marks the target as killed by this caster. The flag m_bHitStateDead
                // makes RecvEndSee skip its own death handling. A forced delete time is also set 5
                // seconds from now.
                target.m_bDeadAni = true;
                target.m_bHitStateDead = true;
                target.m_hitStateDeadForceDeleteTime = Time.time + 5f;
                target.m_bServerDead = true;
                target.m_killedBy = caster;
            }
            else
            {
                // bDie becomes true only when one of the extra entries read below reports hit
                // state 3. Those entries are read only for skills where IsOtherEven(12) holds, and
                // their count is GetValidAttr(11) minus 1.
                bool bDie = false;
                if (recvSkill.IsOtherEven(12))
                {
                    int shuangji_num = recvSkill.GetValidAttr(11) - 1;//可致死双击  一个目标身上可致死次数
                    for (int j = 0; j < shuangji_num; ++j)
                    {
                        losehp = pPacket.ReadInt();
                        hitState = pPacket.ReadInt();
                        IcLog.LogError(string.Format("unhandle SKILL_OTHER_EVEN_SHUANGJI, target={0}, hitState={1}, losehp={2}", target.GetLogName(), hitState, losehp));
                        if(hitState == 3)
                        {
                            bDie = true;
                            target.m_bDeadAni = true;
                            target.m_bHitStateDead = true;
                            target.m_hitStateDeadForceDeleteTime = Time.time + 5f;
                            target.m_bServerDead = true;
                            target.m_killedBy = caster;
                            break;
                        }
                    }
                }
                //被反震了
                if(!bDie)
                {
                    // A target that survives has the effect group given by the skill's attribute
                    // 42 removed.
                    int beizhenIdx = recvSkill.GetValidAttr(42);
                    target.RemoveEffectGroup(beizhenIdx);
                }
                if (!bDie)
                {
                    if (hitState == 6 || hitState == 7)
                    {
                        int attrFanji = pPacket.ReadInt();
                    }
                }
            }
        }
        // The target-list path always ends with the optional end-position block. After that, the
        // caster plays the skill.
        RecvUseSkillEndPos(pPacket, fightData);
        caster.ServerUseSkill(recvSkill, fightData);
    }
    /// <summary>
    /// Reads a flag byte, then two shorts only when the flag is nonzero. The server grid position
    /// is turned into a world position, and the fight data is marked to move the caster there at
    /// the end.
    /// </summary>
    private void RecvUseSkillEndPos(CG_CmdPacket pPacket, IcFightData fightData)
    {
        if (pPacket == null || fightData == null)
        {
            return;
        }
 
        int bHasEndPos = pPacket.ReadByte();
        if (bHasEndPos != 0)
        {
            int endPtX = pPacket.ReadShort();
            int endPtY = pPacket.ReadShort();
            fightData.m_bDoEndDisplacement = true;
            fightData.m_casterEndPosition = CGameWorld.GetSceneManager().GetPosition(endPtX, endPtY);
        }
    }
    /// <summary>
    /// Splits totalDamage across the hits of the caster's animation state and returns one amount
    /// per hit. Example without a double hit, 100 damage over 4 hits: avg 25, range 12, so each hit
    /// is 13 to 37. The running total is capped at 100, and later hits become 0 once it is reached.
    /// hitCount reports the number of hits. doubleIdx reports which hit carries the double bonus,
    /// or -1.
    /// </summary>
    private List<int> SplitDamage(IcRole role, eAnimatorState eState, int totalDamage, int hitState, out int doubleIdx, out int hitCount)
    {
        List<int> lsSplitDamage = new List<int>();
        hitCount = 1;
        doubleIdx = -1;
        // A double hit on a single-hit animation still reports index 0, so the one entry counts as
        // the double.
        if (CmdDefine.IsHitDoubleState(hitState))
        {
            doubleIdx = 0;
        }

        if (role == null)
        {
            lsSplitDamage.Add(totalDamage);
            return lsSplitDamage;
        }

        IcAnimatorStateInfo stateInfo = role.GetAnimatorStateInfo(eState);
        // No role, no state info, or a hit count of 1 or less gives a single entry equal to the
        // whole damage.
        if (stateInfo == null || stateInfo.hitCount <= 1)
        {
            lsSplitDamage.Add(totalDamage);
            return lsSplitDamage;
        }
        hitCount = stateInfo.hitCount;
        int avgDamage = totalDamage / stateInfo.hitCount;
        if (CmdDefine.IsHitDoubleState(hitState))
        {
            // In a double state one extra share is set aside for the doubled hit. With 100 damage
            // over 4 hits, avg is 100/5 = 20, and a random hit from 0 to 3 gets another 20.
            avgDamage = totalDamage / (stateInfo.hitCount + 1);
            doubleIdx = Random.Range(0, stateInfo.hitCount);
        }
        // The integer division makes range half of avg, rounded down. For avg 25 that is 12.
        int range = avgDamage / 2;
        int lastNum = 0;
        for (int i = 0; i < stateInfo.hitCount; ++i)
        {
            // Once the running total reaches totalDamage, every remaining hit is 0. The list
            // always has exactly hitCount entries.
            if (lastNum >= totalDamage)
            {
                lsSplitDamage.Add(0);
            }
            else
            {
                // UnityEngine's integer Random.Range excludes its upper bound, so adding 1 makes
                // the spread symmetric: -range to +range inclusive.
                int num = avgDamage + Random.Range(-range, range + 1);
                if (i == doubleIdx)
                {
                    num += avgDamage;
                }
                // This clamp keeps the sum from passing totalDamage. The list sums to at most
                // totalDamage.
                if (lastNum + num > totalDamage)    //防止负数 最后一堆是0
                {
                    num = totalDamage - lastNum;
                }
                lastNum += num;
                lsSplitDamage.Add(num);
            }
        }
        return lsSplitDamage;
    }
    /// <summary>
    /// Sends a skill from a CBaseSkill. Only enemy, single-friend and center skills do anything
    /// here: their targets are computed and sent. Returns -1 for a null skill and 0 otherwise, even
    /// when no packet went out.
    /// </summary>
    public int UseSkill(CBaseSkill skill, bool useParamForwardCalcTargets, Vector3 paramForward, int tx = -1, int ty = -1)
    {
        if (skill == null)
        {
            return -1;
        }
        eEffectObject ct = skill.GetEffectObject();
        switch (ct)
        {
            case eEffectObject.EFFECT_SELF:
            case eEffectObject.EFFECT_TEAM:
            case eEffectObject.EFFECT_PET:
            case eEffectObject.EFFECT_SCENE:
                {
                }
                break;
            case eEffectObject.EFFECT_ENEMY:
            case eEffectObject.EFFECT_SINGLE_FRIEND:
            case eEffectObject.EFFECT_CENTER:
                {
                    // paramForward is used for targeting only when useParamForwardCalcTargets is
                    // true. The resulting list may be empty.
                    List<IcRole> targets = skill.CalcTargets(useParamForwardCalcTargets, paramForward);
                    bool bSendSkill = SendUseSkill(skill, targets, tx, ty);
                    //最终决定是否发送使用技能包 为真做相关的动画表现  不发送包不做操作 但是rushto设置目标
                    if (!bSendSkill)
                    {
                        // When no packet went out, the fight role's target system looks for a
                        // target. The skill is then aimed at that target, or only shown when there
                        // is none.
                        IcRole target = null;
                        IcRole frole = CGameWorld.FightRole();
                        if (frole.GetTargetSys() != null)
                        {
                            target = frole.GetTargetSys().GetTarget(skill.IsCure());
                        }
                        if (target != null)
                        {
                            frole.SetSkillTarget(skill, target);
                        }
                        else
                        {
                            frole.ShowUseSkill(skill);
                        }
                    }
                }
                break;
        }
        return 0;
    }
    /// <summary>
    /// Builds and sends the skill-use packet for a target list. Returns true only when a packet was
    /// sent. skill.UseSkill() is called only in that case.
    /// </summary>
    public bool SendUseSkill(CBaseSkill skill, List<IcRole> targets, int tx = -1, int ty = -1)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (net == null)
        {
            return false;
        }
        CG_CmdPacket packet = net.BeginWrite();
        if (packet == null)
        {
            return false;
        }
        if (skill == null)
        {
            return false;
        }
        // The type id is cast to short. Ids outside the short range would not survive the cast.
        short skillId = (short)skill.m_iTypeId;
        packet.WriteShort(1004);
        packet.WriteShort(skillId);
        bool bSend = false;
        //真实目标不存在时不发送
        if (targets == null || targets.Count < 1)
        {
            // With no targets, only a skill whose GetEndDo() is 2 is sent. The packet has a zero
            // target count and a destination computed from the skill's damage range.
            if (skill.GetEndDo() == 2)   //冲锋效果
            {
                Vector3 position = CGameWorld.FightRole().CalcTelePortToPosition(skill.GetDamageRange());
                CGameWorld.GetSceneManager().GetServerPosition(position, out tx, out ty);
                packet.WriteByte((sbyte)0);
                packet.WriteShort((short)tx);
                packet.WriteShort((short)ty);
                bSend = true;
            }
            else //没有加敌方主角不发送技能包
            {
                //不发送包
                bSend = false;
            }
        }
        else
        {
            // The layout is a byte count, then the rush destination toward the first target when
            // GetEndDo() is 2, then one int id per list entry.
            packet.WriteByte((byte)targets.Count);
            if (skill.GetEndDo() == 2) //冲锋效果
            {
                Vector3 position = CGameWorld.FightRole().CalcRushToPosition(targets[0]);
                CGameWorld.GetSceneManager().GetServerPosition(position, out tx, out ty);
                packet.WriteShort((short)tx);
                packet.WriteShort((short)ty);
            }
            foreach (IcRole role in targets)
            {
                if (role != null)
                {
                    int targetId = (int)role.GetId();
                    // The fight role is written under the main role's id. This is the reverse of
                    // GetRole's mapping on receive.
                    if (role == CGameWorld.FightRole())
                    {
                        targetId = (int)CGameWorld.MainRole().GetId();
                    }
                    packet.WriteInt(targetId);
                }
                else
                {
                    // A null entry is written as 0, so the number of ids written always equals the
                    // count byte.
                    packet.WriteInt(0);
                }
            }
            bSend = true;
        }
        // Short-circuit evaluation means net.Send is not called when bSend is false. The packet
        // begun above is then left unsent.
        if (bSend && net.Send(packet))
        {
            skill.UseSkill();
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Validates a skill by id, then sends the packet shape its effect object needs. Returns 1 if
    /// the skill is unknown, 4 if the fight role refuses the cast, and any nonzero code from
    /// skill.TryUseSkill as-is. Returns 2 if the action state change does not return 1, and -1 on
    /// network failure or an unhandled effect object. Returns 0 on success.
    /// </summary>
    public int UseSkill(int skillId, int tx = -1, int ty = -1)
    {
        int retCode = -1;
        CBaseSkill skill = CGameWorld.FightRole().FindSkill(skillId);
        if (skill == null || skill.GetSkillInfo() == null)
        {
            return 1;
        }
        else if (!CGameWorld.FightRole().TryUseSkill(skill.IsMagic()))
        {
            return 4;
        }
        // The fight role is checked first and the skill second. Only after both pass is the state
        // change attempted.
        retCode = skill.TryUseSkill(true);
        if (retCode != 0)
        {
            return retCode;
        }
        else if (CGameWorld.FightRole().TryChangeState(skill.GetActionState(), false) != 1)
        {
            return 2;
        }
        eEffectObject ct = skill.GetEffectObject();
        switch (ct)
        {
            case eEffectObject.EFFECT_SELF:
            case eEffectObject.EFFECT_TEAM:
                {
                    CNet net = CGameWorld.GetApp().MapNet;
                    if (net == null)
                    {
                        return -1;
                    }
                    CG_CmdPacket packet = net.BeginWrite();
                    if (packet == null)
                    {
                        return -1;
                    }
                    packet.WriteShort(1004);
                    packet.WriteShort((short)skillId);
                    // A self skill with GetEndDo() of 2 appends the teleport destination. This
                    // matches the optional end-position fields expected on receive.
                    if (ct == eEffectObject.EFFECT_SELF && skill.GetEndDo() == 2)
                    {
                        Vector3 position = CGameWorld.FightRole().CalcTelePortToPosition(skill.GetDamageRange());
                        CGameWorld.GetSceneManager().GetServerPosition(position, out tx, out ty);
                        packet.WriteShort((short)tx);
                        packet.WriteShort((short)ty);
                    }
                    // If Send fails, execution breaks out of the switch and the method returns -1.
                    if (net.Send(packet))
                    {
                        skill.UseSkill();
                        return 0;
                    }
                }
                    break;
                case eEffectObject.EFFECT_ENEMY:
                case eEffectObject.EFFECT_CENTER:
                case eEffectObject.EFFECT_SINGLE_FRIEND:
                {
                    // Targeted skills go through the object overload. Its result is 0 even when
                    // SendUseSkill decided not to send.
                    return UseSkill(skill, false, Vector3.zero, tx, ty);
                }
            case eEffectObject.EFFECT_SCENE:
                {
                    CNet net = CGameWorld.GetApp().MapNet;
                    if (net == null)
                    {
                        return -1;
                    }
                    CG_CmdPacket packet = net.BeginWrite();
                    if (packet == null)
                    {
                        return -1;
                    }
                    packet.WriteShort(1004);
                    packet.WriteShort((short)skillId);
                    int targetX = 0, targetY = 0;
                    // Only when both coordinates are -1 is a target point computed. Otherwise the
                    // caller's coordinates are sent unchanged.
                    if (tx == -1 && ty == -1)
                    {
                        Vector3 vpos = CGameWorld.FightRole().GetPosition();
                        // The default point is the fight role's own position. A GetEndDo() of 1
                        // replaces it with the teleport destination. Otherwise a skill where
                        // IsOtherEven(25) holds uses the computed target's position, if there is
                        // one.
                        if (skill.GetEndDo() == 1)
                        {
                            vpos = CGameWorld.FightRole().CalcTelePortToPosition(skill.GetDamageRange());
                        }
                        else if(skill.IsOtherEven(25))
                        {
                            IcRole calcRole = skill.CalcTarget();
                            if (calcRole != null)
                            {
                                vpos = calcRole.GetPosition();
                            }
                        }
                        CGameWorld.GetSceneManager().GetServerPosition(vpos, out targetX, out targetY);
                    }
                    else
                    {
                        targetX = tx;
                        targetY = ty;
                    }
                    packet.WriteShort((short)targetX);
                    packet.WriteShort((short)targetY);
                    if (net.Send(packet))
                    {
                        skill.UseSkill();
                        return 0;
                    }
                }
                break;
            case eEffectObject.EFFECT_PET:
                {
                    CNet net = CGameWorld.GetApp().MapNet;
                    if (net == null)
                    {
                        return -1;
                    }
                    CG_CmdPacket packet = net.BeginWrite();
                    if (packet == null)
                    {
                        return -1;
                    }
                    packet.WriteShort(1004);
                    packet.WriteShort((short)skillId);
                    // Pet skills send a fixed int 0 after the skill id.
                    packet.WriteInt(0);
                    if (net.Send(packet))
                    {
                        skill.UseSkill();
                        return 0;
                    }
                }
                break;
            default:
                {
                    IcLog.LogError(string.Format("unimplement skill eEffectObject={0}.", ct));
                }
                break;
        }
        return -1;
    }
    /// <summary>
    /// Applies buff changes to one role. The first byte selects the sub-command and the int after
    /// it names the target. If the target is unknown, the method returns before reading the rest.
    /// </summary>
    public void RecvEffectList(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return;
        }
        int effectListCmd = pPacket.ReadByte();
        int targetId = pPacket.ReadInt();
        int count = 0;
        int skilltypeid = 0;
        IcRole target = GetRole(targetId);
        if (target == null)
        {
            return;
        }
        switch (effectListCmd)
        {
            case 34:
                {
                    count = pPacket.ReadInt();  //副本标记
                    int add = pPacket.ReadShort();  //添加
                    int delete = pPacket.ReadShort();   //删除
                    IcLog.LogError(string.Format("RecvEffectList REP_UPDATE_CHIXU_SKILL, unimplement."));
                }
                break;
            case 13:
            case 26:
                {
                    // Sub-commands 13 and 26 add a buff. The fields are read in this order: type
                    // id, level, creator id, duration and a parameter, and all of them go to
                    // AddServerBufSkill.
                    skilltypeid = pPacket.ReadShort();  //技能类型ID
                    int skilllevel = pPacket.ReadByte();    //等级 
                    int casterId = pPacket.ReadInt();       //创建者ID 
                    count = pPacket.ReadInt();      //持续时间,以心跳为单位，-1表示永久 
                    int bufParam = pPacket.ReadInt();
                    target.AddServerBufSkill(skilltypeid, skilllevel, casterId, count, bufParam);
                }
                break;
            case 14:
            case 27:
                {
                    // Sub-commands 14 and 27 remove the buff with the given id. The role's state
                    // attribute is then replaced with the value that follows.
                    count = pPacket.ReadInt();      //delete bufid
                    int lstatr = pPacket.ReadInt(); //latestAttr
                    target.DeleteBuf(count);
                    target.SetStateAttr(lstatr);
                }
                break;
            default:
                IcLog.LogError(string.Format("Unhandled r2c_effect_list cmd = {0}", effectListCmd));
                break;
        }
    }
    public void RecvShowOtherType(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return;
        }
        int targetId = pPacket.ReadInt();
        int showType = pPacket.ReadByte();
        IcRole target = GetRole(targetId);
        if (target == null)
        {
            return;
        }
        // Only show type 8 reads any further fields, which are three shorts. Every other known
        // type reads nothing past the type byte.
        switch (showType)
        {
            case 11:
                {
                }
                break;
            case 10:
                {
                }
                break;
            case 9:
                {
                }
                break;
            case 8:
                {
                    int add = pPacket.ReadShort();
                    int traBuffType = pPacket.ReadShort();
                    int traBufGrade = pPacket.ReadShort();
                }
                break;
            case 7:
                {
                }
                break;
            case 6:
                {
                }
                break;
            case 5:
                {
                }
                break;
            case 1:
                {
                }
                break;
            case 2:
                {
                }
                break;
            case 3:
            case 4:
                {
                }
                break;
            default:
                IcLog.LogError(string.Format("Unhandled r2c_show_other_type cmd = {0}", showType));
                break;
        }
    }
    /// <summary>
    /// Revives a role. The first byte selects the form. Form 1 carries a target id, the scene of
    /// death and a position. Form 2 carries only a target id. Any other form is ignored.
    /// </summary>
    public void RecvRelive(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return;
        }
        int t = pPacket.ReadByte();
        switch (t)
        {
            case 1://原地附近
                {
                    int targetId = pPacket.ReadInt();
                    int deadSceneId = pPacket.ReadInt();
                    int posX = pPacket.ReadShort();
                    int posY = pPacket.ReadShort();
                    // The main role is fully restored through ResurrectAll. Any other role only
                    // gets Resurrect.
                    if (targetId == CGameWorld.MainRole().GetId())
                    {
                        CGameWorld.MainRole().ResurrectAll(); //复活后加血
                        // If the main role is revived into a different scene from the one it
                        // recorded as its death scene, it also sends a request to leave its team.
                        if (CGameWorld.MainRole().m_deadSceneId != deadSceneId)
                        {
                            CGameWorld.MainRole().SendLeaveTeam();
                        }
                    }
                    else
                    {
                        IcRole role = GetRole(targetId);
                        if (role == null)
                        {
                            return;
                        }
                        //通知别人角色复活
                        role.Resurrect();
                    }
                }
                break;
            case 2://有复活丹回城里
                {
                    int targetId = pPacket.ReadInt();
                    if (targetId == CGameWorld.MainRole().GetId())
                    {
                        //复活加血
                        CGameWorld.MainRole().ResurrectAll();
                    }
                    else
                    {
                        IcRole role = GetRole(targetId);
                        if (role == null)
                        {
                            return;
                        }
                        //通知别人角色复活
                        role.Resurrect();
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Replaces the target role's state attribute with the int sent by the server.
    /// </summary>
    public void RecvUpdateStateAttr(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return;
        }
        int targetId = pPacket.ReadInt();
        int stateAttr = pPacket.ReadInt();
        IcRole target = GetRole(targetId);
        if (target == null)
        {
            return;
        }
        target.ChangeStateAttr(stateAttr);
    }
    /// <summary>
    /// Shows a skill-caused HP change. The delType and late fields are read only to keep the packet
    /// position.
    /// </summary>
    public void RecvSkillHp(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return;
        }
        int targetId = pPacket.ReadInt();
        int delType = pPacket.ReadShort();
        int late = pPacket.ReadByte();
        int hitState = pPacket.ReadByte();
        int losehp = pPacket.ReadInt();
        IcRole target = GetRole(targetId);
        if (target == null)
        {
            return;
        }
        // For hit states that CmdDefine treats as good, the amount is passed as-is. Otherwise it
        // is negated, so a loss of 50 arrives as -50.
        if (CmdDefine.IsHitGoodState(hitState))
        {
            target.AddHpEvent(eHpEventType.none, hitState, losehp, 0f, null, null);
        }
        else
        {
            target.AddHpEvent(eHpEventType.none, hitState, -losehp, 0f, null, null);
        }
    }
    /// <summary>
    /// Shows an attribute-type HP change. The attribute type is offset by 26 and passed in the
    /// hit-state slot, so type 0 arrives as 26 and type 3 as 29.
    /// </summary>
    public void RecvSkillAtt(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return;
        }
        int targetId = pPacket.ReadInt();
        int attrType = pPacket.ReadShort();
        int losehp = pPacket.ReadInt();
        IcRole target = GetRole(targetId);
        if (target == null)
        {
            return;
        }
        attrType = 26 + attrType;
        target.AddHpEvent(eHpEventType.none, attrType, -losehp, 0f, null, null);
    }
    /// <summary>
    /// The amount is passed with a positive sign under the dixiao event type.
    /// </summary>
    public void RecvDixiaoHp(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return;
        }
        int targetId = pPacket.ReadInt();
        int hp = pPacket.ReadInt();
        IcRole target = GetRole(targetId);
        if (target == null)
        {
            return;
        }
        target.AddHpEvent(eHpEventType.dixiao, 0, hp, 0f, null, null);
    }
    /// <summary>
    /// The amount is negated under the fangshang event type, so 30 arrives as -30.
    /// </summary>
    public void RecvFanshanHp(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return;
        }
        int targetId = pPacket.ReadInt();
        int hp = pPacket.ReadInt();
        IcRole target = GetRole(targetId);
        if (target == null)
        {
            return;
        }
        target.AddHpEvent(eHpEventType.fangshang, 0, -hp, 0f, null, null);
    }
    /// <summary>
    /// Unlike the other HP handlers, this one shows the event and also changes the role's HP
    /// directly through AddHp.
    /// </summary>
    public void RecvTeshuHp(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return;
        }
        int targetId = pPacket.ReadInt();
        int hp = pPacket.ReadInt();
        IcRole target = GetRole(targetId);
        if (target == null)
        {
            return;
        }
        target.AddHpEvent(eHpEventType.none, 0, hp, 0f, null, null);
        target.AddHp(hp);
    }
    /// <summary>
    /// The HP int is present only when the hit state is nonzero. A zero hit state gives a
    /// zero-amount event.
    /// </summary>
    public void RecvFightHp(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return;
        }
        int targetId = pPacket.ReadInt();   //roleid
        int late = pPacket.ReadInt();       //latestattr
        int hitState = pPacket.ReadByte();  //hitstate
        int hp = 0;
        if (hitState != 0)
        {
            hp = pPacket.ReadInt();         //hp
        }
        IcRole target = GetRole(targetId);
        if (target == null)
        {
            return;
        }
        target.AddHpEvent(eHpEventType.none, hitState, -hp, 0f, null, null);
    }
    /// <summary>
    /// Only the death-animation flag is set. Role-manager lookup is used directly, so the main
    /// role's id is not mapped to the fight role here.
    /// </summary>
    public void RecvKilled(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return;
        }
        int targetId = pPacket.ReadInt();
        int killedBy = pPacket.ReadInt();
        IcRole target = CGameWorld.GetRoleManager().GetRole(targetId);
        if (target != null)
        {
            target.m_bDeadAni = true;
        }
    }
    /// <summary>
    /// Changes a visible appearance slot on a role. The method returns true even when the role is
    /// unknown, and then leaves type, value and grade unread.
    /// </summary>
    public bool RecvShowType(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        int roleId = pPacket.ReadInt();
        IcRole role = CGameWorld.GetRoleManager().GetRole(roleId);
        if (role != null)
        {
            int type = pPacket.ReadSByte();
            int val = pPacket.ReadShort();
            int grade = pPacket.ReadSByte();
            // A value below 1 restores the slot's default from the role's show-equip table,
            // indexed by type.
            if (val < 1)
            {
                //reset default
                val = role.GetRoleShowData().showEquipTable[type];
            }
            role.SetShowType(type, val, grade, true);
        }
        return true;
    }
    /// <summary>
    /// Creates the client-side object for something that came into view. The first signed byte
    /// selects the kind. Returns false when a role or servant cannot be created or fails to read
    /// its info, and true otherwise, including for unknown kinds.
    /// </summary>
    public bool RecvBeginSee(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }

        int seeType = pPacket.ReadSByte();
        switch (seeType)
        {
            case 1:
            case 9:
                {
                    // Kind 9 has an extra int before the role id. Kind 1 starts directly with the
                    // role id.
                    if (seeType == 9)
                    {
                        int summonerRoleId = pPacket.ReadInt();
                    }
                    int roleId = pPacket.ReadInt();
                    int type = pPacket.ReadShort();
                    // A role id equal to the summon id stored by RecvUseSkill is created as a pet
                    // of the fight role. All other ids go through the role manager.
                    IcRole role = null;
                    //召唤兽要特殊处理
                    if (roleId == CGameWorld.FightRole().m_serverSummonRoleId)
                    {
                        role = CGameWorld.FightRole().CreatePet(type, roleId, false);
                    }
                    else
                    {
                        role = CGameWorld.GetRoleManager().CreateRole(type, roleId, false);
                    }
                    if (role == null)
                    {
                        IcLog.LogError(string.Format("begin see {0}-{1} failed(CreateRole).", roleId, type));
                        return false;
                    }
                    // The flag is set before ReadSeeInfo, so the role is already marked as synced
                    // by this path while it reads its data.
                    role.m_bSyncByBeginSee = true;
                    if (!role.ReadSeeInfo(pPacket))
                    {
                        IcLog.LogError(string.Format("begin see {0}-{1} failed(ReadSeeInfo).", roleId, type));
                        return false;
                    }
                    //点睛
                    sbyte dianJing = pPacket.ReadSByte();
                    // A value of 1 means a block of player see info follows and must be read.
                    if (dianJing == 1)
                    {
                        role.ReadPlayerSeeInfo(pPacket);
                    }
                    // NPCs get their task data initialised. Monsters that are world bosses or of
                    // boss type get the boss panel.
                    if (role.GetPlayerType() == ERoleType.EROLE_NPC)
                    {
                        CGameWorld.GetUIManager().GetNpcTaskManage().InitRoleTask(role);
                    }
                    else if(role.IsMonster(true))
                    {
                        if(role.IsWorldBoss() || role.GetPlayerType() == ERoleType.EROLE_BOSS)
                        {
                            IcFightUIMessage pFightUI = IcCommonUIManager.Instance.FightUIMessageManage;
                            if(pFightUI != null)
                            {
                                pFightUI.InitBossInfo(role);
                            }
                        }
                    }
                    if(role.GetTypeId() == 2039)//最终首领
                    {
                        IcFightUIMessage pFightUI = IcCommonUIManager.Instance.FightUIMessageManage;
                        if (pFightUI != null)
                        {
                            pFightUI.InitBossInfo(role);
                        }
                    }
                    // Every role created here is passed to the surround processor's filter.
                    IcSurroundProcessor.instance.FilterRole(role);
                }
                break;
                case 2://仆役
                {
                    // The servant entry holds an object id, a type id and the parent data id that
                    // links it to the main role.
                    int objId = pPacket.ReadInt();
                    int wTypeID = pPacket.ReadShort();
                    int parentId = pPacket.ReadInt();
                    bool isHere = false;
                    IcRole servant = null;
                    // An existing servant with the same parent data id is reused unless the game
                    // handler's replace flag is set. Otherwise a new servant is created.
                    servant = CGameWorld.MainRole().GetServantByDataId(parentId);
                    if (servant != null && !CGameWorld.GetGameHandler().m_bReplaceServant)
                    {
                        isHere = true;
                        // The old id is removed from the main role and the role manager before
                        // m_iId changes, because RemoveRole is called with the id. The servant is
                        // then added back under the new id.
                        if (servant.GetId() != objId)
                        {
                            CGameWorld.MainRole().RemoveServant(servant);
                            CGameWorld.GetRoleManager().RemoveRole(servant.GetId());
                            servant.m_iId = objId;
                            CGameWorld.GetRoleManager().AddRole(servant);
                            CGameWorld.MainRole().AddServant(servant);
                            servant.ChangeRoleGoName();
                        }
                    }
                    else
                    {
                        servant = CGameWorld.GetRoleManager().CreateServant(wTypeID, objId, parentId);
                    }
                    if (servant == null)
                    {
                        return false;
                    }
                    // isHere tells the reader whether the servant object already existed.
                    if (!servant.ReadServantAddInfo(pPacket, isHere))
                    {
                        return false;
                    }
                    // Formation index 0 to 2 places the servant in that formation slot. Help index
                    // 0 to 2 is used only when there is no valid formation index.
                    if (servant.m_iZhenIndex >= 0 && servant.m_iZhenIndex < 3)
                    {
                        CGameWorld.MainRole().SetZhenServant(servant.m_iZhenIndex, servant, true);
                        // The fight servant panel is refreshed on every map except the one with id
                        // 2002.
                        if(CGameWorld.GetMap().m_iId != 2002)
                        {
                            if (IcCommonUIManager.Instance.FightUIMessageManage != null)
                                IcCommonUIManager.Instance.FightUIMessageManage.UpdateFightServant(false);
                        }
                    }
                    else if (servant.m_iHelpIndex >= 0 && servant.m_iHelpIndex < 3)
                    {
                        CGameWorld.MainRole().m_pHelpServant[servant.m_iHelpIndex] = servant;
                    }
                }
                break;
            case 18://所有的助战都给补全
                {
                    CGameWorld.MainRole().InitAllHelpJiang();
                }
                break;
            case 17://掉落物品
                {
                    // The drop item's info is always read, even without a map, so the packet is
                    // still consumed.
                    CIsObject pObj = new CIsObject();
                    if (!pObj.ReadSeeInfo(pPacket))
                    {
                        return false;
                    }
                    if (CGameWorld.GetMap() != null)
                    {
                        CGameWorld.GetMap().AddDropItem(pObj, false);
                    }
                }
                break;
            case 3://场景技能
                {
                    // A scene skill is read as an int object id, then four shorts: type, owner
                    // type, owner id and time. It is added only when a map exists.
                    long objId = pPacket.ReadInt();
                    int typeId = pPacket.ReadShort();
                    int ownerType = pPacket.ReadShort();
                    int ownerId = pPacket.ReadShort();
                    int Dtime = pPacket.ReadShort();
                    if (CGameWorld.GetMap() != null)
                    {
                        CGameWorld.GetMap().AddSceneSkill(objId, typeId, ownerType, ownerId, Dtime);
                    }
                }
                break;
            default:
                {
                    IcLog.LogError(string.Format("unhandled RecvBeginSee command = {0}", seeType));
                }
                break;
        }
        return true;
    }
    
    /// <summary>
    /// Removes something that left view. The first signed byte selects the kind. It always returns
    /// true once the packet is not null.
    /// </summary>
    public bool RecvEndSee(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        int t = pPacket.ReadSByte();
        switch (t)
        {
            case 1://删除角色
                {

                    // An unknown role id needs no work and returns true.
                    int roleId = pPacket.ReadInt();
                    IcRole role = CGameWorld.GetRoleManager().GetRole(roleId);
                    if (role == null)
                    {
                        return true;
                    }
                    if (role.GetPlayerType() == ERoleType.EROLE_NPC)
                    {
                        CGameWorld.GetUIManager().GetNpcTaskManage().RemoveRoleTask(role.m_iId, 0);
                    }
                    //播放消失表现
                    role.m_endseeForceDeleteTime = Time.time + 10f;
                    // The role gets a forced delete time 10 seconds out. A role already in the die
                    // state disappears. A role marked dead by a hit state is left to its death
                    // handling. Otherwise it plays its death if it has the death-animation flag,
                    // and is deleted if not.
                    if (role.IsInState(eAnimatorState.die))
                    {
                        role.Disappear();
                    }
                    else if(!role.m_bHitStateDead)
                    {
                        if(role.m_bDeadAni)
                        {
                            role.Dead(role.m_bDeadAni);
                        }
                        else
                        {
                            role.Delete();
                        }
                    }
                    // The role is removed from the surround processor in every branch where it
                    // exists.
                    IcSurroundProcessor.instance.Remove(role);
                }
                break;
            case 2://仆役刚消失
                {
                    IcLog.LogError(string.Format("unhandled RecvEndSee command = {0}", 2));
                }
                break;
            case 17://掉落物
                {
                    // A drop item is removed by its int id, only when a map exists.
                    int priID = pPacket.ReadInt();
                    if (CGameWorld.GetMap() != null)
                    {
                        CGameWorld.GetMap().RemoveDropItem(priID);
                    }
                }
                break;
            case 3://场景技能
                {
                    long priID = pPacket.ReadInt();
                    if (CGameWorld.GetMap() != null)
                    {
                        CGameWorld.GetMap().RemoveSceneSkill(priID);
                    }
                    
                }
                break;
            default:
                {
                    IcLog.LogError(string.Format("unhandled RecvEndSee command = {0}", t));
                }
                break;
        }
        return true;
    }
    private CBaseSkill GetUseSkill(int skillId)
    {
        CBaseSkill skill = null;
        CSkillContainer ps = CGameWorld.FightRole().GetPSkill();
        if (ps != null)
        {
            skill = ps.FindSkill(skillId);
        }
        return skill;
    }
    /// <summary>
    /// Resolves the skill object for a received cast. For the fight role, when bJifa is false, its
    /// own skill instance is used and skillLvl is ignored.
    /// </summary>
    public CBaseSkill GetRecvSkill(int skillId, int skillLvl, IcRole role, bool bJifa)
    {
        CBaseSkill skill = null;
        if (role == CGameWorld.FightRole() && !bJifa)
        {
            CSkillContainer ps = CGameWorld.FightRole().GetPSkill();
            if (ps != null)
            {
                skill = ps.FindSkill(skillId);
            }
        }
        else
        {
            // For any other caster, or when bJifa is true, the shared skill manager's template is
            // given the caster as host. A temporary copy at the received level is then created.
            // Null is returned if the id is unknown.
            CBaseSkill pskill = CGameWorld.GetSkillManager().FindSkill(skillId);
            if (pskill != null)
            {
                pskill.SetHost(role);
                skill = pskill.CreateTmpCopy(skillLvl);
            }
        }
        return skill;
    }
    /// <summary>
    /// The main role's id resolves to the fight role. Every other id goes to the role manager,
    /// which may return null.
    /// </summary>
    private IcRole GetRole(long roleId)
    {
        IcRole role = null;
        if (roleId == CGameWorld.MainRole().GetId())
        {
            role = CGameWorld.FightRole();
        }
        else
        {
            role = CGameWorld.GetRoleManager().GetRole(roleId);
        }
        return role;
    }
    #endregion
}
