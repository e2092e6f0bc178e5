// Stand-in game server (not the real one): tasks, NPCs, scripts, guides, titles and achievements.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Serialization;

namespace GameServer
{
    public partial class Role
    {
        /// <summary>
        /// The task in each slot (the client's ETaskIndex: normal, daily, team, guild), null when empty.
        /// </summary>
        public TaskSlot[] m_tasks = new TaskSlot[TasksPart.Slots];
        /// <summary>
        /// One bit a finished task, 32 ints as the client reads them (IcTaskManager.ReadTaskMask).
        /// </summary>
        public int[] m_taskMask = new int[32];
        /// <summary>
        /// The day's daily tasks, negated once taken.
        /// </summary>
        public short[] m_daily;
        /// <summary>
        /// The new role guide's progress (save value 22, ERoleYinDao.ERY_YinDao), as the client reports it.
        /// </summary>
        public int m_guide;
        public int m_tasksDone;
        /// <summary>
        /// The achievements whose award is taken; the titles owned, and the one in use (0 none).
        /// </summary>
        public HashSet<int> m_achievementsTaken = new HashSet<int>();
        public List<short> m_titles = new List<short>();
        public short m_title;
        /// <summary>
        /// The day's activity: daily tasks handed in, and the chests taken (a bit each).
        /// </summary>
        public int m_dailyDone;
        public int m_chests;
        /// <summary>
        /// The crystal points the role has brought its guild (IcCrystalFightUI's guild rank).
        /// </summary>
        public int m_crystalPoints;
        /// <summary>
        /// The crystal buff held in the crystal's map (CSkillDefine.SKILL_CRYSTAL_BUFFERS' index, -1 none);
        /// the client's buff lasts only in that map.
        /// </summary>
        [JsonIgnore]
        public int m_crystalBuff = -1;
    }

    public class TaskSlot
    {
        [JsonIgnore]
        public TaskRow m_row;
        public int m_beginTime;
        public short[] m_kills = new short[3];

        /// <summary>
        /// The task's id, by which the save file keeps m_row.
        /// </summary>
        public short Row
        {
            get { return m_row.m_id; }
            set { m_row = TasksPart.Row(value); }
        }
    }

    /// <summary>
    /// A row of the client's task table (otherdata/attrres/task/taskList), the columns the server uses.
    /// </summary>
    public class TaskRow
    {
        public short m_id;
        public int m_category;
        public int m_level;
        public int m_require;
        public int[] m_killId = new int[3];
        public int[] m_killCount = new int[3];
        public int[] m_itemId = new int[3];
        public int[] m_itemCount = new int[3];
        public int m_startNpc;
        public int m_endNpc;
        public int m_exp;
        public int m_money;

        public int Slot
        {
            get { return m_category == 5 ? 3 : m_category - 1; }
        }
    }

    public static class TasksPart
    {
        public const int Slots = 4;
        // c2r_run_script's task sub-codes (IcTaskManager): accept, hand in, cancel, new daily list.
        private const sbyte Accept = 3;
        private const sbyte HandIn = 4;
        private const sbyte Cancel = 5;
        private const sbyte NewDaily = 9;
        private const sbyte UiDone = 14;
        private const int DailyCount = 10;
        private const sbyte SaveGold = 0;
        private const sbyte SaveGuide = 22;
        private const sbyte AwardMoney = 1;
        // The activity of the daily tasks (EHuoYueType.HUOYUE_DailyTask), its points a task, and
        // the points each of the three chests needs (IcHuoYueDataManage's).
        private const short ActivityDaily = 0;
        private const short ActivityPoints = 20;
        private static readonly int[] ChestPoints = { 20, 60, 100 };

        private static Dictionary<int, TaskRow> s_rows;

