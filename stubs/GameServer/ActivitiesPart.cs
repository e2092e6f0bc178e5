// Stand-in game server (not the real one): the operating activities (the fortune wheel, the mall quota, the
// ongoing buy, the collection exchange, the hero activity), the free stamina and the wish (QiYuan), from
// activities.txt's settings.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Role
    {
        /// <summary>
        /// The hero activity: each task's count done and the tasks whose award was taken (a bit
        /// a EHeroHuoYueType); the day its login was last counted.
        /// </summary>
        public int[] m_heroHuoYue = new int[ActivitiesPart.HuoYueKinds];
        public int m_heroHuoYueTaken;
        public int m_activityDay;
    }

    public static class ActivitiesPart
    {
        // EHeroHuoYueType.Max; its Login task.
        internal const int HuoYueKinds = 8;
        private const int HuoYueLogin = 0;
        // IcOpActivityManager.m_diamondPerOnce: a spin's gems (vippower.txt gives no free spin).
        private const int WheelGems = 20;
        // IcOpActivityHeroHuoYue: the summon's gems; IcPlayer.SendQiYuanToServer: a wish's card for gems.
        private const int SummonGems = 500;
        private const int WishGems = 50;
        // c2r_even's fortune wheel and wish; c2r_shop_item's mall quota list and buy (CItemManager);
        // c2r_libao's ongoing buy (EQiRiCmd_LianGouLiBao); c2r_do_item's collection exchange
        // (IcOpActivityCollectingItem); c2r_chengjiu's summon; IC_CMD_SYSTEM_0x13's hero award;
        // c2r_pet_command's free stamina (CRoleManager.SendGetFreeTiLi).
        private const sbyte WheelSub = -69;
        // EHeiShiType.EHS_HeiShi_ZhuanPan: the black shop whose list is the wheel's slots.
        private const short WheelShop = 5;
        private const sbyte WishSub = 0;
        private const sbyte QuotaListSub = CmdDefine.SHOP_UPDATEVIPSHOP;
        private const sbyte QuotaBuySub = CmdDefine.SHOP_VIPBUY;
        private const sbyte LianGouSub = 4;
        private const sbyte ExchangeSub = 90;
        private const sbyte SummonSub = 10;
        private const short HuoYueCmd = 0x13;
        private const sbyte HuoYueAwardSub = 0;
        private const sbyte TiLiSub = 40;
        // The save values: stamina, the wish (type x 100 + today's free wishes x 10 + days
        // wished), the role's states (ESaveAttrStateType: the stamina of each window 2 << slot, the
        // wish for gems 32, the ongoing buy's tiers 256 << tier - 1).
        private const int SaveTiLi = 1;
        private const int SaveWish = 12;
        private const int SaveState = 21;
        private const int StateWishGems = 32;
        private const int StateLianGou = 256;
        // The mall quota's bought counts: a daily player var (eVP_ClearVar_8), two digits a row.
        private const int QuotaVar = 8;
        private const int QuotaVersion = 1;
        private const int Day = 24 * 3600;

        public static void Register(Parts parts)
        {
            parts.OnMapLogin(Login);
            parts.OnMap(CmdDefine.c2r_even, Wheel);
            parts.OnMap(CmdDefine.c2r_even, WheelList);
            parts.OnMap(CmdDefine.c2r_even, Wish);
            parts.OnMap(CmdDefine.c2r_shop_item, Quota);
            parts.OnMap(CmdDefine.c2r_libao, LianGou);
            parts.OnMap(CmdDefine.c2r_do_item, Exchange);
            parts.OnMap(CmdDefine.c2r_chengjiu, Summon);
            parts.OnMap(HuoYueCmd, HuoYueAward);
            parts.OnMap(CmdDefine.c2r_pet_command, TiLi);
        }

        /// <summary>
        /// The values of each line of activities.txt that starts with the key, in the file's order.
        /// </summary>
        private static List<string[]> Values(string key)
        {
            return Born.Lines("activities.txt").FindAll(v => v[0] == key);
        }

        // A new day: the day's login counts for the hero activity; the stamina windows, the wish
        // for gems and today's wishes start again (the days wished stay).
        private static void Today(Role role)
        {
            int today = RolesPart.Now() / Day;
            if (role.m_activityDay != today)
            {
                role.m_activityDay = today;
                role.m_heroHuoYue[HuoYueLogin]++;
                role.m_save[SaveState] &= ~(2 | 4 | StateWishGems);
                role.m_save[SaveWish] %= 10;
            }
        }

        // At the map login: the mall quota's rows and the hero activity (CItemManager.ReadLimitShopData
        // and IcHuoYueDataManage.ReadHeroHuoYueAll read them when they come).
        private static void Login(Session session, Role role)
        {
            Today(role);
            ItemsPart.SendSaveValue(session, SaveState, role.m_save[SaveState]);
            ItemsPart.SendSaveValue(session, SaveWish, role.m_save[SaveWish]);
            session.Send(QuotaList(role));
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_chengjiu);
            p.WriteByte((sbyte)eStaticR2CChengJiu.eR2C_AllHeroHuoYue);
            p.WriteShort(short.Parse(Values("hero")[0][1]));
            List<string[]> tasks = Values("huoyue");
            p.WriteByte((sbyte)tasks.Count);
            foreach (string[] t in tasks)
            {
                int kind = int.Parse(t[1]);
                p.WriteByte((sbyte)kind);
                p.WriteShort(short.Parse(t[2]));
                p.WriteShort(short.Parse(t[3]));
                p.WriteShort((short)role.m_heroHuoYue[kind]);
                p.WriteByte((sbyte)((role.m_heroHuoYueTaken >> kind) & 1));
            }
            session.Send(p);
        }

        // c2r_even -69 (IcOpActivityManager.SendPlayFortune): one of the wheel's ten slots at random
        // for its gems, answered with eR2C_FORTUNE_RET: 0 and the slot, or the refusal's code.
        private static bool Wheel(Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            if (packet.ReadSByte() != WheelSub)
            {
                return false;
            }
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_even);
            p.WriteByte((sbyte)eStaticR2CEven.eR2C_FORTUNE_RET);
            if (role.m_gems < WheelGems)
            {
                p.WriteByte((sbyte)EToClientMsg.Msg_Err_Gem);
                session.Send(p);
                return true;
            }
            List<string[]> slots = Values("wheel");
            int slot = Random.Shared.Next(slots.Count);
            ItemsPart.Consume(session, role, WheelGems);
            ItemsPart.GiveAward(role, int.Parse(slots[slot][1]), int.Parse(slots[slot][2]));
            Refresh(session, role);
            p.WriteByte((sbyte)EToClientMsg.Msg_OK);
            p.WriteShort((short)slot);
            session.Send(p);
            return true;
        }

        // c2r_even CSL_EVEN_LOOK_HEISHI of the wheel's shop (IcOpActivityManager.SendLookWheel): the wheel's
        // slots as eR2C_UPDATE_BLACK_SHOP's rows (stYuanZhengShopData), from the rows that Wheel pays: an
        // item's id, or -1 for copper (ShowWheelItems: a negative id is copper), and the count.
        private static bool WheelList(Session session, CG_CmdPacket packet)
        {
            if (packet.ReadSByte() != CmdDefine.CSL_EVEN_LOOK_HEISHI || packet.ReadShort() != WheelShop)
            {
                return false;
            }
            List<string[]> slots = Values("wheel");
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_even);
            p.WriteByte((sbyte)eStaticR2CEven.eR2C_UPDATE_BLACK_SHOP);
            p.WriteShort(WheelShop);
            p.WriteInt(0);
            p.WriteByte((sbyte)slots.Count);
            foreach (string[] slot in slots)
            {
                int type = int.Parse(slot[1]);
                p.WriteShort((short)(type < 0 ? -type : -1));
                p.WriteShort(short.Parse(slot[2]));
                p.WriteInt(0);
                p.WriteByte((sbyte)0);
                p.WriteByte((sbyte)0);
            }
            session.Send(p);
            return true;
        }

        // The bag, the copper and the gems after an award.
        private static void Refresh(Session session, Role role)
        {
            ItemsPart.SendBag(session, role);
            ItemsPart.SendGold(session, role);
            ItemsPart.SendGem(session, role);
        }

        // eR2C_LimitActivityInfo: the version, then each row of stVipShopData.ReadData (its limit
        // in the page field, its bought count in QuotaVar's digits at its place), ended by -1.
        private static CG_CmdPacket QuotaList(Role role)
        {
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_shop_item);
            p.WriteByte((sbyte)eStaticMallAc.eR2C_LimitActivityInfo);
            p.WriteInt(QuotaVersion);
            List<string[]> rows = Values("quota");
            for (int i = 0; i < rows.Count; i++)
            {
                string[] r = rows[i];
                p.WriteShort(short.Parse(r[1]));
                p.WriteShort(short.Parse(r[2]));
                p.WriteInt(int.Parse(r[3]));
                p.WriteShort(0);
                p.WriteInt(int.Parse(r[4]));
                p.WriteByte(sbyte.Parse(r[6]));
                p.WriteByte((sbyte)0);
                p.WriteByte((sbyte)i);
                p.WriteByte((sbyte)QuotaVar);
                p.WriteByte((sbyte)0);
                p.WriteByte((sbyte)0);
                p.WriteInt(int.Parse(r[5]));
            }
            p.WriteShort(-1);
            return p;
        }

        // c2r_shop_item 23 asks for the mall quota's rows; 9 with a negated item (CItemManager.SendVipBuy)
        // buys its row: the item and count, then the version the client holds (an old one is answered
        // with -1, which asks for the rows again). A buy takes the row's gems within the day's limit,
        // answered with eR2C_BuyItemRet: the item, 1 when bought.
        private static bool Quota(Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            packet.ReadInt();
            sbyte sub = packet.ReadSByte();
            if (sub == QuotaListSub)
            {
                session.Send(QuotaList(role));
                return true;
            }
            if (sub != QuotaBuySub)
            {
                return false;
            }
            short item = packet.ReadShort();
            short num = packet.ReadShort();
            int version = packet.ReadInt();
            List<string[]> rows = Values("quota");
            int i = rows.FindIndex(r => r[2] == item.ToString());
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_shop_item);
            p.WriteByte((sbyte)eStaticMallAc.eR2C_BuyItemRet);
            if (version != QuotaVersion)
            {
                p.WriteShort(-1);
                session.Send(p);
                return true;
            }
            int unit = (int)Math.Pow(100, i);
            int cost = i < 0 ? 0 : int.Parse(rows[i][4]) * num;
            bool ok = i >= 0 && num > 0 && cost <= role.m_gems && role.m_vars[QuotaVar] / unit % 100 + num <= int.Parse(rows[i][6]);
            if (ok)
            {
                role.m_vars[QuotaVar] += num * unit;
                ItemsPart.Consume(session, role, cost);
                ItemsPart.Add(role, (short)-item, int.Parse(rows[i][3]) * num);
                Refresh(session, role);
            }
            p.WriteShort(item);
            p.WriteByte((sbyte)(ok ? 1 : 0));
            session.Send(p);
            return true;
        }

        // c2r_libao 4 (IcOpActivityConBuyItem): con_buy's tier, once, after the tier before it, for
        // its price in gems; its awards (EAwardType and value) given. Answered with
        // eR2C_RetReceiveBuy: the result, then the tier.
        private static bool LianGou(Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            if (packet.ReadSByte() != LianGouSub)
            {
                return false;
            }
            int tier = packet.ReadSByte();
            string[] row = Parts.Table("con_buy").Find(r => r[0] == tier.ToString());
            int state = role.m_save[SaveState];
            int price = row != null ? int.Parse(row[2]) : 0;
            EToClientMsg result = row == null || tier < 1 ? EToClientMsg.Msg_Fail
                : (state & (StateLianGou << (tier - 1))) != 0 ? EToClientMsg.Msg_Err_IsAlreadyGet
                : tier > 1 && (state & (StateLianGou << (tier - 2))) == 0 ? EToClientMsg.Msg_Err_ForntLiBao
                : price > role.m_gems ? EToClientMsg.Msg_Err_Gem : EToClientMsg.Msg_OK;
            if (result == EToClientMsg.Msg_OK)
            {
                role.m_save[SaveState] |= StateLianGou << (tier - 1);
                ItemsPart.Consume(session, role, price);
                for (int i = 0; i < 4; i++)
                {
                    ItemsPart.GiveAward(role, int.Parse(row[3 + i * 2]), int.Parse(row[4 + i * 2]));
                }
                Refresh(session, role);
                ItemsPart.SendSaveValue(session, SaveState, role.m_save[SaveState]);
            }
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_libao);
            p.WriteByte((sbyte)eStaticR2CLibao.eR2C_RetReceiveBuy);
            p.WriteByte((sbyte)result);
            if (result == EToClientMsg.Msg_OK)
            {
                p.WriteByte((sbyte)tier);
            }
            session.Send(p);
            return true;
        }

        // c2r_do_item 90: jizi.txt's row (its index, four items and counts, the item given, 1 when
        // the four are servant debris): the four taken, the one given. Answered with
        // eR2C_ItemShenZhouZhu_Result: the result, then the given item's id in the bag.
        private static bool Exchange(Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            if (packet.ReadSByte() != ExchangeSub)
            {
                return false;
            }
            string index = packet.ReadInt().ToString();
            string[] row = Parts.Table("jizi").Find(r => r[0] == index);
            bool debris = row != null && row[10] == "1";
            bool ok = row != null;
            for (int i = 0; i < 4 && ok; i++)
            {
                short item = short.Parse(row[1 + i * 2]);
                int need = int.Parse(row[2 + i * 2]);
                short have;
                ok = item == 0 || (debris ? HeroesPart.Debris(role).TryGetValue(item, out have) && have >= need
                    : ItemsPart.Bag(role).FindAll(b => b.m_typeId == item).ConvertAll(b => (int)b.m_count).Sum() >= need);
            }
            int given = 0;
            if (ok)
            {
                for (int i = 0; i < 4; i++)
                {
                    short item = short.Parse(row[1 + i * 2]);
                    int need = int.Parse(row[2 + i * 2]);
                    if (item != 0 && debris)
                    {
                        HeroesPart.TakeDebris(session, role, item, (short)need);
                    }
                    foreach (Item b in (item != 0 && !debris ? ItemsPart.Bag(role).FindAll(b => b.m_typeId == item) : new List<Item>()))
                    {
                        int n = Math.Min(need, (int)b.m_count);
                        ItemsPart.Spend(role, b, n);
                        need -= n;
                    }
                }
                short give = short.Parse(row[9]);
                ItemsPart.Add(role, give, 1);
                given = ItemsPart.Bag(role).FindLast(b => b.m_typeId == give).m_id;
                ItemsPart.SendBag(session, role);
            }
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_do_item);
            p.WriteByte((sbyte)eStaticDoitem.eR2C_ItemShenZhouZhu_Result);
            p.WriteByte((sbyte)(ok ? EToClientMsg.Msg_OK : EToClientMsg.Msg_Err_Item));
            if (ok)
            {
                p.WriteInt(given);
            }
            session.Send(p);
            return true;
        }

        // A servant's debris added, sent as HeroesPart sends a count.
        internal static void AddDebris(Session session, Role role, short item, int count)
        {
            HeroesPart.Debris(role).TryAdd(item, 0);
            HeroesPart.TakeDebris(session, role, item, (short)-count);
        }

        // c2r_chengjiu 10 (IcOpActivityHeroHuoYue.SendHeroZhaoHuan): the activity's hero for 500
        // gems, a servant when the role has none of its type, else the debris its recruit takes.
        // Answered with eR2C_HeroHuoYueZhaoHuanRet: the result, then the type and the count.
        private static bool Summon(Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            if (packet.ReadSByte() != SummonSub)
            {
                return false;
            }
            short type = short.Parse(Values("hero")[0][1]);
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_chengjiu);
            p.WriteByte((sbyte)eStaticR2CChengJiu.eR2C_HeroHuoYueZhaoHuanRet);
            if (role.m_gems < SummonGems)
            {
                p.WriteByte((sbyte)EToClientMsg.Msg_Err_Gem);
                session.Send(p);
                return true;
            }
            ItemsPart.Consume(session, role, SummonGems);
            ItemsPart.SendGem(session, role);
            short count = 1;
            if (HeroesPart.Owns(role, type))
            {
                count = HeroesPart.RecruitDebris;
                AddDebris(session, role, HeroesPart.s_debrisOf[type], count);
            }
            else
            {
                HeroesPart.AddServant(session, role, type);
            }
            p.WriteByte((sbyte)EToClientMsg.Msg_OK);
            p.WriteShort(type);
            p.WriteShort(count);
            session.Send(p);
            return true;
        }

        // IC_CMD_SYSTEM_0x13 0 (IcOpactivityHeroHuoYueItem): a done task's award, once: the hero's
        // debris. Answered with eR2C_FinishHeroHuoYueRet: the result, then the task.
        private static bool HuoYueAward(Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            if (packet.ReadSByte() != HuoYueAwardSub)
            {
                return false;
            }
            int kind = packet.ReadSByte();
            string[] task = Values("huoyue").Find(t => t[1] == kind.ToString());
            EToClientMsg result = task == null ? EToClientMsg.Msg_Fail
                : ((role.m_heroHuoYueTaken >> kind) & 1) != 0 ? EToClientMsg.Msg_Err_IsAlreadyGet
                : role.m_heroHuoYue[kind] < int.Parse(task[2]) ? EToClientMsg.Msg_Err_NoAward : EToClientMsg.Msg_OK;
            if (result == EToClientMsg.Msg_OK)
            {
                role.m_heroHuoYueTaken |= 1 << kind;
                AddDebris(session, role, HeroesPart.s_debrisOf[short.Parse(Values("hero")[0][1])], int.Parse(task[3]));
            }
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_chengjiu);
            p.WriteByte((sbyte)eStaticR2CChengJiu.eR2C_FinishHeroHuoYueRet);
            p.WriteByte((sbyte)result);
            if (result == EToClientMsg.Msg_OK)
            {
                p.WriteByte((sbyte)kind);
            }
            session.Send(p);
            return true;
        }

        // c2r_pet_command 40: the free stamina of the window (0: 12:00 to 14:00, 1: 18:00 to 20:00,
        // the machine's local time, as IcActivityPanelManager.TakeTiLi reads the server's), once a
        // day each; the stamina and the state sent (the request has no reply of its own).
        private static bool TiLi(Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            if (packet.ReadSByte() != TiLiSub)
            {
                return false;
            }
            int slot = packet.ReadSByte();
            Today(role);
            int now = DateTime.Now.Hour * 100 + DateTime.Now.Minute;
            int start = slot == 0 ? 1200 : 1800;
            if ((slot == 0 || slot == 1) && now >= start && now <= start + 200 && (role.m_save[SaveState] & (2 << slot)) == 0)
            {
                role.m_save[SaveState] |= 2 << slot;
                role.m_save[SaveTiLi] += int.Parse(Values("tili")[0][1]);
                ItemsPart.SendSaveValue(session, SaveTiLi, role.m_save[SaveTiLi]);
            }
            ItemsPart.SendSaveValue(session, SaveState, role.m_save[SaveState]);
            return true;
        }

        // c2r_even 0 (IcPlayer.SendQiYuanToServer): a wish for a servant's debris, the card of the
        // day's three free ones (the day's servant, kept in the save value), or the card for gems
        // (once a day). Answered with eR2C_UPDATE_XINGART_QIYUAN: the result, then the days wished
        // and the debris given.
        private static bool Wish(Session session, CG_CmdPacket packet)
        {
            Role role = session.m_role;
            if (packet.ReadSByte() != WishSub)
            {
                return false;
            }
            short type = packet.ReadShort();
            bool gems = packet.ReadSByte() != 0;
            Today(role);
            int wish = role.m_save[SaveWish];
            short debris;
            EToClientMsg result = !HeroesPart.s_debrisOf.TryGetValue(type, out debris) || !role.m_servants.Exists(s => s.m_type == type) ? EToClientMsg.Msg_Err_Servant
                : wish / 100 != 0 && wish / 100 != type ? EToClientMsg.Msg_Fail
                : gems ? (role.m_gems < WishGems ? EToClientMsg.Msg_Err_Gem : (role.m_save[SaveState] & StateWishGems) != 0 ? EToClientMsg.Msg_Err_AlreadyCard : EToClientMsg.Msg_OK)
                : wish % 100 / 10 >= 3 ? EToClientMsg.Msg_Err_DayNoNum : EToClientMsg.Msg_OK;
            string[] counts = Values("qiyuan")[0];
            int count = int.Parse(counts[gems ? 2 : 1]);
            if (result == EToClientMsg.Msg_OK)
            {
                if (gems)
                {
                    role.m_save[SaveState] |= StateWishGems;
                    ItemsPart.Consume(session, role, WishGems);
                    ItemsPart.SendGem(session, role);
                }
                else
                {
                    // The first wish of the day counts a day wished (at most 3: the chests' bar).
                    wish = type * 100 + (wish % 100 / 10 + 1) * 10 + Math.Min(3, wish % 10 + (wish % 100 / 10 == 0 ? 1 : 0));
                }
                role.m_save[SaveWish] = wish;
                AddDebris(session, role, debris, count);
                ItemsPart.SendSaveValue(session, SaveWish, wish);
                ItemsPart.SendSaveValue(session, SaveState, role.m_save[SaveState]);
            }
            CG_CmdPacket p = Parts.NewPacket(CmdDefine.r2c_even);
            p.WriteByte((sbyte)eStaticR2CEven.eR2C_UPDATE_XINGART_QIYUAN);
            p.WriteByte((sbyte)result);
            if (result == EToClientMsg.Msg_OK)
            {
                p.WriteByte((sbyte)(wish % 10));
                p.WriteByte((sbyte)count);
            }
            session.Send(p);
            return true;
        }
    }
}
