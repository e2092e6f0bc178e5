// Stand-in game server (not the real one): the bag, equipment and its making, the shop, mail, charge and awards.
using System;
using System.Collections.Generic;
using System.IO;

namespace GameServer
{
    public partial class Role
    {
        /// <summary>
        /// The role's bag; null until the role's first map login fills it from born.txt.
        /// </summary>
        public List<Item> m_bag;
        /// <summary>
        /// What the born servant wears, by EEquipPart (weapon 0, armour 1, ...).
        /// </summary>
        public Item[] m_equip = new Item[ItemsPart.EquipParts];
        public int m_lastItemId;
        /// <summary>
        /// Bag slots bought beyond the bag's own (save value SAVE_ATTR_BAG_COUNT).
        /// </summary>
        public int m_extraBag;
        /// <summary>
        /// The gem bag (EIC_GEMS) and the gems set in the born servant's slots, 4 a part.
        /// </summary>
        public List<Item> m_gemBag = new List<Item>();
        public short[] m_gemSlots = new short[ItemsPart.EquipParts * ItemsPart.GemSlots];
        public List<Mail> m_mails = new List<Mail>();
        public int m_lastMailId;
        /// <summary>
        /// Days signed in (save value 7), the sign-in days' awards taken (save value 6, a bit a
        /// day) and the level awards taken (save value 5, bit index + 1).
        /// </summary>
        public int m_signDays;
        public int m_dayAward;
        public int m_levelAward;
        /// <summary>
        /// The online gifts: the next one's index and the time its wait began (the first map
        /// login, then each gift taken).
        /// </summary>
        public int m_giftIndex;
        public int m_giftTime;
        /// <summary>
        /// The new role's seven days: the activity state (save value 33, EHuoDongStateType
        /// bits); the gems spent today and in the seven days, and the consume awards taken
        /// (player vars 14, 13, 5, 12); the day these daily values belong to.
        /// </summary>
        public int m_huoDong;
        public int m_dayUse;
        public int m_weekUse;
        public int m_dayGot;
        public int m_weekGot;
        public int m_today;
        /// <summary>
        /// The born servant's gem slots opened for gems (IcGemSlotItem), a bit a slot.
        /// </summary>
        public int m_gemOpen;
        /// <summary>
        /// The black shop's rows bought today (blackshop.txt's rows, by index) and that day.
        /// </summary>
        public int[] m_blackShopBought;
        public int m_blackShopDay;
    }

    /// <summary>
    /// A mail of a role (stMailInfo): its attachment, an item table id and count, or 10000 for a notice.
    /// </summary>
    public class Mail
    {
        public int m_id;
        public int m_itemId;
        public int m_count;
        public int m_time;
        public string m_text;
    }

    /// <summary>
    /// One item of a role: its data id, its table id, its count and its strengthening level.
    /// </summary>
    public class Item
    {
        public int m_id;
        public short m_typeId;
        public short m_count = 1;
        public short m_level;
        /// <summary>
        /// Equipment's engraving count, its polishing exp (slot 6; a wing's stars, a wing having no
        /// extra attribute to polish) and a fused wing's growth (slots 4 and 5; 0: the table's).
        /// </summary>
        public short m_mingke;
        public int m_exp;
        public int m_growth;
        /// <summary>
        /// What polishing added to each extra attribute of enhance_other's row, by its place there.
        /// </summary>
        public int[] m_polish = new int[ItemsPart.ExtraAttrs];
    }

    /// <summary>
    /// A row of the client's item tables, as far as the server reads it.
    /// </summary>
    public class ItemRow
    {
        public int m_type;
        public int m_price;
        public int m_value;
        public int m_capacity;
        public int m_quality;
        public int m_category;
        public int m_mingkeMax;
        public int m_attr1;
        public int m_attr2;
        // The growth of each attribute (a hundredth of a point a strengthening level, CIsData slots 4
        // and 5): the table's random strength minimum.
        public int m_growth1;
        public int m_growth2;
        // The first one's maximum, which the wing fuse raises (IcFuseUI).
        public int m_growthMax;
    }

    public static class ItemsPart
    {
        // CIsEquipmentBox: 9 parts.
        public const int EquipParts = 9;
        public const int GemSlots = 4;
        // CIsData.m_endAttr: the extra attributes an item carries.
        public const int ExtraAttrs = 4;
        // EItemContainer.EIC_GEMS
        private const sbyte GemBag = 8;
        // EItemContainer.ITEM_PACK
        private const sbyte Pack = 1;
        // EIsType: the band below 64 is equipment, EIS_USE_MONEY gives gold.
        private const int FirstNonEquip = 64;
        private const int UseMoney = 85;
        private const int PolishStone = 81;
        private const int Wing = 44;
        // CIsObject.GetMaxPolishedExp and IcNewPolishedUI.POLISHED_NEED_MONEY by quality 1..6.
        private static readonly int[] PolishMax = { 1000, 50, 100, 200, 300, 400 };
        private static readonly int[] PolishGold = { 0, 5000, 10000, 20000, 40000, 40000 };
        // c2r_do_item's polishing (IcNewPolishedUI) and engraving (IcNewTransferUI), and the stone engraving takes.
        private const sbyte PolishSub = 26;
        private const sbyte EngraveSub = 32;
        private const short EngraveStone = 20019;
        private static readonly int[] EngraveGold = { 31908, 95724, 159540, 319080, 398850, 398850 };
        // c2r_chengjiu's combining (IcEquipHeChengPanel), answered on r2c 1111 (CMapNet).
        private const sbyte CombineSub = 11;
        private const short CombineReply = 1111;
        // c2r_even's online gift claim (IcOnlineGiftItem).
        private const sbyte OnlineGiftSub = -61;
        // c2r_do_item's fragments compounded (IcPlayer.CompoundItem), EIsType.EIS_ITEM_DEBRIS;
        // c2r_lifeskill's gem slot opened (IcGemSlotItem); c2r_even's rename (ReName) and its card;
        // the VIP gifts bought, save value ESaveType_VIPAward.
        private const sbyte CompoundSub = 14;
        private const string ItemDebris = "77";
        private const sbyte OpenSlotSub = 91;
        private const sbyte RenameSub = -50;
        private const short RenameCard = 23214;
        private const int SaveVipAward = 28;
        // c2r_even's buy for gems (EActivityCmd.EActivityCmd_BuyAwardLimit).
        private const sbyte GemBuySub = 2;
        // CRoleDefine's save values: gold, the bag's extra slots.
        private const int SaveGold = 0;
        private const int SaveBagCount = 29;
        private const int SaveLevelAward = 5;
        private const int SaveDayAward = 6;
        private const int SaveSignDays = 7;
        // EAwardType: money, gems; a negative type is an item.
        private const int AwardMoney = 1;
        private const int AwardGem = 4;
        // EAwardType's stamina and endurance: save values 1 and 17; save value 42, today's buys for
        // gems, a digit a EGemBuyType (IcPlayer.GetBuyNumByDay).
        private const int AwardTiLi = 5;
        private const int AwardNaiLi = 11;
        private const int SaveTiLi = 1;
        private const int SaveNaiLi = 17;
        private const int SaveBuyNum = 42;
        // EAwardType's prestige and war exploit: save values 14 and 23 (CRoleDefine), the military
        // rank's (HeroesPart).
        private const int AwardPrestige = 7;
        private const int AwardExploit = 10;
        private const int SavePrestige = 14;
        private const int SaveExploit = 23;
        // IcGameHandler.ClientRunScript: ECMD_SCRIPT_UI (level award), ECMD_SCRIPT_SEND_NOTICE (day award).
        private const sbyte ScriptLevelAward = 3;
        private const sbyte ScriptDayAward = 4;

        // c2r_even's daily consume, growth plan and daily charge claims; the 7-day consume claim's
        // command (IC_CMD_ID.IC_CMD_SYSTEM_0x03) and its sub-command.
        private const sbyte DayConsumeSub = -62;
        private const sbyte GrowthPlanSub = -63;
        private const sbyte DayChargeSub = -65;
        private const short SystemCmd = 3;
        // c2r_libao's month card, after the 7-day requests 0..4 (EQiRiCmd).
        private const sbyte MonthCardSub = 5;
        // CRoleDefine's player vars: the consume awards taken today and in the 7 days, the gems
        // spent in the 7 days and today; the save value of the activity state (ESaveType_HuoDong).
        private const int VarDayGot = 5;
        private const int VarWeekGot = 12;
        private const int VarWeekUse = 13;
        private const int VarDayUse = 14;
        // eVarPlayer.eVP_ClearVar_1 to eVP_ClearVar_8: the player vars cleared each day.
        private const int VarClearFirst = 1;
        private const int VarClearCount = 8;
        private const int SaveHuoDong = 33;     // CRoleDefine.SAVE_ATTR_HUODONG_STATE
        private const int Day = 24 * 3600;
        // EHuoDongStateType's bits: the gift of day 1 active and open (1, 2), that of day 3 open
        // (16), bought gift, signed-in and consume activity marks (128, 2048, 4096), today signed in.
        private const int MarkSignedToday = 16777216;

        // The role each account has on the map, for the mail requests on the login connection.
        private static readonly Dictionary<Account, Role> s_onMap = new Dictionary<Account, Role>();

        private static Dictionary<int, ItemRow> s_items;
        private static Dictionary<int, string[]> s_extra;
        private static Dictionary<int, int[]> s_attrRange;
        private static List<string[]> s_enhance;
        private static Dictionary<int, string[]> s_vipShop;

        public static void Register(Parts parts)
        {
            parts.OnMapLogin((session, role) =>
            {
                s_onMap[role.m_owner] = role;
                Today(role);
                SendSaveValue(session, SaveSignDays, role.m_signDays);
                SendSaveValue(session, SaveDayAward, role.m_dayAward);
                SendSaveValue(session, SaveLevelAward, role.m_levelAward);
                SendBag(session, role);
                SendGemBag(session, role);
                SendGold(session, role);
                SendGem(session, role);
                // The slots open at the role's level and still empty (a set gem is sent with the servant).
                for (int i = 0; i < role.m_gemSlots.Length; i++)
                {
                    if (role.m_gemSlots[i] == 0 && SlotOpen(role, i))
                    {
                        SendGemSlot(session, role, eStaticR2CLifeSkill.eTGSC_OPEN_GEMSLOT_ON_EQUIP, i, 0);
                    }
                }
                if (role.m_extraBag > 0)
                {
                    SendSaveValue(session, SaveBagCount, role.m_extraBag);
                }
                SendDaily(session, role);
            });
            parts.OnMap(CmdDefine.c2r_do_item, DoItem);
            parts.OnMap(CmdDefine.c2r_shop_item, ShopItem);
            parts.OnMap(CmdDefine.c2r_pet_command, PetItem);
            parts.OnMap(CmdDefine.c2r_run_script, Award);
            parts.OnMap(CmdDefine.c2r_lifeskill, GemInOut);
            parts.OnMap(CmdDefine.c2r_lifeskill, GemCombine);
            parts.OnMap(CmdDefine.c2r_even, Lottery);
            parts.OnMap(CmdDefine.c2r_even, OnlineGift);
            parts.OnMap(CmdDefine.c2r_even, GemBuy);
            parts.OnMap(CmdDefine.c2r_libao, MonthCard);
            parts.OnMap(CmdDefine.c2r_libao, SevenDays);
            parts.OnMap(CmdDefine.c2r_even, (session, packet) => Claim(session, packet, false));
            parts.OnMap(SystemCmd, (session, packet) => Claim(session, packet, true));
            parts.OnMap(CmdDefine.c2r_chengjiu, Combine);
            parts.OnMap(CmdDefine.c2r_mail_item, TakeMail);
            parts.OnLogin(CmdDefine.c2l_mail_info, MailInfo);
            parts.OnMap(CmdDefine.c2r_do_item, MakeItem);
            parts.OnMap(CmdDefine.c2r_lifeskill, OpenGemSlot);
            parts.OnMap(CmdDefine.c2r_run_script, VipGift);
            parts.OnMap(CmdDefine.c2r_even, (session, packet) => Rename(parts.World, session, packet));
            parts.OnMapLogin(SendBlackShop);
            parts.OnMap(CmdDefine.c2r_even, BlackShopBuy);
        }