        public static void Register(Parts parts)
        {
            parts.OnMapLogin(SendAll);
            parts.OnMap(CmdDefine.c2r_run_script, Task);
            parts.OnMap(CmdDefine.c2r_dungeon, CountKill);
            parts.OnMap(CmdDefine.c2r_dungeon, (session, packet) => IntoCrystal(parts.World, session, packet));
            parts.OnMap(CmdDefine.c2r_dungeon, (session, packet) => LeaveToCity(parts.World, session, packet));
            parts.OnMap(CmdDefine.c2r_lifeskill, CollectCrystal);
            parts.OnLogin(CmdDefine.c2l_guild_command, (session, packet) => CrystalRank(parts.World, session, packet));
            parts.OnMap(CmdDefine.c2r_even, Guide);
            parts.OnMap(CmdDefine.c2r_chengjiu, TakeAchievement);
            parts.OnMap(CmdDefine.c2r_chengjiu, TakeChest);
            parts.OnLogin(CmdDefine.c2l_even, (session, packet) => Title(parts.World, session, packet));
        }

        public static TaskRow Row(int id)
        {
            if (s_rows == null)
            {
                Dictionary<int, TaskRow> rows = new Dictionary<int, TaskRow>();
                foreach (string[] r in Parts.Table("taskList"))
                {
                    TaskRow row = new TaskRow { m_id = short.Parse(r[0]), m_category = int.Parse(r[2]), m_level = int.Parse(r[4]), m_require = int.Parse(r[7]) };
                    for (int i = 0; i < 3; i++)
                    {
                        row.m_killId[i] = int.Parse(r[13 + 6 * i]);
                        row.m_killCount[i] = int.Parse(r[14 + 6 * i]);
                        row.m_itemId[i] = int.Parse(r[15 + 6 * i]);
                        row.m_itemCount[i] = int.Parse(r[16 + 6 * i]);
                    }
                    row.m_startNpc = int.Parse(r[31]);
                    row.m_endNpc = int.Parse(r[32]);
                    row.m_exp = int.Parse(r[33]);
                    row.m_money = int.Parse(r[34]);
                    rows[row.m_id] = row;
                }
                s_rows = rows;
            }
            TaskRow found;
            return s_rows.TryGetValue(id, out found) ? found : null;
        }

        public static bool Finished(Role role, int id)
        {
            return id > 0 && id < 1024 && (role.m_taskMask[id >> 5] & (1 << (id % 32))) != 0;
        }

        private static short[] Daily(Role role)
        {
            if (role.m_daily == null)
            {
                role.m_daily = new short[DailyCount];
                List<string[]> rows = Parts.Table("dailytask");
                for (int i = 0; i < rows.Count && i < DailyCount; i++)
                {
                    role.m_daily[i] = short.Parse(rows[i][0]);
                }
            }
            return role.m_daily;
        }

        // er2c_task_all: the finished mask, each slot's task with its progress, the daily list.
        private static void SendAll(Session session, Role role)
        {
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_update_task);
            p.WriteByte((sbyte)eStaticR2CTask.er2c_task_all);
            foreach (int bits in role.m_taskMask)
            {
                p.WriteInt(bits);
            }
            foreach (TaskSlot slot in role.m_tasks)
            {
                p.WriteShort(slot == null ? (short)0 : slot.m_row.m_id);
                if (slot != null)
                {
                    p.WriteInt(slot.m_beginTime);
                    foreach (short kills in slot.m_kills)
                    {
                        p.WriteShort(kills);
                    }
                }
            }
            WriteDaily(p, role);
            session.Send(p);
            ItemsPart.SendSaveValue(session, SaveGuide, role.m_guide);
            if (role.m_title != 0)
            {
                session.Send(TitleChange(role, role.m_bornServantId));
            }
            // eR2C_AllChengJiu: each achievement's progress and whether its award is taken.
            List<string[]> rows = Parts.Table("chengjiu");
            p = Parts.NewPacket(CmdDefine.r2c_chengjiu);
            p.WriteByte((sbyte)eStaticR2CChengJiu.eR2C_AllChengJiu);
            p.WriteShort((short)rows.Count);
            foreach (string[] row in rows)
            {
                WriteAchievement(p, role, int.Parse(row[0]));
            }
            session.Send(p);
            // eR2C_AllHuoYue: the points, the chests taken, and the daily tasks' activity.
            p = Parts.NewPacket(CmdDefine.r2c_chengjiu);
            p.WriteByte((sbyte)eStaticR2CChengJiu.eR2C_AllHuoYue);
            p.WriteShort((short)(role.m_dailyDone * ActivityPoints));
            p.WriteByte((sbyte)role.m_chests);
            p.WriteByte((sbyte)1);
            p.WriteShort(ActivityDaily);
            p.WriteShort((short)role.m_dailyDone);
            p.WriteShort((short)Parts.Table("dailytask").Count);
            p.WriteShort(ActivityPoints);
            session.Send(p);
        }

