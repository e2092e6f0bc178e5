// Stand-in game server (not the real one): the activities' trial reset and sweep, and the plunder (掠夺).
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace GameServer
{
    public partial class Role
    {
        /// <summary>
        /// The plunder fight asked for: its foe (null: none).
        /// </summary>
        [JsonIgnore]
        public Role m_plunderFoe;
    }

    public static class ChallengesPart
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
        private const int ServantDebris = 78;       // EIsType.EIS_SEVANT_DEBRIS

        // IcArenaDataManage's plunder: 1113 sub 6 (ETodbSubCmd.TODBSUBCMD_PLUNDER) on the login
        // connection lists the roles to plunder (eL2C_NOTICE_PLUNDER_LIST_RET); 1111
        // (ENetCmd.NETCMD_MAP_LOGIC) sub 0 asks for one's fight (eL2C_NOTICE_PLUNDER_INFO_RET, on
        // the login connection; eR2C_ARENA_FAIL on the map's), sub 1 for the won fight's award
        // (eR2C_ARENA_RESULT).
        private const short CmdTodb = 1113;
        private const sbyte SubPlunderList = 6;
        private const short CmdPlunder = 1111;
        private const sbyte SubPlunderFight = 0;
        private const sbyte SubPlunderAward = 1;
        private const short CmdLoginEven = 2004;
        private const short CmdEven = 1050;
        // GetRandPlunderList shows five; a fight takes the plunder map's cost in endurance (ERoleSaveAttr.ERSA_NAI).
        private const int PlunderShown = 5;
        private const int SaveNaiLi = 17;
        internal const short PlunderMap = 2032;     // CMapDefine.LUEDUO_MAP_ID
        private const sbyte PowerEven = 10;
        private const int FightInfoHead = 5;       // HeroesPart.FightInfo's command, sub, code and powers
        // The hero trial's end (977 sub 107) and the day's tries of its kinds (HeroTrialEnd).
        private const sbyte SubHeroTrialEnd = 107;
        private const int SaveDayEven = 8;
        private const int HeroTrialDigit = 4;

        public static void Register(Parts parts)
        {
            parts.OnMap(CmdSpecial, TrialReset);
            parts.OnMap(CmdSpecial, TrialSweep);
            Dictionary<Account, Session> logins = new Dictionary<Account, Session>();
            Dictionary<Account, Role> playing = new Dictionary<Account, Role>();
            parts.OnMapLogin((session, role) => playing[role.m_owner] = role);
            parts.OnLogin(CmdTodb, (session, packet) => PlunderList(parts.World, logins, playing, session, packet));
            parts.OnMap(CmdPlunder, (session, packet) => PlunderFight(parts.World, logins, session, packet));
            parts.OnMap(CmdPlunder, PlunderAward);
            parts.OnMap(CmdDefine.c2r_new_2_even, HeroTrialEnd);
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
                ItemsPart.Consume(session, role, cost);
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
            ActivitiesPart.AddDebris(session, role, item, count);
            return false;
        }

        // The roles that entered a map, other than the asker, nearest its level first, each as
        // stPlunderInfo reads it (index 0 a foe as strong or stronger, 1 a weaker one), an id of
        // 0 ending the list.
        private static bool PlunderList(World world, Dictionary<Account, Session> logins, Dictionary<Account, Role> playing, Session session, CG_CmdPacket packet)
        {
            Role role;
            if (packet.ReadSByte() != SubPlunderList || session.m_account == null || !playing.TryGetValue(session.m_account, out role))
            {
                return false;
            }
            logins[session.m_account] = session;
            List<Role> foes = world.m_entered.FindAll(r => r != role);
            foes.Sort((a, b) => Math.Abs(a.m_level - role.m_level).CompareTo(Math.Abs(b.m_level - role.m_level)));
            CG_CmdPacket p = Parts.NewPacket(CmdLoginEven);
            p.WriteByte((sbyte)eStaticL2CTeam.eL2C_NOTICE_PLUNDER_LIST_RET);
            p.WriteByte((sbyte)EToClientMsg.Msg_OK);
            foreach (Role foe in foes.GetRange(0, Math.Min(PlunderShown, foes.Count)))
            {
                p.WriteInt(foe.m_dataId);
                p.WriteString(foe.m_name);
                p.WriteShort(foe.m_typeId);
                p.WriteShort(foe.m_level);
                p.WriteByte((sbyte)(HeroesPart.Power(foe) >= HeroesPart.Power(role) ? 0 : 1));
            }
            p.WriteInt(0);
            session.Send(p);
            return true;
        }

        // The foe's formation for the fight in the plunder map, for its cost in endurance; the row plundered
        // is the one that the award names (the client's list and fight name none).
        private static bool PlunderFight(World world, Dictionary<Account, Session> logins, Session session, CG_CmdPacket packet)
        {
            if (packet.ReadSByte() != SubPlunderFight)
            {
                return false;
            }
            Role role = session.m_role;
            int foeId = packet.ReadInt();
            Role foe = world.m_entered.Find(r => r.m_dataId == foeId && r != role);
            Session login = null;
            int cost = FightsPart.FindStage(PlunderMap).m_cost;
            EToClientMsg code = EToClientMsg.Msg_OK;
            if (foe == null || !logins.TryGetValue(role.m_owner, out login))
            {
                code = EToClientMsg.Msg_Fail;
            }
            else if (role.m_save[SaveNaiLi] < cost)
            {
                code = EToClientMsg.Msg_Err_NaiLi;
            }
            if (code != EToClientMsg.Msg_OK)
            {
                CG_CmdPacket fail = Parts.NewPacket(CmdEven);
                fail.WriteByte((sbyte)eStaticR2CEven.eR2C_ARENA_FAIL);
                fail.WriteByte((sbyte)code);
                session.Send(fail);
                return true;
            }
            role.m_save[SaveNaiLi] -= cost;
            ItemsPart.SendSaveValue(session, SaveNaiLi, role.m_save[SaveNaiLi]);
            role.m_plunderFoe = foe;
            // As the arena's fight data: the formation's slots, each a servant and its fight info.
            CG_CmdPacket info = HeroesPart.FightInfo(foe);
            byte[] data = info.GetData();
            CG_CmdPacket p = Parts.NewPacket(CmdLoginEven);
            p.WriteByte((sbyte)eStaticL2CTeam.eL2C_NOTICE_PLUNDER_INFO_RET);
            p.WriteByte((sbyte)EToClientMsg.Msg_OK);
            p.WriteByte((sbyte)0);
            for (int i = FightInfoHead; i < info.GetDataSize(); i++)
            {
                p.WriteByte(data[i]);
            }
            p.WriteByte(PowerEven);
            login.Send(p);
            return true;
        }

        // The won plunder's award (success is Msg_None here): the plunder map's copper and exp
        // (mapList.txt) and lueduo.txt's row's item, once for the fight asked for.
        private static bool PlunderAward(Session session, CG_CmdPacket packet)
        {
            if (packet.ReadSByte() != SubPlunderAward)
            {
                return false;
            }
            Role role = session.m_role;
            int rowId = packet.ReadSByte();
            string[] row = Parts.Table("lueduo").Find(r => r[0] == rowId.ToString());
            CG_CmdPacket p = Parts.NewPacket(CmdEven);
            p.WriteByte((sbyte)eStaticR2CEven.eR2C_ARENA_RESULT);
            if (role.m_plunderFoe == null || row == null)
            {
                p.WriteByte((sbyte)EToClientMsg.Msg_Fail);
                session.Send(p);
                return true;
            }
            role.m_plunderFoe = null;
            FightsPart.Stage map = FightsPart.FindStage(PlunderMap);
            int exp = map.m_exp;
            int money = map.m_money;
            short item = short.Parse(row[2]);
            short count = short.Parse(row[3]);
            role.m_save[SaveCopper] += money;
            FightsPart.AddExp(session, role, exp);
            if (GiveItem(session, role, item, count))
            {
                ItemsPart.SendBag(session, role);
            }
            RolesPart.SendSave(session, role);
            p.WriteByte((sbyte)EToClientMsg.Msg_None);
            p.WriteInt(money);
            p.WriteInt(exp);
            p.WriteShort(item);
            p.WriteShort(count);
            p.WriteByte((sbyte)0);
            session.Send(p);
            return true;
        }

        // IcPlayer.SendShiLianEnd: 977 sub 107, a hero trial's stage (shilian.txt's id) won,
        // answered with eR2C_GetAward_ShiLian: its map's copper and exp (mapList.txt) and one of
        // each of its award items, for one of the day's tries of its kind (save value 8, digit
        // CRoleDefine.EVEN_WUGONG_MIANYI + the kind), refused when none is left.
        private static bool HeroTrialEnd(Session session, CG_CmdPacket packet)
        {
            if (packet.ReadSByte() != SubHeroTrialEnd)
            {
                return false;
            }
            Role role = session.m_role;
            short id = packet.ReadShort();
            bool win = packet.ReadSByte() != 0;
            string[] row = Parts.Table("shilian").Find(r => r[0] == id.ToString());
            int digit = row == null ? 0 : (int)Math.Pow(10, HeroTrialDigit + int.Parse(row[1]));
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_new_2_even);
            p.WriteByte((sbyte)eStaticR2CNew2Even.eR2C_GetAward_ShiLian);
            if (row == null || !win)
            {
                p.WriteByte((sbyte)EToClientMsg.Msg_Fail);
                session.Send(p);
                return true;
            }
            if (role.m_save[SaveDayEven] / digit % 10 < 1)
            {
                p.WriteByte((sbyte)EToClientMsg.Msg_Err_DayNoNum);
                session.Send(p);
                return true;
            }
            role.m_save[SaveDayEven] -= digit;
            ItemsPart.SendSaveValue(session, SaveDayEven, role.m_save[SaveDayEven]);
            FightsPart.Stage map = FightsPart.FindStage(short.Parse(row[4]));
            int exp = map.m_exp;
            int money = map.m_money;
            role.m_save[SaveCopper] += money;
            FightsPart.AddExp(session, role, exp);
            bool items = false;
            p.WriteByte((sbyte)EToClientMsg.Msg_OK);
            p.WriteShort(id);
            p.WriteInt(money);
            p.WriteInt(exp);
            p.WriteByte((sbyte)4);
            foreach (short item in map.m_cards)
            {
                items |= GiveItem(session, role, item, 1);
                p.WriteShort(item);
                p.WriteShort((short)1);
            }
            if (items)
            {
                ItemsPart.SendBag(session, role);
            }
            RolesPart.SendSave(session, role);
            session.Send(p);
            return true;
        }
    }
}