        /// <summary>
        /// The role's bag, filled from born.txt's item, gold and gem lines the first time.
        /// </summary>
        public static List<Item> Bag(Role role)
        {
            if (role.m_bag == null)
            {
                role.m_bag = new List<Item>();
                foreach (string[] v in Born.Values("item"))
                {
                    Add(role, short.Parse(v[0]), short.Parse(v[1]));
                }
                foreach (string[] v in Born.Values("gemstone"))
                {
                    role.m_gemBag.Add(new Item { m_id = ++role.m_lastItemId, m_typeId = short.Parse(v[0]), m_count = short.Parse(v[1]) });
                }
                // A notice mail for the new role: its attachment's item and count, then its text.
                foreach (string[] v in Born.Values("mail"))
                {
                    role.m_mails.Add(new Mail
                    {
                        m_id = ++role.m_lastMailId,
                        m_itemId = int.Parse(v[0]),
                        m_count = int.Parse(v[1]),
                        m_time = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                        m_text = string.Join(" ", v, 2, v.Length - 2),
                    });
                }
            }
            return role.m_bag;
        }

        /// <summary>
        /// Adds to a stack of the same item where the table lets it stack, else as new items.
        /// </summary>
        public static void Add(Role role, short typeId, int count)
        {
            ItemRow row = Row(typeId);
            if (row == null || count < 1)
            {
                return;
            }
            int cap = row.m_type < FirstNonEquip ? 1 : Math.Max(1, row.m_capacity);
            foreach (Item item in Bag(role))
            {
                if (item.m_typeId == typeId && item.m_count < cap && count > 0)
                {
                    int n = Math.Min(count, cap - item.m_count);
                    item.m_count += (short)n;
                    count -= n;
                }
            }
            while (count > 0)
            {
                int n = Math.Min(count, cap);
                role.m_bag.Add(new Item { m_id = ++role.m_lastItemId, m_typeId = typeId, m_count = (short)n });
                count -= n;
            }
        }

        public static ItemRow Row(int typeId)
        {
            if (s_items == null)
            {
                Dictionary<int, ItemRow> items = new Dictionary<int, ItemRow>();
                // Each table's columns of the type, the price, V0, the stack capacity and the quality
                // (-1: none); equipment's engraving maximum follows.
                LoadItems(items, "is_weapon", 3, 10, -1, -1, 4, 29);
                LoadItems(items, "is_armor", 3, 10, -1, -1, 4, 28);
                LoadItems(items, "is_potion", 4, 11, 8, 9, 5, -1);
                LoadItems(items, "is_stuff", 2, 14, 8, 13, 5, -1);
                LoadItems(items, "is_general", 4, 14, 15, 12, 5, -1);
                s_items = items;
            }
            ItemRow found;
            return s_items.TryGetValue(typeId, out found) ? found : null;
        }

        private static void LoadItems(Dictionary<int, ItemRow> items, string name, int type, int price, int value, int capacity, int quality, int mingke)
        {
            foreach (string[] r in Parts.Table(name))
            {
                ItemRow row = new ItemRow
                {
                    m_type = int.Parse(r[type]),
                    m_price = int.Parse(r[price]),
                    m_value = value < 0 ? 0 : int.Parse(r[value]),
                    m_capacity = capacity < 0 ? 1 : int.Parse(r[capacity]),
                    m_quality = int.Parse(r[quality]),
                };
                if (mingke > 0)
                {
                    // Equipment: its two attribute values and its grade (the last column).
                    row.m_mingkeMax = Math.Abs(int.Parse(r[mingke]));
                    row.m_attr1 = int.Parse(r[14]);
                    row.m_attr2 = int.Parse(r[15]);
                    row.m_growth1 = int.Parse(r[16]);
                    row.m_growth2 = int.Parse(r[18]);
                    row.m_growthMax = int.Parse(r[17]);
                    row.m_category = int.Parse(r[r.Length - 1]);
                }
                items[int.Parse(r[0])] = row;
            }
        }

        private static Item Find(Role role, int id)
        {
            return Bag(role).Find(item => item.m_id == id);
        }

        public static void Spend(Role role, Item item, int count)
        {
            item.m_count -= (short)count;
            if (item.m_count < 1)
            {
                role.m_bag.Remove(item);
            }
        }

        // CItemDefine.GetPartByType
        public static int PartOf(int type)
        {
            switch (type)
            {
                case 1: case 46: return 0;
                case 32: return 1;
                case 51: case 47: return 2;
                case 53: return 3;
                case 52: return 4;
                case 54: return 5;
                case 44: return 6;
                case 43: return 7;
                case 42: case 45: return 8;
            }
            return -1;
        }

        // c2r_do_item (1006): use (CItemManager.UseItem) and strengthen (IcNewStrengthUI).
        private static bool DoItem(Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            sbyte sub = packet.ReadSByte();
            if (sub == CmdDefine.CMD_ITEM_USER)
            {
                // Item id, count (a target data id may follow).
                Item item = Find(role, packet.ReadInt());
                short num = packet.ReadShort();
                ItemRow row = item != null ? Row(item.m_typeId) : null;
                short typeId = item != null ? item.m_typeId : (short)0;
                if (row == null || row.m_type != UseMoney || num < 1 || num > item.m_count)
                {
                    num = 0;
                }
                else
                {
                    Spend(role, item, num);
                    role.m_save[SaveGold] += row.m_value * num;
                }
                if (num > 0)
                {
                    SendBag(session, role);
                    SendGold(session, role);
                }
                // er2c_eitem_use_ret, after the counts, which its handler redraws: item id, count used.
                CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_update_item);
                p.WriteByte(Pack);
                p.WriteByte((sbyte)eStaticR2CItem.er2c_eitem_use_ret);
                p.WriteShort(typeId);
                p.WriteShort(num);
                session.Send(p);
                return true;
            }
            // Equipment's strengthening, and the relics' (IcShengWuUI: wings and the other parts 6 to 8).
            if (sub == CmdDefine.CMD_ITEM_ENHANCE || sub == CmdDefine.CMD_ITEM_SHENGQI_LVLUP)
            {
                Strengthen(session, role, packet.ReadInt(), packet.ReadInt(), packet.ReadShort());
                return true;
            }
            if (sub == PolishSub)
            {
                Polish(session, role, packet);
                return true;
            }
            if (sub == EngraveSub)
            {
                Engrave(session, role, packet.ReadInt(), packet.ReadInt(), packet.ReadSByte());
                return true;
            }
            if (sub == CmdDefine.CMD_ITEM_FUSE)
            {
                Fuse(session, role, packet.ReadInt(), packet.ReadInt());
                return true;
            }
            return false;
        }

        // An item of the bag, or one the born servant wears (servant id 0: the bag).
        private static Item FindAny(Role role, int id, int servantId)
        {
            if (servantId > 0)
            {
                return servantId == role.m_bornServantId ? Array.Find(role.m_equip, e => e != null && e.m_id == id) : null;
            }
            return Find(role, id);
        }

        // The extra attributes an item carries (CIsData.ReadDataInfo's mark 0x04): enhance_other's
        // row of the item, an open level, the attribute (is_attr_N) and its value a triple, those
        // open at its strengthening level (an open level of 1 from the start, as
        // CItemManager.GetNotOpenOtherAttr leaves them out), each with what polishing added, up to
        // the attribute's maximum. Each is the triple's place in the row, its attribute, its value.
        private static List<int[]> Extra(Item item)
        {
            if (s_extra == null)
            {
                s_extra = new Dictionary<int, string[]>();
                foreach (string[] r in Parts.Table("enhance_other"))
                {
                    s_extra[int.Parse(r[0])] = r;
                }
                s_attrRange = new Dictionary<int, int[]>();
                for (int i = 0; i < 4; i++)
                {
                    foreach (string[] r in Parts.Table("is_attr_" + i))
                    {
                        s_attrRange[int.Parse(r[0])] = new[] { int.Parse(r[4]), int.Parse(r[5]) };
                    }
                }
            }
            List<int[]> extra = new List<int[]>();
            string[] row;
            if (!s_extra.TryGetValue(item.m_typeId, out row))
            {
                return extra;
            }
            for (int i = 0; i < ExtraAttrs && 3 + i * 3 < row.Length; i++)
            {
                int open = int.Parse(row[1 + i * 3]);
                if (open < 1)
                {
                    break;
                }
                if (open <= 1 || open <= item.m_level)
                {
                    int attr = int.Parse(row[2 + i * 3]);
                    extra.Add(new[] { i, attr, Math.Min(s_attrRange[attr][1], int.Parse(row[3 + i * 3]) + item.m_polish[i]) });
                }
            }
            return extra;
        }