        // A chest of the day's activity, taken once its points are reached (eR2C_UpdateHuoYueState).
        private static bool TakeChest(Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            if (role == null || packet.ReadSByte() != (sbyte)eStaticR2CChengJiu.eR2C_UpdateHuoYueState)
            {
                return false;
            }
            int index = packet.ReadSByte();
            if (index >= 0 && index < ChestPoints.Length && role.m_dailyDone * ActivityPoints >= ChestPoints[index])
            {
                role.m_chests |= 1 << index;
            }
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_chengjiu);
            p.WriteByte((sbyte)eStaticR2CChengJiu.eR2C_UpdateHuoYueState);
            p.WriteByte((sbyte)role.m_chests);
            session.Send(p);
            return true;
        }

        private static void WriteAchievement(CG_CmdPacket p, Role role, int id)
        {
            p.WriteInt(id);
            p.WriteInt(role.m_tasksDone);
            p.WriteByte((sbyte)(role.m_achievementsTaken.Contains(id) ? 1 : 0));
        }

        private static void WriteDaily(CG_CmdPacket p, Role role)
        {
            foreach (short id in Daily(role))
            {
                p.WriteShort(id);
            }
        }

        private static bool Task(Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            sbyte sub = packet.ReadSByte();
            if (role == null || (sub != Accept && sub != HandIn && sub != Cancel && sub != NewDaily && sub != UiDone))
            {
                return false;
            }
            if (sub == NewDaily)
            {
                // er2c_task_ret_normal_task: the day's list again, the taken ones as they are.
                CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_update_task);
                p.WriteByte((sbyte)eStaticR2CTask.er2c_task_ret_normal_task);
                p.WriteByte((sbyte)0);
                WriteDaily(p, role);
                session.Send(p);
                return true;
            }
            if (sub == HandIn)
            {
                packet.ReadSByte();
            }
            if (sub == Accept || sub == HandIn)
            {
                packet.ReadInt();
            }
            TaskRow row = Row(packet.ReadShort());
            if (row == null || row.Slot < 0 || row.Slot >= Slots)
            {
                return true;
            }
            TaskSlot slot = role.m_tasks[row.Slot];
            bool held = slot != null && slot.m_row == row;
            if (sub == Accept)
            {
                AcceptTask(session, role, row);
            }
            else if (sub == HandIn && held && Done(slot) && HasItems(role, row) && (row.Slot != CrystalSlot || role.m_crystalBuff >= 0))
            {
                HandInTask(session, role, slot);
            }
            else if (sub == Cancel && held)
            {
                role.m_tasks[row.Slot] = null;
                Reply(session, eStaticR2CTask.er2c_task_cancel, row.m_id);
            }
            else if (sub == UiDone && held)
            {
                Array.Copy(Array.ConvertAll(row.m_killCount, n => (short)n), slot.m_kills, 3);
                SendFinished(session, row.m_id);
            }
            return true;
        }

        // Refused (taken, done, before its required task, above the role's level, slot full, not on
        // the day's list): no reply, and the client's wait ends in its "accept failed" message.
        private static void AcceptTask(Session session, Role role, TaskRow row)
        {
            bool daily = row.Slot == 1;
            int listed = daily ? Array.IndexOf(Daily(role), row.m_id) : -1;
            if (role.m_tasks[row.Slot] != null || (!daily && Finished(role, row.m_id)) || (daily && listed < 0)
                || (row.m_require > 0 && !Finished(role, row.m_require)) || row.m_level > role.m_level)
            {
                return;
            }
            if (row.Slot == CrystalSlot)
            {
                // The crystal's task takes one of the day's counts (IcCrystalContentionManager).
                if (role.m_save[SaveCrystalCount] / CrystalDigit % 10 < 1)
                {
                    return;
                }
                role.m_save[SaveCrystalCount] -= CrystalDigit;
                ItemsPart.SendSaveValue(session, SaveCrystalCount, role.m_save[SaveCrystalCount]);
            }
            if (daily)
            {
                role.m_daily[listed] = (short)-row.m_id;
            }
            role.m_tasks[row.Slot] = new TaskSlot { m_row = row, m_beginTime = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
            // er2c_task_reject is the client's "task started" (StartTask).
            Reply(session, eStaticR2CTask.er2c_task_reject, row.m_id);
            // The accepted step's script: otherdata/lua/client/{task id}.
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_runscript);
            p.WriteByte((sbyte)EClientScriptCmd.ECMD_SCRIPT);
            p.WriteShort(row.m_id);
            p.WriteShort(0);
            session.Send(p);
        }

        private static void HandInTask(Session session, Role role, TaskSlot slot)
        {
            TaskRow row = slot.m_row;
            role.m_tasks[row.Slot] = null;
            // The items that the task asks for are handed in from the bag.
            for (int i = 0; i < 3; i++)
            {
                int left = row.m_itemCount[i];
                foreach (Item item in ItemsPart.Bag(role).FindAll(b => b.m_typeId == row.m_itemId[i]))
                {
                    int n = Math.Min(left, item.m_count);
                    left -= n;
                    ItemsPart.Spend(role, item, n);
                }
            }
            if (row.m_itemId.Any(id => id > 0))
            {
                ItemsPart.SendBag(session, role);
            }
            if (row.Slot != 1 && row.Slot != 3)
            {
                role.m_taskMask[row.m_id >> 5] |= 1 << (row.m_id % 32);
            }
            int money = row.m_money;
            int exp = row.m_exp;
            if (row.Slot == CrystalSlot)
            {
                // The crystal's task hands the crystal to the role's guild: a point, and the award
                // by the role's level and the crystal's rate (IcTaskDialogUi), the buff taken off.
                role.m_crystalPoints++;
                money *= role.m_level * CSkillDefine.g_GuildTuanZhan_AwardMoneyRate[role.m_crystalBuff];
                exp *= role.m_level * CSkillDefine.g_GuildTuanZhan_AwardExpRate[role.m_crystalBuff];
                SendCrystalBuff(session, role, EffectDelete);
                role.m_crystalBuff = -1;
            }
            role.m_save[SaveGold] += money;
            // er2c_task_full_reference_exp: the task and the one before it.
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_task);
            p.WriteByte((sbyte)eStaticR2CTask.er2c_task_full_reference_exp);
            p.WriteShort(row.m_id);
            p.WriteShort((short)row.m_require);
            session.Send(p);
            // The gold, and the exp to the formation's servants as a stage's award gives it.
            ItemsPart.SendSaveValue(session, SaveGold, role.m_save[SaveGold]);
            FightsPart.AddExp(session, role, exp);
            if (row.Slot == 1)
            {
                // eR2C_UpdateHuoYue: the daily tasks' activity and the day's points.
                role.m_dailyDone++;
                p = Parts.NewPacket(CmdDefine.r2c_chengjiu);
                p.WriteByte((sbyte)eStaticR2CChengJiu.eR2C_UpdateHuoYue);
                p.WriteShort(ActivityDaily);
                p.WriteShort((short)role.m_dailyDone);
                p.WriteShort((short)(role.m_dailyDone * ActivityPoints));
                session.Send(p);
            }
            // The achievements count the tasks handed in (eR2C_UpdateOneChengJiu each).
            role.m_tasksDone++;
            foreach (string[] achievement in Parts.Table("chengjiu"))
            {
                p = Parts.NewPacket(CmdDefine.r2c_chengjiu);
                p.WriteByte((sbyte)eStaticR2CChengJiu.eR2C_UpdateOneChengJiu);
                WriteAchievement(p, role, int.Parse(achievement[0]));
                session.Send(p);
            }
            // A title whose type column names this task is earned by its hand-in (eR2C_ADD_TITLE).
            foreach (string[] title in Parts.Table("chenghao"))
            {
                short id = short.Parse(title[0]);
                if (int.Parse(title[7]) == row.m_id && !role.m_titles.Contains(id))
                {
                    role.m_titles.Add(id);
                    p = Parts.NewPacket(CmdDefine.r2c_even);
                    p.WriteByte((sbyte)eStaticR2CEven.eR2C_ADD_TITLE);
                    p.WriteShort(id);
                    session.Send(p);
                }
            }
        }

        // CSL_EVEN_YIN_DAO: the guide the client has reached, kept as its save value.
        private static bool Guide(Session session, CG_CmdPacket packet)
        {
            if (session.m_role == null || packet.ReadSByte() != CmdDefine.CSL_EVEN_YIN_DAO)
            {
                return false;
            }
            session.m_role.m_guide = packet.ReadInt();
            ItemsPart.SendSaveValue(session, SaveGuide, session.m_role.m_guide);
            return true;
        }

        // eR2C_GetChengJiuAwardRet: a finished achievement's award, taken once.
        private static bool TakeAchievement(Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            if (role == null || packet.ReadSByte() != (sbyte)eStaticR2CChengJiu.eR2C_GetChengJiuAwardRet)
            {
                return false;
            }
            int id = packet.ReadShort();
            string[] row = Parts.Table("chengjiu").Find(r => int.Parse(r[0]) == id);
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_chengjiu);
            p.WriteByte((sbyte)eStaticR2CChengJiu.eR2C_GetChengJiuAwardRet);
            if (row == null || role.m_tasksDone < int.Parse(row[4]) || !role.m_achievementsTaken.Add(id))
            {
                // Msg_Fail
                p.WriteByte((sbyte)2);
                session.Send(p);
                return true;
            }
            p.WriteByte((sbyte)0);
            WriteAchievement(p, role, id);
            session.Send(p);
            if (int.Parse(row[5]) == AwardMoney)
            {
                role.m_save[SaveGold] += int.Parse(row[6]);
                ItemsPart.SendSaveValue(session, SaveGold, role.m_save[SaveGold]);
            }
            return true;
        }

        // On the login connection: the titles owned (CSL_CHENGHAO_LOOK), or one put in use
        // (CSL_CHENGHAO_SET), which the role's map connection is told of for the born servant,
        // the city's fight role whose title the client shows (IcRoleHud.UpdateTitle), and the
        // roles that see it under the id of their sighting (RolesPart.BeginSee).
        private static bool Title(World world, Session session, CG_CmdPacket packet)
        {
            sbyte sub = packet.ReadSByte();
            Session map = world.m_online.Find(s => s.m_role != null && s.m_role.m_owner == session.m_account);
            if (map == null || (sub != CmdDefine.CSL_CHENGHAO_LOOK && sub != CmdDefine.CSL_CHENGHAO_SET))
            {
                return false;
            }
            Role role = map.m_role;
            if (sub == CmdDefine.CSL_CHENGHAO_SET)
            {
                short id = packet.ReadShort();
                if (id != 0 && !role.m_titles.Contains(id))
                {
                    return true;
                }
                role.m_title = id;
                map.Send(TitleChange(role, role.m_bornServantId));
                foreach (Session other in world.m_online)
                {
                    if (other != map && RolesPart.OneMap(other.m_role, role))
                    {
                        other.Send(TitleChange(role, role.m_dataId));
                    }
                }
            }
            // eL2C_UPDATE_TITLE_INFO (net_l2c_even): each title and whether it is in use.
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.l2c_even);
            p.WriteByte((sbyte)eStaticL2CTeam.eL2C_UPDATE_TITLE_INFO);
            p.WriteInt(role.m_titles.Count);
            foreach (short id in role.m_titles)
            {
                p.WriteShort(id);
                p.WriteByte((sbyte)(id == role.m_title ? 1 : 0));
            }
            session.Send(p);
            return true;
        }

        // IcTask.CheckFinished's items: each that the task asks for, as many as it asks in the bag.
        private static bool HasItems(Role role, TaskRow row)
        {
            for (int i = 0; i < 3; i++)
            {
                if (row.m_itemId[i] > 0 && ItemsPart.Bag(role).Where(b => b.m_typeId == row.m_itemId[i]).Sum(b => b.m_count) < row.m_itemCount[i])
                {
                    return false;
                }
            }
            return true;
        }

        // eR2C_TITLECHANGE: the title in use, worn by the client's role of that id.
        private static CG_CmdPacket TitleChange(Role role, int id)
        {
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_even);
            p.WriteByte((sbyte)eStaticR2CEven.eR2C_TITLECHANGE);
            p.WriteInt(id);
            p.WriteShort(role.m_title);
            p.WriteByte((sbyte)0);
            return p;
        }

        private static bool Done(TaskSlot slot)
        {
            for (int i = 0; i < 3; i++)
            {
                if (slot.m_row.m_killId[i] > 0 && slot.m_kills[i] < slot.m_row.m_killCount[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The client's report of a monster killed in its dungeon counts for the kill tasks held;
        /// it returns false, so the fights part answers the report itself.
        /// </summary>
        private static bool CountKill(Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            // The same sub-code alone is the return to the city (LeaveToCity).
            if (role == null || packet.ReadSByte() != (sbyte)C2SFightOrder.C2S_DUNGEON_CLEAR_MONSTER || packet.m_nReadOffset >= packet.m_nLen)
            {
                return false;
            }
            packet.ReadShort();
            packet.ReadSByte();
            short typeId = packet.ReadShort();
            foreach (TaskSlot slot in role.m_tasks)
            {
                if (slot == null || Done(slot))
                {
                    continue;
                }
                int i = Array.IndexOf(slot.m_row.m_killId, (int)typeId);
                if (i >= 0 && slot.m_kills[i] < slot.m_row.m_killCount[i])
                {
                    slot.m_kills[i]++;
                    if (Done(slot))
                    {
                        SendFinished(session, slot.m_row.m_id);
                    }
                }
            }
            return false;
        }

        // er2c_task_finish with neither flag: the client fills the task's kill counts.
        private static void SendFinished(Session session, short id)
        {
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_task);
            p.WriteByte((sbyte)eStaticR2CTask.er2c_task_finish);
            p.WriteShort(id);
            p.WriteByte((sbyte)0);
            p.WriteByte((sbyte)0);
            session.Send(p);
        }

        // The crystal (IcCrystalContentionManager): its task's slot (category 5), the day's
        // counts (save value 35, GetDoEven(35, 1): the tens digit); its entry, 1112 sub 80 with
        // tuanzhan.txt's id and the side, sends the role to the row's map of its level band, at
        // the side's born point (E_GotoWildMap); like a dungeon, it is not kept as the role's
        // map, so the map's leave (1112 sub 4) and the next login return to the city.
        private const int CrystalSlot = 3;
        private const int SaveCrystalCount = 35;
        private const int CrystalDigit = 10;
        private const sbyte SubTuanZhan = 80;
        private const sbyte SubCityLeave = 1;
        private const sbyte SubCrystalRank = 33;
        private const short CmdGuildRet = 1103;
        private const short CrystalId = 103;

        private static bool IntoCrystal(World world, Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            if (role == null || packet.ReadSByte() != SubTuanZhan || packet.ReadShort() != CrystalId)
            {
                return false;
            }
            role.m_crystalBuff = -1;
            int side = packet.ReadByte() == 1 ? 1 : 0;
            string[] row = Parts.Table("tuanzhan").Find(r => r[0] == CrystalId.ToString());
            for (int band = 0; row != null && band < 3; band++)
            {
                if (role.m_level >= int.Parse(row[11 + 3 * band]) && role.m_level <= int.Parse(row[12 + 3 * band]))
                {
                    RolesPart.LeaveCity(world, session);
                    role.m_awayMap = short.Parse(row[10 + 3 * band]);
                    // Its city place is kept for the return, as a boss map's.
                    role.m_cityPlace = new short[] { role.m_x, role.m_z };
                    role.m_x = short.Parse(row[6 + 2 * side]);
                    role.m_z = short.Parse(row[7 + 2 * side]);
                    FightsPart.GotoMap(session, role.m_awayMap, role.m_x, role.m_z);
                    SendCrystalNpcs(session, role.m_awayMap);
                    // The roles in the crystal's map and the role see each other.
                    RolesPart.See(world, session);
                    break;
                }
            }
            return true;
        }

        // The crystal's map is made by the server (CBaseMap.NeedLoadMapEntity): its NPCs, the
        // crystal and the guild's envoy, stand where tasknpc.txt puts them (world units, a
        // server's unit is half of one). RecvBeginSee 1: the NPC, its type, ReadSeeInfo (where it
        // stands, side 0, hit points, no optional fields, the NPC's facing), no states or buffs,
        // no player's part.
        private const int NpcIdBase = 1900000000;

        private static void SendCrystalNpcs(Session session, short map)
        {
            foreach (string[] npc in Parts.Table("tasknpc").FindAll(r => r[1] == map.ToString()))
            {
                CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_begin_see);
                p.WriteByte((sbyte)1);
                p.WriteInt(NpcIdBase + int.Parse(npc[0]));
                p.WriteShort(short.Parse(npc[0]));
                p.WriteShort((short)(int.Parse(npc[2]) * 2));
                p.WriteShort((short)(int.Parse(npc[3]) * 2));
                p.WriteByte((sbyte)0);
                p.WriteInt(1);
                p.WriteByte((sbyte)0);
                p.WriteByte((sbyte)0);
                p.WriteShort(0);
                p.WriteInt(0);
                p.WriteByte((sbyte)0);
                p.WriteByte((sbyte)0);
                p.WriteByte((sbyte)0);
                session.Send(p);
            }
        }

        // 1112 sub 1 (IcSceneManager.ChangeToMapServer from a city-type map, as the crystal's
        // return to the city): back to the role's city at its place.
        private static bool LeaveToCity(World world, Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            // The same sub-code with a map after it is a dungeon's kill report, and from a world
            // boss's map the boss's own return (FightsPart).
            if (role == null || role.m_bossMap != 0 || packet.ReadSByte() != SubCityLeave || packet.m_nReadOffset < packet.m_nLen)
            {
                return false;
            }
            role.m_crystalBuff = -1;
            LeaveCrystal(role);
            FightsPart.GotoMap(session, role.m_mapId, role.m_x, role.m_z);
            RolesPart.See(world, session);
            return true;
        }

        /// <summary>
        /// The role leaves the crystal's map (its return, or its map connection's end): back where
        /// it stood in its city, as from a boss map.
        /// </summary>
        public static void LeaveCrystal(Role role)
        {
            if (role == null)
            {
                return;
            }
            if (role.m_awayMap > 0)
            {
                role.m_x = role.m_cityPlace[0];
                role.m_z = role.m_cityPlace[1];
            }
            role.m_awayMap = 0;
        }

        // 1025 sub 13 (IcCrystalFightUI's bar filled): 1 collects a crystal for the crystal's task
        // held without one, 2 raises the crystal held to the next of SKILL_CRYSTAL_BUFFERS. The buff
        // is the role's: r2c_effect_list's add (13) and delete (14).
        private const sbyte SubCrystal = 13;
        private const sbyte EffectAdd = 13;
        private const sbyte EffectDelete = 14;
        private const int CrystalBuffId = 1;

        private static bool CollectCrystal(Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            if (role == null || packet.ReadSByte() != SubCrystal)
            {
                return false;
            }
            sbyte doType = packet.ReadSByte();
            TaskSlot slot = role.m_tasks[CrystalSlot];
            int next = doType == 1 ? 0 : role.m_crystalBuff + 1;
            if (slot == null || (doType == 1) != (role.m_crystalBuff < 0) || next >= CSkillDefine.SKILL_CRYSTAL_BUFFERS.Length)
            {
                return true;
            }
            if (role.m_crystalBuff >= 0)
            {
                SendCrystalBuff(session, role, EffectDelete);
            }
            role.m_crystalBuff = next;
            SendCrystalBuff(session, role, EffectAdd);
            return true;
        }

        // RecvEffectList: the add is the buff's type, level, time left (0: until deleted), id and
        // the role's state; the delete is the id and the role's state.
        private static void SendCrystalBuff(Session session, Role role, sbyte effect)
        {
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_effect_list);
            p.WriteByte(effect);
            p.WriteInt(role.m_dataId);
            if (effect == EffectAdd)
            {
                p.WriteShort((short)CSkillDefine.SKILL_CRYSTAL_BUFFERS[role.m_crystalBuff]);
                p.WriteByte((sbyte)1);
                p.WriteInt(0);
            }
            p.WriteInt(CrystalBuffId);
            p.WriteInt(0);
            session.Send(p);
        }

        // 1091 sub 33 on the login connection (IcCrystalFightUI's guild rank): eL2C_CrystalRankList,
        // the role's guild's crystal points, then five guilds by their points (id, points, name;
        // id 0 an empty row). A guild's points are its members' (m_crystalPoints).
        private static bool CrystalRank(World world, Session session, CG_CmdPacket packet)
        {
            Session map = world.m_online.Find(s => s.m_role != null && s.m_role.m_owner == session.m_account);
            if (map == null || packet.ReadSByte() != SubCrystalRank)
            {
                return false;
            }
            Func<Guild, int> points = g => g == null ? 0 : g.m_members.Sum(r => r.m_crystalPoints);
            List<Guild> guilds = world.m_guilds.OrderByDescending(points).ToList();
            CG_CmdPacket p = Parts.NewPacket(CmdGuildRet);
            p.WriteByte((sbyte)eStaticL2CGuild.eL2C_CrystalRankList);
            p.WriteInt(points(map.m_role.m_guild));
            for (int i = 0; i < 5; i++)
            {
                p.WriteInt(i < guilds.Count ? guilds[i].m_id : 0);
                p.WriteInt(i < guilds.Count ? points(guilds[i]) : 0);
                p.WriteString(i < guilds.Count ? guilds[i].m_name : string.Empty);
            }
            session.Send(p);
            return true;
        }

        private static void Reply(Session session, eStaticR2CTask reply, short id)
        {
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_task);
            p.WriteByte((sbyte)reply);
            p.WriteShort(id);
            session.Send(p);
        }
    }
}
