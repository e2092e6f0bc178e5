// Stand-in game server (not the real one): the activities' trial reset and sweep, and the plunder (掠夺).
using System;
using System.Collections.Generic;

namespace GameServer
{
    public static class ActivitiesPart
    {
        // IcTrialMain: 1126 (GameCmd.ENET_CMD_SPECIALATTR), ESpecialAttr's reset and sweep; answered
        // on 977, eR2C_ResetPvpChance and eR2C_ChangeAdventureAward.
        private const short CmdSpecial = 1126;
        // CRoleDefine.SAVE_ATTR_LOU_INFO: the best floor x 1000 + the floor the role stands on;
        // SAVE_ATTR_USE_NUM_DAY: the day's use counts, a digit each (EUseNumType.RestartShiLian 2).
        private const int SaveTrial = 10;
        private const int SaveUseCount = 39;
        private const int ResetDigit = 100;
        private const int ResetUse = 2;
        // ESpecialAttr.ESPE_RestartTrial and ESPE_LaunchShiLianSaoDang.
        private const sbyte SubReset = 0;
        private const sbyte SubSweep = 1;
        private const int SaveCopper = 0;
        // trial.txt: a floor's level, its least role level, the recommended power, then its awards'
        // count and pairs (a type of EAwardType, or minus an item's id, and the value).
        private const int TrialAwards = 3;
        private const int AwardMoney = 1;    // EAwardType.eAward_Money
        private const int AwardExp = 2;      // EAwardType.eAward_Exp
        private const sbyte ContainerDebris = 7;    // EItemContainer.EIC_DEBRIS
        private const int ServantDebris = 78;       // EIsType.EIS_SEVANT_DEBRIS

        public static void Register(Parts parts)
        {
            parts.OnMap(CmdSpecial, TrialReset);
            parts.OnMap(CmdSpecial, TrialSweep);
        }

        // ESPE_RestartTrial: back to floor 0, for gem_use.txt's price of the day's next reset,
        // within vippower.txt's resets a day (the client asks and checks the same).
        private static bool TrialReset(Session session, CG_CmdPacket packet)
        {
            if (packet.ReadSByte() != SubReset)
            {
                return false;
            }
            Role role = session.m_role;
            int[] save = role.m_save;
            int used = save[SaveUseCount] / ResetDigit % 10;
            string[] vip = Parts.Table("vippower").Find(r => r[0] == role.m_vipLevel.ToString());
            int cost = int.Parse(Parts.Table("gem_use")[ResetUse][2 + Math.Min(used, 9)]);
            EToClientMsg code = EToClientMsg.Msg_OK;
            if (save[SaveTrial] % 1000 < 1)
            {
                code = EToClientMsg.Msg_Err_NeverRestart;
            }
            else if (vip == null || used >= int.Parse(vip[vip.Length - 4 + ResetUse]))
            {
                code = EToClientMsg.Msg_Err_DayNoNum;
            }
            else if (role.m_gems < cost)
            {
                code = EToClientMsg.Msg_Err_Gem;
            }
            if (code == EToClientMsg.Msg_OK)
            {
                role.m_gems -= cost;
                save[SaveUseCount] += ResetDigit;
                save[SaveTrial] -= save[SaveTrial] % 1000;
                ItemsPart.SendGem(session, role);
                ItemsPart.SendSaveValue(session, SaveUseCount, save[SaveUseCount]);
                ItemsPart.SendSaveValue(session, SaveTrial, save[SaveTrial]);
            }
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_new_2_even);
            p.WriteByte((sbyte)eStaticR2CNew2Even.eR2C_ResetPvpChance);
            p.WriteByte((sbyte)code);
            session.Send(p);
            return true;
        }

        // ESPE_LaunchShiLianSaoDang: the floors from the one the role stands on up to its best,
        // each paying trial.txt's awards (copper, the formation's exp, items or debris); the role
        // then stands on its best floor. The reply lists each floor's award as stGetAward reads it.
        private static bool TrialSweep(Session session, CG_CmdPacket packet)
        {
            if (packet.ReadSByte() != SubSweep)
            {
                return false;
            }
            Role role = session.m_role;
            int now = role.m_save[SaveTrial] % 1000;
            int best = role.m_save[SaveTrial] / 1000;
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_new_2_even);
            p.WriteByte((sbyte)eStaticR2CNew2Even.eR2C_ChangeAdventureAward);
            if (now >= best)
            {
                p.WriteByte((sbyte)EToClientMsg.Msg_Fail);
                session.Send(p);
                return true;
            }
            List<string[]> floors = Parts.Table("trial");
            p.WriteByte((sbyte)0);
            p.WriteByte((sbyte)(best - now));
            p.WriteShort((short)(now + 1));
            int exp = 0;
            bool items = false;
            for (int floor = now; floor < best; floor++)
            {
                string[] row = floors[floor];
                List<KeyValuePair<short, short>> got = new List<KeyValuePair<short, short>>();
                List<KeyValuePair<sbyte, int>> values = new List<KeyValuePair<sbyte, int>>();
                for (int i = 0; i < int.Parse(row[TrialAwards]); i++)
                {
                    int key = int.Parse(row[TrialAwards + 1 + i * 2]);
                    int value = int.Parse(row[TrialAwards + 2 + i * 2]);
                    if (key < 0)
                    {
                        got.Add(new KeyValuePair<short, short>((short)-key, (short)value));
                        items |= GiveItem(session, role, (short)-key, value);
                        continue;
                    }
                    values.Add(new KeyValuePair<sbyte, int>((sbyte)key, value));
                    if (key == AwardMoney)
                    {
                        role.m_save[SaveCopper] += value;
                    }
                    else if (key == AwardExp)
                    {
                        exp += value;
                    }
                }
                p.WriteByte((sbyte)1);
                p.WriteByte((sbyte)got.Count);
                foreach (KeyValuePair<short, short> item in got)
                {
                    p.WriteShort(item.Key);
                    p.WriteShort(item.Value);
                }
                p.WriteByte((sbyte)values.Count);
                foreach (KeyValuePair<sbyte, int> value in values)
                {
                    p.WriteByte(value.Key);
                    p.WriteInt(value.Value);
                }
            }
            role.m_save[SaveTrial] = best * 1000 + best;
            if (exp > 0)
            {
                FightsPart.AddExp(session, role, exp);
            }
            if (items)
            {
                ItemsPart.SendBag(session, role);
            }
            RolesPart.SendSave(session, role);
            session.Send(p);
            return true;
        }

        // An item of the bag's tables, or a servant's debris (told as CDebrisManage.UpdateOneDebris
        // reads it): true when the bag changed.
        private static bool GiveItem(Session session, Role role, short item, int count)
        {
            ItemRow row = ItemsPart.Row(item);
            if (row != null && row.m_type != ServantDebris)
            {
                ItemsPart.Add(role, item, count);
                return true;
            }
            if (role.m_debris == null)
            {
                return false;
            }
            short have;
            role.m_debris.TryGetValue(item, out have);
            role.m_debris[item] = (short)(have + count);
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_add_item);
            p.WriteByte(ContainerDebris);
            p.WriteShort(item);
            p.WriteShort(role.m_debris[item]);
            session.Send(p);
            return false;
        }
    }
}