        // IcNewPolishedUI: the item, its servant, the gold the client counted, then the materials
        // (id, count). Each material gives its polishing exp (CIsObject.GetPolishedExp); each time
        // the exp fills the quality's bar (GetMaxPolishedExp) costs POLISHED_NEED_MONEY gold and
        // raises one of the item's extra attributes below its maximum, at random, by 1 to a tenth
        // of its range. Answered with er2c_item_update_polished: result, servant, item, whether
        // attributes changed, then each change (success, its index, the value added) ended by a
        // failure mark, and the exp.
        private static void Polish(Session session, Role role, CG_CmdPacket packet)
        {
            int id = packet.ReadInt();
            int servantId = packet.ReadInt();
            packet.ReadInt();
            Item item = FindAny(role, id, servantId);
            int n = packet.ReadSByte();
            List<KeyValuePair<Item, int>> materials = new List<KeyValuePair<Item, int>>();
            int exp = 0;
            for (int i = 0; i < n; i++)
            {
                Item material = Find(role, packet.ReadInt());
                int count = packet.ReadShort();
                if (material == null || material == item || count < 1 || count > material.m_count)
                {
                    item = null;
                    continue;
                }
                ItemRow row = Row(material.m_typeId);
                exp += (row.m_type == PolishStone ? row.m_value : row.m_quality >= 4 ? row.m_quality * 5 - 5 : 6 + row.m_quality * 2) * count;
                materials.Add(new KeyValuePair<Item, int>(material, count));
            }
            EToClientMsg result = EToClientMsg.Msg_OK;
            int cost = 0;
            int bars = 0;
            if (item == null || exp < 1 || Row(item.m_typeId).m_type >= FirstNonEquip)
            {
                result = EToClientMsg.Msg_Fail;
            }
            else if (!Extra(item).Exists(e => e[2] < s_attrRange[e[1]][1]))
            {
                // IcNewPolishedUI's Msg_Err_NoEndAttr: no extra attribute, or all at their maximum.
                result = EToClientMsg.Msg_Err_NoEndAttr;
            }
            else
            {
                int quality = Math.Max(1, Math.Min(6, Row(item.m_typeId).m_quality));
                int max = PolishMax[quality - 1];
                bars = (item.m_exp % max + exp) / max;
                cost = PolishGold[quality - 1] * bars;
                if (cost > role.m_save[SaveGold])
                {
                    result = EToClientMsg.Msg_Err_Gold;
                }
            }
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_update_item);
            p.WriteByte(Pack);
            p.WriteByte((sbyte)eStaticR2CItem.er2c_item_update_polished);
            p.WriteByte((sbyte)result);
            if (result == EToClientMsg.Msg_OK)
            {
                role.m_save[SaveGold] -= cost;
                item.m_exp += exp;
                foreach (KeyValuePair<Item, int> m in materials)
                {
                    Spend(role, m.Key, m.Value);
                }
                p.WriteInt(servantId);
                p.WriteInt(id);
                p.WriteByte((sbyte)(bars > 0 ? 1 : 0));
                if (bars > 0)
                {
                    for (int b = 0; b < bars; b++)
                    {
                        List<int[]> extra = Extra(item);
                        List<int[]> open = extra.FindAll(e => e[2] < s_attrRange[e[1]][1]);
                        if (open.Count == 0)
                        {
                            break;
                        }
                        int[] pick = open[Random.Shared.Next(open.Count)];
                        int[] range = s_attrRange[pick[1]];
                        int add = Math.Min(range[1] - pick[2], 1 + Random.Shared.Next(Math.Max(1, (range[1] - range[0]) / 10)));
                        item.m_polish[pick[0]] += add;
                        p.WriteByte((sbyte)EToClientMsg.Msg_OK);
                        p.WriteByte((sbyte)extra.IndexOf(pick));
                        p.WriteShort((short)add);
                    }
                    p.WriteByte((sbyte)EToClientMsg.Msg_Fail);
                }
                p.WriteInt(item.m_exp);
                // IcNewPolishedUI.XiLianReturn rebuilds the stones from the bag: the bag goes first.
                SendBag(session, role);
                SendGold(session, role);
            }
            session.Send(p);
        }

        // IcNewTransferUI: the item, its servant, the count of engravings to add up to the
        // table's maximum, each taking engraving stones (item 20019, GetMingKeNeedNum) and gold
        // (CONST_MINGKE_NEED_MONEY) by the item's quality. Answered with
        // er2c_item_update_mingke_ret: result, the count added, the engravings now.
        private static void Engrave(Session session, Role role, int id, int servantId, sbyte num)
        {
            Item item = FindAny(role, id, servantId);
            Item stones = Bag(role).Find(s => s.m_typeId == EngraveStone);
            int room = item != null ? Row(item.m_typeId).m_mingkeMax - item.m_mingke : 0;
            int add = Math.Min(num, room);
            int quality = item != null ? Math.Max(1, Math.Min(6, Row(item.m_typeId).m_quality)) : 1;
            int need = add * (quality < 3 ? 1 : quality == 3 ? 3 : 5);
            int gold = add * EngraveGold[quality - 1];
            bool ok = add > 0 && stones != null && stones.m_count >= need && gold <= role.m_save[SaveGold];
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_update_item);
            p.WriteByte(Pack);
            p.WriteByte((sbyte)eStaticR2CItem.er2c_item_update_mingke_ret);
            p.WriteByte((sbyte)(ok ? EToClientMsg.Msg_OK : room < 1 ? EToClientMsg.Msg_Err_MaxLvl : gold > role.m_save[SaveGold] ? EToClientMsg.Msg_Err_Gold : EToClientMsg.Msg_Err_Item));
            if (ok)
            {
                Spend(role, stones, need);
                role.m_save[SaveGold] -= gold;
                SendGold(session, role);
                item.m_mingke += (short)add;
                p.WriteByte((sbyte)add);
                p.WriteShort(item.m_mingke);
            }
            session.Send(p);
            if (ok)
            {
                SendBag(session, role);
            }
        }

        // IcFuseUI: two wings, the main one (in the bag, or worn) becomes what the fuse tab previews
        // from the tables and the other is spent. Answered with eR2C_UseMakeItem_Ret: result, the
        // main wing (minus the servant id when worn), its data.
        private static void Fuse(Session session, Role role, int mainId, int otherId)
        {
            // A worn wing is named by its servant's id, negated (IcFuseUI.TriggerFuse).
            Item worn = role.m_equip[PartOf(Wing)];
            Item main = mainId == -role.m_bornServantId ? worn : Find(role, mainId);
            Item other = otherId == -role.m_bornServantId ? worn : Find(role, otherId);
            bool ok = main != null && other != null && main != other && Row(main.m_typeId).m_type == Wing && Row(other.m_typeId).m_type == Wing;
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_do_item);
            p.WriteByte((sbyte)eStaticDoitem.eR2C_UseMakeItem_Ret);
            p.WriteByte((sbyte)(ok ? EToClientMsg.Msg_OK : EToClientMsg.Msg_Fail));
            if (ok)
            {
                // What the preview reads from the two wings' data (IcFuseUI.ShowFuseFinished): the
                // strengthening, the higher of their slots 1; the stars (slot 6),
                // both wings' and one, at most 5; the growth, the table's maximum and 30% a star.
                main.m_level = Math.Max(main.m_level, other.m_level);
                main.m_exp = Math.Min(main.m_exp + other.m_exp + 1, 5);
                int up = 100 + 30 * main.m_exp;
                main.m_growth = Row(main.m_typeId).m_growthMax * up / 100;
                if (!role.m_bag.Remove(other))
                {
                    role.m_equip[PartOf(Wing)] = null;
                }
                else
                {
                    // Before the reply, whose handler lists the wings left.
                    CG_CmdPacket removed = Parts.NewPacket(CmdDefine.r2c_remove_item);
                    removed.WriteByte(Pack);
                    removed.WriteInt(other.m_id);
                    session.Send(removed);
                }
                p.WriteInt(Find(role, mainId) != null ? mainId : -role.m_bornServantId);
                WriteItem(p, main);
            }
            session.Send(p);
            if (ok)
            {
                SendBag(session, role);
            }
        }

        // IcEquipHeChengPanel (c2r_chengjiu 1109, 11): five equipments of one grade and a recipe
        // (0: none). With hecheng_probability's chance for the next grade, one equipment of that
        // grade is made; the five are spent either way. Answered with eR2C_EquipHeChengRet:
        // result, the item made (0: failed), strengthening carried (none).
        private static bool Combine(Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            if (packet.ReadSByte() != CombineSub)
            {
                return false;
            }
            List<Item> items = new List<Item>();
            for (int i = 0; i < 5; i++)
            {
                Item item = Find(role, packet.ReadInt());
                if (item != null && !items.Contains(item))
                {
                    items.Add(item);
                }
            }
            packet.ReadInt();
            int grade = items.Count > 0 ? Row(items[0].m_typeId).m_category : 0;
            bool ok = items.Count == 5 && grade > 0 && items.TrueForAll(i => Row(i.m_typeId).m_type < FirstNonEquip && Row(i.m_typeId).m_category == grade);
            short made = 0;
            if (ok)
            {
                int chance = 0;
                foreach (string[] r in Parts.Table("hecheng_probability"))
                {
                    if (int.Parse(r[0]) == grade + 1)
                    {
                        chance = int.Parse(r[1]);
                    }
                }
                List<int> next = new List<int>();
                foreach (KeyValuePair<int, ItemRow> row in s_items)
                {
                    if (row.Value.m_type < FirstNonEquip && row.Value.m_category == grade + 1)
                    {
                        next.Add(row.Key);
                    }
                }
                foreach (Item item in items)
                {
                    role.m_bag.Remove(item);
                }
                if (next.Count > 0 && Random.Shared.Next(100) < chance)
                {
                    made = (short)next[Random.Shared.Next(next.Count)];
                    Add(role, made, 1);
                }
            }
            CG_CmdPacket p = Parts.NewPacket(CombineReply);
            p.WriteByte((sbyte)eStaticR2CChengJiu.eR2C_EquipHeChengRet);
            p.WriteByte((sbyte)(ok ? EToClientMsg.Msg_OK : EToClientMsg.Msg_Fail));
            if (ok)
            {
                SendBag(session, role);
                p.WriteShort(made);
                p.WriteShort(0);
            }
            session.Send(p);
            return true;
        }

        // enhanceinfo's rows, a level each: the common equipment's material id, count, purple
        // count, then the gold coefficient.
        private static List<string[]> Enhance()
        {
            return s_enhance ?? (s_enhance = Parts.Table("enhanceinfo"));
        }

        // enhanceinfo's gold coefficient of a level for the item's kind (CIsItem.GetEnhanceType, five
        // columns a kind): the common equipment's, or the wing's.
        private static int Coef(Item item, int level)
        {
            return int.Parse(Enhance()[level][4 + (Row(item.m_typeId).m_type == Wing ? 25 : 0)]);
        }

        // Levels cost (level + 1) * coef gold each, from enhanceinfo's columns of the item's kind,
        // up to the role's level (CGameWorld.GetStrengthMaxlvl).
        private static void Strengthen(Session session, Role role, int itemId, int servantId, short num)
        {
            Item item = servantId < 1 ? Find(role, itemId) : Array.Find(role.m_equip, e => e != null && e.m_id == itemId);
            int cost = 0;
            int extra = item != null ? Extra(item).Count : 0;
            if (item == null || num < 1 || item.m_level + num > role.m_level || (servantId > 0 && servantId != role.m_bornServantId))
            {
                num = 0;
            }
            else
            {
                for (int i = item.m_level; i < item.m_level + num; i++)
                {
                    cost += (i + 1) * Coef(item, i);
                }
                if (cost > role.m_save[SaveGold])
                {
                    num = 0;
                }
            }
            if (num > 0)
            {
                role.m_save[SaveGold] -= cost;
                item.m_level += num;
                // Before the reply, whose handler redraws the window with the copper left.
                SendGold(session, role);
            }
            // er2c_item_intensify_equip: item, servant (0: in the bag), levels added (0: failed),
            // and a count shown beside them (none).
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_update_item);
            p.WriteByte(Pack);
            p.WriteByte((sbyte)eStaticR2CItem.er2c_item_intensify_equip);
            p.WriteInt(itemId);
            p.WriteInt(servantId);
            p.WriteByte((sbyte)num);
            p.WriteByte((sbyte)0);
            session.Send(p);
            if (num > 0 && Extra(item).Count != extra)
            {
                // An extra attribute opened at the new level: the item again, after the reply's
                // levels (er2c_item_update_one for a worn item, the bag otherwise).
                if (servantId > 0)
                {
                    p = Parts.NewPacket(CmdDefine.r2c_update_item);
                    p.WriteByte(Pack);
                    p.WriteByte((sbyte)eStaticR2CItem.er2c_item_update_one);
                    p.WriteInt(servantId);
                    p.WriteInt(item.m_id);
                    WriteItem(p, item);
                    session.Send(p);
                }
                else
                {
                    SendBag(session, role);
                }
            }
        }

        // c2r_shop_item (1016): 0, then sell (2) or break down (3) (IcItemSellInfoUi), or buy (9:
        // stVipShopData). Either gives the table price and the gold its strengthening took
        // (GetStrengthItemConsume); breaking down also gives back enhanceinfo's materials.
        private static bool ShopItem(Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            packet.ReadInt();
            sbyte sub = packet.ReadSByte();
            if (sub == 2 || sub == 3)
            {
                sbyte n = packet.ReadSByte();
                List<int> sold = new List<int>();
                for (int i = 0; i < n; i++)
                {
                    Item item = Find(role, packet.ReadInt());
                    if (item != null)
                    {
                        role.m_save[SaveGold] += Row(item.m_typeId).m_price * item.m_count;
                        role.m_bag.Remove(item);
                        sold.Add(item.m_id);
                        for (int level = 0; level < item.m_level; level++)
                        {
                            string[] r = Enhance()[level];
                            role.m_save[SaveGold] += (level + 1) * Coef(item, level);
                            if (sub == 3)
                            {
                                Add(role, short.Parse(r[1]), int.Parse(Row(item.m_typeId).m_quality == 4 ? r[3] : r[2]));
                            }
                        }
                    }
                }
                // The copper first: the last removal's handler redraws the bag with the money.
                SendGold(session, role);
                foreach (int id in sold)
                {
                    // r2c_remove_item: the container and the item; its handler counts the sold rows.
                    CG_CmdPacket removed = Parts.NewPacket(CmdDefine.r2c_remove_item);
                    removed.WriteByte(Pack);
                    removed.WriteInt(id);
                    session.Send(removed);
                }
                CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_shop_item);
                p.WriteByte((sbyte)eStaticMallAc.eS2C_RetSellItem);
                p.WriteByte((sbyte)EToClientMsg.Msg_OK);
                session.Send(p);
                SendBag(session, role);
                return true;
            }
            if (sub == 9)
            {
                short index = packet.ReadShort();
                if (index < 0)
                {
                    // A negated item: the mall quota's buy (ActivitiesPart).
                    return false;
                }
                Buy(session, role, index, packet.ReadShort());
                return true;
            }
            return false;
        }

        // EAwardType.eAward_SkillPoint, the item id of IcAddSkillUI's rows (8 and 9): the skill points, save value 2.
        private const int AwardSkillPoint = 12;
        private const int SaveSkillPoints = 2;

        // A vipshop row (CItemManager.InitVipShopData): its item (negated) and count, paid in gems; a skill
        // points' row adds its count to them, another whose item id is not negative (row 19's 0) to the bag's slots.
        private static void Buy(Session session, Role role, short index, short num)
        {
            if (s_vipShop == null)
            {
                s_vipShop = new Dictionary<int, string[]>();
                foreach (string[] r in Parts.Table("vipshop"))
                {
                    if (r[0] != "0")
                    {
                        s_vipShop[int.Parse(r[1])] = r;
                    }
                }
            }
            string[] row;
            bool done = false;
            if (s_vipShop.TryGetValue(index, out row) && num > 0 && row[6] == "0")
            {
                int cost = int.Parse(row[7]) * num;
                // The day's purchases: two digits (column 26) of a daily player var (column 27),
                // up to the VIP level's limit (columns 9 to 24; 0: none).
                Today(role);
                int limit = int.Parse(row[9 + role.m_vipLevel]);
                int var = int.Parse(row[27]);
                int unit = (int)Math.Pow(100, int.Parse(row[26]));
                if (cost <= role.m_gems && (limit < 1 || role.m_vars[var] / unit % 100 + num <= limit))
                {
                    if (limit > 0)
                    {
                        role.m_vars[var] += num * unit;
                    }
                    Consume(session, role, cost);
                    int itemId = int.Parse(row[2]);
                    int count = int.Parse(row[3]) * num;
                    if (itemId < 0)
                    {
                        Add(role, (short)-itemId, count);
                    }
                    else if (itemId == AwardSkillPoint)
                    {
                        role.m_save[SaveSkillPoints] += count;
                        SendSaveValue(session, SaveSkillPoints, role.m_save[SaveSkillPoints]);
                    }
                    else
                    {
                        role.m_extraBag += count;
                        SendSaveValue(session, SaveBagCount, role.m_extraBag);
                    }
                    done = true;
                }
            }
            // Money first: the reply's handler refreshes the shop from it.
            SendGem(session, role);
            if (done)
            {
                SendBag(session, role);
            }
            // eR2C_BuyItemRet: the row, 1 when bought.
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_shop_item);
            p.WriteByte((sbyte)eStaticMallAc.eR2C_BuyItemRet);
            p.WriteShort(index);
            p.WriteByte((sbyte)(done ? 1 : 0));
            session.Send(p);
        }

        // c2r_pet_command (1013): put an item on the servant (PET_GIVE_ITEM) or take a part off (PET_GET_ITEM).
        private static bool PetItem(Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            sbyte sub = packet.ReadSByte();
            if (sub == CmdDefine.PET_GIVE_ITEM)
            {
                int servantId = packet.ReadInt();
                int itemId = packet.ReadInt();
                Item item = Find(role, itemId);
                int part = item != null ? PartOf(Row(item.m_typeId).m_type) : -1;
                bool ok = servantId == role.m_bornServantId && part >= 0;
                if (ok)
                {
                    role.m_bag.Remove(item);
                    Item old = role.m_equip[part];
                    if (old != null)
                    {
                        // CIsEquipmentBox.GivePetItem: the new item takes over the old one's higher level.
                        int carry = old.m_level - item.m_level;
                        if (carry > 0)
                        {
                            item.m_level += (short)carry;
                            old.m_level -= (short)carry;
                        }
                        role.m_bag.Add(old);
                    }
                    role.m_equip[part] = item;
                }
                // eD2C_GiveItem_Ret: result, then the item and the servant.
                CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_pet_command);
                p.WriteByte((sbyte)eStaticR2CInteractiveType.eD2C_GiveItem_Ret);
                p.WriteByte((sbyte)(ok ? EToClientMsg.Msg_OK : EToClientMsg.Msg_Fail));
                if (ok)
                {
                    p.WriteInt(itemId);
                    p.WriteInt(servantId);
                }
                session.Send(p);
                return true;
            }
            if (sub == CmdDefine.PET_GET_ITEM)
            {
                int servantId = packet.ReadInt();
                sbyte part = packet.ReadSByte();
                bool ok = servantId == role.m_bornServantId && part >= 0 && part < EquipParts && role.m_equip[part] != null;
                if (ok)
                {
                    Bag(role).Add(role.m_equip[part]);
                    role.m_equip[part] = null;
                }
                // eD2C_CancelItem_Ret: result, then the servant and the part.
                CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_pet_command);
                p.WriteByte((sbyte)eStaticR2CInteractiveType.eD2C_CancelItem_Ret);
                p.WriteByte((sbyte)(ok ? EToClientMsg.Msg_OK : EToClientMsg.Msg_Fail));
                if (ok)
                {
                    p.WriteInt(servantId);
                    p.WriteByte(part);
                }
                session.Send(p);
                return true;
            }
            return false;
        }

        // equiphole: a part's row, then 4 slots of level needed, cost, gem kind. A slot opened for
        // its gems, or one that costs none once its level is reached.
        private static bool SlotOpen(Role role, int slot)
        {
            foreach (string[] r in Parts.Table("equiphole"))
            {
                if (int.Parse(r[0]) == slot / GemSlots)
                {
                    return (role.m_gemOpen & 1 << slot) != 0 || role.m_level >= int.Parse(r[1 + slot % GemSlots * 3]) && r[2 + slot % GemSlots * 3] == "0";
                }
            }
            return false;
        }

        // c2r_lifeskill (1025): a gem from the gem bag set into an open slot of the born
        // servant's part (LIFESKILL_EQUIPHOLE_ADDGEM), or taken out back into the bag (SUBGEM).
        private static bool GemInOut(Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            sbyte sub = packet.ReadSByte();
            if (sub != CmdDefine.LIFESKILL_EQUIPHOLE_ADDGEM && sub != CmdDefine.LIFESKILL_EQUIPHOLE_SUBGEM)
            {
                return false;
            }
            int servantId = packet.ReadInt();
            int part = packet.ReadSByte();
            int index = packet.ReadSByte();
            int slot = part * GemSlots + index;
            bool ok = servantId == role.m_bornServantId && part >= 0 && part < EquipParts && index >= 0 && index < GemSlots && SlotOpen(role, slot);
            if (sub == CmdDefine.LIFESKILL_EQUIPHOLE_ADDGEM)
            {
                int id = packet.ReadInt();
                Item gem = role.m_gemBag.Find(g => g.m_id == id);
                ok = ok && gem != null;
                if (ok)
                {
                    if (role.m_gemSlots[slot] > 0)
                    {
                        AddGem(role, role.m_gemSlots[slot]);
                    }
                    role.m_gemSlots[slot] = gem.m_typeId;
                    if (--gem.m_count < 1)
                    {
                        role.m_gemBag.Remove(gem);
                    }
                }
            }
            else
            {
                ok = ok && role.m_gemSlots[slot] > 0;
                if (ok)
                {
                    AddGem(role, role.m_gemSlots[slot]);
                    role.m_gemSlots[slot] = 0;
                }
            }
            eStaticR2CLifeSkill reply = sub == CmdDefine.LIFESKILL_EQUIPHOLE_ADDGEM ? eStaticR2CLifeSkill.eTGSC_INSERT_GEMS_ON_EQUIP : eStaticR2CLifeSkill.eTGSC_UNLOAD_GEMS_ON_EQUIP;
            if (ok)
            {
                SendGemBag(session, role);
                SendGemSlot(session, role, reply, slot, role.m_gemSlots[slot]);
            }
            else
            {
                CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_lifeskill);
                p.WriteByte((sbyte)reply);
                p.WriteByte((sbyte)EToClientMsg.Msg_Fail);
                session.Send(p);
            }
            return true;
        }

        // c2r_lifeskill (1025) LIFESKILL_EQUIPHOLE_GEMLVUP (IcGemCombine): the gem and the count
        // of batches, five gems each made into one of the next gem (the table id one more), for
        // the gem's price in gold a batch. Answered with eTGSC_EQUIP_UPGRADE_GEMS_ON_EQUIP: result.
        private static bool GemCombine(Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            if (packet.ReadSByte() != CmdDefine.LIFESKILL_EQUIPHOLE_GEMLVUP)
            {
                return false;
            }
            int id = packet.ReadInt();
            short num = packet.ReadShort();
            Item gem = role.m_gemBag.Find(g => g.m_id == id);
            int cost = gem != null ? Row(gem.m_typeId).m_price * num : 0;
            EToClientMsg result = EToClientMsg.Msg_OK;
            if (gem == null || num < 1 || gem.m_count < num * 5 || Row(gem.m_typeId + 1) == null)
            {
                result = EToClientMsg.Msg_Fail;
            }
            else if (cost > role.m_save[SaveGold])
            {
                result = EToClientMsg.Msg_Err_Gold;
            }
            else
            {
                role.m_save[SaveGold] -= cost;
                if ((gem.m_count -= (short)(num * 5)) < 1)
                {
                    role.m_gemBag.Remove(gem);
                }
                AddGem(role, (short)(gem.m_typeId + 1), num);
                SendGemBag(session, role);
                SendGold(session, role);
            }
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_lifeskill);
            p.WriteByte((sbyte)eStaticR2CLifeSkill.eTGSC_EQUIP_UPGRADE_GEMS_ON_EQUIP);
            p.WriteByte((sbyte)result);
            session.Send(p);
            return true;
        }

        private static void AddGem(Role role, short typeId, int count = 1)
        {
            Item same = role.m_gemBag.Find(g => g.m_typeId == typeId);
            if (same != null)
            {
                same.m_count += (short)count;
            }
            else
            {
                role.m_gemBag.Add(new Item { m_id = ++role.m_lastItemId, m_typeId = typeId, m_count = (short)count });
            }
        }

        // r2c_lifeskill: a gem slot's result, the servant, the part, the slot (and the gem set).
        private static void SendGemSlot(Session session, Role role, eStaticR2CLifeSkill reply, int slot, short gem)
        {
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_lifeskill);
            p.WriteByte((sbyte)reply);
            p.WriteByte((sbyte)EToClientMsg.Msg_OK);
            p.WriteInt(role.m_bornServantId);
            p.WriteByte((sbyte)(slot / GemSlots));
            p.WriteByte((sbyte)(slot % GemSlots));
            if (reply == eStaticR2CLifeSkill.eTGSC_INSERT_GEMS_ON_EQUIP)
            {
                p.WriteShort(gem);
            }
            session.Send(p);
        }

        /// <summary>
        /// The gem bag (CGemStoneManage.ReceAllGems): the container, the full list's code, the
        /// count, then each gem's id and data.
        /// </summary>
        public static void SendGemBag(Session session, Role role)
        {
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_update_item);
            p.WriteByte(GemBag);
            p.WriteByte((sbyte)eStaticR2CItem.er2c_item_all);
            p.WriteShort((short)role.m_gemBag.Count);
            foreach (Item gem in role.m_gemBag)
            {
                p.WriteInt(gem.m_id);
                WriteItem(p, gem);
            }
            session.Send(p);
        }

        // c2r_even (1030) CSL_RAND_JIANG (IcLotteryUI.SendRand): one or ten draws for lottery.txt's
        // gems. Kind 1 (CheckRandItem): items by weight from its pool, answered with eR2C_SOUL_HOST
        // (IcLotteryAwardUI.ReadRandItem): the result, the draw, the items. Kind 0 (CheckRandJiang):
        // heroes (DrawHero), answered with eR2C_RAND_JIANG (ReadRandJiang) in the same form.
        private static bool Lottery(Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            sbyte kind = packet.ReadSByte() == CmdDefine.CSL_RAND_JIANG ? packet.ReadSByte() : (sbyte)-1;
            if (kind != 0 && kind != 1)
            {
                return false;
            }
            sbyte type = packet.ReadSByte();
            int cost = 0;
            List<string[]> pool = new List<string[]>();
            int total = 0;
            foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "lottery.txt")))
            {
                string[] v = line.Split(' ');
                if (v[0] == "cost" && (type == 0 || type == 1))
                {
                    cost = int.Parse(v[1 + type]);
                }
                else if (v[0] == "item")
                {
                    pool.Add(v);
                    total += int.Parse(v[2]);
                }
            }
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_even);
            p.WriteByte((sbyte)(kind == 0 ? eStaticR2CEven.eR2C_RAND_JIANG : eStaticR2CEven.eR2C_SOUL_HOST));
            if (cost < 1 || cost > role.m_gems)
            {
                p.WriteByte((sbyte)(cost < 1 ? EToClientMsg.Msg_Fail : EToClientMsg.Msg_Err_Gem));
                session.Send(p);
                return true;
            }
            Consume(session, role, cost);
            p.WriteByte((sbyte)EToClientMsg.Msg_OK);
            p.WriteByte(type);
            for (int i = type == 1 ? 10 : 1; i > 0; i--)
            {
                if (kind == 0)
                {
                    p.WriteShort(DrawHero(session, role));
                    continue;
                }
                int pick = Random.Shared.Next(total);
                foreach (string[] v in pool)
                {
                    if ((pick -= int.Parse(v[2])) < 0)
                    {
                        Add(role, short.Parse(v[1]), 1);
                        p.WriteShort(short.Parse(v[1]));
                        break;
                    }
                }
            }
            session.Send(p);
            SendBag(session, role);
            SendGem(session, role);
            return true;
        }

        // A hero drawn from zhaomu.txt's (HeroesPart.s_debrisOf): a servant when the role has none of
        // its type (HeroesPart.Owns: its born servant's counts), else what the award shows it turned
        // into, item 20100 (将魂) by its recruit's debris count; its type, or its debris item's id
        // negated, as IcLotteryAwardUI.ReadRandJiangResult reads it.
        private static short DrawHero(Session session, Role role)
        {
            List<short> heroes = new List<short>(HeroesPart.s_debrisOf.Keys);
            short type = heroes[Random.Shared.Next(heroes.Count)];
            if (HeroesPart.Owns(role, type))
            {
                Add(role, 20100, HeroesPart.RecruitDebris);
                return (short)-HeroesPart.s_debrisOf[type];
            }
            HeroesPart.AddServant(session, role, type);
            return type;
        }

        // c2r_even (1030) EActivityCmd_BuyAwardLimit (IcBuyTypeUI.AgreeBuy, IcPlayer.SendGemBuyType):
        // the kind's gem_buy row sells, for the gems of today's buys' tier, its amount of gold,
        // stamina or endurance. Answered with eR2C_CHARGE_GIFT: the result, the kind, the amount.
        private static bool GemBuy(Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            if (packet.ReadSByte() != GemBuySub)
            {
                return false;
            }
            sbyte type = packet.ReadSByte();
            string[] row = Parts.Table("gem_buy").Find(r => r[0] == type.ToString());
            int unit = row == null ? 1 : (int)Math.Pow(10, type);
            int tier = role.m_save[SaveBuyNum] / unit % 10;
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_even);
            p.WriteByte((sbyte)eStaticR2CEven.eR2C_CHARGE_GIFT);
            if (row == null || int.Parse(row[2 + tier * 2]) > role.m_gems)
            {
                p.WriteByte((sbyte)(row == null ? EToClientMsg.Msg_Fail : EToClientMsg.Msg_Err_Gem));
                session.Send(p);
                return true;
            }
            int add = int.Parse(row[3 + tier * 2]);
            Consume(session, role, int.Parse(row[2 + tier * 2]));
            GiveAward(role, int.Parse(row[24]), add);
            if (tier < 9)
            {
                role.m_save[SaveBuyNum] += unit;
            }
            RolesPart.SendSave(session, role);
            SendGem(session, role);
            p.WriteByte((sbyte)EToClientMsg.Msg_OK);
            p.WriteByte(type);
            p.WriteInt(add);
            session.Send(p);
            return true;
        }

        // The map login's online gift fields (IcPlayer.ReadMainRoleInitInfo): the time the next
        // gift's wait began, its index.
        public static void WriteOnlineGift(CG_CmdPacket p, Role role)
        {
            if (role.m_giftTime == 0)
            {
                role.m_giftTime = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            }
            p.WriteInt(role.m_giftTime);
            p.WriteByte((sbyte)role.m_giftIndex);
        }

        // c2r_even (1030) -61 (IcOnlineGiftItem): the next online gift of onlinelibao, once its
        // seconds online have passed. Answered with eR2C_ONLINEGIFT: 1, the new wait's start and
        // the next index; 0 when not due.
        private static bool OnlineGift(Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            if (packet.ReadSByte() != OnlineGiftSub)
            {
                return false;
            }
            List<string[]> gifts = Parts.Table("onlinelibao");
            int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            bool due = role.m_giftIndex < gifts.Count && now - role.m_giftTime >= int.Parse(gifts[role.m_giftIndex][6]);
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_even);
            p.WriteByte((sbyte)eStaticR2CEven.eR2C_ONLINEGIFT);
            p.WriteByte((sbyte)(due ? 1 : 0));
            if (due)
            {
                for (int i = 0; i < 3; i++)
                {
                    GiveAward(role, int.Parse(gifts[role.m_giftIndex][i * 2]), int.Parse(gifts[role.m_giftIndex][i * 2 + 1]));
                }
                role.m_giftIndex++;
                role.m_giftTime = now;
                p.WriteInt(now);
                p.WriteByte((sbyte)role.m_giftIndex);
            }
            session.Send(p);
            if (due)
            {
                SendBag(session, role);
                SendGold(session, role);
                SendGem(session, role);
            }
            return true;
        }

        public static int SevenDayEnd(Role role)
        {
            return RolesPart.SevenDayEnd(role);
        }

        // The day of the seven (0 the first, as IcQiRiQianDao counts it); a new day counts one more
        // day signed in (save value 7) and clears the daily values and today's 7-day sign-in; the
        // 7-day gift of day 1 is open from the first day (with its activation), that of day 3 from
        // the third.
        private static int Today(Role role)
        {
            int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            if (now / Day != role.m_today)
            {
                role.m_today = now / Day;
                role.m_signDays++;
                role.m_dayUse = 0;
                role.m_dayGot = 0;
                Array.Clear(role.m_vars, VarClearFirst, VarClearCount);
                role.m_huoDong &= ~MarkSignedToday;
            }
            int day = Math.Min(7, Math.Max(1, 7 - (SevenDayEnd(role) - now) / Day)) - 1;
            role.m_huoDong |= 1 | 2;
            if (day >= 2)
            {
                role.m_huoDong |= 16;
            }
            return day;
        }

        // The daily and 7-day values (eR2C_UPDATE_SAVE_VALUE: the var and its value).
        private static void SendDaily(Session session, Role role)
        {
            Today(role);
            // eR2C_CLEAR_VALUE: the daily vars (eVP_ClearVar_1 to 8), the shop's purchases among them.
            CG_CmdPacket clear = Parts.NewPacket(CmdDefine.r2c_even);
            clear.WriteByte((sbyte)eStaticR2CEven.eR2C_CLEAR_VALUE);
            for (int i = 0; i < VarClearCount; i++)
            {
                clear.WriteInt(role.m_vars[VarClearFirst + i]);
            }
            session.Send(clear);
            int[] vars = { VarDayGot, role.m_dayGot, VarWeekGot, role.m_weekGot, VarWeekUse, role.m_weekUse, VarDayUse, role.m_dayUse };
            for (int i = 0; i < vars.Length; i += 2)
            {
                CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_even);
                p.WriteByte((sbyte)eStaticR2CEven.eR2C_UPDATE_SAVE_VALUE);
                p.WriteByte((sbyte)vars[i]);
                p.WriteInt(vars[i + 1]);
                session.Send(p);
            }
            SendSaveValue(session, SaveHuoDong, role.m_huoDong);
        }

        // Gems spent count towards today's and the seven days' consume awards.
        internal static void Consume(Session session, Role role, int gems)
        {
            Today(role);
            role.m_gems -= gems;
            role.m_dayUse += gems;
            if (DateTimeOffset.UtcNow.ToUnixTimeSeconds() < SevenDayEnd(role))
            {
                role.m_weekUse += gems;
            }
            SendDaily(session, role);
        }

        // The consume awards, each row once (a bit in the vars): today's (c2r_even -62,
        // consumelibao) and the seven days' (IC_CMD_SYSTEM_0x03 0, consumelibao7day), for the gems
        // spent, answered with 1 and the row or 0. The growth plan (-63) and the daily charge
        // (-65) are bought by charging, which never pays, so they are refused.
        private static bool Claim(Session session, CG_CmdPacket packet, bool week)
        {
            Role role = session.m_role;
            sbyte sub = packet.ReadSByte();
            eStaticR2CEven reply = week ? eStaticR2CEven.eR2C_7DAYCONSUMEGIFT : sub == DayConsumeSub ? eStaticR2CEven.eR2C_CONSUMEGIFT
                : sub == GrowthPlanSub ? eStaticR2CEven.eR2C_GROWTHPLANGIFT : eStaticR2CEven.eR2C_DAILYCHARGE;
            if (week ? sub != 0 : sub != DayConsumeSub && sub != GrowthPlanSub && sub != DayChargeSub)
            {
                return false;
            }
            int index = packet.ReadSByte();
            Today(role);
            List<string[]> table = Parts.Table(week ? "consumelibao7day" : "consumelibao");
            int bit = 1 << (index & 31);
            bool ok = (week || sub == DayConsumeSub) && index >= 0 && index < table.Count && ((week ? role.m_weekGot : role.m_dayGot) & bit) == 0
                && (week ? role.m_weekUse : role.m_dayUse) >= int.Parse(table[index][6]);
            if (ok)
            {
                for (int i = 0; i < 3; i++)
                {
                    GiveAward(role, int.Parse(table[index][i * 2]), int.Parse(table[index][i * 2 + 1]));
                }
                if (week)
                {
                    role.m_weekGot |= bit;
                    role.m_huoDong |= 4096;
                }
                else
                {
                    role.m_dayGot |= bit;
                }
                SendBag(session, role);
                SendGold(session, role);
                SendGem(session, role);
                SendDaily(session, role);
            }
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_even);
            p.WriteByte((sbyte)reply);
            p.WriteByte((sbyte)(ok ? 1 : 0));
            if (ok)
            {
                p.WriteByte((sbyte)index);
            }
            session.Send(p);
            return true;
        }

        // c2r_libao (1114), the 7-day requests (EQiRiCmd, IcPlayer), while the seven days last,
        // answered on r2c_libao with the same sub-command (eStaticR2CLibao) and the result:
        // 0 the gift of day 1..3 (qiri_libao: day 1 free, day 2 after it for its gems, day 3 after
        // day 2 from the third day), then the day; 1 the active award (qiri_huoyue) once the
        // seven activity marks are set; 2 the sign-in of today (qiri_qiandao's first row), then
        // the day; 3 a sign-in box (its later rows) once its days are signed, then the box (4,
        // the con_buy tiers, is ActivitiesPart's).
        private static bool SevenDays(Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            sbyte sub = packet.ReadSByte();
            if (sub < 0 || sub >= MonthCardSub - 1)
            {
                return false;
            }
            int arg = sub == 1 ? 0 : packet.ReadSByte();
            int today = Today(role);
            int had = role.m_huoDong;
            int marks = had;
            List<int[]> awards = new List<int[]>();
            EToClientMsg result = EToClientMsg.Msg_OK;
            if (DateTimeOffset.UtcNow.ToUnixTimeSeconds() >= SevenDayEnd(role))
            {
                result = EToClientMsg.Msg_Err_IsNo7Day;
            }
            else if (sub == 0)
            {
                // Day 1..3: the mark needed before, its own mark, the mark of its time.
                int[] before = { 0, 4, 8 };
                int[] mark = { 4, 8, 32 };
                int[] time = { 2, 0, 16 };
                string[] row = arg >= 1 && arg <= 3 ? Parts.Table("qiri_libao")[arg - 1] : null;
                int gems = row != null ? int.Parse(row[9]) : 0;
                result = row == null ? EToClientMsg.Msg_Fail : (had & before[arg - 1]) != before[arg - 1] ? EToClientMsg.Msg_Err_ForntLiBao
                    : (had & time[arg - 1]) != time[arg - 1] ? EToClientMsg.Msg_Err_LiBaoTime : (had & mark[arg - 1]) != 0 ? EToClientMsg.Msg_Err_IsAlreadyGet
                    : gems > role.m_gems ? EToClientMsg.Msg_Err_Gem : EToClientMsg.Msg_OK;
                if (result == EToClientMsg.Msg_OK)
                {
                    marks |= mark[arg - 1] | (arg > 1 ? 128 : 0);
                    for (int i = 0; i < 4; i++)
                    {
                        awards.Add(new[] { int.Parse(row[1 + i * 2]), int.Parse(row[2 + i * 2]) });
                    }
                    if (gems > 0)
                    {
                        Consume(session, role, gems);
                    }
                }
            }
            else if (sub == 1)
            {
                List<string[]> t = Parts.Table("qiri_huoyue");
                result = (had & 0x1FC0) != 0x1FC0 ? EToClientMsg.Msg_Err_NoAward : (had & 0x2000) != 0 ? EToClientMsg.Msg_Err_IsAlreadyGet : EToClientMsg.Msg_OK;
                marks |= 0x2000;
                for (int i = 0; i < 4; i++)
                {
                    awards.Add(new[] { int.Parse(t[0][i]), int.Parse(t[1][i]) });
                }
            }
            else if (sub == 2)
            {
                string[] row = Parts.Table("qiri_qiandao")[0];
                result = (had & MarkSignedToday) != 0 || (arg >= 0 && arg < 7 && (had & (16384 << arg)) != 0) ? EToClientMsg.Msg_Err_IsAlreadyGet
                    : arg != today ? EToClientMsg.Msg_Fail : EToClientMsg.Msg_OK;
                marks |= (16384 << (arg & 7)) | MarkSignedToday | 2048;
                awards.Add(new[] { int.Parse(row[1 + (arg & 7) * 2]), int.Parse(row[2 + (arg & 7) * 2]) });
            }
            else if (sub == 3)
            {
                List<string[]> t = Parts.Table("qiri_qiandao");
                int signed = 0;
                for (int i = 0; i < 7; i++)
                {
                    signed += (had >> (14 + i)) & 1;
                }
                result = arg < 0 || arg > 2 ? EToClientMsg.Msg_Fail : (had & (2097152 << arg)) != 0 ? EToClientMsg.Msg_Err_IsAlreadyGet
                    : signed < int.Parse(t[arg + 1][0]) ? EToClientMsg.Msg_Err_NoAward : EToClientMsg.Msg_OK;
                marks |= 2097152 << (arg & 3);
                for (int i = 0; i < 7 && result == EToClientMsg.Msg_OK; i++)
                {
                    awards.Add(new[] { int.Parse(t[arg + 1][1 + i * 2]), int.Parse(t[arg + 1][2 + i * 2]) });
                }
            }
            else
            {
                result = EToClientMsg.Msg_Fail;
            }
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_libao);
            p.WriteByte(sub);
            p.WriteByte((sbyte)result);
            if (result == EToClientMsg.Msg_OK)
            {
                role.m_huoDong = marks;
                foreach (int[] award in awards)
                {
                    GiveAward(role, award[0], award[1]);
                }
                SendBag(session, role);
                SendGold(session, role);
                SendGem(session, role);
                SendSaveValue(session, SaveHuoDong, role.m_huoDong);
                if (sub != 1)
                {
                    p.WriteByte((sbyte)arg);
                }
            }
            session.Send(p);
            return true;
        }

        // c2r_libao (1114) EUI_MONTHCARD (after the 7-day requests): the month card's daily award. Charging never pays in the
        // billing stand-ins, so no role holds a card and the answer only refreshes the unpaid card.
        private static bool MonthCard(Session session, CG_CmdPacket packet)
        {
            if (packet.ReadSByte() != MonthCardSub)
            {
                return false;
            }
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_lifeskill);
            p.WriteByte((sbyte)eStaticR2CLifeSkill.eTGSC_RE_MONTH_CARD);
            session.Send(p);
            return true;
        }

        // c2l_mail_info (6008) on the login connection: the mail list (MAILMSG_LOOK) and whether
        // there is mail (MAILMSG_HAVE_MAIL), answered on l2c_even (IcMailDataManage).
        private static bool MailInfo(Session session, CG_CmdPacket packet)
        {
            Role role;
            sbyte sub = packet.ReadSByte();
            if ((sub != CmdDefine.MAILMSG_LOOK && sub != CmdDefine.MAILMSG_HAVE_MAIL) || !s_onMap.TryGetValue(session.m_account, out role))
            {
                return false;
            }
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.l2c_even);
            if (sub == CmdDefine.MAILMSG_HAVE_MAIL)
            {
                p.WriteByte((sbyte)eStaticL2CTeam.eL2C_SEND_LIPIN);
                p.WriteByte((sbyte)Math.Min(role.m_mails.Count, 127));
            }
            else
            {
                p.WriteByte((sbyte)eStaticL2CTeam.eL2C_RECE_LIPIN);
                p.WriteByte((byte)Math.Min(role.m_mails.Count, 255));
                foreach (Mail mail in role.m_mails.GetRange(0, Math.Min(role.m_mails.Count, 255)))
                {
                    p.WriteInt(mail.m_id);
                    p.WriteInt(mail.m_itemId);
                    p.WriteInt(mail.m_count);
                    p.WriteInt(mail.m_time);
                    p.WriteString(mail.m_text);
                }
            }
            session.Send(p);
            return true;
        }

        // c2r_mail_item (1028) MAILMSG_GET_INFO: a mail's attachment taken into the bag, once;
        // the mail goes (eR2C_GET_LIPIN).
        private static bool TakeMail(Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            if (packet.ReadSByte() != CmdDefine.MAILMSG_GET_INFO)
            {
                return false;
            }
            int id = packet.ReadInt();
            Mail mail = role.m_mails.Find(m => m.m_id == id);
            if (mail == null)
            {
                return true;
            }
            role.m_mails.Remove(mail);
            Add(role, (short)mail.m_itemId, mail.m_count);
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_even);
            p.WriteByte((sbyte)eStaticR2CEven.eR2C_GET_LIPIN);
            p.WriteInt(id);
            session.Send(p);
            SendBag(session, role);
            return true;
        }

        // c2r_run_script (1009): the level award (SCRIPT_CITY_LVL_AWARD, a short index) and the
        // sign-in day's award (SCRIPT_DAY_AWARD, the day), each taken once, from lvlaward and
        // dayaward; answered on r2c_runscript with the result and the award.
        private static bool Award(Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            sbyte sub = packet.ReadSByte();
            bool level = sub == CmdDefine.SCRIPT_CITY_LVL_AWARD;
            if (!level && sub != CmdDefine.SCRIPT_DAY_AWARD)
            {
                return false;
            }
            int index = level ? packet.ReadShort() : packet.ReadSByte();
            List<string[]> table = Parts.Table(level ? "lvlaward" : "dayaward");
            int row = level ? index : index - 1;
            int bit = 1 << ((level ? index + 1 : index) % 32);
            int taken = level ? role.m_levelAward : role.m_dayAward;
            EToClientMsg result = EToClientMsg.Msg_OK;
            if (row < 0 || row >= table.Count || (level ? role.m_level < int.Parse(table[row][1]) : index > role.m_signDays))
            {
                result = EToClientMsg.Msg_Fail;
            }
            else if ((taken & bit) != 0)
            {
                result = EToClientMsg.Msg_Err_Already;
            }
            else
            {
                // Three awards a row: type and value, after the id (and the level for level awards).
                for (int i = 0, col = level ? 2 : 1; i < 3; i++, col += 2)
                {
                    GiveAward(role, int.Parse(table[row][col]), int.Parse(table[row][col + 1]));
                }
                if (level)
                {
                    role.m_levelAward |= bit;
                    SendSaveValue(session, SaveLevelAward, role.m_levelAward);
                }
                else
                {
                    role.m_dayAward |= bit;
                    SendSaveValue(session, SaveDayAward, role.m_dayAward);
                }
                SendBag(session, role);
                SendGold(session, role);
                SendGem(session, role);
                SendSaveValue(session, SavePrestige, role.m_save[SavePrestige]);
                SendSaveValue(session, SaveExploit, role.m_save[SaveExploit]);
                HeroesPart.SendJunXian(session, role);
            }
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_runscript);
            p.WriteByte(level ? ScriptLevelAward : ScriptDayAward);
            p.WriteByte((sbyte)result);
            if (result == EToClientMsg.Msg_OK)
            {
                if (level)
                {
                    p.WriteShort((short)index);
                }
                else
                {
                    p.WriteByte((sbyte)index);
                }
            }
            session.Send(p);
            return true;
        }

        internal static void GiveAward(Role role, int type, int value)
        {
            if (type < 0)
            {
                Add(role, (short)-type, value);
            }
            else if (type == AwardMoney)
            {
                role.m_save[SaveGold] += value;
            }
            else if (type == AwardGem)
            {
                role.m_gems += value;
            }
            else if (type == AwardPrestige || type == AwardExploit)
            {
                role.m_save[type == AwardPrestige ? SavePrestige : SaveExploit] += value;
            }
            else if (type == AwardTiLi || type == AwardNaiLi)
            {
                role.m_save[type == AwardTiLi ? SaveTiLi : SaveNaiLi] += value;
            }
        }

        /// <summary>
        /// er2c_item_all of the bag: the count, then each item's id and data.
        /// </summary>
        public static void SendBag(Session session, Role role)
        {
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_update_item);
            p.WriteByte(Pack);
            p.WriteByte((sbyte)eStaticR2CItem.er2c_item_all);
            p.WriteShort((short)Bag(role).Count);
            foreach (Item item in role.m_bag)
            {
                p.WriteInt(item.m_id);
                WriteItem(p, item);
            }
            session.Send(p);
        }

        /// <summary>
        /// CIsObject.ReadDataInfo: the table id, then CIsData.ReadDataInfo: the mark (0x10: a
        /// level follows; 0x04: the count of extra attributes follows), the count, 0, for equipment
        /// a mark and the 6 attribute slots, then each extra attribute's id and value.
        /// </summary>
        public static void WriteItem(CG_CmdPacket p, Item item)
        {
            List<int[]> extra = Row(item.m_typeId).m_type < FirstNonEquip ? Extra(item) : new List<int[]>();
            p.WriteShort(item.m_typeId);
            p.WriteByte((sbyte)((item.m_level > 0 ? 0x10 : 0) | (extra.Count > 0 ? 0x04 : 0)));
            if (item.m_level > 0)
            {
                p.WriteShort(item.m_level);
            }
            if (extra.Count > 0)
            {
                p.WriteByte((sbyte)extra.Count);
            }
            p.WriteShort(item.m_count);
            p.WriteShort(0);
            if (Row(item.m_typeId).m_type < FirstNonEquip)
            {
                // CIsData's equipment mark: 0x02, an engraving count follows; then slots 2 to 7.
                p.WriteByte((sbyte)(item.m_mingke > 0 ? 0x02 : 0));
                if (item.m_mingke > 0)
                {
                    p.WriteShort(item.m_mingke);
                }
                foreach (int value in Slots(item))
                {
                    p.WriteInt(value);
                }
            }
            foreach (int[] e in extra)
            {
                p.WriteShort((short)e[1]);
                p.WriteShort((short)e[2]);
            }
        }

        // Equipment's attribute slots 2 to 7: the table's values and the growth (a fused wing's)
        // of the levels strengthened, the growths and the polishing exp.
        private static int[] Slots(Item item)
        {
            ItemRow row = Row(item.m_typeId);
            int growth1 = item.m_growth > 0 ? item.m_growth : row.m_growth1;
            int growth2 = item.m_growth > 0 ? item.m_growth : row.m_growth2;
            return new[] { row.m_attr1 + growth1 * item.m_level / 100, row.m_attr2 + growth2 * item.m_level / 100, growth1, growth2, item.m_exp, 0 };
        }

        /// <summary>
        /// The born servant's worn parts as CIsEquipmentBox.ReadDBEquipInfo reads them (the arena's
        /// foe): the count, then each one's owner, a ride (none) and CIsObject.ReadDBData: the
        /// table id, the attribute count, the type, the level, CIsData's attributes (the count, the
        /// level, WriteItem's slots), the extra attributes, the inlays (a gem's own attribute is
        /// not an inlay's) and the engraving count.
        /// </summary>
        public static void WriteDbEquip(CG_CmdPacket p, Role role)
        {
            Bag(role);
            Item[] worn = Array.FindAll(role.m_equip, item => item != null);
            p.WriteShort((short)worn.Length);
            foreach (Item item in worn)
            {
                p.WriteInt(role.m_dataId);
                p.WriteShort(0);
                p.WriteShort(item.m_typeId);
                p.WriteShort(8);
                p.WriteInt(item.m_typeId);
                p.WriteInt(item.m_level);
                p.WriteInt(item.m_count);
                p.WriteInt(item.m_level);
                foreach (int value in Slots(item))
                {
                    p.WriteInt(value);
                }
                foreach (int[] e in Extra(item))
                {
                    p.WriteShort((short)e[1]);
                    p.WriteShort((short)e[2]);
                }
                p.WriteShort(0);        // the end of the extra attributes (at most 4 of 6)
                p.WriteShort(0);        // no inlay
                p.WriteShort(0);        // reserved
                p.WriteByte((sbyte)(item.m_mingke > 0 ? 32 : 0));
                if (item.m_mingke > 0)
                {
                    p.WriteShort(item.m_mingke);
                }
            }
        }

        /// <summary>
        /// The born servant's parts for the map login's servant (CIsEquipmentBox.ReadServantEquipInfo).
        /// </summary>
        public static void WriteEquip(CG_CmdPacket p, Role role)
        {
            Bag(role);
            foreach (Item item in role.m_equip)
            {
                p.WriteInt(item != null ? item.m_id : 0);
                if (item != null)
                {
                    WriteItem(p, item);
                }
            }
        }

        /// <summary>
        /// The born servant's gem slots for the map login's servant (ReadServantGemSlotInfo): the
        /// gem set, or 0 with the slot unopened; opened slots follow as their own messages.
        /// </summary>
        public static void WriteGemSlots(CG_CmdPacket p, Role role)
        {
            Bag(role);
            foreach (short gem in role.m_gemSlots)
            {
                p.WriteShort(gem);
                p.WriteByte((sbyte)(gem > 0 ? 2 : 0));
            }
        }

        public static void SendGold(Session session, Role role)
        {
            SendSaveValue(session, SaveGold, role.m_save[SaveGold]);
        }

        // eR2C_UPDATE_EXSAVE_VALUE: the save value's index and value.
        public static void SendSaveValue(Session session, int index, int value)
        {
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_even);
            p.WriteByte((sbyte)eStaticR2CEven.eR2C_UPDATE_EXSAVE_VALUE);
            p.WriteByte((sbyte)index);
            p.WriteInt(value);
            session.Send(p);
        }

        // eR2C_UD_VipMoney: the gems, and the first-charge state (nothing charged).
        public static void SendGem(Session session, Role role)
        {
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_vip);
            p.WriteByte((sbyte)eStaticR2CVip.eR2C_UD_VipMoney);
            p.WriteInt(role.m_gems);
            p.WriteInt(0);
            session.Send(p);
        }

        // c2r_do_item's equipment advance (IcAdvanceItem: the item and its servant, 0 for the bag)
        // and the fragments compounded (IcPlayer.CompoundItem: the fragment's table id).
        private static bool MakeItem(Session session, CG_CmdPacket packet)
        {
            sbyte sub = packet.ReadSByte();
            if (sub == CmdDefine.CMD_ITEM_ADVANCE)
            {
                Advance(session, session.m_role, packet.ReadInt(), packet.ReadInt());
                return true;
            }
            if (sub == CompoundSub)
            {
                Compound(session, session.m_role, (short)packet.ReadInt());
                return true;
            }
            return false;
        }

        // evolutionitem: the item, its tier, the next item, the material, its count and the gold.
        // The item becomes the next one, keeping its strengthening, engraving and polishing, for
        // the material and gold. Answered on r2c_update_attr's eS2CSA_StrengthTime
        // (IcAdvanceItem.ReturnAdvance): result, servant, item, its data.
        private static void Advance(Session session, Role role, int id, int servantId)
        {
            Item item = FindAny(role, id, servantId);
            string[] row = item == null ? null : Parts.Table("evolutionitem").Find(r => r[0] == item.m_typeId.ToString());
            int need = row == null ? 0 : int.Parse(row[4]);
            List<Item> stuff = row == null ? new List<Item>() : Bag(role).FindAll(i => i.m_typeId.ToString() == row[3]);
            int have = 0;
            stuff.ForEach(i => have += i.m_count);
            EToClientMsg code = row == null ? EToClientMsg.Msg_Err_MaxLvl : role.m_save[SaveGold] < int.Parse(row[5]) ? EToClientMsg.Msg_Err_Gold : have < need ? EToClientMsg.Msg_Err_Item : EToClientMsg.Msg_OK;
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_update_attr);
            p.WriteByte((sbyte)eStaticR2CSnapShotType.eS2CSA_StrengthTime);
            p.WriteByte((sbyte)code);
            if (code == EToClientMsg.Msg_OK)
            {
                role.m_save[SaveGold] -= int.Parse(row[5]);
                foreach (Item s in stuff)
                {
                    int n = Math.Min(need, (int)s.m_count);
                    Spend(role, s, n);
                    need -= n;
                }
                item.m_typeId = short.Parse(row[2]);
                SendGold(session, role);
                SendBag(session, role);
                p.WriteInt(servantId);
                p.WriteInt(id);
                WriteItem(p, item);
            }
            session.Send(p);
        }

        // is_stuff's fragment (EIS_ITEM_DEBRIS): V0 the item it makes, V1 the fragments that takes.
        // The fragments (kept with the servants' debris) are taken and the item added to the bag;
        // answered by the fragment's count, the bag and r2c_use_item's Msg_ItemUSe_HeChengDaShi
        // with the item made.
        private static void Compound(Session session, Role role, short debris)
        {
            string[] row = Parts.Table("is_stuff").Find(r => r[0] == debris.ToString() && r[2] == ItemDebris);
            short have;
            if (row == null || !HeroesPart.Debris(role).TryGetValue(debris, out have) || have < int.Parse(row[9]))
            {
                return;
            }
            HeroesPart.TakeDebris(session, role, debris, short.Parse(row[9]));
            Add(role, short.Parse(row[8]), 1);
            SendBag(session, role);
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_use_item);
            p.WriteByte((sbyte)EToClientMsg.Msg_ItemUSe_HeChengDaShi);
            p.WriteShort(short.Parse(row[8]));
            session.Send(p);
        }

        // c2r_lifeskill 91 (IcGemSlotItem, after the UseMoney_OpenHole confirm): the servant, the
        // part and the slot, opened for equiphole's gems once the role has its level. Answered with
        // eTGSC_OPEN_GEMSLOT_ON_EQUIP.
        private static bool OpenGemSlot(Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            if (packet.ReadSByte() != OpenSlotSub)
            {
                return false;
            }
            int servantId = packet.ReadInt();
            int part = packet.ReadSByte();
            int index = packet.ReadSByte();
            string[] row = Parts.Table("equiphole").Find(r => r[0] == part.ToString());
            int slot = part * GemSlots + index;
            EToClientMsg code = EToClientMsg.Msg_Fail;
            if (servantId == role.m_bornServantId && row != null && index >= 0 && index < GemSlots && !SlotOpen(role, slot) && role.m_level >= int.Parse(row[1 + index * 3]))
            {
                int cost = int.Parse(row[2 + index * 3]);
                code = role.m_gems < cost ? EToClientMsg.Msg_Err_Gem : EToClientMsg.Msg_OK;
                if (code == EToClientMsg.Msg_OK)
                {
                    Consume(session, role, cost);
                    SendGem(session, role);
                    role.m_gemOpen |= 1 << slot;
                    SendGemSlot(session, role, eStaticR2CLifeSkill.eTGSC_OPEN_GEMSLOT_ON_EQUIP, slot, 0);
                    return true;
                }
            }
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_lifeskill);
            p.WriteByte((sbyte)eStaticR2CLifeSkill.eTGSC_OPEN_GEMSLOT_ON_EQUIP);
            p.WriteByte((sbyte)code);
            session.Send(p);
            return true;
        }

        // c2r_run_script SCRIPT_VIP_AWARD (IcVipLibaoItem): vipaward's row of the VIP level, bought
        // once (save value 28, a bit a level) for its gems from that VIP level. Answered with
        // ECMD_SCRIPT_CHARGE: result, the level.
        private static bool VipGift(Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            if (packet.ReadSByte() != CmdDefine.SCRIPT_VIP_AWARD)
            {
                return false;
            }
            int level = packet.ReadSByte();
            string[] row = Parts.Table("vipaward").Find(r => r[0] == level.ToString());
            EToClientMsg code = row == null || (role.m_save[SaveVipAward] & 1 << level) != 0 ? EToClientMsg.Msg_Fail : role.m_vipLevel < level ? EToClientMsg.Msg_Err_VipLvl : role.m_gems < int.Parse(row[1]) ? EToClientMsg.Msg_Err_Gem : EToClientMsg.Msg_OK;
            if (code == EToClientMsg.Msg_OK)
            {
                Consume(session, role, int.Parse(row[1]));
                for (int col = 2; col < 10; col += 2)
                {
                    GiveAward(role, int.Parse(row[col]), int.Parse(row[col + 1]));
                }
                role.m_save[SaveVipAward] |= 1 << level;
                SendSaveValue(session, SaveVipAward, role.m_save[SaveVipAward]);
                SendBag(session, role);
                SendGold(session, role);
                SendGem(session, role);
            }
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_runscript);
            p.WriteByte((sbyte)EClientScriptCmd.ECMD_SCRIPT_CHARGE);
            p.WriteByte((sbyte)code);
            if (code == EToClientMsg.Msg_OK)
            {
                p.WriteByte((sbyte)level);
            }
            session.Send(p);
            return true;
        }

        // c2r_even CSL_EVENT_MODIFYNAME (ReName): the new name, for a rename card of the bag; a
        // name another role holds is refused. Answered with eR2C_CHANGE_NAME: 1 and the name, or 0.
        private static bool Rename(World world, Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            if (packet.ReadSByte() != RenameSub)
            {
                return false;
            }
            string name = packet.ReadString();
            Item card = Bag(role).Find(i => i.m_typeId == RenameCard);
            bool ok = card != null && !string.IsNullOrEmpty(name) && world.m_accounts.Rename(role, name);
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_even);
            p.WriteByte((sbyte)eStaticR2CEven.eR2C_CHANGE_NAME);
            p.WriteByte((sbyte)(ok ? 1 : 0));
            if (ok)
            {
                Spend(role, card, 1);
                p.WriteString(name);
            }
            session.Send(p);
            if (ok)
            {
                SendBag(session, role);
            }
            return true;
        }

        // blackshop.txt: the shop's EHeiShiType and the save value that pays, then its rows (table
        // id, count, price, buys a day).
        private static List<string[]> BlackShop()
        {
            return Born.Lines("blackshop.txt");
        }

        // Today's buys of the black shop's rows, cleared on a new day.
        private static int[] BlackShopBought(Role role, int rows)
        {
            int today = (int)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() / Day);
            if (role.m_blackShopBought == null || role.m_blackShopBought.Length != rows || role.m_blackShopDay != today)
            {
                role.m_blackShopBought = new int[rows];
                role.m_blackShopDay = today;
            }
            return role.m_blackShopBought;
        }

        // The map login's black shop (eR2C_UPDATE_BLACK_SHOP, IcYuanZhengShopDataManager.ReadUpdateYZShop):
        // the shop, the seconds to its refresh (the next day), the rows with today's buys.
        private static void SendBlackShop(Session session, Role role)
        {
            List<string[]> shop = BlackShop();
            int[] bought = BlackShopBought(role, shop.Count - 1);
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_even);
            p.WriteByte((sbyte)eStaticR2CEven.eR2C_UPDATE_BLACK_SHOP);
            p.WriteShort(short.Parse(shop[0][1]));
            p.WriteInt((int)(Day - DateTimeOffset.UtcNow.ToUnixTimeSeconds() % Day));
            p.WriteByte((sbyte)bought.Length);
            for (int i = 0; i < bought.Length; i++)
            {
                p.WriteShort(short.Parse(shop[i + 1][1]));
                p.WriteShort(short.Parse(shop[i + 1][2]));
                p.WriteInt(int.Parse(shop[i + 1][3]));
                p.WriteByte(sbyte.Parse(shop[i + 1][4]));
                p.WriteByte((sbyte)bought[i]);
            }
            session.Send(p);
        }

        // c2r_even CSL_EVEN_BUY_HEISHI (IcPropItemUI.BuyButton): the shop's type and the row's index;
        // the row's price paid from the shop's save value, within its buys a day. Answered with
        // eR2C_BUY_BLACK_SHOP: BUY_HEISHI_OK, the index and its buys today, or the refusal.
        private static bool BlackShopBuy(Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            if (packet.ReadSByte() != CmdDefine.CSL_EVEN_BUY_HEISHI)
            {
                return false;
            }
            short type = packet.ReadShort();
            int index = packet.ReadByte();
            List<string[]> shop = BlackShop();
            int[] bought = BlackShopBought(role, shop.Count - 1);
            int save = int.Parse(shop[0][2]);
            string[] row = type.ToString() == shop[0][1] && index < bought.Length ? shop[index + 1] : null;
            sbyte result = row == null ? CmdDefine.BUY_HEISHI_ERROR
                : bought[index] >= int.Parse(row[4]) ? CmdDefine.BUY_HEISHI_NONUM
                : role.m_save[save] < int.Parse(row[3]) ? CmdDefine.BUY_HEISHI_NORES : CmdDefine.BUY_HEISHI_OK;
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_even);
            p.WriteByte((sbyte)eStaticR2CEven.eR2C_BUY_BLACK_SHOP);
            p.WriteByte(result);
            if (result == CmdDefine.BUY_HEISHI_OK)
            {
                role.m_save[save] -= int.Parse(row[3]);
                Add(role, short.Parse(row[1]), int.Parse(row[2]));
                p.WriteByte((sbyte)index);
                p.WriteByte((sbyte)++bought[index]);
                SendSaveValue(session, save, role.m_save[save]);
                SendBag(session, role);
            }
            session.Send(p);
            return true;
        }
    }
}
