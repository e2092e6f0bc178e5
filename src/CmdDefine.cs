/*
 * Holds the numeric codes that the client and the servers exchange: top-level message ids typed as
 * short, and the sub-codes, result codes, limits, durations and flag bits carried inside those
 * messages, most of them typed as sbyte so each fits one signed byte. Apart from the NPC relation
 * threshold array, every member is a const, and C# copies a const value into each caller when it
 * is compiled, so changing a value means rebuilding everything that uses it. Many names share one
 * value across direction prefixes, so a number only has meaning together with the link and
 * direction it arrives on. Three predicates at the end sort combat hit results into disjoint
 * groups.
 */
#region Use System
#endregion

/// <summary>
/// Static, so it is never instantiated and members are read as CmdDefine.Name. Groups with
/// different prefixes often restart at 1 (TEAM_, PK_, CIM_ and EXCHANGE_ all overlap), which is
/// harmless only while each group is compared in its own field; C# rejects two case labels with the
/// same constant value in one switch, so constants that meet in the same switch must differ.
/// </summary>
public static class CmdDefine
{
    public const sbyte GAME_COPY_RIGHT = 35;

    public const sbyte SAY_FIGHT_CALL = 30;
    public const sbyte SAY_FIGHT_JIUREN = 31;

    /// <summary>
    /// Each check-login pair gives one id under two mirrored direction prefixes, so the sender and
    /// the receiver can each name it from their own side; 966 and 967 belong to two separate pairs
    /// of prefixes.
    /// </summary>
    public const short l2sd_check_login = 966;
    public const short sd2l_check_login = 966;

    public const short pk2l_check_login = 967;
    public const short l2pk_check_login = 967;

    /// <summary>
    /// All the _pk_check_even names resolve to 968 except s2l_pk_check_even, which is 969, so code
    /// matching on the s2l_ name cannot be rewritten as a test against 968 without changing which
    /// messages it accepts.
    /// </summary>
    public const short pk2l_check_even = 968;
    public const short l2pk_check_even = 968;
    public const short l2c_pk_check_even = 968;
    public const short c2l_pk_check_even = 968;
    public const short l2s_pk_check_even = 968;
    public const short s2l_pk_check_even = 969;

    /// <summary>
    /// The PKSERVER_EVEN sub-codes are not contiguous: they run 1 to 8, 10 to 16, 21 to 24 and 30
    /// to 35, and resume at 45 and 54 below. The values 9, 17 to 20 and 25 to 29 have no name here,
    /// so a new code placed in one of those holes cannot clash with an existing PKSERVER_EVEN
    /// value.
    /// </summary>
    public const sbyte PKSERVER_EVEN_BAOMING = 1;
    public const sbyte PKSERVER_EVEN_BAOMING_HAVE = 2;
    public const sbyte PKSERVER_EVEN_BAOMING_OK = 3;
    public const sbyte PKSERVER_EVEN_BAOMING_DELETE = 4;
    public const sbyte PKSERVER_EVEN_DB_ATTR = 5;
    public const sbyte PKSERVER_EVEN_INTO = 6;
    public const sbyte PKSERVER_EVEN_LOOK = 7;
    public const sbyte PKSERVER_EVEN_LOOK_ZC = 8;
    public const sbyte PKSERVER_EVEN_ATTR = 10;
    public const sbyte PKSERVER_EVEN_ITEM = 11;
    public const sbyte PKSERVER_EVEN_SKILL = 12;
    public const sbyte PKSERVER_EVEN_ALL_OK = 13;
    public const sbyte PKSERVER_EVEN_UPDATEPET = 14;
    public const sbyte PKSERVER_EVEN_UPDATEPET_SI = 15;
    public const sbyte PKSERVER_EVEN_UPDATA_VALUE = 16;
    public const sbyte PKSERVER_EVEN_FEN_PEI = 21;
    public const sbyte PKSERVER_EVEN_INTO_OK = 22;
    public const sbyte PKSERVER_EVEN_PK_END = 23;
    public const sbyte PKSERVER_EVEN_ALL_END = 24;
    public const sbyte PKSERVER_EVEN_WINER = 30;
    public const sbyte PKSERVER_EVEN_SHIBAI = 31;
    public const sbyte PKSERVER_EVEN_DIAOXIAN = 32;
    public const sbyte PKSERVER_EVEN_GOBACK = 33;
    public const sbyte PKSERVER_EVEN_LOOK_PAIDUI = 34;
    public const sbyte PKSERVER_EVEN_BAOMING_TIME = 35;

    /// <summary>
    /// The WUDAOHUI_MSG_ codes continue the numbering right after PKSERVER_EVEN_BAOMING_TIME at 35,
    /// taking 36 to 41, and the PKSERVER_EVEN set only resumes at 45, so none of them collides with
    /// a PKSERVER_EVEN value. The three values 1 to 3 that follow form a separate result set whose
    /// names extend WUDAOHUI_MSG_GM_ZHAOHUAN; they reuse numbers that also belong to
    /// PKSERVER_EVEN_BAOMING and its neighbours, so they are told apart only by context.
    /// </summary>
    public const sbyte WUDAOHUI_MSG_GM_ZHAOHUAN = 36;
    public const sbyte WUDAOHUI_MSG_GM_ZHAOHUAN_FINISH = 1;
    public const sbyte WUDAOHUI_MSG_GM_ZHAOHUAN_SHIBAI = 2;
    public const sbyte WUDAOHUI_MSG_GM_ZHAOHUAN_START = 3;
    public const sbyte WUDAOHUI_MSG_SELF_INTO = 37;
    public const sbyte WUDAOHUI_MSG_BAOMING_END = 38;
    public const sbyte WUDAOHUI_MSG_LOOK_PAIMING = 39;
    public const sbyte WUDAOHUI_MSG_GM_SET_WINORCANCEL = 40;
    public const sbyte WUDAOHUI_MSG_OUT = 41;

    /// <summary>
    /// These two resume the PKSERVER_EVEN numbering above the WUDAOHUI_MSG_ block that ends at 41,
    /// leaving 42 to 44 and 46 to 53 unnamed.
    /// </summary>
    public const sbyte PKSERVER_EVEN_NO_LEADER = 45;
    public const sbyte PKSERVER_EVEN_USEITEM = 54;

    /// <summary>
    /// Typed long with value 250; when it is compared with an int, C# widens the int to long before
    /// comparing, so no cast is needed on either side.
    /// </summary>
    public const long DAY_DUANWEI_JIFEN_MAX = 250L;

    /// <summary>
    /// Four prefixed names all carry 999, so the number alone does not tell which way a chat
    /// message is travelling; the link it arrives on decides that.
    /// </summary>
    public const short c2r_chat = 999;
    public const short r2c_chat = 999;
    public const short l2c_chat = 999;
    public const short s2l_chat = 999;

    /// <summary>
    /// A second mirrored pair: c2r_same and r2c_same are both 988, the same pattern as the chat ids
    /// above.
    /// </summary>
    public const short c2r_same = 988;

    public const short r2c_same = 988;

    /// <summary>
    /// The id 977 appears under six different direction prefixes. The CSL_2E_ values listed next
    /// restart at 1 and are numbered independently of these message ids.
    /// </summary>
    public const short s2l_new_2_even = 977;
    public const short l2c_new_2_even = 977;
    public const short l2s_new_2_even = 977;
    public const short c2r_new_2_even = 977;
    public const short c2l_new_2_even = 977;
    public const short r2c_new_2_even = 977;

    /// <summary>
    /// The CSL_2E_ codes are not contiguous: after 15 they jump to 21, the CSL_BIGBOSS_ entries
    /// fill 23 to 28 inside the same run, and the next CSL_2E_ value is 41. From 41 the run is
    /// almost unbroken up to 94 (61 and 64 to 66 are skipped), and more CSL_2E_ codes appear much
    /// further down between 97 and 121, close to the sbyte ceiling of 127.
    /// </summary>
    public const sbyte CSL_2E_ITEM_UP_PAIHANG = 1;
    public const sbyte CSL_2E_ITEM_UP_PAIHANG_CLIENT = 2;
    public const sbyte CSL_2E_UPDATA_ITEM = 3;
    public const sbyte CSL_2E_100_NUM = 4;
    public const sbyte CSL_2E_100_NUM_ONE = 5;
    public const sbyte CSL_2E_CHECK_MINGCI = 6;
    public const sbyte CSL_2E_LOOK_PAIHANG_ITEM = 7;
    public const sbyte CSL_2E_INTO_COPY = 8;
    public const sbyte CSL_2E_INTO_GO_BACK = 9;
    public const sbyte CSL_2E_SELL_UP_PAIHANG = 10;
    public const sbyte CSL_2E_SELL_DELETE_PAIHANG = 11;
    public const sbyte CSL_2E_SELL_LOOK_PAIHANG = 12;
    public const sbyte CSL_2E_SELL_LOOK_SELL = 13;
    public const sbyte CSL_2E_SELL_LOOK_NO_ROLE = 14;
    public const sbyte CSL_2E_SELL_TO_TAR = 15;
    public const sbyte CSL_2E_CHOU_JIANG = 21;
    public const sbyte CSL_2E_FENGHUO_NO_NUM = 22;
    public const sbyte CSL_BIGBOSS_BAOMING = 23;
    public const sbyte CSL_BIGBOSS_ADD_BAOMING = 24;
    public const sbyte CSL_BIGBOSS_QUXIAO_BAOMING = 25;
    public const sbyte CSL_BIGBOSS_LOCK = 26;
    public const sbyte CSL_BIGBOSS_START = 27;
    public const sbyte CSL_BIGBOSS_FRIEND_CREATE = 28;
    public const sbyte CSL_2E_SERVER_NO_OPEN = 41;
    public const sbyte CSL_2E_MAP_VAR_UPDATE = 42;
    public const sbyte CSL_2E_MAP_VAR_UPDATE_ONE = 43;
    public const sbyte CSL_2E_UPDATE_PLAYER_STATE = 44;
    public const sbyte CSL_2E_UPDATE_HUODONG_HP = 45;
    public const sbyte CSL_2E_UPDATE_HUODONG_PAIHANG = 46;
    public const sbyte CSL_2E_HUODONG_LOOK = 47;
    public const sbyte CSL_2E_GET_HUODONG_LIPIN = 48;
    public const sbyte CSL_2E_HUODONG_LOOK_MY = 49;
    public const sbyte CSL_2E_CLIENT_SELECT_ITEM = 50;
    public const sbyte CSL_2E_CHANGE_PHYLE = 51;
    public const sbyte CSL_2E_RAND_COPY_QUERY_MAP_STATE = 52;
    public const sbyte CSL_2E_RAND_COPY_ERROR = 53;
    public const sbyte CSL_2E_RAND_COPY_ROLE_INFO = 54;
    public const sbyte CSL_2E_RAND_COPY_LOOK_STATE = 55;
    public const sbyte CSL_2E_CHANGE_SCENE_W_LINE = 56;
    public const sbyte CSL_2E_PKUSEITEM = 57;
    public const sbyte CSL_2E_WABAO_GET_XY = 58;
    public const sbyte CSL_2E_WABAO_WA = 59;
    /// <summary>
    /// CSL_2E_KEYI_JIANXIAN is 60 and the next CSL_2E_ value is 62, so 61 is free in this run; 64
    /// to 66 are also free between CSL_2E_JUNXIAN_PINGDING and CSL_2E_SHIJIA_BIAOCHE_NOIN.
    /// </summary>
    public const sbyte CSL_2E_KEYI_JIANXIAN = 60;
    public const sbyte CSL_2E_JUNXIAN_LOOK = 62;
    public const sbyte CSL_2E_JUNXIAN_PINGDING = 63;
    public const sbyte CSL_2E_SHIJIA_BIAOCHE_NOIN = 67;
    public const sbyte CSL_2E_SHIJIA_BIAOCHE_CHANGE = 68;
    public const sbyte CSL_2E_SHIJIA_BIAOCHE_XY = 69;
    public const sbyte CSL_2E_LOOKMY_FABU_TASK = 70;
    public const sbyte CSL_2E_LOOK_FABU_TASK = 71;
    public const sbyte CSL_2E_WANCHENG_FABU_TASK = 72;
    public const sbyte CSL_2E_FABU_TASK_OK = 73;
    public const sbyte CSL_2E_MAPGUILD_UPDATA_ALL = 74;
    public const sbyte CSL_2E_MAPGUILD_UPDATA = 75;
    public const sbyte CSL_2E_MAPGUILD_UPDATA_GET = 76;
    public const sbyte CSL_2E_MAPBASEATTR_UPDATA = 77;
    public const sbyte CSL_2E_UPDATA_RONGYU = 78;
    public const sbyte CSL_2E_LOUTOP = 79;
    public const sbyte CSL_2E_PK_OUT = 80;
    public const sbyte CSL_2E_XINYAN_INFO = 81;
    public const sbyte CSL_2E_XINYAN_CHANGE = 82;
    public const sbyte CSL_2E_XINYAN_XUANZHAN = 83;
    public const sbyte CSL_2E_XINYAN_JUDIAN_BIANHUA = 84;
    public const sbyte CSL_2E_XINYAN_LOOK = 85;

    /// <summary>
    /// The CSL_2E_MAP_ group takes 86 to 94 directly after CSL_2E_XINYAN_LOOK at 85, keeping the
    /// CSL_2E_ sequence unbroken to 94; the later block that starts at 95 continues from there.
    /// </summary>
    public const sbyte CSL_2E_MAP_XUANZHAN = 86;
    public const sbyte CSL_2E_MAP_UPDATE_XUANZHAN = 87;
    public const sbyte CSL_2E_MAP_UPDATE_ATTACK = 88;
    public const sbyte CSL_2E_MAP_UPDATA_INFO = 89;
    public const sbyte CSL_2E_MAP_START = 90;
    public const sbyte CSL_2E_MAP_END = 91;
    public const sbyte CSL_2E_MAP_WIN = 92;

    public const sbyte CSL_2E_MAP_SHENJI = 93;
    public const sbyte CSL_2E_MAP_GET_SHENJI = 94;


    /// <summary>
    /// The JILU_LOU_TOP values start at 0 rather than 1, so a default-initialized sbyte field
    /// already reads as JILU_LOU_TOP_LOOK.
    /// </summary>
    public const sbyte JILU_LOU_TOP_LOOK = 0;
    public const sbyte JILU_LOU_TOP_PAIREN = 1;
    public const sbyte JILU_LOU_TOP_SHILIAN = 2;

    public const sbyte XINYANG_CITYER = 1;
    public const sbyte XINYANG_GONGDA = 2;
    public const sbyte XINYANG_VALUE = 3;
    public const sbyte XINYANG_VALUE_MAX = 2;

    public const int LOOK_FB_TASK_NUM = 3;
    /// <summary>
    /// Chat channels use -1 for a lookup that found no channel. Using -1 directly as an array index
    /// throws IndexOutOfRangeException, so a channel value that may come from a search has to be
    /// checked against CHAT_CHANNEL_NO_FOUND first.
    /// </summary>
    public const sbyte CHAT_CHANNEL_NO_FOUND = -1;
    public const sbyte CHAT_CHANNEL_WORLD = 0;

    public const sbyte CHAT_CHANNEL_GUILD = 1;

    public const sbyte CHAT_CHANNEL_TEAM = 2;
    public const sbyte CHAT_CHANNEL_PRIVATE = 3;

    public const sbyte CHAT_CHANNEL_YAOYAN = 4;

    public const sbyte CHAT_CHANNEL_SYSTEM = 5;

    /// <summary>
    /// Channel numbers are sparse: 6 to 9, 15, 18, 19, 25 and 30 to 39 have no name, and the
    /// channels from 10 upward do not form one continuous block, so code cannot size an array by
    /// the highest channel and expect every slot to be a real channel.
    /// </summary>
    public const sbyte CHAT_CHANNEL_ITEM_INFO = 10;
    public const sbyte CHAT_CHANNEL_BILLBOARD = 11;
    public const sbyte CHAT_CHANNEL_ONELINE = 12;

    public const sbyte CHAT_CHANNEL_QUYU = 13;
    public const sbyte CHAT_CHANNEL_PK = 14;
    public const sbyte CHAT_CHANNEL_MAP = 16;
    public const sbyte CHAT_CHANNEL_PHY = 17;
    public const sbyte CHAT_CHANNEL_MAX = 21;

    public const sbyte CHAT_CHANNEL_NPCTYPE_SAY = 20;
    public const sbyte CHAT_CHANNEL_LIUYANBAN = 21;
    public const sbyte CHAT_CHANNEL_NPC_SAY = 22;
    public const sbyte CHAT_CHANNEL_NPC_SAY_SAME_PLAYER = 23;
    public const sbyte CHAT_CHANNEL_OTHER_SAY_SAME_PLAYER = 24;

    public const sbyte CHAT_CHANNEL_SYS_LINE = 26;

    public const sbyte CHAT_CHANNEL_ZHAN_BAO = 27;
    public const sbyte CHAT_CHANNEL_CHAT_PLUS = 28;
    public const sbyte CHAT_CHANNEL_SYS_LINE_UPWUQI = 29;

    /// <summary>
    /// The SYS_LINE variants jump to 40 to 42, leaving 30 to 39 unnamed in this channel set.
    /// </summary>
    public const sbyte CHAT_CHANNEL_SYS_LINE_SHIBAI = 40;
    public const sbyte CHAT_CHANNEL_SYS_LINE_UP_ROLESOUL = 41;
    public const sbyte CHAT_CHANNEL_SYS_LINE_UPZUOQI = 42;
    public const int AREAID_XISHU = 100000;

    /// <summary>
    /// Both item ids are typed short, which caps them at 32767; an item id above that could not be
    /// declared this way and would need int, the type used for the item ids further down such as
    /// GUILD_PINGJIA_ITEM.
    /// </summary>
    public const short WORLD_CHAT_NEED_ITEM_ID = 25916;
    public const short CHAT_PLUS_NEED_ITEM_ID = 22334;
    public const short PHY_CHAT_NEED_MONE_LVL = 10;
    public const short PHY_CHAT_NEED_MONE_N = 2;

    public const sbyte SYSTEM_NPC_SAY = 1;
    public const sbyte SYSTEM_SHIFU_SAY = 2;
    public const sbyte SYSTEM_MARRY_SAY = 3;
    public const sbyte SYSTEM_FRIEND_SAY = 4;

    /// <summary>
    /// ZHAN_BAO_ codes run 1 to 7 without a gap, so a table indexed by code needs eight slots with
    /// slot 0 unused.
    /// </summary>
    public const sbyte ZHAN_BAO_START = 1;
    public const sbyte ZHAN_BAO_DEAD = 2;
    public const sbyte ZHAN_BAO_FUHUO = 3;
    public const sbyte ZHAN_BAO_OUT = 4;
    public const sbyte ZHAN_BAO_ALL_OUT = 5;
    public const sbyte ZHAN_BAO_NODEAD_END = 6;
    public const sbyte ZHAN_BAO_DEAD_END = 7;

    /// <summary>
    /// The SYNC_FLAG_ values are distinct powers of two, so several can be combined in one value
    /// with bitwise OR and tested with AND: POSITION | DIRECTION is 6, and 6 &amp; SYNC_FLAG_USER
    /// is 0. All six together make 63; one more flag of 64 would still fit, but 128 exceeds the
    /// sbyte maximum of 127. In C#, OR and AND on two sbyte values yield an int, so the combined
    /// result needs a cast back to sbyte before it is stored in an sbyte field.
    /// </summary>
    public const sbyte SYNC_FLAG_COMPLEX_MODEL = 1;
    public const sbyte SYNC_FLAG_POSITION = 2;
    public const sbyte SYNC_FLAG_DIRECTION = 4;
    public const sbyte SYNC_FLAG_USER = 8;
    public const sbyte SYNC_FLAG_TASK_NPC = 16;
    public const sbyte SYNC_FLAG_STATIC = 32;

    public const sbyte SYS_LINE_ITEM_UP5 = 1;
    public const sbyte SYS_LINE_ROLESOUL_UP = 2;

    public const sbyte EVENT_UP_MAKT = 30;
    /// <summary>
    /// The EVENT_ result codes run 1 to 16, then 20 to 23, 29, 30 and 31; 17 to 19 and 24 to 28
    /// have no name in this set.
    /// </summary>
    public const sbyte EVENT_YES = 1;
    public const sbyte EVENT_NO = 2;
    public const sbyte EVENT_TEMP = 3;
    public const sbyte EVENT_NO_COPYMAP = 4;
    public const sbyte EVENT_LS_UPDATEITEM = 5;
    public const sbyte EVENT_LS_UPDATESTORE = 6;
    public const sbyte EVENT_LS_UPDATESKILL = 7;
    public const sbyte EVENT_LS_UPDATETASK = 8;
    public const sbyte EVENT_LS_UPDATEPET = 9;
    public const sbyte EVENT_LS_UPDATEPET_SI = 10;
    public const sbyte EVENT_LS_UPDATA_VALUE = 11;
    public const sbyte EVENT_LS_SCENESKILL = 12;
    public const sbyte EVENT_LS_UPDATELUCK = 13;
    public const sbyte EVENT_YES_OUT = 14;
    public const sbyte EVENT_LS_YIWANG_SKILL = 15;
    public const sbyte EVENT_LS_UPDATEITEM_CANGKU = 16;
    public const sbyte EVENT_LS_UP_LOADALL_OK = 20;
    public const sbyte EVENT_NO_JK = 21;
    public const sbyte EVENT_NO_FIGHTED = 22;
    public const sbyte EVENT_UPDATE_NPCRT = 23;
    public const sbyte EVENT_DELETE_FUBEN = 29;
    public const sbyte EVENT_PET_RID_FULL = 30;
    public const sbyte EVENT_PET_RID_NEEDLEVEL = 31;

    /// <summary>
    /// The SCRIPT_ codes run 1 to 48 without a gap, continue 49 to 56, and end with 60 and 61, so
    /// 57 to 59 are the only holes below the top value.
    /// </summary>
    public const sbyte SCRIPT_SCENE = 1;
    public const sbyte SCRIPT_NPC = 2;
    public const sbyte SCRIPT_TASK_START = 3;
    public const sbyte SCRIPT_TASK_AWARD = 4;
    public const sbyte SCRIPT_TASK_CANCEL = 5;
    public const sbyte SCRIPT_TASK_MAPTIME = 6;
    public const sbyte SCRIPT_TASK_NOMAPTIME = 7;
    public const sbyte SCRIPT_TASK_CHANGESTATE = 8;
    public const sbyte SCRIPT_TASK_UPDATE_DAILY = 9;
    public const sbyte SCRIPT_TASK_UPDATA_ALL = 10;
    public const sbyte SCRIPT_TASK_UPDATA_KILL = 11;
    public const sbyte SCRIPT_TASK_ADD_CRE = 12;
    public const sbyte SCRIPT_TASK_DELETE_CRE = 13;
    public const sbyte SCRIPT_TASK_FINISHED = 14;
    public const sbyte SCRIPT_OPENSHOP = 15;
    public const sbyte SCRIPT_GIVER_NPC_ITEM = 16;
    public const sbyte SCRIPT_GIVER_SERVER_NUM = 17;
    public const sbyte SCRIPT_FUBEN_AWORD = 18;
    public const sbyte SCRIPT_TASK_TEAMAWARD = 19;
    public const sbyte SCRIPT_TASK_TEAMCHANGESTATE = 20;
    public const sbyte SCRIPT_TASK_GM_START = 21;
    public const sbyte SCRIPT_SHENXIAN = 22;
    public const sbyte SCRIPT_SMALL_GAME = 23;
    public const sbyte SCRIPT_TONGYONG = 24;
    public const sbyte SCRIPT_TASK_FIGHTCRE = 25;
    public const sbyte SCRIPT_TEAMRUNSCRIPT = 26;
    public const sbyte SCRIPT_STOP_NPC = 27;
    public const sbyte SCRIPT_MAPTASK_TIME = 28;
    public const sbyte SCRIPT_MAPRUNSCRIPT = 29;
    public const sbyte SCRIPT_SETLUASTR = 30;
    public const sbyte SCRIPT_CHENGMI_INFO = 31;
    public const sbyte SCRIPT_START_LUANDOU = 32;
    public const sbyte SCRIPT_OUTLINE_TIME = 33;
    public const sbyte SCRIPT_CHANGEITEM = 34;
    public const sbyte SCRIPT_MY_CLEAR_BUF = 35;
    public const sbyte SCRIPT_GIVE_NPC_TASK = 36;
    public const sbyte SCRIPT_LOOK_NPC_TASK = 37;
    public const sbyte SCRIPT_AWORD_NPC_TASK = 38;
    public const sbyte SCRIPT_FANGQI_NPC_TASK = 39;
    public const sbyte SCRIPT_TASK_SHENXIAN = 40;
    public const sbyte SCRIPT_TASK_SMALL_GAME = 41;
    public const sbyte SCRIPT_CHENGMI_INFO_TAR = 42;
    public const sbyte SCRIPT_FANG_XIA = 43;
    public const sbyte SCRIPT_TASK_RANDAWARD = 44;
    public const sbyte SCRIPT_OTHER_RUNSCRIPT = 45;
    public const sbyte SCRIPT_TASK_PACK_NUM = 46;
    public const sbyte SCRIPT_DENG_MI = 47;
    public const sbyte SCRIPT_TASK_FB = 48;
    /// <summary>
    /// These three SUB values form their own set, nested under SCRIPT_TASK_FB by name; their
    /// numbers 1 to 3 coincide with SCRIPT_SCENE, SCRIPT_NPC and SCRIPT_TASK_START, so they must
    /// not be read as top-level script codes.
    /// </summary>
    public const sbyte SCRIPT_TASK_SUB_FB_PACKENOUGH = 1;
    public const sbyte SCRIPT_TASK_SUB_FB_MAN = 2;
    public const sbyte SCRIPT_TASK_SUB_FINISH = 3;
    public const sbyte SCRIPT_TASK_FB_GETAWARD = 49;
    public const sbyte SCRIPT_TASK_FB_CHECK = 50;
    public const sbyte SCRIPT_WUDAOHUI_LAREN = 51;
    public const sbyte SCRIPT_FUBEN_AWORD_HAVE = 52;
    public const sbyte SCRIPT_CITY_LVL_AWARD = 53;
    public const sbyte SCRIPT_MAPSTAR_AWARD = 54;
    public const sbyte SCRIPT_DAY_AWARD = 55;
    public const sbyte SCRIPT_VIP_AWARD = 56;
    public const sbyte SCRIPT_TASK_XIANZHI = 60;
    public const sbyte SCRIPT_ACCUMULATION = 61;

    public const sbyte TEAM_FIGHT_INDEX = 100;

    /// <summary>
    /// Server kinds are 1 to 3, and GAME_SERVER_MAX is 4, one past the last kind; an array sized by
    /// it has slots 0 to 3 and slot 0 matches no kind.
    /// </summary>
    public const sbyte GAME_SERVER_MAIN = 1;
    public const sbyte GAME_SERVER_COPY = 2;
    public const sbyte GAME_SERVER_FACTION = 3;
    public const sbyte GAME_SERVER_MAX = 4;

    /// <summary>
    /// Exchange states start at EXCHANGE_NONE 0, so a zeroed field reads as no exchange; 3 has no
    /// name, and the list then continues without gaps from 4 to 19.
    /// </summary>
    public const sbyte EXCHANGE_NONE = 0;
    public const sbyte EXCHANGE_ERROR = 1;
    public const sbyte EXCHANGE_CANCEL = 2;
    public const sbyte EXCHANGE_ENDOK = 4;
    public const sbyte EXCHANGE_REQUEST = 5;
    public const sbyte EXCHANGE_ALLOW = 6;
    public const sbyte EXCHANGE_REFUSE = 7;
    public const sbyte EXCHANGE_UPDATE = 8;
    public const sbyte EXCHANGE_UPDATE_MONEY = 9;
    public const sbyte EXCHANGE_QUERYALLOK = 10;
    public const sbyte EXCHANGE_ALLOK = 11;
    public const sbyte EXCHANGE_ALLCANCEL = 12;
    public const sbyte EXCHANGE_CHANGECANCEL = 13;/// 即将取消
    public const sbyte EXCHANGE_UPDATE_PET = 14;/// 更新宠物
    public const sbyte EXCHANGE_EXCHANGEING = 15;
    public const sbyte EXCHANGE_BIG_MONEY = 16;/// 金钱必须小于10倍
    public const sbyte EXCHANGE_NO_ZHUANZHI = 17;/// 未专注
    public const sbyte EXCHANGE_BREEDCHONG = 18;/// 繁育宠物
    public const sbyte EXCHANGE_REQUEST_BREED = 19;/// 繁育请求


    public const sbyte SHOP_VIPBUY_SYS = 18;
    public const sbyte SHOP_VIPBUY_SDO = 19;//盛大点卡

    public const sbyte SHOP_VIPBUY_SDO_REQUEST = 1; // 向盛大服务器申请URL
    public const sbyte SHOP_VIPBUY_SDO_URL = 2; // URL
    public const sbyte SHOP_VIPBUY_SDO_SEND_ITEM = 3; // 发货
    public const sbyte SHOP_VIPBUY_SDO_SEND_OVER = 4; // 发货完毕
    public const sbyte SHOP_VIPBUY_SDO_SEND_NOFIND = 5; // 没找到点卡
    /// <summary>
    /// MYSELL_ codes 1 to 10 form one set; MYSELL_LEARNSKILL further down is 21 and sits among the
    /// SHOP_ values, making it the only MYSELL_ name above 10.
    /// </summary>
    public const sbyte MYSELL_START = 1;
    public const sbyte MYSELL_END = 2;
    public const sbyte MYSELL_UPDATEMONEY = 3;
    public const sbyte MYSELL_BUYITEM = 4;
    public const sbyte MYSELL_MESSAGE = 5;
    public const sbyte MYSELL_LOOK = 6;

    public const sbyte MYSELL_ADD_PET = 7;
    public const sbyte MYSELL_DEL_PET = 8;
    public const sbyte MYSELL_BUY_PET = 9;
    public const sbyte MYSELL_LOOK_SELL_IN_PAI_NEW = 10;


    public const int MAX_PET_SELL = 3;


    public const int MAX_FANPAI_FB = 15;


    /// <summary>
    /// The MYJIAGONG_ codes begin at 101, so they do not overlap the MYSELL_ codes 1 to 10 or the
    /// SHOP_ codes that end at 23.
    /// </summary>
    public const sbyte MYJIAGONG_START = 101;
    public const sbyte MYJIAGONG_END = 102;
    public const sbyte MYJIAGONG_UPDATE = 103;
    public const sbyte MYJIAGONG_LOOK = 104;
    public const sbyte MYJIAGONG_JIAGONG = 105;
    public const sbyte MYJIAGONG_MINGKE = 106;

    /// <summary>
    /// SHOP_ operations run 1 to 16, then 19 to 23 with MYSELL_LEARNSKILL filling 21; 17 and 18 are
    /// unnamed in this run.
    /// </summary>
    public const sbyte SHOP_BUY = 1;
    public const sbyte SHOP_SELL = 2;
    public const sbyte SHOP_DECOMPOSE = 3;

    public const sbyte SHOP_REPAIR_EQUIP = 4;
    public const sbyte SHOP_REPAIR_PACK = 5;
    public const sbyte SHOP_REPAIR_ALL = 6;

    public const sbyte SHOP_INFO = 7;
    public const sbyte SHOP_UPDATA = 8;

    public const sbyte SHOP_VIPBUY = 9;
    public const sbyte SHOP_UNIONBUY = 10;
    public const sbyte SHOP_NUM_ITEM = 11;
    public const sbyte SHOP_BUY_NUM = 12;
    public const sbyte SHOP_LOOK_NUM = 13;
    public const sbyte SHOP_BUY_TIME = 14;//不到时间
    public const sbyte SHOP_NUM_LACK = 15;
    public const sbyte SHOP_NUM_OK = 16;
    public const sbyte SHOP_HEI_HUO_SHIBAI = 19;
    public const sbyte SHOP_HEI_HUO_OK = 20;
    public const sbyte MYSELL_LEARNSKILL = 21;
    public const sbyte SHOP_VIPBUY_JUAN = 22;
    public const sbyte SHOP_UPDATEVIPSHOP = 23;//vip点数

    public const sbyte WUQI_ATTACK_THROWSTONE_START = 1;
    public const sbyte WUQI_ATTACK_THROWSTONE_END = 2;
    public const sbyte WUQI_ATTACK_USESKILL = 100;

    public const sbyte CIM_REQUEST = 1;
    public const sbyte CIM_ALLOW = 2;
    public const sbyte CIM_REFUSE = 3;
    public const sbyte CIM_EXIT = 4;

    /// <summary>
    /// TEAM_ codes run 1 to 28 without a gap, then 30 to 33, 39 to 43 and 45; 29, 34 to 38 and 44
    /// have no name.
    /// </summary>
    public const sbyte TEAM_CREATE = 1;
    public const sbyte TEAM_REQUEST = 2;
    public const sbyte TEAM_ALLOW = 3;
    public const sbyte TEAM_REFUSE = 4;
    public const sbyte TEAM_LEAVE = 5;
    public const sbyte TEAM_QINGQIU_JOIN = 6;
    public const sbyte TEAM_DELETE = 7;
    public const sbyte TEAM_INFO = 8;
    public const sbyte TEAM_HAVE = 9;
    public const sbyte TEAM_KICKOUT = 10;
    public const sbyte TEAM_UPDATA = 11;
    public const sbyte TEAM_LEVEL_OUT = 12;
    public const sbyte TEAM_SETCAP = 13;
    public const sbyte TEAM_NOTFIND = 14;
    public const sbyte TEAM_CHANGEITEMSHARE = 15;
    public const sbyte TEAM_CHANGEEXPSHARE = 16;
    public const sbyte TEAM_DIAOLINE = 17;
    public const sbyte TEAM_MAX_PLAYER = 18;
    public const sbyte TEAM_QINGQIU_ALLOW = 19;
    public const sbyte TEAM_COMEBACK = 20;
    public const sbyte TEAM_FREE = 21;
    public const sbyte TEAM_FREEBACK = 22;
    public const sbyte TEAM_FIGHT_GOHOME = 23;
    public const sbyte TEAM_TASK_INFO = 24;
    public const sbyte TEAM_REQUEST_NAME = 25;
    public const sbyte TEAM_INVITE_FRIEND = 26;
    public const sbyte TEAM_REQUEST_ADD_QUEST = 27;
    public const sbyte TEAM_LOOK_INFO = 28;
    public const sbyte TEAM_LEVEL_UP = 30;
    public const sbyte TEAM_REF_JOIN_QUEST = 31;
    public const sbyte TEAM_CREATE_QUEST = 32;
    public const sbyte TEAM_LOOK_QUEST_FB = 33;
    public const sbyte TEAM_COPY_PROTEXT = 39;
    public const sbyte TEAM_ITEM_GET_USER = 40;
    public const sbyte TEAM_ASK_READY = 41;
    public const sbyte TEAM_ANSWER_READY = 42;
    public const sbyte TEAM_REQUEST_INFO = 43;
    public const sbyte TEAM_CREATE_WITH_MEMBER = 45;

    /// <summary>
    /// PK_ codes 1 to 15, together with JIEBIAO_MAX_NUM 16 and BEIJIE_MAX_NUM 17, form one
    /// contiguous run; the two fight modes at 88 and 89 stand well apart from it.
    /// </summary>
    public const sbyte PK_REQUEST = 1;
    public const sbyte PK_SEEFIGHT = 2;
    public const sbyte PK_SEEFIGHT_OUT = 3;
    public const sbyte PK_ALLOW = 4;
    public const sbyte PK_REFUSE = 5;
    public const sbyte PK_QINGXING = 6;
    public const sbyte PK_JUEDOU_REQUEST = 7;
    public const sbyte PK_JUEDOU_ALLOW = 8;
    public const sbyte PK_JUEDOU_REFUSE = 9;
    public const sbyte PK_NO_MONEY_MY = 10;
    public const sbyte PK_NO_MONEY_TAR = 11;
    public const sbyte PK_MAX_NUM = 12;
    public const sbyte PK_NO_LEVEL = 13;
    public const sbyte PK_LUANDOU = 14;
    public const sbyte PK_JIEBIAO = 15;
    public const sbyte JIEBIAO_MAX_NUM = 16;
    public const sbyte BEIJIE_MAX_NUM = 17;
    public const sbyte PK_FIGHT_MODE_PK = 88;
    public const sbyte PK_FIGHT_MODE_QIECUO = 89;

    /////////////////////队伍宏定义
    public const sbyte TEAM_STATE_OFFLINE = 0;
    /// <summary>
    /// Team member states start at offline 0, so a zero-initialized state means offline.
    /// MAX_TEAM_PLAYERNUM here is 3 while TEAMMAX_MEMBERCOUNT further down is 5; they are separate
    /// constants, and changing one leaves the other as it is.
    /// </summary>
    public const sbyte TEAM_STATE_ONLINE = 1;
    public const sbyte TEAM_STATE_OFFTEAM = 2;
    public const int MAX_TEAM_PLAYERNUM = 3;

    /// <summary>
    /// OBJECT_ kinds run 1 to 9, 11 to 18 and 21; 10, 19 and 20 have no name.
    /// </summary>
    public const sbyte OBJECT_USER = 1;
    public const sbyte OBJECT_PET = 2;
    public const sbyte OBJECT_EFFECT = 3;
    public const sbyte OBJECT_BODY_EFFECT = 4;
    public const sbyte OBJECT_BODY_BACK = 5;
    public const sbyte OBJECT_BOSS_BIANSHEN = 6;
    public const sbyte OBJECT_PLAYER_BIANSHEN = 7;
    public const sbyte OBJECT_ADD_BODY_EFFECT = 8;
    public const sbyte OBJECT_USER_TESHU = 9;
    public const sbyte OBJECT_NEWPLAYER_BIANSHEN = 11;
    public const sbyte OBJECT_NEWPLAYER_BACK = 12;
    public const sbyte OBJECT_SKILL_EFFECT = 13;
    public const sbyte OBJECT_PET_SKILL = 14;
    public const sbyte OBJECT_PETSKILL_OK = 15;
    public const sbyte OBJECT_PETSKILL_ERROR = 16;
    public const sbyte OBJECT_ITEM = 17;
    public const sbyte OBJECT_PET_INIT = 18;
    public const sbyte OBJECT_USER_COPYMAP = 21;


    public const sbyte LEAVEGAME_ALL = 1;
    public const sbyte LEAVEGAME_SELECT = 2;
    public const sbyte LEAVEGAME_PWD = 3;  /// 需要密码
    public const sbyte LEAVEGAME_INTO_COPY = 4;  /// 进入地图
    public const sbyte LEAVEGAME_INTO_COPY_ZHUNBEI = 5;  /// 进入地图准备
    public const sbyte LEAVEGAME_INTO_COPY_HAVE = 6;  /// 地图准备等待
    public const sbyte LEAVEGAME_CHANGE_LINE = 7;  /// 换线

    /// <summary>
    /// The LOGIN_ result codes are not listed in value order: LOGIN_SELECT_ROLE_PKBACK is 52 yet
    /// sits between 35 and 38. Values 36, 37, 39, 43, 47 to 51 and 53 are unnamed, and the highest
    /// is LOGIN_IN_ERROR_ROLE_REPEAT at 66, so a table indexed by these codes needs 67 slots.
    /// </summary>
    public const sbyte LOGIN_NAME_ERROR = 1;
    public const sbyte LOGIN_PWD_ERROR = 2;
    public const sbyte LOGIN_IN_OK = 3;
    public const sbyte LOGIN_CREATE = 4;
    public const sbyte LOGIN_CREATE_OK = 5;
    public const sbyte LOGIN_CREATE_ERROR = 6;
    public const sbyte LOGIN_DELETE = 7;
    public const sbyte LOGIN_DELETE_OK = 8;
    public const sbyte LOGIN_DELETE_ERROR = 9;
    public const sbyte LOGIN_LOGIN_IN = 10;
    public const sbyte LOGIN_ROLE_ERROE = 11;
    public const sbyte LOGIN_COPY_ERROE = 12;		/// 3次失败
    public const sbyte LOGIN_SELECT_ROLE = 13;
    public const sbyte LOGIN_CREATE_ERROR_NAME = 14;  // 名字错误（不和服务器同步）
    public const sbyte LOGIN_SERVERSTART_ERROE = 15;  /// 服务器正在启动
    public const sbyte LOGIN_USER_STOP = 16;  /// 不能登录
    public const sbyte LOGIN_USER_MORE = 17;  /// 不能登录
    public const sbyte LOGIN_USER_STOPTIME = 18;  /// 不能登录
    public const sbyte LOGIN_IN_OK_SELECT = 19;  /// 可以登录
    public const sbyte LOGIN_USER_DELAYTIME = 20;  /// 不能登录
    public const sbyte LOGIN_IN_OK_PWD = 21;  /// 要求输入密码
    public const sbyte LOGIN_IN_OK_REAL = 22;  /// 实名制
    public const sbyte LOGIN_IN_ERROR_REAL = 23;  /// 实名制
    public const sbyte LOGIN_IN_SAME_USERIN = 24;
    public const sbyte LOGIN_IN_TICK_SAMEUSER = 25;
    public const sbyte LOGIN_LINEUSER_MORE = 26;  /// 服务器满了
    public const sbyte LOGIN_SELECT_LINEOK = 27;  /// 可以进入
    public const sbyte LOGIN_SELECT_LINE = 28;  /// 可选选线
    public const sbyte LOGIN_IN_OK_PASSPORD = 29;  /// 登录可以开始
    public const sbyte LOGIN_IN_ERROR_PASSPORD = 30;  /// 不能登录
    public const sbyte LOGIN_QUXIAO_DELETE = 31;  /// 取消删除成功
    public const sbyte LOGIN_USER_ERROR = 32;
    public const sbyte LOGIN_QUXIAO_CREATE = 33;
    public const sbyte LOGIN_USER_HAVE = 34;  /// 已经登陆
    public const sbyte LOGIN_USER_CLICK = 35;  /// 人工点击
    public const sbyte LOGIN_SELECT_ROLE_PKBACK = 52;
    public const sbyte LOGIN_IN_OK_REAL_BUT_NO_CHENGREN = 38;//实名制但未认证
    public const sbyte LOGIN_USER_LOGIN_QUEUE = 40;
    public const sbyte LOGIN_USER_LOGIN_QUEUE_CANCEL = 41;
    public const sbyte LOGIN_NO_WAITE = 42;
    public const sbyte LOGIN_IN_BIND_MACINFO = 44;
    public const sbyte LOGIN_IN_USER_AREA = 45;
    public const sbyte LOGIN_IN_WUDAOHUI_BACK = 46;

    public const sbyte LOGIN_IN_OK_REAL_SMZ = 54;//实名制但未认证
    public const sbyte LOGIN_IN_OK_REAL_ZJK = 55;//实名制但未认证

    public const sbyte LOGIN_IN_ACCOUNT_NOT_ACTIVE = 56;
    public const sbyte LOGIN_IN_NEED_SSCARD = 57;
    public const sbyte LOGIN_IN_VERIFY_SSCARD = 58;
    public const sbyte LOGIN_IN_INIT_DATA_END = 59;
    public const sbyte LOGIN_IN_UPDATE_SERVANT_END = 60;
    public const sbyte LOGIN_IN_ERROR_TOUXIANG = 61;
    public const sbyte LOGIN_IN_ERROR_TYPE = 62;
    public const sbyte LOGIN_IN_ERROR_NAME_LENGTH = 63;
    public const sbyte LOGIN_IN_ERROR_NAME_ERROR = 64;
    public const sbyte LOGIN_IN_ERROR_ROLE_INDEX = 65;
    public const sbyte LOGIN_IN_ERROR_ROLE_REPEAT = 66;


    ////////////////////////各系统走网络宏
    public const sbyte REP_UPDATE_ALL = 0;  /// 全部更新
    /// <summary>
    /// REP_UPDATE_ codes cover 0 to 6 and then restart at 10; 7 to 9 and 39 are unnamed, and above
    /// 45 the list leaves further holes at 46 to 49, 51 and 54 to 61 before ending at 68.
    /// </summary>
    public const sbyte REP_UPDATE_INIT = 1;  /// 初始化更新
    public const sbyte REP_UPDATE_HPMP = 2;  /// 生命和法力更新
    public const sbyte REP_UPDATE_DAILYTASK = 3;  /// 每日任务
    public const sbyte REP_UPDATE_ITEM_ENHANCE = 4;  /// 精炼
    public const sbyte REP_UPDATE_ITEM_TRANSFER = 5;  /// 天训
    public const sbyte REP_UPDATE_ITEM_SOU = 6;  /// 宝石孔

    public const sbyte REP_UPDATE_BASE = 10;  /// 基本值
    public const sbyte REP_UPDATE_TMP = 11;  /// 基本值   临时
    public const sbyte REP_UPDATE_SAVE = 12;  /// 保存数据
    public const sbyte REP_UPDATE_ADD = 13;  /// 增加
    public const sbyte REP_UPDATE_DELETE = 14;  /// 删除
    public const sbyte REP_UPDATE_TASKCRE = 15;
    public const sbyte REP_UPDATE_TASKRAND = 16;
    public const sbyte REP_UPDATE_IMPACTTIME = 17;  /// impact时间
    public const sbyte REP_UPDATE_ATTR_BASE = 18;  /// 角色基本属性
    public const sbyte REP_UPDATE_ATTR_TMP = 19;  /// 角色临时属性
    public const sbyte REP_UPDATE_ATTR_ROUND_BASE = 20;  /// 角色基本属性回合
    public const sbyte REP_UPDATE_ATTR_ROUND_TMP = 21;  /// 角色临时属性回合
    public const sbyte REP_UPDATE_DURABILITY = 22;  /// 持久
    public const sbyte REP_UPDATE_USE_ITEM = 23;  /// 使用物品(卷轴)技能训练器
    public const sbyte REP_UPDATE_EXP = 24;  /// 单个宠物只更新经验值
    public const sbyte REP_JILEI_EXP = 25;
    public const sbyte REP_UPDATE_ONE_ATTR = 26;
    public const sbyte REP_UPDATE_ADD_NEW_EFFECT = 26;
    public const sbyte REP_UPDATE_DELETE_NEW_EFFECT = 27;
    public const sbyte REP_UPDATE_SHENGQI_UP = 28;
    public const sbyte REP_UPDATE_LIFE = 29;
    public const sbyte REP_UPDATE_REMOVE_SKILL = 30;
    public const sbyte REP_UPDATE_ATTR_TITLE = 31;
    public const sbyte REP_UPDATE_GUANZHI = 32;
    public const sbyte REP_UPDATE_TASKCOUNTCLEAR = 33;
    public const sbyte REP_UPDATE_CHIXU_SKILL = 34;/// 沿途技能更新
    public const sbyte REP_UPDATE_ROLE_EXP = 35;
    public const sbyte REP_UPDATE_CLEAR_GUANZHI = 36;
    public const sbyte REP_UPDATE_ROLE_SHOW_EXP = 37;
    public const sbyte REP_UPDATE_PET_BASE = 38;
    public const sbyte REP_UPDATE_MAP_KILL_ALL = 40;
    public const sbyte REP_UPDATE_MAP_KILL_ONE = 41;
    public const sbyte REP_UPDATE_MAP_KILL_INFO = 42;
    public const sbyte REP_UPDATE_CHONGBASE = 43;
    public const sbyte REP_UPDATE_CHONGVAR = 44;
    public const sbyte REP_UPDATE_OTHERINFO = 45;
    public const sbyte REP_UPDATE_RIDE_CHONGSHENG = 50;
    public const sbyte REP_UPDATE_XIU_PET_UP = 52;
    public const sbyte REP_UPDATE_XIU_PET_CHONGSHENG = 53;
    public const sbyte REP_UPDATE_PETATTRPOINT = 62;
    public const sbyte REP_UPDATE_EQUIPPED_ITEM = 63;
    public const sbyte REP_UPDATE_ROLESOUL = 64;
    public const sbyte REP_UPDATE_RESET_DAILYTASK = 65;
    public const sbyte REP_UPDATE_GKSTAR_ALL = 66;
    public const sbyte REP_UPDATE_GKSTAR_ONE = 67;
    public const sbyte REP_UPDATE_ADVANCE_ITEM = 68;


    /// <summary>
    /// The HTTP login-check type values 20 to 24 are consecutive and the last one is 33; 25 to 32
    /// are not named in this set.
    /// </summary>
    public const sbyte eHttpType_CheckLogin_PP = 20;
    public const sbyte eHttpType_CheckLogin_91 = 21;
    public const sbyte eHttpType_CheckLogin_ITOOLS = 22;
    public const sbyte eHttpType_CheckLogin_DownJoy = 23;
    public const sbyte eHttpType_CheckLogin_KuaiYong = 24;
    public const sbyte eHttpType_CheckLogin_WX = 33;
	#region 联合操作
    // 删除物品
    public const sbyte JOIN_NET_NORMAL = 1;
    // 仙魂镶嵌
    public const sbyte JOIN_NET_QIANRU = 2;
    // 强化装备
    public const sbyte JOIN_NET_QIANGHUA = 3;
    // 天威灵性进阶
    public const sbyte JOIN_NET_DADONG = 4;
    // 拔掉神武石
    public const sbyte JOIN_NET_XISHOU = 5;
    // 冰封箱单个开启
    public const sbyte JOIN_NET_DIEJIA = 6;
    // 祭祀购买VIP
    public const sbyte JOIN_NET_BAIFEN = 7;
    // 分解物品
    public const sbyte JOIN_NET_LEAVEITEM = 8;
    // 使用特殊的钥匙的
    public const sbyte JOIN_NET_KEYBOX = 9;
    // 使用出去随机数
    public const sbyte JOIN_NET_RANDATTR = 10;
    /// <summary>
    /// The JOIN_NET_ numbering continues from 11; 13 and 15 to 17 are unnamed, the codes jump from
    /// 20 to 41, and 46, 48, 49 and 51 are also free.
    /// </summary>
    public const sbyte JOIN_NET_CARVE = 11;// 雕刻命盘
    public const sbyte JOIN_NET_REMOVAL = 12;// 移除命盘

    public const sbyte JOIN_NET_XISHOU_EXP = 14;// 消耗宠物洗点卡洗宠物经验技能
    public const sbyte JOIN_NET_BANGDING = 18;//物品绑定x系统
    /// <summary>
    /// JOIN_SET_HELP and JOIN_SET_HIGHT drop the NET part of the prefix but continue the same
    /// numbering at 19 and 20.
    /// </summary>
    public const sbyte JOIN_SET_HELP = 19;//设置帮助开关
    public const sbyte JOIN_SET_HIGHT = 20;//设置画质系统
    public const sbyte JOIN_NET_VIPBUY = 41;//使用vip物品购买
    public const sbyte JOIN_NET_PET_JINJIE = 42;//使用VIP物品进阶宠物
    public const sbyte JOIN_NET_PET_JINJIE_NEW = 43;//使用VIP物品进阶宠物
    public const sbyte JOIN_NET_PET_JINJIE_NEW2 = 44;//使用VIP物品进阶宠物
    public const sbyte JOIN_NET_PET_QH_ZIZI = 45;//回复宠物资质强化
    public const sbyte JOIN_NET_SHOW_SHIZHUANG = 47;//设置不显示时装
    public const sbyte JOIN_NET_SOULLVLUP = 50;//魂升级
    public const sbyte JOIN_NET_SOULADD = 52;//魂增加
    public const sbyte JOIN_NET_SOULADD_ITEM = 53;//魂增加
    public const sbyte JOIN_NET_SOULGET = 54;//魂增加
	#endregion
    /// <summary>
    /// LIFESKILL_ codes 1 to 9 come first; the ERROR_YUEGUANG_ results take 10 to 13, and
    /// LIFESKILL_COLLECT_START, FINISH, SUCCESS and FAILD reuse 11, 13, 14 and 15. An
    /// ERROR_YUEGUANG_ value and a LIFESKILL_ value with the same number can therefore only be told
    /// apart by where they are read.
    /// </summary>
    public const sbyte LIFESKILL_COLLECT = 1;
    public const sbyte LIFESKILL_COMPOS = 2;
    public const sbyte LIFESKILL_FJ = 3;
    public const sbyte LIFESKILL_SP = 4;/// 取特定宠物的特定(物品)随机数
    public const sbyte LIFESKILL_PEIFANG_UPDATE = 5;
    public const sbyte LIFESKILL_PEIFANG_UPDATE_SINGLE = 6;/// 更新配方  单个
    public const sbyte LIFESKILL_DELBLOCK = 7;/// 强行消掉一个方块
    public const sbyte LIFESKILL_SETBLOCK = 8;/// 植入宝石

    public const sbyte LIFESKILL_YUEGUANG = 9;/// 月光宝盒自动刷

    public const sbyte ERROR_YUEGUANG_NOFIND = 10;
    public const sbyte ERROR_YUEGUANG_FULL = 11;
    public const sbyte ERROR_YUEGUANG_NOSOURCE = 12;
    public const sbyte ERROR_YUEGUANG_USEFAIL = 13;

    public const sbyte LIFESKILL_COLLECT_START = 11;
    public const sbyte LIFESKILL_COLLECT_FINISH = 13;
    public const sbyte LIFESKILL_COLLECT_SUCCESS = 14;
    public const sbyte LIFESKILL_COLLECT_FAILD = 15;

    /// <summary>
    /// The fishing steps take 16 to 21 directly after the collect codes, LIFESKILL_XIU_LIAN_START
    /// is 22, and 23 to 30 are unnamed before LIFESKILL_TEAM_ITEM at 31.
    /// </summary>
    public const sbyte LIFESKILL_FISH = 16;
    public const sbyte LIFESKILL_FISH_START = 17;//	服务器自动
    public const sbyte LIFESKILL_FISH_FISH_UP = 18;//服务器自动
    public const sbyte LIFESKILL_FISH_GET = 19;
    public const sbyte LIFESKILL_FISH_GET_FAIL = 20;
    public const sbyte LIFESKILL_FISH_GET_SUCCESS = 21;

    public const sbyte LIFESKILL_XIU_LIAN_START = 22;
    public const sbyte LIFESKILL_TEAM_ITEM = 31;/// 分配给队友

    public const sbyte LIFESKILL_NEWPLAYER_SKILL = 32;/// 新手技能
    public const sbyte LIFESKILL_QUANPIN = 33;
    public const sbyte LIFESKILL_QZ_SKILL = 34;
    public const sbyte LIFESKILL_BAO_REN = 35;
    public const sbyte LIFESKILL_BAO_REN_END = 36;
    public const sbyte LIFESKILL_HECHENG_OK = 37;
    public const sbyte LIFESKILL_BAO_TYPE = 38;/// 设置宝典类型
    public const sbyte LIFESKILL_GET_ITEM_ERROR = 39;
    public const sbyte LIFESKILL_6GAN_AOYI = 40;
    public const sbyte LIFESKILL_BIPBAO = 41;
    public const sbyte LIFESKILL_VIPLVL = 42;
    public const sbyte LIFESKILL_JIANGSI_FEN = 43;/// 降低积分
    public const sbyte LIFESKILL_UPDATE_EXP = 44;/// 制造技能等级经验
    public const sbyte LIFESKILL_JUNXIAN_BIANSHEN = 45;/// 合成成功需要变身动画
    public const sbyte LIFESKILL_HUIFU_HP = 46;


    /// <summary>
    /// The FIGHT_USERITEM_ results take 50 to 64, and FIGHT_JUQI 65, LIFESKILL_ADD_EXP 66,
    /// FIGHT_GIVE_LIWU 67, FIGHT_XY_FAR 68 and LIFESKILL_AOYI_UP 70 continue the same run with
    /// LIFESKILL_ names mixed in. Above the LIFESKILL_ block that ends at 46, the values 47 to 49
    /// and 69 are the only ones left free below 71.
    /// </summary>
    public const sbyte FIGHT_USERITEM_ERROR = 50;/// 物品使用失败(死亡)
    public const sbyte FIGHT_USERITEM_NOMAL = 51;/// 使用物品成功
    public const sbyte FIGHT_USERITEM_DEAD = 52;/// 使用物品成功
    public const sbyte FIGHT_USERITEM_POTION = 53;/// 使用药品成功
    public const sbyte FIGHT_USERITEM_SKILL = 54;/// 使用技能石成功
    public const sbyte FIGHT_USERITEM_ZHUA_SHIBAI = 55;
    public const sbyte FIGHT_USERITEM_JIAN_HP = 56;/// 降低生命成功
    public const sbyte FIGHT_USERITEM_TAR_NOLVL = 57;/// 目标等级不够
    public const sbyte FIGHT_USERITEM_MY_NOLVL = 58;
    public const sbyte FIGHT_USERITEM_TAR_NOSAME = 59;/// 不是同个敌人
    public const sbyte FIGHT_USERITEM_XISHOU = 60;/// 战斗使用洗手技能
    public const sbyte FIGHT_USERITEM_NO_BUF = 61;/// 没有可以洗手的buf
    public const sbyte FIGHT_USERITEM_NO_ZHIYE = 62;/// 没有职业
    public const sbyte FIGHT_USERITEM_NO_STATE = 63;/// 没有可解除的状态
    public const sbyte FIGHT_USERITEM_BOOK_OK = 64;/// 学习技能成功
    public const sbyte FIGHT_JUQI = 65; /// 怒气使用物品
    public const sbyte LIFESKILL_ADD_EXP = 66; //增加生活技能单页熟练度
    public const sbyte FIGHT_GIVE_LIWU = 67; //送礼
    public const sbyte FIGHT_XY_FAR = 68; //送礼距离
    public const sbyte LIFESKILL_AOYI_UP = 70;

    /// <summary>
    /// These three are nested sub-codes: LIFESKILL_COMPOS_COMBIN and LIFESKILL_FJ_FJITEM_BYNPC are
    /// both 1 and BYGUILD is 2, the same values as LIFESKILL_COLLECT and LIFESKILL_COMPOS, so they
    /// are told apart by context and never by value.
    /// </summary>
    public const sbyte LIFESKILL_COMPOS_COMBIN = 1;
    public const sbyte LIFESKILL_FJ_FJITEM_BYNPC = 1;//通过筑巢npc
    public const sbyte LIFESKILL_FJ_FJITEM_BYGUILD = 2;//通过公会


    /// <summary>
    /// Zone-to-client ids count up from r2c_base 1000 and are mostly consecutive up to 1056; 1002
    /// is the only value skipped in that stretch, so r2c_base + 1 is r2c_login_ret but r2c_base + 2
    /// names nothing.
    /// </summary>
    public const short r2c_base = 1000;
    public const short r2c_login_ret = 1001;
    public const short r2c_begin_see = 1003;
    public const short r2c_end_see = 1004;
    public const short r2c_snapshot = 1005;
    public const short r2c_pet_command = 1006;
    public const short r2c_city_even = 1007;
    public const short r2c_update_skill = 1008;
    public const short r2c_system = 1009;
    public const short r2c_update_item = 1010;
    public const short r2c_add_item = 1011;
    public const short r2c_remove_item = 1012;
    public const short r2c_use_item = 1013;
    public const short r2c_update_attr = 1014;
    public const short r2c_fight_win = 1015;
    public const short r2c_effect_list = 1016;
    public const short r2c_teleport = 1017;
    public const short r2c_attack = 1018;
    public const short r2c_level_up = 1019;
    public const short r2c_join_sys = 1020;
    public const short r2c_petuse_item = 1021;
    public const short r2c_exchange_item = 1022;
    public const short r2c_task = 1023;
    public const short r2c_cim = 1024;
    public const short r2c_leave_game = 1025;
    public const short r2c_team = 1026;
    public const short r2c_pk = 1027;
    public const short r2c_relive = 1028;
    public const short r2c_marry = 1029;
    public const short r2c_look_play = 1030;
    public const short r2c_teshu_hp = 1031;
    public const short r2c_fight_hp = 1032;
    public const short r2c_killed = 1033;
    public const short r2c_skill_up = 1034;
    public const short r2c_update_state_attr = 1035;
    public const short r2c_my_sell = 1036;
    public const short r2c_show_type = 1037;
    public const short r2c_change_scene = 1038;
    public const short r2c_runscript = 1039;
    public const short r2c_lifeskill = 1040;
    public const short r2c_shop_item = 1041;
    public const short r2c_vip = 1042;
    public const short r2c_use_skill = 1043;
    public const short r2c_skill_hp = 1044;//目标技能生效
    public const short r2c_update_task = 1045;
    public const short r2c_show_other_type = 1046;
    public const short r2c_guozhan = 1047;
    public const short r2c_do_item = 1048;
    public const short r2c_skill_att = 1049;
    public const short r2c_even = 1050;
    public const short r2c_info = 1051;
    public const short r2c_update_peifang = 1052;
    public const short r2c_plant = 1053;
    // 目标技能生效  (扣除未处理extra)
    public const short r2c_dixiao_hp = 1054;
    public const short r2c_fanshan_hp = 1055;
    /// <summary>
    /// r2c_raise and l2c_raise are both 1056, another id shared by two direction prefixes.
    /// </summary>
    public const short r2c_raise = 1056;
    public const short l2c_raise = 1056;

    /// <summary>
    /// After 1056 the r2c_ ids jump to 1088 and then 1093 to 1095; 1088 is the same number as
    /// c2r_gm_command in the client request list.
    /// </summary>
    public const short r2c_gm_command = 1088;

    public const short r2c_comp_item = 1093;

    public const short r2c_attack_state = 1094;

    public const short r2c_mail_info = 1095;

    /// Response messages goes to game server
    /// Login answer
    public const short l2c_login_server = 1100;

    /// GM command socket
    public const short l2c_gm_command = 1101;

    /// change game scene
    public const short l2c_change_scene = 1102;

    /// guild system
    public const short l2c_guild_command = 1103;
    /// <summary>
    /// l2c_guild_command and r2c_guild_command share 1103; on the request side the guild ids are
    /// different, c2l_guild_command 1091 and c2r_guild_command 1092.
    /// </summary>
    public const short r2c_guild_command = 1103;
    /// guild system end
    //////////////////////////////////////////////
    /// friend system
    public const short l2c_friend_command = 1104;
    /// <summary>
    /// Four friend-command names share 1104; the same number is also c2l_rank in the client request
    /// list, which is a different direction, so the id only identifies a friend command on the
    /// links named here.
    /// </summary>
    public const short l2s_friend_command = 1104;
    public const short r2c_friend_command = 1104;
    public const short s2l_friend_command = 1104;
    /// friend system end
    /// GM command socket
    public const short l2c_gm_command_client = 1105;

    /// set apex library
    public const short l2c_apex_command = 1106;

    /// stock system
    public const short l2c_stock_command = 1107;
    public const short r2c_stock_command = 1107;

    /// npc relation
    public const short l2c_npcrelation = 1109;
    public const short r2c_npcrelation = 1109;
    public const short l2s_npcrelation = 1109;
	
	public const short l2c_plant             = 1110;
	
	/// <summary>
	/// r2c_chengjiu is 1111 and r2c_pk_map 1113, skipping 1112. The client request c2r_chengjiu is
	/// 1109, so request and response ids for the same feature name are not equal in this block.
	/// </summary>
	public const short r2c_chengjiu          = 1111;
    public const short r2c_pk_map            = 1113;

	public const short l2c_guozhan = 1114;

    public const short r2c_dungeon           = 1115;
    public const short r2c_challenge          = 1116;
    public const short r2c_libao             = 1117;

    public const short r2c_exp_rate = 1300;
    public const short r2c_lh_rate = 1301;

    /// for localize in Korea.
    public const short r2c_icq_setfriendtype_result = 1500;

    /// 地图寄售业务相关
    public const uint g_uiJishouKoufeiFeilv = 2;

    //////////////////////////////////////////
    /// Union add bebin
    public const short r2c_union_base = 2000;
    /// <summary>
    /// r2c_union_add_member is r2c_union_base + 1; the base value 2000 is also s2l_base and
    /// l2s_base, so these ids are only unique within their own link.
    /// </summary>
    public const short r2c_union_add_member = 2001;/// 通知添加会员
    /// Union add end

    //////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////
    /// client command request to zone server
    public const short c2r_base = 1000;
    public const short c2r_login = 1001;
    public const short c2r_login_npc = 1002;
    public const short c2r_walk_to = 1003;
    public const short c2r_use_skill = 1004;
    public const short c2r_attack = 1005;
    public const short c2r_do_item = 1006;
	public const short c2r_city_even = 1002;
    public const short c2r_npc_even = 1007;
    public const short c2r_use_attrpoint = 1008;
    public const short c2r_run_script = 1009;
    public const short c2r_role_state = 1011;
    public const short c2r_my_sell = 1012;
    public const short c2r_pet_command = 1013;
    public const short c2r_exchange_item = 1015;
    public const short c2r_shop_item = 1016;
    public const short c2r_task = 1017;
    public const short c2r_cim = 1018;
    public const short c2r_relive = 1019;
    public const short c2r_pk = 1020;
    public const short c2r_leave_game = 1021;
    public const short c2r_team = 1022;
    public const short c2r_look_play = 1023;
    public const short c2r_join_sys = 1024;
    public const short c2r_lifeskill = 1025;
    public const short c2r_wuqi_attack = 1026;
    public const short c2r_juqiattack = 1027;
    public const short c2r_mail_item = 1028;
    public const short c2r_marry = 1029;
    public const short c2r_even = 1030;
    public const short c2r_plant = 1031;
    /// <summary>
    /// c2r_comp_item 1040 and c2r_attack_state 1041 follow a gap from 1032 to 1039; their
    /// zone-to-client counterparts r2c_comp_item 1093 and r2c_attack_state 1094 use different
    /// numbers.
    /// </summary>
    public const short c2r_comp_item = 1040;
    public const short c2r_attack_state = 1041;
    public const short c2r_public_sell = 1042;



    /// <summary>
    /// c2r_guozhan is 1043 and c2l_guozhan 1044, while the raise pair uses 1045 for both prefixes.
    /// </summary>
    public const short c2r_guozhan = 1043;
    public const short c2l_guozhan = 1044;
    public const short c2r_raise = 1045;
    public const short c2l_raise = 1045;

	/// <summary>
	/// The c2r_ ids from c2r_chengjiu to c2r_libao fill 1109 to 1114, and no fixed offset links
	/// them to the r2c_ ids: pk_map is 1111 against 1113, dungeon 1112 against 1115, libao 1114
	/// against 1117, and mail_info 1110 against 1095.
	/// </summary>
	public const short c2r_chengjiu          = 1109;
    public const short c2r_mail_info         = 1110;
    public const short c2r_pk_map            = 1111;
    public const short c2r_dungeon           = 1112;
    public const short c2r_challenge          = 1113;
    public const short c2r_libao             = 1114;

	/// <summary>
	/// c2r_gm_command 1088 sits just below the client-to-login ids that run from 1089 to 1095.
	/// </summary>
	public const short c2r_gm_command = 1088;

    public const short c2l_gm_command = 1089;

    public const short c2l_friend_command = 1090;

    public const short c2l_guild_command = 1091;
    public const short c2r_guild_command = 1092;

    public const short c2l_apex_command = 1093;
    public const short c2l_leave_game = 1094;


    public const short c2l_apex_command_new = 1095;

    /// <summary>
    /// The client-to-login ids continue from 1100 to 1105 and 1108; 1106 and 1107 are not used on
    /// this side, while 1104 here is the same number as the friend-command ids on other links.
    /// </summary>
    public const short c2l_login_server = 1100;
    public const short c2l_house = 1101;
    public const short c2l_even = 1102;

    public const short c2l_neweven = 1103; //choose what must to do

    public const short c2l_rank = 1104;
    public const short c2l_team = 1105;
    public const short c2l_wangba = 1108;

    public const short c2l_script = 1200;


    /// <summary>
    /// The small-game chat pair uses 1300 and 1301, the same numbers as r2c_exp_rate and
    /// r2c_lh_rate above.
    /// </summary>
    public const short c2l_smallgame_chat = 1300;
    public const short l2c_smallgame_chat = 1301;

    ///////////////////////////////////////////////////////////////////
    /// client command request to login server
    public const short s2l_base = 2000;
    public const short s2l_login_scene = 2001;
    public const short s2l_check_login = 2002;//向login服务器返回证明某角色正在使用某次登录
    /// world even
    public const short s2l_updata_attr = 2003;
    public const short s2l_change_secene = 2004;
    public const short s2l_leave_game = 2005;
    public const short s2l_even = 2006;
    public const short s2l_gm_command = 2010;
    public const short s2l_guild_command = 2011; // 分离公会系统为独立server
    public const short s2l_house = 2012;

    //关系库、登录服务器，
    public const short s2l_rank = 2013;
    public const short s2l_stock_command = 2014;

    public const short s2l_plant = 2015;

    public const short s2l_guozhan = 2025;    
    public const short l2s_guozhan = 2025;
	public const short s2l_raise = 2026;
    public const short l2s_raise = 2026;
	
    //使用DB服务器查询
    public const short l2s_base = 2000;
    /// <summary>
    /// The l2s_ ids mirror some s2l_ numbers but not all: l2s_check_login is 2002 as on the s2l_
    /// side, but l2s_even is 2004, which on the s2l_ side is s2l_change_secene, while s2l_even is
    /// 2006.
    /// </summary>
    public const short l2s_login_scene = 2001;
    public const short l2s_check_login = 2002;
    public const short l2s_even = 2004;
    public const short l2c_even = 2004;
    public const short l2s_gm_command = 2010;
    public const short l2s_guild_command = 2011; // 分离公会系统为独立server

    /// 房产系统
    public const short l2c_house = 2021;
    public const short l2s_house = 2022;

    public const short l2c_neweven = 2023; //choose what must to do

    public const short l2c_team = 2024;//队伍消息
    public const short l2s_team = 2024;
    public const short s2l_team = 2024;

    /// script
    public const short l2s_script = 2200;
	
	
    /// 备注 ：关系服务器(服务器端)发往DB服务器的消息 GateServer端
    //         g2l 网关服务器到数据库服务器消息
    public const short g2l_base = 5000;
	/// <summary>
	/// The g2l_ and l2g_ blocks are 1000 apart for login_scene, myshop, chess, bbwy and both
	/// mail_info ids (5001 against 6001, 5005 to 5009 against 6005 to 6009), but not for
	/// check_login or public_sell, which are 5002 against 6003 and 5003 against 6002.
	/// </summary>
	public const short g2l_login_scene = 5001;
	public const short g2l_check_login = 5002;
    /// <summary>
    /// g2l_public_sell and l2s_public_sell share 5003, while on the return side c2l_public_sell and
    /// s2l_public_sell share 6002 with l2g_public_sell.
    /// </summary>
    public const short g2l_public_sell = 5003;  
    public const short l2s_public_sell = 5003;

	public const short g2l_public_sell_c = 5004;
	public const short l2c_public_sell_c = 5004;

    public const short g2l_myshop = 5005;  
    public const short l2c_myshop = 5005;  
    public const short l2s_myshop = 5005;  

    public const short g2l_chess = 5006;
    public const short l2c_chess = 5006;
    public const short g2c_chess = 5006;

    public const short g2l_bbwy = 5007;
    public const short l2c_bbwy = 5007;
    public const short g2c_bbwy = 5007;

    /// <summary>
    /// Each id from 5006 to 5009 appears under three prefixes; 5008 and 5009 are two distinct
    /// messages even though both carry the mail_info name.
    /// </summary>
    public const short g2l_mail_info = 5008;
    public const short l2c_mail_info = 5008;
    public const short g2c_mail_info = 5008;

    public const short g2r_mail_info = 5009;
    public const short l2s_mail_info = 5009;
    public const short g2ls_mail_info = 5009;

    //DB服务器到关系服务器(GateServer端)
    public const short l2g_base = 6000;
    public const short l2g_login_scene = 6001;
    public const short l2g_public_sell = 6002;
    public const short c2l_public_sell = 6002;
    public const short s2l_public_sell = 6002;
    public const short l2g_check_login = 6003;
    public const short l2g_even = 6004;

    public const short l2g_myshop = 6005; 
    public const short c2l_myshop = 6005;  
    public const short s2l_myshop = 6005;  

    public const short l2g_chess = 6006;
    public const short c2l_chess = 6006;
    public const short c2g_chess = 6006;

    public const short l2g_bbwy = 6007;
    public const short c2l_bbwy = 6007;
    public const short c2g_bbwy = 6007;

    public const short l2g_mail_info = 6008;
    public const short c2l_mail_info = 6008;
    public const short c2g_mail_info = 6008;

    public const short r2g_mail_info = 6009;
    public const short s2l_mail_info = 6009;
    public const short ls2g_mail_info = 6009;

    /// 本服务器ID
    public const short GAME_SERVER_ID = 100;

    /// 备注 ：WEB服务器到DB服务器的消息 
    //         w2l WEB服务器到数据
    public const short w2l_base = 8500;
    public const short w2l_login_in = 8501;		/// 用户账号登录
    public const short w2l_even = 8502;


    /// 事件
    public const sbyte W2L_EVEN_LIBAO = 1;        // 检查礼包
    public const sbyte W2L_EVEN_CHONGZHI = 2;        // 检查充值

    public const short MAX_ROLE_COUNT = 3;//在login.h里也有定义
    public const short LOGIN_READ_INFO = 4;
    public const short TOU_XIANG_CREATE = 5;
    public const short NAME_LENGH_MIN = 4;
    public const short NAME_LENGH_MAX = 12;
    public const short PWD_LENGH_MIN = 6;
    public const short PWD_LENGH_MAX = 16;
    public const short ROLE_TYPE_MAX = 10;
    public const short ROLE_TYPE_BEGIN_ID = 1001;

    /// <summary>
    /// GM levels run from GM_MIN 1 to GM_MAX 10, with GM_NULL 0 below the range; GM_AGENT 4 lies
    /// inside it.
    /// </summary>
    public const sbyte GM_NULL = 0;
    public const sbyte GM_MIN = 1;
    public const sbyte GM_MAX = 10;
    public const sbyte GM_AGENT = 4;

    /// <summary>
    /// GM request results use 0 for success and a negative number for every failure listed, so
    /// result &lt; GM_REQUEST_OK catches all five failures; a failure code added with a positive
    /// value would not be caught by that test.
    /// </summary>
    public const sbyte GM_REQUEST_OK = 0;
    public const sbyte GM_REQUEST_FAILED = -1;
    public const sbyte GM_REQUEST_DATABASE_ERROR = -2;
    public const sbyte GM_REQUEST_PLAYER_OFFLINE = -3;
    public const sbyte GM_REQUEST_PLAYER_NOTEXIST = -4;
    public const sbyte GM_REQUEST_NOT_DEFINED = -5;

	/// <summary>
	/// The HIT_ results are ints, not sbyte like most sub-codes here. Values 13 to 15 are unnamed,
	/// the list resumes at 16 and ends at 29, and the three predicates at the end of the class each
	/// test a fixed subset of these values.
	/// </summary>
	public const int HIT_MISS           = 0;	
	public const int HIT_DAMAGE         = 1;  
	public const int HIT_DOUBLE         = 2;  
	public const int HIT_DEAD           = 3;  
	public const int HIT_SKILL_DOUBLE   = 4;  ///< 技能痛击
	public const int HIT_SKILL_MISS     = 5;  ///< 闪避
	public const int HIT_SKILL_STATE    = 6;  ///< 增加或者消除状态
	public const int HIT_SKILL_DOUBLE_STATE   = 7;  ///< 技能痛击  且带加减状态
	public const int HIT_SKILL_GOOD           = 8;  ///< 纯治疗
	public const int HIT_SKILL_HITTOO         = 9;  ///< 技能误中队友
	public const int HIT_SKILL_MISSSTATE      = 10;  ///< 闪避且加或减状态
	public const int HIT_SKILL_GOOD_MP        = 11;  ///< 法力
	public const int HIT_SKILL_GOOD_DOUBLE    = 12;  ///< 暴击治疗
	public const int HIT_ADD_IMPACT_ONLY      = 16;  ///< 单纯 添加或删除状态
	public const int HIT_HUAGUO        = 17;  ///< 化过
	public const int HIT_GEDANG        = 18;  ///< 格挡
	public const int HIT_ATTACK_LUCK     = 19;  ///< 物理攻击幸运
	public const int HIT_XISHOU        = 20;  ///< 吸收
	public const int HIT_ANIMAL        = 21;  ///< 反噬
	public const int HIT_IMMUNE_PHYSICS  = 22;  ///< 物理免疫
	public const int HIT_IMMUNE_MAGIC    = 23;  ///< 技能免疫
	public const int HIT_IMMUNE        = 24;  ///< 免疫
	public const int HIT_GOOD_END_FIGHT  = 25;  ///< 仙界代币奖励
	public const int HIT_ELE_ATT_FIRE    = 26;  ///< 增加火元素
	public const int HIT_ELE_ATT_ICE     = 27;  ///< 增加冰元素
	public const int HIT_ELE_ATT_DU      = 28;  ///< 增加毒元素
	public const int HIT_ELE_ATT_LEI     = 29;  ///< 增加雷元素

    /// <summary>
    /// GM command numbers are shorts; 7 is unnamed before GM_COMMAND_WAIGUA_KICKOUT at 8, and the
    /// account commands start at 11, above the boundary value 10.
    /// </summary>
    public const short GM_COMMAND_CLOSE_SERVER = 1;  /// 关闭服务器的命令
    public const short GM_SET_SERVER_NUM_MAX = 2;  /// 设置服务器人数
    public const short GM_SET_LINE_NUM_LEVEL_MAX = 3;  /// 分线情况 等级段
    public const short GM_SET_WAIT_SWITCH = 4;  /// 排号开关
    public const short GM_COMMAND_YES = 5;  /// 允许操作
    public const short GM_COMMAND_NO = 6;  /// 不允许操作
    public const short GM_COMMAND_WAIGUA_KICKOUT = 8;  /// 挂卡设置的踢人
    //更改玩家帐号数据
    public const short GM_COMMAND_ACCOUNT_BASE = 10;  /// 开始GM命令，为分界线。（适用于GM工具）
    public const short GM_COMMAND_GET_BY_USER_NAME = 11;  /// 获得某帐号的数据
    public const short GM_COMMAND_ACCOUNT_PASSWORD_RESET = 12;  /// 重置密码
    public const short GM_COMMAND_GET_USERNAME_BLOCK = 13;  /// 帐号封停（10年）
    public const short GM_COMMAND_ROLENAME_BLOCK = 14;  /// 角色名字封停
    public const short GM_COMMAND_GET_BY_ROLE_NAME = 15;  /// 从角色得到老玩家
    public const short GM_COMMAND_ACCOUNT_AUTHORITY = 16;  /// 修改帐号的权限
    public const short GM_COMMAND_ACCOUNT_ROLE_QUERY = 17;  /// 查询帐号的所有角色
    public const short GM_COMMAND_ACCOUNT_RESUME = 18;
    public const short GM_COMMAND_ACCOUNT_KICK = 19;
    //玩家管理
    public const short GM_COMMAND_PLAYER_INFO_GET = 20;
    public const short GM_COMMAND_PLAYER_KICK_OFFLINE = 21;  /// 影响玩家，踢玩家下线，必须在线
    public const short GM_COMMAND_PLAYER_TELEPORT_TOWN = 22;
    public const short GM_COMMAND_PLAYER_ID_GET = 23;
    public const short GM_COMMAND_PLAYER_INFO_FROMNAME = 24;  /// 新的获得玩家角色信息方法，直接通过角色名子得到
    public const short GM_COMMAND_LIULAN_WENDA = 25;  /// 让玩家出现结婚界面
    /// <summary>
    /// GM_COMMAND_LIULAN_WENDA is 25 and the next command is 27, so 26 has no name in this run.
    /// </summary>
    public const short GM_COMMAND_PLAYER_PACKAGE_ITEM_DEL = 27;  /// 删除指定包裹里的指定物品
    public const short GM_COMMAND_PLAYER_PACKAGE_ITEM_ADD = 28;  /// 增加指定包裹的物品
    public const short GM_COMMAND_PLAYER_MODIFY_STATE_ATTRI = 29; /// 角色状态（中毒、封印、昏迷）
    public const short GM_COMMAND_PLAYER_INVINCIBILITY = 30; /// 角色状态（无敌）
    public const short GM_COMMAND_PLAYER_TELEPORT = 31; /// 角色传送
    public const short GM_COMMAND_PLAYER_TELEPORT_TOWN_GAME = 32; /// 角色传送
    public const short GM_COMMAND_PLAYER_KICK_OFFLINE_GAME = 33; /// 角色强制离线
    public const short GM_COMMAND_PLAYER_KICK_OFFLINE_NAME = 34; /// 角色强制离线
    public const short GM_COMMAND_PLAYER_ID_GET_TELEPORT = 35; /// 角色传送
    public const short GM_COMMAND_PLAYER_RESET_STORE_PASSW = 36; /// 重置仓库密码
    public const short GM_COMMAND_PLAYER_RESUME = 37; /// 根据玩家坐标修改玩家坐标（傜丏复活）
    public const short GM_COMMAND_PLAYER_PRE_USER = 38; /// 无条件拍入玩家黑名单

    //返回消息分支细节类型
    public const sbyte PLAYER_RESUME_OK = 0; /// 傜丏复活
    public const sbyte PLAYER_RESUME_ERROR_NO_PLACE = 1; /// 傜丏复活――修改坐标的地点不存在
    public const sbyte PLAYER_RESUME_ERROR_NOT_EXIST = 2; /// 傜丏复活――角色id不存在
    public const sbyte PLAYER_RESUME_ERROR_CHEAT = 3; /// 傜丏复活――由于玩家坐标不在克罗蒙德，因此修改失败
    public const sbyte PLAYER_RESUME_ERROR_ALREADY_EXIST = 4; /// 傜丏复活――目标玩家坐标为blocked，因此不用修改坐标


    //公告系统
    public const short GM_COMMAND_BULLETIN_SEND = 39;
    public const short GM_COMMAND_BULLETIN_ADD = 40;  /// 添加新公告
    public const short GM_COMMAND_BULLETIN_DEL = 41;  /// 删除公告
    public const short GM_COMMAND_BULLETIN_UPDATE = 42;  /// 更新公告
    public const short GM_COMMAND_BULLETIN_DELETEALL = 43;  /// 删除所有公告

    //聊天系统
    public const short GM_COMMAND_CHAT_PLAYER2GM = 50;  /// 游戏玩家发给GM  帮助
    public const short GM_COMMAND_CHAT_GM2PLAYER = 51;  /// GM回答给游戏玩家  帮助
    public const short GM_COMMAND_CHAT_MONITOR_REQ = 52;  /// 监控游戏玩家帮助请求
    public const short GM_COMMAND_CHAT_MONITOR_CANCEL = 53;  /// 取消监控游戏玩家帮助请求
    public const short GM_COMMAND_CHAT_MONITOR_MSG = 54;  /// 传送监控消息
    public const short GM_COMMAND_CHAT_CRY = 55;  /// 从-1服务器发往1服务器
    public const short GM_COMMAND_CHAT_FORBID = 56;  /// 禁言（自动转换为10年）
    public const short GM_COMMAND_CHAT_FORBID_INFO = 57;  /// 获得禁言信息
    public const short GM_COMMAND_CHAT_NOPLAYER = 58;  /// 取消禁言
    public const short GM_COMMAND_CHAT_FORBID_ROLENAME = 59;  /// 角色名字禁言

    //测试玩家
    public const short GM_COMMAND_ONLINE_NUM = 60;
    public const short GM_COMMAND_TELEPORT = 61;  /// 不传送前需角色是否在线
    public const short GM_COMMAND_TELEPORT_TOWN = 62;  /// 传到指定xy，有点问题，没传送前需角色是否在线
    public const short GM_COMMAND_TELEPORT_2_PLAYER = 63; /// 通过角色名把自己传送到面前
    public const short GM_COMMAND_PLAYER_2_GM = 64; /// 通过角色名把角色传送到自己面前
    public const short GM_COMMAND_CHANGE_LINE = 65; /// 把玩家传送到指定线路
    public const short GM_COMMAND_GM_2_PLAYER_DS = 66; /// 通过玩家ID将自己传送到玩家旁边
    public const short GM_COMMAND_GM_FLY = 67; /// GM模式飞翔（预留）
    public const short GM_COMMAND_WU_DI = 68; /// 无敌（预留）
    public const short GM_COMMAND_YIN_SHEN = 69; /// 隐身（预留）

    /// <summary>
    /// GM_COMMAND_ACTION_LOG 70 and GM_COMMAND_STARTSERVER 71 are followed by 73 and 74; 72 has no
    /// name.
    /// </summary>
    public const short GM_COMMAND_ACTION_LOG = 70; //行为记录

    public const short GM_COMMAND_STARTSERVER = 71;

    public const short GM_COMMAND_SET_EXPRATE = 73;
    public const short GM_COMMAND_GM_2_PLAYER = 74;

    public const short GM_COMMAND_SET_NPC = 75;

    public const short GM_COMMAND_RESET_CK_PWD = 76;//重置角色仓库密码
    public const short GM_COMMAND_FIND_DELETE_ROLE = 77;
    public const short GM_COMMAND_RESUME_ROLE = 78;
    public const short GM_COMMAND_RESET_USER_PWD = 79;//重置账户密码

    public const short GM_COMMAND_SEND_REALTIME_INFO = 80;

    public const short GM_COMMAND_RELEASE_BIND = 81;//账号绑定操作

    public const short GM_COMMAND_CLEAN_SET_NPC = 82;


    public const short GM_COMMAND_XISHOU = 88;
    //查询角色
    public const short GM_COMMAND_SERCH_DB = 90;

    public const short GM_COMMAND_VIPLOG = 91;//VIP 日志
    public const short GM_COMMAND_BUYLOG = 92;//Buy 日志

    /// <summary>
    /// From 98 onwards the GM commands come in short runs: 98 to 104, 110 to 113, 120 to 124 and
    /// 129 to 137, with the values in between unnamed.
    /// </summary>
    public const short GM_COMMAND_SWITCHES_SET = 98;
    public const short GM_COMMAND_SWITCHES_GET = 99;
    public const short GM_COMMAND_DB_SWITCHES_SET = 100;
    public const short GM_COMMAND_DB_SWITCHES_GET = 101;
    public const short GM_COMMAND_EDUCATION_STATE_SET = 102;
    public const short GM_COMMAND_EDUCATION_STATE_GET = 103;
    public const short GM_COMMAND_EDUCATION_RESTART = 104;

    public const short GM_COMMAND_GET_SERVER_INFO = 110;
    public const short GM_COMMAND_RUN_LUA = 111;

	public const short GM_COMMAND_ANTI_ROBOT  = 112;
	
	public const short GM_COMMAND_ROLE_CONPWD  = 113;
	
	public const short GM_COMMAND_ACCOUNT_KICK_BYNAME  = 120;
	
	public const short GM_COMMAND_HUODONG_MANAGE = 121;
	
	public const short GM_COMMAND_CHANGESCENE_SD = 122;
    public const short GM_COMMAND_FIGHT_SD = 123;
    public const short GM_COMMAND_JIEHUN_TEST = 124;

    public const short GM_COMMAND_ITEM_MOVE = 129;//玩家物品转移指令号
    public const short GM_COMMAND_ITEM_FIND_HOST = 130;//玩家物品购买记录查询
    public const short GM_COMMAND_SET_LHRATE = 131;
	public const short GM_COMMAND_CONFIGMENT = 132;
	
	public const short GM_COMMAND_ZHUANZHENYIN = 133;
	
	public const short GM_COMMAND_CONFIGMENT_SDO = 134;
	
	public const short GM_COMMAND_GMINTOGUILD = 135;
	
	public const short GM_COMMAND_SYSVAR_MANAGE = 136;
	
	public const short GM_COMMAND_SETSOULATTR = 137;
	
	/// <summary>
	/// 0 is success and 1 to 4 are failures, so any non-zero result from an item move is one of the
	/// four listed errors.
	/// </summary>
	public const sbyte MOVE_ITEM_OK = 0;//玩家下线清存档成功
	public const sbyte MOVE_ITEM_ROLE0_ONLINE = 1;//角色0在线
	public const sbyte MOVE_ITEM_ROLE1_ONLINE = 2;//角色1在线
	public const sbyte MOVE_ITEM_ITEM_NOT_FIND = 3;   //物品未找到
	public const sbyte MOVE_ITEM_MYSQL_ERROR = 4;    //数据库错误

    //回档机制
    //兽设置中GM端操作可以考虑使用GM_COMMAND_EDUCATION_STATE_SET和GM_COMMAND_EDUCATION_STATE_GET命令
    //回档机制切换服务只提供 0 1 2 共三个状态，详见全局变量表

	public const sbyte BKDB_OK = 0;        //正常
	public const sbyte BKDB_NOINI = 1;       //未加载ini文件
	public const sbyte BKDB_READ_ONLY = 2;     //write状态相关操作

    /// <summary>
    /// 1048576 is 1024 * 1024. It is declared long so that multiplying it by an int count stays in
    /// long arithmetic: 3000 * MRATEBYTE is 3145728000, which would overflow an int.
    /// </summary>
    public const long MRATEBYTE = 1048576L; /// 流量相关

    /// <summary>
    /// DB search types run 0 to 8 without a gap, so an array of nine entries can be indexed
    /// directly by type.
    /// </summary>
    public const sbyte DB_SEARCH_USER = 0; //玩家账户查询类型
    public const sbyte DB_SEARCH_ROLE = 1; //玩家角色查询类型
    public const sbyte DB_SEARCH_GUILD = 2; //公会查询类型
    public const sbyte DB_SEARCH_ITEM = 3; //物品查询类型
    public const sbyte DB_SEARCH_FRIEND = 4; //好友查询类型
    public const sbyte DB_SEARCH_MINIGAME = 5; //小游戏查询类型
    public const sbyte DB_SEARCH_VIP = 6; //VIP日志查询类型
    public const sbyte DB_SEARCH_XUYUAN = 7; //许愿池查询类型
    public const sbyte DB_SEARCH_GOLD = 8; //金钱查询类型

    /// <summary>
    /// Two codes mean success here, 0 and 1, and 2 to 10 are failures, so success is result &lt;=
    /// COMBIN_ERROR_NOERROR_EXP. The COMP_ITEM_ results further down use the opposite convention,
    /// with 0 as the error and 1 as no error.
    /// </summary>
    public const int COMBIN_ERROR_NOERROR             = 0;
    public const int COMBIN_ERROR_NOERROR_EXP         = 1;
    public const int COMBIN_ERROR_PRODUCTID_ERROR     = 2; 
    public const int COMBIN_ERROR_NOPEIFANG           = 3; 
    public const int COMBIN_ERROR_TABLE               = 4; 
    public const int COMBIN_ERROR_NOTPLAYER           = 5; 
    public const int COMBIN_ERROR_NOPACK              = 6; 
    public const int COMBIN_ERROR_NOTENOUGH_RES       = 7; 
    public const int COMBIN_ERROR_NOTENOUGH_SPACE     = 8;
	public const int COMBIN_ERROR_SKILL_NOTENOUGH     = 9;
    public const int COMBIN_ERROR_ERROR_UNKNOW        = 10;

    //游戏日志类型

    public const short GAMELOG_ALL                      = 0;         /// 所有日志
    /// <summary>
    /// Log type numbers run 0 to 38 and 40 to 47, skip 48, continue 49 to 71, and resume at 100;
    /// the entries from 100 are not listed in value order (104 appears before 101, 109 before 108).
    /// </summary>
    public const short GAMELOG_GM                       = 1;         /// gm命令
    public const short GAMELOG_BUY                      = 2;         /// 购买物品
    public const short GAMELOG_SELL                     = 3;         /// 出售物品
    public const short GAMELOG_EXCHANGE                 = 4;         /// 交易物品
    public const short GAMELOG_EXCHANGE_MONEY           = 5;         /// 交易物品
    public const short GAMELOG_EXCHANGE_ERROR           = 6;         /// 交易出错
    public const short GAMELOG_DROP                     = 7;         /// 丢弃物品

    public const short GAMELOG_DEADDROP                 = 8;         /// 被攻击丢弃
    public const short GAMELOG_GIVERPET                 = 9;         /// 有礼

    public const short GAMELOG_EXCHANGE_PET            = 10;        /// 活动宠物
    public const short GAMELOG_BUY_PET                 = 11;        /// 活动宠物

    public const short GAMELOG_USESKILLBOOK            = 12;        /// 技能书使用记录
    public const short GAMELOG_JOINATTRSTONE           = 13;        /// 分解属性石

    public const short GAMELOG_CHENGZHANG_START        = 14;        /// 宠物成长开始
    public const short GAMELOG_CHENGZHANG              = 15;        /// 宠物成长ing
    public const short GAMELOG_CHENGZHANG_ENDOK        = 16;        /// 宠物成长结束OK
    public const short GAMELOG_CHENGZHANG_ENDSHIBAI    = 17;        ///宠物成长shibai
    public const short GAMELOG_CHENGZHANG_ENDXIAOSHI    = 18;        ///宠物成长消失

    public const short GAMELOG_LIFE_UP                  = 19;        /// 生产技能升级记录
    public const short GAMELOG_SCRIPT                   = 20;        /// 脚本消耗物品
    public const short GAMELOG_HUSHENFU                 = 21;        /// 护身符日志
    public const short GAMELOG_XISHOUSTONE              = 22;        /// 洗手
    public const short GAMELOG_FANGJU_UP                = 23;        /// 放聚成长符

    public const short GAMELOG_DUI_ZA                   = 24;        /// 堆砸

    public const short GAMELOG_FENJIE_ITEM              = 25;        /// 保存玩家分解物品

    public const short GAMELOG_MINGKE                   = 26;        /// 命刻
    public const short GAMELOG_TAOZHUANG                = 27;        /// 缝制套装

    public const short GAMELOG_ITEM_RENAME              = 28;        /// 宝宝改名
    public const short GAMELOG_MAIL                     = 29;        /// 邮件系统

    public const short GAMELOG_CHONGBREED               = 30;        /// 宠物繁殖
    public const short GAMELOG_FANGSHENGPET             = 31;
    public const short GAMELOG_CATCHCHONG               = 32;        /// 捉宠
    public const short GAMELOG_WEIRIDE_NEW              = 33;        /// 新喂宠
    public const short GAMELOG_CHONGVIPITEM             = 34;        /// 宠物VIP修改

    public const short GAMELOG_ZUOQIVIPITEM             = 35;        /// 坐骑VIP修改

    public const short GAMELOG_CHONGENHANCE             = 36;        /// 战宠镶A坐骑

    public const short GAMELOG_PETEGG_UP                = 37;

    public const short GAMELOG_ITEM_ROLERENAME          = 38;        /// 角色搬家

    public const short GAMELOG_GET_LIPIN                = 40;        ////领取的礼品

    public const short GAMELOG_LEVEL_UP                 = 41;        ////升级日志

    public const short GAMELOG_STORAGE_SEND             = 42;       ///// 往仓库里加物品

    public const short GAMELOG_GUILD_STORAGE            = 43;       ///// 往公会仓库里存的物品

    public const short GAMELOG_DEAD_MONEY               = 44;       //// 死亡扣钱

    public const short GAMELOG_QIECUO                   = 45;       //// 切磋减少的经验

    public const short GAMELOG_PK                       = 46;       //// PK减少的经验

    public const short GAMELOG_TIANXIN                  = 47;       //// 减少悟性
	
    public const short GAMELOG_STUFF_ATTR_DLE           = 49;
	
	public const short GAMELOG_SCRIPT_MONEY 			= 50;
	
	public const short GAMELOG_SCRIPT_LUNHUN 			= 51;
	
	public const short GAMELOG_SCRIPT_EXP 				= 52;
	
	public const short GAMELOG_SCRIPT_ITEM 				= 53;
	
	public const short GAMELOG_SCRIPT_XIULIAN_EXP 		= 54;

    public const short GAMELOG_REPAIR       = 55;       //// 疯狂修理

    public const short GAMELOG_UP_ITEM_MONEY = 56;       //// 強化消耗金錢

    public const short GAMELOG_BUY_ITEM    = 57;       //// 购买日志
	
    public const short GAMELOG_GUOZHAN 		= 58;       //// 国战消耗物品
	
	public const short GAMELOG_LIAN_YAO      = 59; //炼药记录

    public const short GAMELOG_SHANZHAI       = 60;   ///  扔闪斋

    public const short GAMELOG_WEI_YANG    = 61;     //// 宠物喂养
	
	public const short GAMELOG_CAIFENG     = 62;     //// 采风
	
	public const short GAMELOG_SOUL_LOST      = 63;
	
	public const short GAMELOG_SCRIPT_HUODONG   = 64; /// 脚本增加经验和荣誉
	
	public const short GAMELOG_TASK_CANCEL      = 65; /// 取消任务
	
	public const short GAMELOG_TASK_FINISH      = 66; /// 完成任务

	public const short GAMELOG_ITEM_JINGHUA     = 67; /// 物品精化
	
	public const short GAMELOG_DALUANNDOU       = 68;

	public const short GAMELOG_MOBIHANG       = 69; /// 摸比行

    public const short GAMELOG_MAP_GUILD       = 70;

    public const short GAMELOG_MONEYTOTONGBAN  = 71; /// 金钱转通搬

    public const short GAMELOG_VIPBUY          =100; ///VIP购买物品
    public const short GAMELOG_VIPBUY_JUAN     =104; ///VIP购买物品

	public const short GAMELOG_COMPITEM_OK     =101; ///物品合成-成功
	public const short GAMELOG_COMPITEM_NOK    =102; ///物品合成-失败

	public const short GAMELOG_MOONBOX         =103; ///月光宝盒

	public const short GAMELOG_CONFIGMENT      =109; ///使用寄售物品
	public const short GAMELOG_CONFIGMENT_SDO  =108; ///使用寄售物品(盛大)

	public const short GAMELOG_GUILD_JUDIAN    =105; ///据点攻击剩余时间

    public const short GAMELOG_PLANT           =106; ///种树
	
	public const short GAMELOG_SYSVARDB_SET    =107; ///设置系统变量
	
	public const short GAMELOG_EGG_GAME        =109; ///蛋游戏

	public const short GAMELOG_JIANKONG_WG     = 110; //无道会监控WGRECORD
	public const short GAMELOG_PIFENG          = 111; //批饯
	
	/// <summary>
	/// From 110 the log types are consecutive up to GAMELOG_ZHANSHOU_ATTR_LVLUP at 130, all short
	/// values.
	/// </summary>
	public const short GAMELOG_DUANWEI_LEVEL      = 112; //记录无道会段位升级情况
    public const short GAMELOG_EQUIP_ENHANCE      = 113; //记录装备强化信息 单件防具

    public const short GAMELOG_INHERIT_ENHANCE = 114;    //记录强化继承情况
    public const short GAMELOG_SCRIPT_TONGBAN = 115;    //使用脚本提示获得通搬
    public const short GAMELOG_HEXAGRAM = 116;       //六爻信息
    public const short GAMELOG_CUSTOMIZEEQUIPSHOW = 117; //记录自定义装备光效
    public const short GAMELOG_ENDATTR = 118; //记录末尾属性信息
    public const short GAMELOG_INLAYATTR = 119; //记录镶嵌属性信息
    public const short GAMELOG_SOULATTR = 120; //记录脑核属性信息
    public const short GAMELOG_CHEATS = 121; //记录检查作弊信息
    public const short GAMELOG_RIDE = 122;      //记录坐骑
    public const short GAMELOG_RIDE_SOUL = 123; //记录坐骑脑核信息
    public const short GAMELOG_WISHTREE = 124; //记录许愿树信息
    public const short GAMELOG_CREATE_1ST_ROLE = 125;   //创建角色
    public const short GAMELOG_NEW_ITEM = 126;  //获得新物品
    public const short GAMELOG_COMBINPOT = 127; //合成要诀
    public const short GAMELOG_RAISE_LVLUP = 128;   //记录牧场系统经验调整
    public const short GAMELOG_ZHANSHOU_ATTR_JIHUO = 129;//记录战兽属性激活变化
    public const short GAMELOG_ZHANSHOU_ATTR_LVLUP = 130;//记录战兽属性升级变化

	/// <summary>
	/// VIPBUY results use 1 for success and 2 to 6 for the other outcomes, then the update codes 10
	/// to 14; 0 and 7 to 9 have no name, so a zeroed result matches nothing here.
	/// </summary>
	public const sbyte VIPBUY_OK             = 1;  /// 兑换成功
	public const sbyte VIPBUY_ERROR_DB       = 2;  /// 数据错误
	public const sbyte VIPBUY_ERROR_GETITEM  = 3;  /// 没有物品
	public const sbyte VIPBUY_ERROR_NOMENOY  = 4;  /// 钱不够
	public const sbyte VIPBUY_ERROR_ADDITEM  = 5;  /// 加物品出错
	public const sbyte VIPBUY_VIP02VIPX  = 6;  /// 满级персонаж升级

	public const sbyte VIPBUY_UPDATA_MENOY		= 10;  /// 钱更新
	public const sbyte VIPBUY_UPDATA_ITEMBAO  	= 11;  /// 包裹更新
	
	public const sbyte VIPBUY_UPDATA_CLEARATTR  		= 12;  /// 宠物清除
	public const sbyte VIPBUY_UPDATA_CLEARATTR_PET  	= 13;  /// 宠物清除
	public const sbyte VIPBUY_UPDATA_CLEARZIZI_PET  	= 14;  /// 宠物清除

	/// <summary>
	/// The plain CSL_ codes count up from 1 through this block and the blocks below, while nested
	/// sets such as EV_HOME_PT_ restart at 1 inside the listing.
	/// </summary>
	public const sbyte CSL_GOMYROUND = 1;  /// 自己持续回城处理
	public const sbyte CSL_KICKOUT = 2;  /// 踢人下线
	public const sbyte CSL_USEMENOY = 3;  /// 扔钱
	public const sbyte CSL_USEITEM = 4;  /// 丢物品
	public const sbyte CSL_NABA = 5;  /// 传送
	public const sbyte CSL_STOP = 6;  /// 服务器状态
	public const sbyte CSL_NABA_SYSTEM = 7;  /// 系统传送
	public const sbyte CSL_GAME_TIME = 8;  /// 系统时间
	public const sbyte CSL_SAME_USERIN = 9;  /// 实名制玩家账号重复
	public const sbyte CSL_USER_LOGIN = 10;  /// 账号登录
	public const sbyte CSL_USER_STOP_SAY = 11;

	public const sbyte CSL_USER_CHENGMI= 12;
	public const sbyte CSL_USER_INTO_COPY= 13;
	public const sbyte CSL_USER_INTO_ROLE_INFO =14;

	public const sbyte CSL_WENDAN_INFO	=15; //问答服务器信息 
	public const sbyte CSL_WENDAN_HUIDA	=16; //问答服务器信息 
	public const sbyte CSL_WENDAN_ERROR	=17; //问答服务器信息 
	public const sbyte CSL_WENDAN_RIGHT	=18; //问答服务器信息 

    public const sbyte CSL_HOME_PT_DIAN				=19; ///传点
    
	/// <summary>
	/// EV_HOME_PT_ values restart at 1 and sit between CSL_HOME_PT_DIAN 19 and CSL_DROP_MONEY_EXP
	/// 20; they are a separate set and not CSL_ codes.
	/// </summary>
	public const sbyte EV_HOME_PT_DIAN				=1; ///更新
	public const sbyte EV_HOME_PT_NAME				=2; ///更新
	public const sbyte EV_HOME_PT_ADD_NUM			=3; ///更新
	public const sbyte EV_HOME_PT_USE_MY			=4; ///更新
	public const sbyte EV_HOME_PT_USE_SYS			=5; ///更新
	public const sbyte EV_HOME_PT_USE_TASK			=6; ///更新

	public const sbyte CSL_DROP_MONEY_EXP = 20;     /// npc掉落物品和宠物经验
	public const sbyte CSL_DROPITEM = 21;  /// npc掉落物品
	public const sbyte CSL_SAVE_TASK_ALL = 22;  /// 更新任务ALL
	public const sbyte CSL_SAVE_TASK_ED = 23;  /// 更新任务完成过的
	public const sbyte CSL_SAVE_SCENEEFFECT = 24;
	public const sbyte CSL_SAVE_LUCK_ALL = 25;
	public const sbyte CSL_USER_CHENGMI_TISHI = 26;  /// 提示信息

	public const sbyte CSL_UPLUCK_RATE = 27;
	public const sbyte CSL_EVEN_SKILL_RELIVE= 28;
	public const sbyte CSL_HOME_PT = 29;  /// 家PT

    public const int MAX_HOME_PT = 9;

	/// <summary>
	/// The CSL_CHECK_ codes fill 30 to 43 without a gap; 44 has no name before CSL_EVENT_SET_SWITCH
	/// at 45.
	/// </summary>
	public const sbyte CSL_CHECK_MIBAO    = 30;  /// 检查支付宝 
	public const sbyte CSL_CHECK_MIBAO_OK = 31;  /// 检查支付宝 
	public const sbyte CSL_CHECK_MIBAO_ERROR = 32;  /// 检查支付宝 
	public const sbyte CSL_CHECK_MIBAO_GM    = 33;  /// 检查支付宝 

	public const sbyte CSL_CHECK_USER    = 34;  /// 检查是不是玩家
	public const sbyte CSL_CHECK_USER_OK = 35;  /// 检查是不是玩家
	public const sbyte CSL_CHECK_USER_ERROR = 36;  /// 检查是不是玩家
	public const sbyte CSL_CHECK_SONGITEM = 37;  /// gm 送道具
	public const sbyte CSL_CHECK_BAIJIN      = 38;
	public const sbyte CSL_CHECK_BACK_OK      = 39;
	public const sbyte CSL_CHECK_CHENGMI = 40;
	public const sbyte CSL_CHECK_ZHUCE = 41;
	public const sbyte CSL_CHECK_QINGQIU = 42;
	public const sbyte CSL_CHECK_CARD = 43;

	/// <summary>
	/// After 45 to 50 the CSL_ run skips 51, 52 and 54, then continues 55 to 69 without a gap.
	/// </summary>
	public const sbyte CSL_EVENT_SET_SWITCH = 45;  /// 开关
	public const sbyte CSL_EVENT_BULLETIN = 46;
	public const sbyte CSL_EVENT_BOSS_RELIVE = 47;  /// gm 让boss复活
	public const sbyte CSL_EVENT_NPCTASK = 48;  /// gm 刷新npc任务


	public const sbyte CSL_UPDATA_TIEM = 49;
	
	public const sbyte CSL_USER_GUILD_TMP = 50;  /// 玩家公会临时说话信息

    public const sbyte CSL_LOOK_PVP_PLAYER_INFO = 53;  //查询PVP已查询玩家信息

	public const sbyte CSL_UP_LIBAO = 55;  /// 更新内存中所有礼包ID
	public const sbyte CSL_LOOK_LIPIN = 56;  /// 查询礼品
	public const sbyte CSL_LOOK_NOLIPIN = 57;  /// 查询礼品
	public const sbyte CSL_LOOK_LIPININFO = 58;  /// 查询礼品信息
	public const sbyte CSL_LOOK_GETLIPIN = 59;  /// 领取礼品
	public const sbyte CSL_GUOZHAN = 60;  /// 国战开始结活动
	public const sbyte CSL_GUOZHAN_END = 61;  /// 国战离开结束日期剩余时间
	public const sbyte CSL_ONLINE_LIPININFO = 62;  /// 在线礼品信息
    public const sbyte CSL_UPDATE_CAN_PVP_PLAYER = 63;  //更新可竞技玩家信息
    public const sbyte CSL_RESET_PVP_RANK = 64;
    public const sbyte CSL_GET_PVP_PLAYER_INFO = 65;  //得到PVP对方的信息
    public const sbyte CSL_GET_PVP_FIGHT_AWARD = 66;
    public const sbyte CSL_GET_PVP_ALL_JILU = 67;
    public const sbyte CSL_ADD_PVP_JILU = 68;
    public const sbyte CSL_GET_PVP_RANK_AWARD = 69;  //每天领取无道会金币

    /// <summary>
    /// These codes use negative sbyte values and mirror the positive numbers 70 to 78 used by other
    /// CSL_ codes (CSL_DYNTASK_ISSUE is 70); only the sign keeps them apart. Sent as a raw byte,
    /// -70 becomes 186 (0xBA) in two's complement, so a receiver that reads the byte as unsigned
    /// has to convert it back to sbyte before comparing.
    /// </summary>
    public const sbyte CSL_EVEN_LOOK_HEISHI = -70;
    public const sbyte CSL_EVEN_BUY_HEISHI = -71;
    public const sbyte CSL_EVEN_SHUAXIN_HEISHI = -72;
    public const sbyte CSL_EVEN_LOOK_PKRANK= -73;
    public const sbyte CSL_EVEN_LOOK_PKMY= -74;
    public const sbyte CSL_EVEN_PK_FIGHT= -75;
    public const sbyte CSL_EVEN_PK_GETAWARD= -76;
    public const sbyte CSL_EVEN_PK_SENDINFO= -77;
    public const sbyte CSL_EVEN_PK_FIGHT_RESULT= -78;

    /// <summary>
    /// BUY_HEISHI_OK is 0 and the failures are 1, 3 and 4; 2 has no name in this set.
    /// </summary>
    public const sbyte BUY_HEISHI_OK = 0;
    public const sbyte BUY_HEISHI_ERROR = 1;
    public const sbyte BUY_HEISHI_NONUM =3;
    public const sbyte BUY_HEISHI_NORES =4;

    public const sbyte CSL_DYNTASK_ISSUE                = 70;

    public const sbyte CSL_GEM_ADD_BUY = 71;

    public const sbyte CSL_JUNXIAN_SET = 72;
    public const sbyte CSL_CLEAR_SERVANT_DAY = 73;

    public const sbyte CSL_SET_FANXINFO_KICK= 74;

    public const sbyte CSL_SET_FANXINFO_YSE= 75;

	public const sbyte CSL_SET_FANXINFO= 76;
	public const sbyte CSL_SET_ALLVALUE= 77;
	public const sbyte CSL_SET_DAYVALUE= 78;

	public const sbyte CSL_SET_HELP    = 79;  //GM开启助阵
	public const sbyte CSL_CHENGHAO_MAPGET = 80;
	public const sbyte CSL_CHENGHAO_LOOK = 81;
	public const sbyte CSL_CHENGHAO_SET = 82;

    public const sbyte CSL_TEAM_END = 83;
    public const sbyte CSL_JISHA_RS = 84;
    public const sbyte CSL_PK_JUNXIANG_SET = 85;

    
    public const sbyte CSL_UPDATA_PLAYERVALUE = 86;      /// 更新玩家的相关参数
    public const sbyte CSL_UPDATA_PLAYERTIME = 87;      /// 更新玩家的相关参数
    public const sbyte CSL_UPDATA_PLAYER_SAVE = 88;      /// 更新玩家的相关参数
    public const sbyte CSL_EVEN_ASK_FWG = 89;      /// 婚姻询问
    public const sbyte CSL_EVEN_LOOK_PLAYER = 90;
    /// <summary>
    /// MAX_FWG_SEL_COUNT is a count limit of 3, not an event code, even though it sits among the
    /// CSL_ values and has the same type.
    /// </summary>
    public const sbyte MAX_FWG_SEL_COUNT = 3;      /// 最大召唤人数
    public const sbyte CSL_EVEN_MAPID = 91;      /// 更新地图状态
    public const sbyte CSL_EVEN_PAOSHANG = 92;
	public const sbyte CSL_EVEN_EVERYDAYTASK = 93;
	public const sbyte CSL_EVEN_YIN_DAO = 94;

	public const sbyte CSL_UPDATA_UPHP = 95;
	public const sbyte CSL_RAND_JIANG  = 97;
    public const sbyte CSL_LAST_LOGIN_MSG = 99; // 上次登录信息

    public const sbyte CSL_CAIPIAO_SEL = 104;

    public const sbyte CSL_MOUSE_COMPLETE = 105;
    public const sbyte CSL_HEARSAY = 105;

    public const sbyte CSL_EVENT_PAIHANG = 106;

    public const sbyte CSL_EVENT_LOOK_BOOS = 107;
	
	public const sbyte CSL_EVENT_SET_LUASTR = 109;

    public const sbyte CSL_EVENT_MESSAGE_BOX = 110;
    public const sbyte CSL_EVENT_MESSAGE_BOX_INFO = 111;

    public const sbyte CSL_EVENT_MAP_WIN = 112;

    public const sbyte CSL_RAND_ITEM = 113;     //抽奖

    public const sbyte CSL_EVENT_TUOJI_R2C = 118;//托寄
    public const sbyte CSL_EVENT_TUOJI_C2R = 118;//托寄

    public const sbyte CSL_DENGMI_QUESTION = 115;//邓密问答
    public const sbyte CSL_DENGMI_ANSWER_CURRECT = 116;//邓密问答
    public const sbyte CSL_DENGMI_ANSWER_WRONG = 111;//邓密问答

    /// <summary>
    /// The CSL_ codes climb to 127 with CSL_EVENT_FRIEND_HEART, the largest value an sbyte can
    /// hold, so no code in this type can go higher; a new one has to take an unused positive value
    /// or a negative one like the block that follows.
    /// </summary>
    public const sbyte CSL_EVENT_BIND_CD_KEY = 120;     /// 通宝绑定CD-KEY
    public const sbyte CSL_EVENT_ESTABLISH_POPULAR_SHIP = 121;     /// 通宝人气号
    public const sbyte CSL_EVEN_BIND_MAC = 123;      /// 通宝绑定MAC
    public const sbyte CSL_POPULAR_GET_PRESENT = 124;     /// 热门玩家领取物品
    public const sbyte CSL_ROOKIE_GET_PRESENT = 125;     /// 新手玩家领取物品
    public const sbyte CSL_EVENT_SYSTEMBOARD = 126;     // 系统公告消息
    public const sbyte CSL_EVENT_FRIEND_HEART = 127;     // 修改好友心值



    /// <summary>
    /// The negative codes from -1 to -69 are shared by CITY_EVEN_, CSL_EVENT_, CSL_ and EVEN_ names
    /// without any value used twice; the hongbao codes at the end of the class take -25 and -27 to
    /// -29 in the same range. Values -5, -6, -8, -13, -14, -19, -37, -38, -43 and -66 to -68 are
    /// unnamed.
    /// </summary>
    public const sbyte CITY_EVEN_BEINVITE 	= -1;      /// 被邀请人邀请
    public const sbyte CITY_EVEN_GETINVITEAWARDA 	= -2;      /// 领取邀请奖励
    public const sbyte CITY_EVEN_INVITEUPDATELV 	= -3;      /// 被邀请人升级随机数
    public const sbyte CITY_EVEN_LOOKINVITEAWARDA		= -4;      /// 查看系统变量中的邀请奖励
    public const sbyte CITY_EVEN_BUY_ITEM_GOOGLE		= -7;      /// 谷歌购买物品

    public const sbyte CITY_EVEN_GETINVITEAWARDB 	= -24;      /// 领取邀请奖励

    public const sbyte CSL_EVENT_MAIL_ADD    = -11;      /// 添加新的邮件
    public const sbyte CSL_EVENT_JIANDING_TIANXING = -12;      /// 定天星
    public const sbyte CSL_EVENT_REPAIRALL = -15;      /// 维修全部物品
    public const sbyte CSL_EVENT_USER_EXIT = -16;      /// 玩家退出
    public const sbyte CSL_EVENT_JIEHUN_STATE  = -17;      /// 更新玩家结婚状态
    public const sbyte CSL_EVENT_BBWY_POINT  = -18;      /// 在线宝宝王野更新玩家积分

    public const sbyte CSL_EVENT_FLYTOMAYXY = -20;      /// 飞往玛雅雪原

    public const sbyte CSL_EVENT_LIPIN_TIME    = -21;      /// 更新礼品领取时间状态
    public const sbyte CSL_EVENT_LIPIN_STATE    = -22;      /// 更新玩家时间礼品的状态

    public const sbyte CSL_EVENT_YANHUA    = -23;      /// 客服的新创建角色的烟花道具

    public const sbyte CSL_EVENT_HOME_JUAN    = -26;      /// 房产卷轴传送

    public const sbyte CSL_EVENT_ITEM_SET_ENDATTR_MAX_ONE    = -30;
    public const sbyte CSL_EVENT_GROUP_INFO = -31;      // GM调试，请求得到玩家组队信息
    public const sbyte CSL_EVENT_GROUP_MY_INFO = -32;      // GM调试，请求得到玩家本人组队信息
    public const sbyte CSL_EVENT_GROUP_BASE= -33;      //GM查询组队基本数值

    public const sbyte CSL_EVENT_HUODONG_ZHENGREN    = -34;
    public const sbyte CSL_EVENT_HUODONG_ANSWER    = -35;

    public const sbyte CSL_EVENT_HONGBAO_CDKEY    = -36;

    public const sbyte CSL_USER_INTO_ROLE_INFO_NEW =-39;
    public const sbyte CSL_USER_INTO_WUDAOHUI = -40;
    public const sbyte CSL_EVENT_LOOK_PERENE_INFO = -41;//请求查看情侣信息
    public const sbyte CSL_EVENT_LOOK_PERENE_INFO_TOCLIENT = -42;//传送情侣信息到客户端，为否则退出有效 


    public const sbyte CSL_EVENT_FLYTOTARGETMAP   = -44;
    public const sbyte CSL_EVENT_SYS_TMP_VAR = -45; /// 请求得到系统不存盘变量
    public const sbyte CSL_EVENT_SET_DUANWEI_JF = -46; /// 设置无道会段位积分
    public const sbyte CSL_EVENT_PAIHANG_EQUIPBOX= -47;
    public const sbyte CSL_EVENT_LIPIN_TIME2   = -48;      /// 更新礼品领取时间状态
    public const sbyte CSL_EVENT_LIPIN_STATE2   = -49;      /// 更新玩家时间礼品的状态
    public const sbyte CSL_EVENT_MODIFYNAME = -50;   /// 请求改名 
    public const sbyte CSL_VIP_LEVEL                    = -51;      /// 玩家充值后更新VIP等级
    public const sbyte EVEN_UNLINE_BAIJIN    = -52;      /// 输入离线白金会员
    public const sbyte CITY_EVEN_MONTHVIP_GETAWORD     = -53;      /// 领取每月会员奖励
    public const sbyte EVEN_ONLINE_BAIJIN    = -54;      /// 在线输入白金会员
    public const sbyte EVEN_UPDATE_PHONECODE = -55;      /// 手机验证码发送成功后，更新玩家手机验证码限制时间
    public const sbyte CSL_SELECT_PLUNDER_LIST = -56; // 掠夺
    public const sbyte CSL_PLUNDER_PLAYER      = -57; // 掠夺  
    public const sbyte CSL_PLUNDER_AWARD       = -58; // 掠夺  
    public const sbyte CSL_DEBRIS_DUIHUAN      = -59; ///碎片兑换
    public const sbyte CSL_SERVANT_QIYUAN      = -60; ///奇缘兑换
    public const sbyte CSL_SERVANT_ONLINEAWARD = -61; ///在线奖励客户端通讯消息
    public const sbyte CSL_SERVANT_CONSUMEAWARD = -62; ///仙缘契约礼包客户端通讯消息
    public const sbyte CSL_SERVANT_GROWAWARD = -63; ///成长计划客户端通讯消息
    public const sbyte CSL_SERVANT_CONSUMEAWARD_7DAY = -64; ///仙缘契约礼包客户端通讯消息
    public const sbyte CSL_SERVANT_RECHARGE_DAY = -65; ///仙鉴每日充值送元宝请求
    public const sbyte CSL_EVEN_HEISHI_ZHUANPAN = -69; ///无道会进入新黑市

    public const sbyte CITY_EVEN_QQ			= -9;      /// QQ登陆处理
    public const sbyte CITY_EVEN_QQ_BALANCE	= -10;     /// 游戏点数兑换

    /// 生活技能宠物 -- 装备洞
    public const sbyte LIFESKILL_EQUIPHOLE_ADD = 91;
    public const sbyte LIFESKILL_EQUIPHOLE_ADDGEM = 92;
    public const sbyte LIFESKILL_EQUIPHOLE_SUBGEM = 93;
    public const sbyte LIFESKILL_EQUIPHOLE_GEMLVUP = 94;

    public const long WALK_PROTECT = 250; /// 秒，//地图传送无碰撞保护时间//主要用于队长将队员带进地图(目前道士的神将回来会触发此问题)
	#region 国战相关定义
    /// <summary>
    /// The GUOZHAN_ codes take 1 to 6 and the GONGCHENG_ codes 11 to 13 and 20 to 24, without
    /// overlap between them; the GONGCHENG_MSG_ codes further down reuse 20 to 24, so those two
    /// sets are separate.
    /// </summary>
    public const sbyte GUOZHAN_START = 1;
	public const sbyte GUOZHAN_END = 2;
	
	public const sbyte GUOZHAN_JUDIAN_DEAD = 3;
	
	public const sbyte GUOZHAN_ADDGONGXUN = 4;	/// 增加个人贡献
	public const sbyte GUOZHAN_GUOJIAGONGXUN = 5;	/// 增加国家贡献
	public const sbyte GUOZHAN_GUOJIAGEREN = 6;		/// 任命国家官员

	public const sbyte GONGCHENG_START = 11; // 国战保卫战开始
	public const sbyte GONGCHENG_END = 12; 	// 国战保卫战结束
	public const sbyte GONGCHENG_GONGXUN = 13; // 牡丹城宣布奖励，以及公共系统作用
	public const sbyte GONGCHENG_START_NEW = 20;
	public const sbyte GONGCHENG_END_NEW = 21;

	public const sbyte GONGCHENG_SEND_GUILDNAME = 22; // 领主宣战的名字
	public const sbyte GONGCHENG_DING_ATTACK = 23;// 顶的玩家名字
	public const sbyte GONGCHENG_LOOK_MONEY_GUILD = 24;// 领主查询额
    #endregion
	public const short SYS_VAR_MAX = 256;             /// The limit of global variables
    public const short SYS_DB_VAR_MAX = 256;             /// The limit of global variables
    /// <summary>
    /// The temporary variable table allows 32 entries, far fewer than the 256 of each of the other
    /// two.
    /// </summary>
    public const short SYS_TMP_VAR_MAX = 32;             /// The limit of tmp global variables

	/// <summary>
	/// These two are indices into the system variable table, and both lie inside its 256 slots 0 to
	/// 255.
	/// </summary>
	public const short SYS_VAR_EXP  = 0;             /// 经验倍率
	public const short SYS_VAR_MONEY= 1;             /// 钱倍率

    /// <summary>
    /// SYS_DB_VAR_BASE equals the 256-slot size of the first table, so an index offset by it lands
    /// in 256 to 511, just past the first table's 0 to 255: index 0 maps to 256 and index 255 to
    /// 511.
    /// </summary>
    public const short SYS_DB_VAR_BASE = 256;     /// 调整非存盘系统变量的位置

	/// <summary>
	/// BIND_CD_KEY_OK is 0 and the two failures are 1 and 2.
	/// </summary>
	public const sbyte BIND_CD_KEY_OK = 0;        /// 成功绑定
	public const sbyte BIND_CD_KEY_FAILE = 1;        /// 非生人CD-KEY
	public const sbyte BIND_CD_KEY_LEVEL_FAILE = 2;  /// 非当前绑定CD-KEY的等级
	
	public const sbyte STORAGE_ITEM_HOST_NOUSER = 0;//物品所有者不存在
	public const sbyte STORAGE_ITEM_HOST_COUNT_MIN = 1;
	public const sbyte STORAGE_ITEM_HOST_COUNT_MAX = 2;
	
    public const short MAX_LOOK_CHENGHAO = 50;
    public const short MAX_LOOK_YUANWANG = 5;

    public const short MAX_INPUT_RPIN = 30000;//系统中日报最大录入数额

	public const sbyte SERVERTIP = 101;

    public const long WG_BEGINSEE_ROLEID = 25;
    public const long WG_ENDSEE_ROLEID = 45;
    public const long WG_SKILL_ROLEID = 38;
    public const long WG_TELEPORT_ROLEID = 24;
    public const sbyte FIGHT_PET_LEVEL_UP = 90; /// 宠物升级

	/// <summary>
	/// WG_ codes take 111 to 114 and 120, 121; the role ids above are longs and are separate from
	/// these sbyte codes.
	/// </summary>
	public const sbyte WG_BEGINSEE = 111;/// 巡视命令
	public const sbyte WG_ENDSEE   = 112;/// 结束命令
	public const sbyte WG_PLANT   = 113;
	public const sbyte WG_INFO   = 114;/// 玩家进入某地图请求当前人数
	
	public const sbyte WG_PK_OPEN   = 120;
	public const sbyte WG_PK_CLOSE   = 121;
	
	public const short l2l_login = 1001;	/// 账号登录到游戏服务器
	public const short l2l_check = 1002;	/// 账号登录到游戏服务器
	
    /// <summary>
    /// The a2db_ and db2a_ names share 5001 for login and 5004 for chenghao, and 5001 to 5004 are
    /// also used by g2l_ ids, so these ids are only unique within one link.
    /// </summary>
    public const short a2db_login = 5001;/// db服务器向webseferver返回记录信息
    public const short a2db_runsql = 5002;
    public const short a2db_even = 5003;
    public const short a2db_chenghao = 5004;
    
    public const short db2a_login = 5001;// WEB服务器给数据库服务器发消息，向login服务器返回证明该角色正在使用该账户登录
    public const short db2a_chenghao = 5004;
    public const short db2a_webeven = 5088;        /// db服务器向webseferver返回事件
	
    /// <summary>
    /// 6000 is shared by five configment names and is also l2g_base; 6001 here is c2r_gamesbrave
    /// but l2g_login_scene in the gate block, and 6002 and 6003 likewise match l2g_public_sell and
    /// l2g_check_login.
    /// </summary>
    public const short db2_configment = 6000; //寄售系统消息包
    public const short c2r_Configment = 6000; //寄售系统消息包ss
    public const short r2c_configment = 6000; //寄售系统消息包
    public const short c2l_configment = 6000;
    public const short l2c_configment = 6000;
	public const short c2r_gamesbrave = 6001;
	
	public const short r2c_gamesbrave = 6001;
    public const short db2_configment_sdo = 6002; //寄售系统消息包（盛大）
    public const short c2r_Configment_sdo = 6002; //寄售系统消息包ss
    public const short r2c_configment_sdo = 6002; //寄售系统消息包
    public const short c2l_configment_sdo = 6002;
    public const short l2c_configment_sdo = 6002;
    public const short r2l_configment_sdo = 6002;
    public const short l2r_configment_sdo = 6002;
    public const short s2l_configment_sdo = 6002;
    public const short l2s_configment_sdo = 6002;
    public const short db2_mobi = 6003; //摸比行消息包
    public const short c2r_mobi = 6003; //摸比行消息包
    public const short r2c_mobi = 6003; //摸比行消息包
    public const short c2l_mobi = 6003;
    public const short l2c_mobi = 6003;
	public const short JIANYU_ID= 1501;
    public const int CONST_BACKHOME_COLDDOWN = 100000; //回家指令冷却时间

    /// <summary>
    /// GAMESBRAVE states run 0 to 4 without a gap, with START at 0, so a zeroed field reads as the
    /// start state.
    /// </summary>
    public const sbyte GAMESBRAVE_START			= 0; //斗草文蛇启动状态
    public const sbyte GAMESBRAVE_GO            = 1; //选择- -向下移动
    public const sbyte GAMESBRAVE_MORA          = 2; //选择- -剪刀石头布
    public const sbyte GAMESBRAVE_ROLL          = 3; //选择- -丢骰子
    public const sbyte GAMESBRAVE_OVER			= 4;//结束
#region 摸比行和寄售某系统的设术殖≡和枚举量
    //寄售系统动作类型
    public const sbyte CONFIGMENT_ADD = 0; //上架寄卖
    /// <summary>
    /// Consignment actions take 0 to 8 with CONFIGMENT_ADD at 0, so a zero-initialized action field
    /// reads as an add; lock and unlock jump to 15 and 16.
    /// </summary>
    public const sbyte CONFIGMENT_SEARCH = 1; //查询寄卖
    public const sbyte CONFIGMENT_BUY = 2; //购买
    public const sbyte CONFIGMENT_DEL = 3; //下架 已经出售或者过时寄卖
    public const sbyte CONFIGMENT_GET_MY_INFO = 4; //查询 我上架的寄卖物品
    public const sbyte CONFIGMENT_GET_BUY_INFO = 5; //查询 我已经购买的寄卖物品
    public const sbyte CONFIGMENT_GET_MONEY = 6; //收款 (买价)
    public const sbyte CONFIGMENT_GET_MY_ITEM = 7; //取物品（我上架的过时或售出物品）--退出（我要别人的.. 1将售出的物品取回背包,放在我的寄售里面）2
    public const sbyte CONFIGMENT_GET_BUY_ITEM = 8; //收货 （我购买的物品收回来）

    public const sbyte CONFIGMENT_LOCK = 15; //冻结物品
    public const sbyte CONFIGMENT_UNLOCK = 16; //解冻物品
    //寄售系统 排序类型
    public const sbyte CONFIGMENT_ORDER_BY_ID = 0; //上架时间ORDER BY L_id ASC
    /// <summary>
    /// The order codes come in pairs: an even code sorts ascending and the next odd code sorts the
    /// same column descending. Dividing by 2 gives the column (0 time, 1 name, 2 quality, 3 level,
    /// 4 price) and code % 2 gives the direction, so 7 is level descending and 8 is price
    /// ascending.
    /// </summary>
    public const sbyte CONFIGMENT_ORDER_BY_ID_DESC = 1; //上架时间倒序ORDER BY L_id DESC
    public const sbyte CONFIGMENT_ORDER_BY_NAME = 2; //名称ORDER BY C_itemName ASC
    public const sbyte CONFIGMENT_ORDER_BY_NAME_DESC = 3; //名称倒序ORDER BY C_itemName DESC
    public const sbyte CONFIGMENT_ORDER_BY_PZ = 4; //品质ORDER BY L_itemPinji ASC
    public const sbyte CONFIGMENT_ORDER_BY_PZ_DESC = 5; //品质ORDER BY L_itemPinji DESC
    public const sbyte CONFIGMENT_ORDER_BY_LEVEL = 6; //等级ORDER BY L_itemLevel ASC
    public const sbyte CONFIGMENT_ORDER_BY_LEVEL_DESC = 7; //等级ORDER BY L_itemLevel DESC
    public const sbyte CONFIGMENT_ORDER_BY_PRICE = 8; //价格ORDER BY L_itemPrice ASC
    public const sbyte CONFIGMENT_ORDER_BY_PRICE_DESC = 9; //价格ORDER BY L_itemPrice DESC
    //上架系统状态
    public const sbyte CONFIGMENT_STATE_ONSALE = 0; //上架
    /// <summary>
    /// Item states are 0 on sale, 1 out of time, 2 locked and 10 bought; 3 to 9 are unnamed.
    /// </summary>
    public const sbyte CONFIGMENT_STATE_OUTTIME = 1; //过期
    public const sbyte CONFIGMENT_STATE_ITEM_LOCK = 2;
    public const sbyte CONFIGMENT_STATE_BUYED = 10; //已购买
    //寄售系统返回的消息
    public const sbyte MSG_CONFIGMENT_UNKNOW_ERROR = 0; //对不起，未知错误
    /// <summary>
    /// 0 is the unknown-error result, so a zero-initialized message field reads as an error rather
    /// than success; the named results then run 1 to 24, plus 99 for a lost connection.
    /// </summary>
    public const sbyte MSG_CONFIGMENT_MONEY_ERROR = 1; //对不起。这么多钱儿不是你的！
    public const sbyte MSG_CONFIGMENT_CON_ERROR = 2; //对不起。此物品操作中
    public const sbyte MSG_CONFIGMENT_ITEM_ERROR = 3; //对不起。此物品不存在
    public const sbyte MSG_CONFIGMENT_LEVEL_ERROR = 4; //小于物品品级无法上架
    public const sbyte MSG_CONFIGMENT_CISHU_ERROR = 5; //上架次数达到上限10次

    public const sbyte MSG_CONFIGMENT_ADD_SEND_OK = 6; //申请上架已经发往服务器
    public const sbyte MSG_CONFIGMENT_ADD_OK = 7; //您已经成功上架
    public const sbyte MSG_CONFIGMENT_ADD_FAILED = 8; //对不起。上架失败

    public const sbyte MSG_CONFIGMENT_BUY_SEND_OK = 9; //申请购买已经发往服务器
    public const sbyte MSG_CONFIGMENT_BUY_OK = 10; //购买成功
    public const sbyte MSG_CONFIGMENT_BUY_FAILED = 11; //对不起。物品不存在或被别人购买了

    public const sbyte MSG_CONFIGMENT_ITEMOP_SEND_OK = 12; //物品操作以发往服务器

    public const sbyte MSG_CONFIGMENT_GetMoney_OK = 13; //取钱成功
    public const sbyte MSG_CONFIGMENT_GetMoney_FAILED = 14; //对不起。无权更改

    public const sbyte MSG_CONFIGMENT_GetMyItem_OK = 15; //成功取回物品
    public const sbyte MSG_CONFIGMENT_GetMyItem_FAILED = 16; //此物品已经取走

    public const sbyte MSG_CONFIGMENT_GetBuyItem_OK = 17; //成功收到物品
    public const sbyte MSG_CONFIGMENT_GetBuyItem_FAILED = 18; //此物品已经收走

    public const sbyte MSG_CONFIGMENT_LOCK_OK = 19; //物品冻结成功
    public const sbyte MSG_CONFIGMENT_LOCK_FAILED = 20; //物品冻结失败

    public const sbyte MSG_CONFIGMENT_UNLOCK_OK = 21; //物品解冻成功
    public const sbyte MSG_CONFIGMENT_UNLOCK_FAILED = 22; //物品解冻失败

    public const sbyte MSG_CONFIGMENT_USERINFO_FAILED = 23; //无相关信息

    public const sbyte MSG_CONFIGMENT_SYSBI_NO = 24;//系统币不足

    public const sbyte MSG_CONFIGMENT_DB2_DISCON = 99;//与DB2服务器（关系系统）失去连接
    public const sbyte MSG_MOBI_ADD = 1;
    /// <summary>
    /// MSG_MOBI_ operations run 1 to 6 without a gap.
    /// </summary>
    public const sbyte MSG_MOBI_SEARCH = 2;//查询摸比行
    public const sbyte MSG_MOBI_BUY = 3;//买
    public const sbyte MSG_MOBI_BUY_S = 4;//卖
    public const sbyte MSG_MOBI_DEL = 5;
    public const sbyte MSG_MOBI_LOOK_MY = 6;
    //摸比行动作类型
    public const sbyte MOBI_TYPE_BUY = 1;//买
    /// <summary>
    /// MOBI_TYPE_ takes 1 to 4, and the MOBIHANG_TYPE_ values below reuse 1 and 2 for buy and sell
    /// and add 3.
    /// </summary>
    public const sbyte MOBI_TYPE_SELL = 2;//卖
    public const sbyte MOBI_TYPE_OLD_BUY = 3;//过时买
    public const sbyte MOBI_TYPE_OLD_SELL = 4;//过时卖

    public const sbyte MOBI_MAX_PAGE = 10;//一页显示十个
    /// <summary>
    /// With ten entries per page and at most 100 entries per player, a full list spans 100 / 10 =
    /// 10 pages.
    /// </summary>
    public const sbyte MOBI_MAX_PAGE_COUNT = 100;//一个人最多只能发100条摸比行

    public const sbyte MOBIHANG_TYPE_BUY = 1;//买
    public const sbyte MOBIHANG_TYPE_SELL = 2;//卖
    public const sbyte MOBIHANG_TYPE_MY = 3;//我的

    public const long MOBI_TIME_1 = 43200;//12小时
    /// <summary>
    /// The three durations named 12 hours, 24 hours and 2 days are 43200, 86400 and 172800, which
    /// matches counting in seconds (12 * 3600 = 43200). They are long, so adding one to a timestamp
    /// held in a long stays in long arithmetic.
    /// </summary>
    public const long MOBI_TIEM_2 = 86400;//24小时
    public const long MOBI_TIEM_3 = 172800;//2天
    //摸比行的排序类型
    public const sbyte MOBI_ORDER_BY_MONEY = 1; //ORDER BY L_allprice ASC
    /// <summary>
    /// The sort codes run 1 to 8 in pairs, with the odd code ascending and the next even code
    /// descending on the same column: (code - 1) / 2 gives the column (0 total price, 1 number, 2
    /// unit price, 3 time), so 5 is unit price ascending and 6 unit price descending.
    /// </summary>
    public const sbyte MOBI_ORDER_BY_MONEY_DESC = 2; //ORDER BY L_allprice DESC
    public const sbyte MOBI_ORDER_BY_MOBI = 3; //ORDER BY L_number ASC
    public const sbyte MOBI_ORDER_BY_MOBI_DESC = 4; //ORDER BY L_number DESC
    public const sbyte MOBI_ORDER_BY_DANJIA = 5; //ORDER BY L_danjia ASC
    public const sbyte MOBI_ORDER_BY_DANJIA_DESC = 6; //ORDER BY L_danjia DESC
    public const sbyte MOBI_ORDER_BY_TIME = 7; //ORDER BY L_time ASC
    public const sbyte MOBI_ORDER_BY_TIME_DESC = 8; //ORDER BY L_time DESC

    #endregion

    /// NPC脚本命令
    public const short SCRIPT_CSL_ADDNPC = 1;    ///增加NPC
    /// <summary>
    /// SCRIPT_CSL_ commands run 1 to 4 and are typed short, unlike most sub-codes here.
    /// </summary>
    public const short SCRIPT_CSL_CHANGESCENE = 2;    ///切换场景
    public const short SCRIPT_CSL_DELETENPC = 3;    ///删除NPC
	public const short SCRIPT_CSL_SETWEATHER = 4;    ///设置天气

	public const int WENDA_TIME = 30000; /// 问答返回错误信息点

	////////////////////////////////////////////战斗命令
	public const sbyte	FIGHT_START         = 101;	///< 战斗开始
	/// <summary>
	/// The FIGHT_ messages take 101 to 106, 112 and 120 to 125; the FIGHT_CMD_ values below restart
	/// at 0, where FIGHT_CMD_NULL means no command, so a zeroed command field is empty.
	/// </summary>
	public const sbyte	FIGHT_WIN           = 102;  ///< 战斗胜利
	public const sbyte	FIGHT_SHIBAI        = 103;  ///< 战斗失败
	public const sbyte	FIGHT_OFFLINE       = 104;  ///< 玩家下线处理
	public const sbyte	FIGHT_ONLINE        = 105;  ///< 玩家上线处理
	public const sbyte  FIGHT_PET_NOJK      = 106;  ///< 玩家宠物死了处理
	public const sbyte  FIGHT_FANWAIGUA     = 112;  ///< 战斗中切洗点卡用户处理
	public const sbyte  FIGHT_PLAYER_IN     = 120;  ///< 战斗中玩家进入
	public const sbyte  FIGHT_PLAYER_OUT    = 121;  ///< 战斗中玩家离开
	public const sbyte  FIGHT_PLAYER_END    = 122;  ///< 战斗结束
	public const sbyte  FIGHT_PLAYER_ALLINFO    = 123;///< 战斗中玩家进入全信息
	public const sbyte  FIGHT_NPC_ALPHA     = 124;  ///< NPC透明命令
	public const sbyte  FIGHT_SKILL_END     = 125;  ///< 技能吟唱结束
	public const sbyte  FIGHT_CMD_NULL      = 0;
	public const sbyte  FIGHT_CMD_READ      = 1;    ///<  战斗吟唱
	public const sbyte  FIGHT_CMD_TAOPAO    = 2;    ///<  逃跑
	public const sbyte  FIGHT_CMD_ATTACK    = 3;    ///<  普通攻击
	public const sbyte  FIGHT_CMD_USERSKILL = 4;    ///<  使用技能
	public const sbyte  FIGHT_CMD_USERITEM  = 5;    ///<  使用物品
	public const sbyte  FIGHT_CMD_NEXTRUN   = 6;    ///<  进入下回合
	public const sbyte  FIGHT_CMD_ZHUABU    = 7;    ///<  抓捕
	public const sbyte  FIGHT_CMD_BAOHU     = 8;    ///<  保护
	public const sbyte  FIGHT_CMD_CLIENTEND = 9;    ///<  客户端动画结束命令
	public const sbyte  FIGHT_CMD_CALLPET   = 10;   ///<  召唤宠物
	public const sbyte  FIGHT_CMD_UP_ATTR   = 11;    ///<  更新生命和 最大生命
	public const sbyte  FIGHT_CMD_BOSS_CHANGE   = 12;///<	BOSS变身命令
	public const sbyte  FIGHT_CMD_OTHERSKILL= 13;    ///<  别人使用技能
	public const sbyte  FIGHT_CMD_FANYU     = 14;    ///<  反噬命令
	public const sbyte  FIGHT_CMD_ADD_CRE   = 15;    ///< 添加引用生物体
	public const sbyte  FIGHT_CMD_DEL_CRE   = 16;    ///< 删除引用生物体
	public const sbyte  FIGHT_CMD_PLAYACTION= 17;    ///< GM用的，兑付实现
	public const sbyte  FIGHT_CMD_HEJI      = 18;    ///< 合击命令
	/// <summary>
	/// After FIGHT_CMD_HEJI at 18 the command codes jump to 51 and run to 57, leaving 19 to 50
	/// unnamed.
	/// </summary>
	public const sbyte	FIGHT_CMD_CLEARSKILLALL = 51;
	public const sbyte	FIGHT_CMD_ONE_READ		= 52;	    ///< 对象技能吟唱命令
	public const sbyte	FIGHT_CMD_POZHEN		= 53;    ///<  对阵(碾压)
	public const sbyte	FIGHT_CMD_LOOPZHEN		= 54;    ///<  对看(走动)
	public const sbyte  FIGHT_CMD_HUANWEI		= 55;    ///<  换位置
	public const sbyte  FIGHT_CMD_GUILDNUM		= 56;    ///<  公会人数命令
	public const sbyte  FIGHT_CMD_DIANNAME		= 57;    ///<  点名
	/// <summary>
	/// 100000000 is 10^8. Multiples up to 21 of it still fit an int (21 * 10^8 is below
	/// 2147483647), but 22 * 10^8 does not; because the constant is long, such products are
	/// computed in long arithmetic.
	/// </summary>
	public const long FANYU_BASE_NUM   = 100000000;
	////////////////////////////////////////////宠事件协议
	public const sbyte PET_ACTIVE		= 81;   ///< 宠物激活
	/// <summary>
	/// PET_ event codes run 81 to 94 without a gap; the FIGHT_EVENT_ codes that follow restart at
	/// 1.
	/// </summary>
	public const sbyte PET_USE_POINT	= 82;   ///< 宠物资质点
	public const sbyte PET_MY_ACTIVE	= 83;   ///< 宠物自身属性
	public const sbyte PET_GIVE_ITEM    = 84;   ///< 喂宠物
	public const sbyte PET_UPDATA_ATTR	= 85;   ///< 宠物资质点
    public const sbyte PET_MYSELL_OPEN  = 86;   ///< 宠物摆摊
    public const sbyte PET_MYSELL_CLOSE = 87;   ///< 宠物摆摊
    public const sbyte PET_CLOSE_ACTIVE	= 88;
    public const sbyte PET_MODIFY_NAME	= 89;
    public const sbyte PET_FANGSHENG	= 90;   ///< 宠物放生
    public const sbyte PET_FANGSHENG_BYBPC   = 91;
    public const sbyte PET_GET_ITEM     = 92;
    public const sbyte PET_GIVE_SERVANT		= 93;
    public const sbyte PET_GET_SERVANT     = 94;
	public const sbyte FIGHT_EVENT_TAOPAO_OK = 1;   ///< 逃跑
	public const sbyte FIGHT_EVENT_TAOPAO_FAIL = 2;   ///<不能逃跑
	public const sbyte FIGHT_EVENT_ZHUABU_OK = 3;   ///< 抓捕成功消息包
	public const sbyte FIGHT_EVENT_ZHUABU_FAIL = 4;   ///< 抓捕失败消息包
	
	
	
	/////////////////////////////事件处理类
	public const short EVENT_LEVEL_UP       = 1;    ///< 角色升级
	/// <summary>
	/// These EVENT_ codes are short, unlike the sbyte EVENT_ codes near the top of the class that
	/// also start at 1; EVENT_LEVEL_UP and EVENT_YES are both 1 but belong to different sets and
	/// different types.
	/// </summary>
	public const short EVENT_CHANGE_HEAD    = 2;    ///< 改变头像
	public const short EVENT_CHANGE_SCENE   = 3;    ///< 改变场景
	public const short EVENT_LEAVE_GAME     = 4;    ///< 离开游戏
	public const short EVENT_SAME_USERIN    = 5;    ///< 实名制账户重复
	public const short EVENT_TONGBU_PAIHANG = 6;    ///< 通知西岳排行榜
	public const short EVENT_TONGBU_TOU_XIANG = 7;
		
	////////////////////////////////////////////技能协议
	public const sbyte EVENT_USESKILL_ERROR = 1;        ///< 技能错误
	/// <summary>
	/// Skill event codes run 1 to 8 without a gap.
	/// </summary>
	public const sbyte EVENT_USESKILL_NOMAL = 2;        ///< 使用技能
	public const sbyte EVENT_USESKILL_END = 3;        ///< 使用技能
	public const sbyte EVENT_USESKILL_NOEFFECT = 4;        ///< 不生效
	public const sbyte EVENT_USESKILL_ADDEFFECT = 5;        ///< 加状态
	public const sbyte EVENT_USESKILL_DELETEEFFECT = 6;        ///< 消除一个状态
	public const sbyte EVENT_USESKILL_UNCHAINEEFFECT_OK = 7;        ///< 解除成功
	public const sbyte EVENT_USESKILL_UNCHAINEEFFECT_ERROR = 8;        ///< 解除失败
	
	
	/// State definitions; Used as status field
	public const sbyte FIGHT_STATE_WAITE    = 0;   ///< 等待状态
	public const sbyte FIGHT_STATE_LOOP     = 1;   ///< 意愿状态
	
	//队伍特殊定义//预留22-31组队启用这些值
	public const int TEAMMAX_MEMBERCOUNT  = 5;
	
	/// <summary>
	/// CMD_ITEM_ codes run 1 to 16, 18 to 35 and 38 to 76, plus 90 at the end of the class and 100;
	/// 17, 36 and 37 are the only holes below 76.
	/// </summary>
	public const sbyte CMD_ITEM_MOVE = 1; /// 物品移动
	public const sbyte CMD_ITEM_DROP = 2; /// 物品丢弃
	public const sbyte CMD_ITEM_USER = 3; /// 使用物品
	public const sbyte CMD_ITEM_JOIN = 4; /// 分解物品
	public const sbyte CMD_ITEM_SPLIT = 5; /// 分解物品
	public const sbyte CMD_ITEM_USEKEY = 6; /// 使用钥匙
	
	public const sbyte CMD_ITEM_USESKILLBOOK = 7;
	
	public const sbyte CMD_ITEM_USERTOPET = 8;

    public const sbyte CMD_ITEM_QIANRU = 9;/// 通过改变装备属性增加数量

    public const sbyte CMD_ITEM_SHIZHUANG_UP = 10;/// 时装强化

    public const sbyte CMD_ITEM_SOUL = 11;/// 天书锁定

    public const sbyte CMD_ITEM_XIANHUA = 12;
    public const sbyte CMD_ITEM_NET_LIANYAO = 13;
	public const sbyte CMD_ITEM_COMPOUND = 14;
	public const sbyte CMD_ITEM_NET_NEWJOIN = 15; /// 新镶嵌

    public const sbyte CMD_ITEM_ADDBLOCK = 16;/// 朴换宝石
    public const sbyte CMD_ITEM_TRANSFER = 18;
    public const sbyte CMD_ITEM_GETITEM = 19;
    public const sbyte CMD_ITEM_USE_TAR = 20;
    public const sbyte CMD_ITEM_USE_NUM = 21;

    public const sbyte CMD_ITEM_ADVANCE = 22;/// 装备镶嵌属性升级

    /// 宠物装备升级
    public const sbyte CMD_ITEM_ADD_WUQI_SHUXING = 23;
    public const sbyte CMD_ITEM_ADD_MON_BOT = 24;
    public const sbyte CMD_ITEM_LIAN_HUSHENFU = 25;
    public const sbyte CMD_ITEM_RAND_ATTR = 26;
    public const sbyte CMD_ITEM_SAVE_RAND_ATTR = 27;
    public const sbyte CMD_ITEM_QIANG_HUA = 28; /// 装备强化
    public const sbyte CMD_ITEM_DUIZA = 29;
    public const sbyte CMD_ITEM_ADD_MON_PIC = 30;
    public const sbyte CMD_ITEM_JIANDING_TIANXING = 31;
    public const sbyte CMD_ITEM_MINGKE = 32;
    public const sbyte CMD_ITEM_RUNSCRIPT = 33;/// 通过RUNSCRIPT功能更改装备属性
    public const sbyte CMD_ITEM_XISHOU_ENDATTR = 34;

	public const sbyte CMD_ITEM_MONEY_TO_TONGBAN = 35;
	/////////////////修补性技能/////////////////////
	
    public const sbyte CMD_ITEM_TIANXING = 38; //天星
    public const sbyte CMD_ITEM_DELETE_ITEM = 39;//炼金石

    public const sbyte CMD_ITEM_GIVE_HEART_ITEM = 40;
	
	public const sbyte CMD_ITEM_HUAN_TOU	 = 41;//使用道具换头像
	public const sbyte CMD_ITEM_JOIN_CANGKU	 = 42;//物品堆叠
	public const sbyte CMD_ITEM_CHI_LINGHUN	 = 43;//吃进化石加战兽阅历
    public const sbyte CMD_ITEM_LIAN_HUA = 44;/// 合成宠物饮料

    public const sbyte CMD_ITEM_WEI_YANG = 45;
    public const sbyte CMD_ITEM_CAI_FENG = 46;/// 采风宠物饮料 和谐旋律
    public const sbyte CMD_ITEM_WEI_YIFU = 47;
    public const sbyte CMD_ITEM_WEI_YAODAI = 48;
    public const sbyte CMD_ITEM_JINGHUA = 49;
    public const sbyte CMD_ITEM_CAI_FENG_ZUOQI = 50;
	/// 设置末尾属性达到最大值
	public const sbyte CMD_ITEM_SET_ENDATTR_MAX_ONE     = 51;
	public const sbyte CMD_ITEM_ONE_SHENDAO    = 52;
	public const sbyte CMD_ITEM_XISHOU_INLAYATTR     = 53;
	public const sbyte CMD_ITEM_INJECT_ENDATTR    = 54;
	public const sbyte CMD_ITEM_ADD_INLAYATTR    = 55;
	public const sbyte CMD_ITEM_CHANGE_GEM_ATTR    = 56;
	public const sbyte CMD_ITEM_ENHANCE    = 57;

	public const sbyte CMD_ITEM_INHERIT_ENHANCE    = 58;

	public const sbyte CMD_ITEM_ADD_FUWEN_TO_HEXAGRAM    = 59;
	public const sbyte CMD_ITEM_REMOVE_FUWEN_FROM_HEXAGRAM    = 60;

	public const sbyte CMD_ITEM_CUS_EQUIPSHOW    = 61;
	public const sbyte CMD_ITEM_CHEATS_REBIRTH    = 62;
	public const sbyte CMD_ITEM_CHEATS_CHANGE_STATE    = 63;
	public const sbyte CMD_ITEM_SHENGQI_SKILLPOINT    = 64;

    public const sbyte CMD_ITEM_SHENGQI_CHONGZHI = 65; ///牧场坐骑培育属性重置
    public const sbyte CMD_ITEM_SHENGQI_EXP_RATE = 66; ///牧场坐骑培育经验倍率
    public const sbyte CMD_ITEM_SHENGQI_HECHENG = 67; ///牧场坐骑培育培育
	public const sbyte CMD_ITEM_CHEATS_DOWN_LVL = 68; ////折服阶数
    public const sbyte CMD_ITEM_SHENGQI_LVLUP = 69; ///牧场坐骑培育培育
    public const sbyte CMD_ITEM_RIDE_LVLUP = 70;
    public const sbyte CMD_ITEM_FUSE = 71;
    public const sbyte CMD_ITEM_RIDE_SOUL_LVLUP = 72;
    public const sbyte CMD_ITEM_SHENGQI_LEARNSKILL = 73;
	public const sbyte CMD_ITEM_INHERIT_RIDE    = 74; ////继承強化值
	public const sbyte CMD_ITEM_ZHANSHOU_ATTR_JIHOU    = 75;
	public const sbyte CMD_ITEM_ZHANSHOU_ATTR_LVLUP    = 76;

	public const sbyte CMD_ITEM_TEST_COPY_ITEM    = 100;

	public const int CONST_MAX_PLAYER_TASK_COUNT = 16;
    public const int FRIEND_OUT_LINE = 0;
    public const int FRIEND_ON_LINE = 1;

    /// <summary>
    /// Line states 0 to 3 describe each of up to MAX_SERVER_LINE lines; LINE_STATE_NULL is 0, so a
    /// zeroed entry in a line table reads as no line.
    /// </summary>
    public const int MAX_SERVER_LINE = 8;//缔造之地在线最多8线
    public const int LINE_STATE_NULL = 0;//这条线没有
    public const int LINE_STATE_GREEN = 1;//这条线通畅
    public const int LINE_STATE_YELLOW = 2;//这条线爆满
    public const int LINE_STATE_RED = 3;//排号状态
    /// <summary>
    /// Login log kinds are 1 to 4, 7 and 8; 5 and 6 have no name.
    /// </summary>
    public const int LOGIN_LOG_IN          = 1; ///  登录
    public const int LOGIN_LOG_OUT         = 2; ///  退出
    public const int LOGIN_LOG_DELETE      = 3; ///  删除角色
    public const int LOGIN_LOG_CREATE      = 4; ///  创建角色
    
    public const int LOGIN_LOG_RANDCOPY_INTO = 7; ///  个人副本
    public const int LOGIN_LOG_DUANWEI_INTO  = 8; ///  进入段位赛

    public const long CHAT_TOPSHOW_TIME = 5000; /// 聊天最久显示时间
	
	public const int START_POWER = 5;
	public const int START_TIZHI = 5;
	
    /// <summary>
    /// The pet EVEN_ codes run 1 to 26 without a gap, and their values are unrelated to the EVENT_
    /// and EVEN_PETITEM_ sets that also use small numbers.
    /// </summary>
    public const sbyte EVEN_SELECT_ROLE        = 1;//< 角色选择角色    玩家第一个动作
    public const sbyte EVEN_PET_STATE          = 2;//< 宠物状态
    public const sbyte EVEN_CHANGE_MAP         = 3;//< 改变地图
    public const sbyte EVEN_PET_FIGHT          = 4;//< 宠物战斗
    public const sbyte EVEN_PET_FIGHT_MY       = 5;//< 宠物攻击我
    public const sbyte EVEN_PET_FIGHT_ENEMY    = 6;//< 我攻击宠物
    public const sbyte EVEN_PET_SEE_PLAYER     = 7;//< 宠物可以看见有玩家进入
    public const sbyte EVEN_PET_END_SEE_PLAYER = 8;//< 宠物看不见玩家
    public const sbyte EVEN_PET_USE_POINT      = 9;//< 宠物加资质点
    public const sbyte EVEN_PET_WAITE_SCRIPT   = 10;//< 某宠物正在做某些事
    public const sbyte EVEN_PET_FIGHT_PK       = 11;//< 宠物战斗
    public const sbyte EVEN_PET_FIGHT_SATRTPK  = 12;//< 点击某玩家并表示其无PK
    public const sbyte EVEN_PET_XINWEN         = 13;//< 宠物可以动作了
    public const sbyte EVEN_PET_DO_EVENSCRIPT  = 14; /// 某精灵做动作
    public const sbyte EVEN_PET_GONGGAO        = 15; /// 公告
    public const sbyte EVEN_PET_USE_ITEM       = 16;/// 使用物品
    public const sbyte EVEN_PET_BUY_ITEM       = 17;/// 购买物品
    public const sbyte EVEN_PET_SELL_ITEM      = 18;// < 摆摊
    public const sbyte EVEN_PET_DROP_ITEM      = 19;//< 丢物品
    public const sbyte EVEN_PET_JOIN_ITEM      = 20;//< 叠加
    public const sbyte EVEN_PET_FIGHTUSE_ITEM  = 21;//< 战斗
    public const sbyte EVEN_PET_AUTOUSE_ITEM   = 22;//< 自动使用物品
    public const sbyte EVEN_PET_LEVEL_TYPE     = 23;//< 改变宠法
    public const sbyte EVEN_PET_LEVEL_ITEM     = 24;//< 级别改变物品
    public const sbyte EVEN_PET_SET_HEART      = 25;//< 好心
    public const sbyte EVEN_PET_SET_QIANSHI    = 26;//< 设置宝宝前侍状态


    /// <summary>
    /// SCRIPT_EVEN_MAX is 3, one past the last named value 2, so an array sized by it has exactly
    /// one slot per code.
    /// </summary>
    public const sbyte SCRIPT_EVEN_SHANDONG = 0; /// 闪斋
    public const sbyte SCRIPT_EVEN_BOX      = 1; /// 一键整理
    public const sbyte SCRIPT_EVEN_JIGUAN   = 2; /// 机关兽自动修打
    public const sbyte SCRIPT_EVEN_MAX      = 3;

    /// <summary>
    /// EVEN_PETITEM_ values run 0 to 6, with 0 as the default of a zeroed field.
    /// </summary>
    public const sbyte EVEN_PETITEM_BACK   = 0;//< 扔垃圾
    public const sbyte EVEN_PETITEM_SHENSHANG = 1;

    public const sbyte EVEN_PETITEM_USE    = 2;//< 使用
    public const sbyte EVEN_PETITEM_DROP   = 3;
    public const sbyte EVEN_PETITEM_BUY    = 4;
    public const sbyte EVEN_PETITEM_SELL   = 5;
    public const sbyte EVEN_PETITEM_JOIN   = 6;

    /// <summary>
    /// FRIEND_CMD_ codes run 1 to 15 and then become sparse: 21, 27, 29, 30 to 32, 35, 36, 39 and
    /// 40, with the numbering continuing under other names from 41 up to 64.
    /// </summary>
    public const sbyte FRIEND_CMD_UPLINE    = 1;        //< 准备上线（角色进入游戏场景时的第一个动作）
    public const sbyte FRIEND_CMD_ALLINFO   = 2;        //< 返回全部记录（角色进入游戏场景时的第二个动作）
    public const sbyte FRIEND_CMD_OUTLINE   = 3;        //< 离线
    public const sbyte FRIEND_CMD_SAY       = 4;        //< 玩家聊天

    public const sbyte FRIEND_CMD_QINGQIU   = 5;        //< 请求添加
    public const sbyte FRIEND_CMD_LIUYAN    = 6;        //< 请求时候的留言
    public const sbyte FRIEND_CMD_ALLOW     = 7;        //< 同意被请求者加
    public const sbyte FRIEND_CMD_REFUSE    = 8;        //< 请求加失败了

    public const sbyte FRIEND_CMD_ADD_STATE = 9;        //< 增加状态
    public const sbyte FRIEND_CMD_DEL_STATE = 10;        //< 删除状态
    public const sbyte FRIEND_CMD_DELETE    = 11;        //< 删除记录
    public const sbyte FRIEND_CMD_SCENE_STATE    = 12;        //< 场景状态
    public const sbyte FRIEND_CMD_NO_PLAYER      = 13;        //< 此玩家不存在
    public const sbyte FRIEND_CMD_UPDATE_HEART   = 14;        //< 更新亲密度
    public const sbyte FRIEND_CMD_UPSTATE        = 15;        //< 心情发生变化

    ///角色等级  15   begin
    public const sbyte FRIEND_CMD_LEVEL_UP = 21;        /// 好友等级提升
    ///角色等级   end
    
    public const sbyte FRIEND_CMD_TARNO_FRIEND      = 27;        //< 玩家对方未认你为师

    public const sbyte FRIEND_CMD_ADDCHOUREN        = 29;        //< 添加玩家仇人

    /// <summary>
    /// These two nested sub-codes are 1 and 2, the same values as FRIEND_CMD_UPLINE and
    /// FRIEND_CMD_ALLINFO, so they are told apart by context and not by value.
    /// </summary>
    public const sbyte FRIEND_CMD_ADDCHOUREN_ADD    = 1;        //< 添加玩家仇人消息内容
    public const sbyte FRIEND_CMD_ADDCHOUREN_DELETE = 2;        //< 删除玩家仇人消息内容

    public const sbyte FRIEND_CMD_UPEADELEVEL = 30;        //< 送徒弟时更新等级

    public const sbyte FRIEND_CMD_ADDBLACK    = 31;        //< 添加到黑名单消息
    public const sbyte FRIEND_CMD_LOOK_INFO   = 32;
    public const sbyte FRIEND_CMD_ADD_HEART_RES    = 35;        //< 给赠送亲密度的玩家返回消息
    public const sbyte FRIEND_CMD_ADD_HEART_HAVE = 36;        //< 赠送亲密度的玩家已存在
    public const sbyte FRIEND_CMD_ADD_HEART_SERVER = 39;        //< 赠送亲密度的消息来自服务器
    public const sbyte FRIEND_CMD_RESET_TILI    = 40;        //更新重置体力
    public const sbyte FRINED_CMD_UPDATE_LINE   =41;        //更新线路信息
    public const sbyte FRINED_CMD_ADD_TILI  =42;        //好友热心体力
    public const sbyte FRINED_CMD_ADD_TILI_BEI  =43;        //给体力热心好友传热心点
    public const sbyte FRINED_CMD_GET_TILI  =44;        //领取好友热心传的体力

    public const sbyte FRIEND_GOTO_QUERY  = 45;// //给结婚好友传送询问
    public const sbyte FRIEND_GOTO  = 46;       //给结婚好友传送消息返回
    public const sbyte FRIEND_GOTO_ERROR  = 47;// //给结婚好友传送错误原因返回

    public const sbyte FRIEND_SUMMER = 48;       //给结婚好友召唤结婚消息返回开始
    public const sbyte FRIEND_SUMMER_REQ = 49;       //给结婚好友召唤结婚消息返回请求
    public const sbyte FRIEND_SUMMER_ERROR  = 50;// //给结婚好友召唤结婚错误原因返回
    public const sbyte FRIEND_SUMMER_REFUSE  = 51;// //给结婚好友召唤被拒绝
    public const sbyte FRIEND_SUMMERGOTO  = 52;// //给结婚好友开始召唤
    public const sbyte FRIEND_SUMMERGOTO_QUERY  = 53;// 询问是否召唤
    public const sbyte FRIEND_CMD_MAX   =55;        //定义最大值

    public const sbyte FRIEND_CMD_NO_PHYLE = 56; /// 加好友失败

    public const sbyte FRIEND_CMD_SHIELD = 57;

    public const sbyte FRIEND_INVITE_BIGBOSS= 58; //邀请大闹分包
    public const sbyte FRIEND_INVITE_BIGBOSS_AGREEN= 59; //邀请大闹同意
    public const sbyte FRIEND_INVITE_BIGBOSS_REFUSE= 60; //邀请大闹拒绝

    public const sbyte FRIEND_SELECT_FRIEND_LIST= 62; /// 选择好友列表
    public const sbyte FRIEND_SELECT_FRIEND= 63;
        
    public const sbyte FRIEND_ZHU_ZHAN_FRIEND= 64; //添加助阵好友

    ////////////////////////////////////定义婚姻状态
    public const sbyte MARRY_STATE_NULL          = 0;        //没结婚
    public const sbyte MARRY_STATE_MAN_OK        = 1;        //男方提出
    public const sbyte MARRY_STATE_WOMAN_OK      = 2;        //女方提出
    public const sbyte MARRY_STATE_ZHUNBEI_OK    = 3;        //准备结婚
    public const sbyte MARRY_STATE_OTHER_2       = 4;        //婚后
    public const sbyte MARRY_STATE_OTHER_3       = 5;        //仪式
    public const sbyte MARRY_STATE_OTHER_4       = 6;        //仪式

    public const sbyte FRIEND_ZHUFU_MAX_ROLE     = 50;//允许向多少人发送结婚祝福好友

    /// <summary>
    /// Result codes start at 0 with JOY_SYSTEM_COMBIN_ERROR, so a zeroed result reads as a failed
    /// check; the named results continue at 10 and run to 48 with only 32 unnamed.
    /// </summary>
    public const sbyte JOY_SYSTEM_COMBIN_ERROR = 0;         /// 检查失败
    public const sbyte JOY_SYSTEM_COMBIN_SUCCESS = 1;        /// 成功
    public const sbyte JOY_SYSTEM_COMBIN_FAIL = 2;      /// 失败
    public const sbyte JOY_QIANRU_OK = 10; /// 强行替换属性成功
    public const sbyte JOY_QIANRU_FAIL = 11; /// 强行替换属性失败
    public const sbyte JOY_LIANYAO_OK = 12; /// 炼药
    public const sbyte JOY_LIANYAO_FAIL = 13;
    public const sbyte JOY_JINJIE_OK = 14;
    public const sbyte JOY_JINJIE_FAIL = 15;
    public const sbyte JOY_NEWJOIN_OK = 16;
    public const sbyte JOY_NEWJOIN_FAIL = 17;
    public const sbyte JOY_DIAOLUO_BAOHU_ITEM = 18;
    public const sbyte JOY_ITEMZIZHI_OK = 19;
    public const sbyte JOY_ITEMZIZHI_FAIL = 20;
    public const sbyte JOY_XISHOU_FAIL = 21;
    public const sbyte JOY_ADDBLOCK_OK = 22;
    public const sbyte JOY_ADDBLOCK_FAIL = 23;
    public const sbyte JOY_PET_ZIZI_OK = 24;
    public const sbyte JOY_XISHOU_OK = 25;
    public const sbyte JOY_DUIZA_OK = 26;
    public const sbyte JOY_DUIZA_FAIL = 27;
    public const sbyte JOY_XISHOU_UP5 = 28;
	
	public const sbyte JOY_MINGKE_OK  = 29;
	public const sbyte JOY_JIAGONG_OK = 30;
	public const sbyte JOY_MINGKE_NEW_OK = 31;
	
	public const sbyte JOY_WEI_PET_OK  = 33;
	public const sbyte JOY_WEI_PET_FAIL  = 34;
	public const sbyte JOY_WEI_QITA_OK  = 35;
	public const sbyte JOY_WEI_QITA_FAIL = 36;
	public const sbyte JOY_ENHANCE_EQUIP_FAIL = 37; /// 强化装备失败
	public const sbyte JOY_ENHANCE_EQUIP_OK = 38; /// 强化装备成功

	public const sbyte JOY_INHERIT_ENHANCE_OK = 39; /// 强化成功
    public const sbyte JOY_SHENGQI_LVLUP_OK = 40; //神器升级成功
    public const sbyte JOY_SHENGQI_LVLUP_FAIL = 41;
    
    public const sbyte JOY_RIDE_LVLUP_OK = 42; //pet升级成功
    public const sbyte JOY_RIDE_LVLUP_FAIL = 43;
    public const sbyte JOY_ENHANCE_ROLESOUL_FAIL = 44; //强化兽石失败
    public const sbyte JOY_ENHANCE_ROLESOUL_OK = 45; //强化兽石成功

    public const sbyte JOY_SHENGQI_LVLUP_FAIL_PUNISH = 46;

    public const sbyte JOY_ZHANSHOU_ATTR_LVLUP_FAIL = 47;
    public const sbyte JOY_ZHANSHOU_ATTR_LVLUP_OK = 48; //战兽属性升级成功

    
    /// <summary>
    /// In the RESULT_UP_ set 0 is success and 1 to 12 are the other outcomes, so a zero-initialized
    /// result reads as success.
    /// </summary>
    public const int MAX_XIDONG = 5;   ///< 最多再确认的次数，换成功后清0
    public const sbyte RESULT_UP_OK 	= 0;
    public const sbyte RESULT_UP_NO_HEART 	= 1;
    public const sbyte RESULT_UP_MAX_MARRY 	= 2;
    public const sbyte RESULT_UP_MAX_XIDONG 	= 3;
    public const sbyte RESULT_UP_ERROR 	= 4;
    public const sbyte RESULT_UP_OUTLINE 	= 5;
    public const sbyte RESULT_UP_NOFRIEND 	= 6;
    public const sbyte RESULT_UP_BAISHIED 	= 7;
    public const sbyte RESULT_UP_MINLVL 	= 8;
    public const sbyte RESULT_UP_MAXLVL 	= 9;
    public const sbyte RESULT_UP_MAX 	    = 10;
    public const sbyte RESULT_UP_CHUSHI 		= 11;
    public const sbyte RESULT_MY_TIME 		= 12;
    /// <summary>
    /// These levels order as 40 &lt; 50 = 50 &lt; 60: TUDI_MAXLVL is the lowest, SHIFU_MINLVL and
    /// TUDI_CHUSHI_LVL are equal, and TUDI_AUTOCHUSHI_LVL is the highest.
    /// </summary>
    public const short SHIFU_MINLVL = 50;///< 徒弟入师等级下限
    public const short TUDI_MAXLVL = 40;
    public const short TUDI_CHUSHI_LVL = 50;
    public const short TUDI_AUTOCHUSHI_LVL = 60;

    public const short SHIFU_MIN_TITLE = 43;

    /// <summary>
    /// The stages run 0 to 3, and HEART_JIEDUAN_MAX is 4, one past the last stage.
    /// </summary>
    public const short HEART_JIEDUAN_START = 0;   ///< 第一阶段
    public const short HEART_JIEDUAN_1 = 1;   ///< 第一阶段
    public const short HEART_JIEDUAN_2 = 2;   ///< 第二阶段
    public const short HEART_JIEDUAN_3 = 3;   ///< 第三阶段
    public const short HEART_JIEDUAN_MAX = 4;   ///< 最大阶段

    /// <summary>
    /// 30000 is close to the short maximum of 32767. Adding two shorts in C# produces an int, so
    /// 30000 + 30000 = 60000 is computed correctly but has to be range-checked or clamped before it
    /// is stored back into a short.
    /// </summary>
    public const short FRIEND_MAX_HEART_NUM          = 30000; ///<增加亲密度的最大值
    public const short FRIEND_MAX_HEART_JIEDUAN      = 10; ///< 士兵发的消息用到，用来计算阶段


    public const short TASK_RAND = 800; ///< 生成宠物任务所取得随机数

    /// <summary>
    /// Apart from FRIEND_NORMAL 0, these are distinct powers of two and can be combined with OR:
    /// FRIEND_BLACK | FRIEND_PERENE is 6, and 0 means no flag is set.
    /// </summary>
    public const int FRIEND_NORMAL   = 0;     ///< 正常行商
    public const int FRIEND_NOADD   = 1;      ///< 不可添加
    public const int FRIEND_BLACK   = 2;
    public const int FRIEND_PERENE   = 4;     ///< 情侣亲属
    public const int FRIEND_ADD_TILI   = 8;
    public const int FRIEND_ZHU_ZHAN = 16;//助阵好友

    /// <summary>
    /// Three separate limits: 5 per action, at most 10 times for a partner, and at most 3 in a day.
    /// </summary>
    public const int YINGYUAN_ADDTILI       = 5; /// 鹊桥相会，热心加体力点数
    public const int YINGYUAN_ADD_TILI_NUM  = 10; /// 可以为自己的情侣添加体力的最大次数
    public const int YINGYUAN_GET_TILI_NUM  = 3;/// 一天最多可以领取体力

    /// <summary>
    /// The three wish types are 1, 2 and 4, distinct bits, so DOING | CANDO is 6 and each type can
    /// be tested with AND.
    /// </summary>
    public const sbyte YUANWAN_TYPE_MY = 1;//我的愿望
    public const sbyte YUANWAN_TYPE_DOING = 2;//选择地愿望
    public const sbyte YUANWAN_TYPE_CANDO = 4;//选择地愿望

    /// <summary>
    /// HINTSOCKET types run 0 to 3, with 0 as the default of a zeroed field.
    /// </summary>
    public const int HINTSOCKET_TYPE_NONE = 0;//不是头部
    public const int HINTSOCKET_TYPE_MONTYPE = 1;//头部 星数代表生物类型
    public const int HINTSOCKET_TYPE_STONETYPE = 2;//头部 星数代表宝石类型
	public const int HINTSOCKET_TYPE_TIMEPIC = 3;/// 头部 时间图类型

    /// <summary>
    /// Nine thresholds in steps of 100 from 0 to 800; the count matches MAX_NPC_RELATION_LEVEL 9
    /// below. The array is static but neither readonly nor const, so any code can overwrite an
    /// entry at run time and every later reader sees the new value.
    /// </summary>
    public static int[] NPC_RELATION_LEVEL_LIST = new int[]
    {0, 100, 200, 300, 400, 500, 600, 700, 800}; /// 关系数值表，用于确定npc关系等级

// CHENGMI(1)=================================
    public const sbyte CHENGMI_CLEAR        = -1;
    public const sbyte CHENGMI_NOMAL        = 0;
    public const sbyte CHENGMI_LEVEL1       = 1;
    public const sbyte CHENGMI_LEVEL2       = 2;//未满18岁没有防沉迷
#region /// 生肖珠技能

    ///生肖技能
    public const short SHENGXIAO_SKILL_BEGIN = 8050;
    public const short SHENGXIAO_SKILL_END = 8169;
#endregion

    /// 喂食主体
    public const sbyte PETFOOD_ERROE        = 1;    /// 各种错误
    public const sbyte PETFOOD_BAO          = 2;    /// 物和食物不符
    public const sbyte PETFOOD_ITEMTYPE     = 3;    /// 食物类型不符
    public const sbyte PETFOOD_ITEMNUM      = 4;    /// 物品数量不够
	public const sbyte PETFOOD_RIDEERROR    = 5;    /// 食物数组不够
    public const sbyte PETFOOD_OK           = 10;   /// 成功后生物包变化
    public const sbyte PETFOOD_ADDEXP       = 101;
    public const sbyte PETFOOD_UP           = 102;
    public const sbyte PETFOOD_UPOK         = 103;
    public const sbyte PETFOOD_EXPUP        = 105;

    public const int SKILLHINT_TYPE_SKILL = 0;
    public const int SKILLHINT_TYPE_BUFFER = 1;

    public const short EFFECT_LEVELUP = 10001;
    /// 公会系统
    /// 存储过程返回信息
    public const sbyte GUILD_EVENT_CREATE        = 1;        /// 创建行会
    public const sbyte GUILD_EVENT_SAMENAME      = 2;        /// 行会已存在
    public const sbyte GUILD_EVENT_INSERTERROR   = 3;        /// 创建出错 SP执行出错
    public const sbyte GUILD_EVENT_CREATEOK      = 4;        /// 创建成功
    public const sbyte GUILD_EVENT_UPDATE_NAME   = 5;        /// 行会改名
    public const sbyte GUILD_EVENT_MY_UP         = 6;        /// 成员查看自己的帮会信息出错
    public const sbyte GUILD_EVENT_CHENYUAN_UP   = 7;        /// 成员上线更新
    public const sbyte GUILD_EVENT_CHENYUAN_OFF  = 8;        /// 玩家的离开
    public const sbyte GUILD_EVENT_LOOK_ALLGUILD = 9;        /// 查看行会列表
    public const sbyte GUILD_LOOK_ALLGUILD       = 1;
    public const sbyte GUILD_LOOK_PHYLEGUILD     = 2;
    public const sbyte GUILD_EVENT_REQUEST_ADD   = 10;       /// 申请
    public const sbyte GUILD_EVENT_REQUEST_ALLOW = 11;       /// 玩家申请加入行会
    public const sbyte GUILD_EVENT_REQUEST_REFUSE = 12;       /// 玩家申请加入行会
    public const sbyte GUILD_EVENT_LOOK_REQUEST = 13;       /// 玩家申请加入行会
    public const sbyte GUILD_EVENT_LOOK_MYGUILD = 14;       /// 查看自己的公会信息
    public const sbyte GUILD_EVENT_ZHIWEI_BUZU = 15;        /// 职位不足
    public const sbyte GUILD_EVENT_JIANZHU_BUZU = 16;        /// 公会建筑及物资不足
    public const sbyte GUILD_EVENT_HAVE_GUILD = 17;        /// 公会存在
    public const sbyte GUILD_EVENT_HAVE_ROLE = 18;        /// 角色存在
    public const sbyte GUILD_EVENT_ADD_ROLE = 19;
    public const sbyte GUILD_EVENT_DEL_ROLE = 20;
    public const sbyte GUILD_EVENT_MY_ADD = 21;        /// 玩家想加入公会 状态为请求  
    public const sbyte GUILD_EVENT_UPDATE_LINE = 22;        /// 工会成员线路信息更新
    public const sbyte GUILD_EVENT_KAICHU = 23;        
    //行会成员贡献点可能会变动，这样我们也设计一个标记专门来管更新
    public const sbyte GUILD_EVENT_LOOK_HUIYUAN= 24;        /// 查看公会消耗的物品
    /// <summary>
    /// The two GUILD_SUBEVENT_ values 1 and 2 are a nested set under GUILD_EVENT_LOOK_HUIYUAN and
    /// reuse the smallest numbers.
    /// </summary>
    public const sbyte GUILD_SUBEVENT_LOOK_HUIYUAN_JIUGUAN = 1; /// 查看公会消耗的物品 酒馆物品 
    public const sbyte GUILD_SUBEVENT_LOOK_HUIYUAN_G= 2;        /// 查看公会消耗的物品 贡献点

    public const sbyte GUILD_EVENT_UPDATE_WEIZHI = 25;        /// 行会位置更新

    public const sbyte GUILD_EVENT_WEIZHI_MAN = 26;    ///未开放
    public const sbyte GUILD_EVENT_TUICHU = 27;        /// 查看经营记录
    public const sbyte GUILD_EVENT_UPDATE_XUANYAN = 28;      /// 玩家改变行会宣言
    public const sbyte GUILD_EVENT_LEVEL_BUZU = 29;
    public const sbyte GUILD_EVENT_LEVELUP = 30;
    public const sbyte GUILD_EVENT_ADD_RES = 31;
    public const sbyte GUILD_EVENT_ADD_ITEM = 32;        /// 添加公会物资
    public const sbyte GUILD_EVENT_LOOK_TUANZHANTOP5 = 33; /// 查看首日讨伐5
    
    public const sbyte GUILD_EVENT_ADD_MONEY_CLIENT = 34; /// 添加钱

    public const sbyte GUILD_EVENT_ADD_EXP = 35; /// 添加经验
    
    public const sbyte GUILD_EVENT_MAP_CREATE = 36; /// 创建据点
    public const sbyte GUILD_EVENT_INTOGUILD = 37; /// 新人加入行会，会进到行会频道

    public const sbyte GUILD_EVENT_GUILD_RANK = 38; /// 查看公会对战排行榜
    public const sbyte GUILD_EVENT_COUNTDAY = 39; /// 查看十大班家对战信息
    public const sbyte GUILD_EVENT_JIESAN = 40;/// 解散工会
    
    /// 雇佣兵
    public const sbyte GUILD_EVENT_OPEN_MECENARY = 41; /// 建筑完成自动开启         
    public const sbyte GUILD_EVENT_ADD_MECENARY = 42; /// 雇佣公会返回创建雇佣兵结果  
    public const sbyte GUILD_EVENT_GET_MECENARY = 43; /// 获得雇佣兵注册表   
    public const sbyte GUILD_EVENT_LOOK_MECENARY = 44; /// 查看雇佣兵限制范围    
    public const sbyte GUILD_EVENT_HIRE_MECENARY = 45; /// 雇佣        
    public const sbyte GUILD_EVENT_MECENARY_FIGHT = 46; /// 公会向雇佣兵发出战斗请求和返回结果
    
    public const sbyte ERROR_HUAN_ITEM_NOITEM = 1; //缺少物品
    public const sbyte ERROR_HUAN_ITEM_NORES = 2; //缺少物资


    /// <summary>
    /// RS_GUILD_EVENT_JUDIAN_OK is 0, so a zeroed result reads as success and 1 to 5 are the other
    /// outcomes.
    /// </summary>
    public const sbyte RS_GUILD_EVENT_JUDIAN_OK = 0; ////据点寻路成功
    public const sbyte RS_GUILD_EVENT_MAP_CREATE_HAVE = 1; ////通知创建行会据点
    public const sbyte RS_GUILD_EVENT_JUDIAN_HAVE = 2; ////通知公会已经拥有据点
    public const sbyte RS_GUILD_EVENT_JUDIAN_PHYLE = 3; ////寻路失败，种族不同
    public const sbyte RS_GUILD_EVENT_JUDIAN_ROUND = 4; ////寻路失败，门窗被占
    public const sbyte RS_GUILD_EVENT_JUDIAN_LINE= 5; ////寻路失败，行会据点所在线不同

    public const sbyte GUILD_EVENT_FIGHT_RESULT = 47; ////添加公会向公会宣战返回结果
    public const sbyte GUILD_EVENT_FIGHT = 48; ////添加公会向公会宣战
    public const sbyte GUILD_EVENT_FIGHT_TARINFO = 49;
    public const sbyte GUILD_EVENT_FIGHT_START = 50; ///添加公会向公会开始战
    public const sbyte GUILD_EVENT_ENEMY_ID = 51; ///通知公会入侵
    public const sbyte GUILD_EVENT_FIGHT_END = 52; ///结束公会公会战
    public const sbyte GUILD_EVENT_FIGHT_GONGINFO = 53; ////通知我要攻城
    public const sbyte GUILD_EVENT_FIGHT_FANGINFO = 54; ////通知我要守城
	public const sbyte GUILD_EVENT_FIGHT_INFO = 55;
	public const sbyte GUILD_EVENT_WIN_TO_MAP = 56; ////战斗胜利时维挡通知公会
    public const sbyte GUILD_EVENT_FIGHT_LIST = 57; ////公会战返回结果

    public const sbyte GUILD_EVENT_FIGHT_ENDINFO  = 49;  ////结束公会公会战
    public const sbyte GUILD_EVENT_XUANZHAN       = 58;  ////约战得出结果
    public const sbyte GUILD_EVEN_UPDATE_JZ       = 59;  ////更新据点存盘信息
    public const sbyte GUILD_EVEN_STOPFIGHT       = 60;  ////维挡公会战
    public const sbyte GUILD_EVENT_FIGHT_TEAMSTART= 61;  ///收到开始公会战
    public const sbyte GUILD_EVENT_FIGHT_WIN      = 62;

    
    public const sbyte GUILD_EVENT_HUAN_HUIZHANG	= 63;	/// 改变公会会长
    
    public const sbyte GUILD_EVENT_YAOQING_ADD		= 64;	/// 增加公会邀请
    
    public const sbyte GUILD_EVENT_YAOQING_ALLOW		= 65;	/// 允许公会邀请
    
    public const sbyte GUILD_EVENT_YAOQING_REFUSE		= 66;	/// 拒绝公会邀请
    
    public const sbyte GUILD_EVENT_NO_LINE				= 67;	/// 玩家不在线
    
    public const sbyte GUILD_EVENT_YAOQING_ADDBYNAME    = 68;	/// 增加公会邀请
    
    public const sbyte GUILD_EVENT_YAOQING_LOOK	=  69;	/// 查看邀请信息
    
    public const sbyte GUILD_EVENT_YAOQING_LOOKBYNAME = 70;	 /// 以角色名字查看邀请
    
    public const sbyte GUILD_EVENT_NO_ROLE = 71;	 /// 角色不存在

    public const sbyte GUILD_EVENT_RAND_ROLE = 72;
	
	public const sbyte GUILD_EVENT_WEEKTASK_START = 73;
	
	public const sbyte GUILD_EVENT_WEEKTASK_DO = 74;
	
	public const sbyte GUILD_EVENT_LOOK_WEEKTASK = 75;
	
	public const sbyte GUILD_EVENT_WEEKTASK_CANCLE = 76;
	
	public const sbyte GUILD_EVENT_HUAN_TITLE = 77;
	
    public const sbyte GUILD_EVENT_NO_PENGDUI = 78;	 /// 取消公会战

    public const sbyte GUILD_EVENT_ERROR = 79;  /// 没有错误 用来做默认值

    public const sbyte GUILD_EVENT_FIGHT_FENGPEI_OK = 80;  /// 战斗分队表已经写完成

    public const sbyte GUILD_EVENT_DAYTASK_INFO= 81;  /// 公会每日任务信息


    public const sbyte GUILD_EVENT_ADD_GONGGAO = 83; 

    public const sbyte GUILD_EVENT_ZHIWEI_NUM= 84; //据点人数

    public const sbyte GUILD_EVENT_LOOK_GUILD_PAIHANG= 85; 

    public const sbyte GUILD_EVENT_LOOK_BY_LEVEL= 86; 

    public const sbyte GUILD_EVENT_LOOK_BY_ZHANJI= 87; 
    public const sbyte GUILD_EVENT_LOOK_BY_RENSHU= 88; 
    public const sbyte GUILD_EVENT_LOOK_NO_MONEY= 89; 
   

    public const sbyte GUILD_EVENT_LVLUP_ONLINE= 90; 

    public const sbyte GUILD_EVENT_MOBAI= 91; 
    public const sbyte GUILD_EVENT_GET_MOBAI= 92; 
	
	public const sbyte GUILD_EVENT_YANJIU_SKILL_UP= 92; /// 研究技能升级
	public const sbyte GUILD_EVENT_BUILD_TIME= 93; /// 建筑剩余时间
	public const sbyte GUILD_EVENT_FANG_TUOJI= 94;
	public const sbyte GUILD_EVENT_KONGZHI_XIN= 95; /// 空心塔
	public const sbyte GUILD_EVENT_KONGZHI_END= 96; /// 空心塔
	public const sbyte GUILD_EVENT_UPTIME_SKILL= 97; /// 更新公会战召唤技能结束时间
	
	/// <summary>
	/// This nested result set uses 0 for OK and 1 to 4 for the other outcomes, numbers that also
	/// belong to the first GUILD_EVENT_ codes.
	/// </summary>
	public const sbyte GUILD_EVENT_KONGZHI_OK= 0; /// 空心塔
	public const sbyte GUILD_EVENT_KONGZHI_HAVE= 1; /// 空心塔
	public const sbyte GUILD_EVENT_KONGZHI_NOSTATE= 2; /// 空心塔
	public const sbyte GUILD_EVENT_KONGZHI_MY_NOSTATE = 3; /// 空心塔
	public const sbyte GUILD_EVENT_KONGZHI_NO_ENEMY= 4; /// 空心塔

    public const sbyte GUILD_JZ_BUILDIND = 98; /// 据点升级
    public const sbyte GUILD_EVENT_NOTIME = 99; //时间不到不能退出
    public const sbyte GUILD_EVENT_CLIENT_SCRIPT = 100; //脚本通知游戏服务器让客户端运行脚本
    public const sbyte GUILD_EVENT_CLIENT_MESSAGE = 111; /// 公会信息广播
    public const sbyte GUILD_LOOK_EVEN = 102;        //公会的非战斗操作需要返回信息
    public const sbyte GUILD_YB_GET = 103;        //公会领取元宝
    public const sbyte GUILD_NONGMING_ZHAOMU = 104;        //农民招募信息


    public const sbyte GUILD_EVENT_NONGMIN_ERROR_ONE= 50; //已经存在农民 

    public const sbyte GUILD_EVENT_NONGMIN_ERROR_LVL = 51;//等级不够
    public const sbyte GUILD_EVENT_NONGMIN_ERROR_ENOUGH= 3;        //农民数量不足
    public const sbyte GUILD_GENJUDI_GOHOME= 105;        //据点回家操作

    public const sbyte GUILD_EVENT_CHANGENAME = 106;

    public const sbyte GUILD_EVEN_LOAD_LEN = 108;

    public const sbyte GUILD_EVEN_FLYLETTER = 109;

    public const sbyte GUILD_EVEN_HEARSAY = 110;

    public const sbyte GUILD_EVEN_ADDZIYUAN = 112;

	public const sbyte GUILD_EVENT_GUILD_NOT_PHYLE = 113; ///公会不存在种族不同加入不了其他行会

	public const sbyte GUILD_EVENT_GUILD_QIZHI = 114;
	public const sbyte GUILD_EVENT_HUODONG_BAOMING = 115; ///公会报名
	
	public const sbyte GUILD_EVENT_HUODONG_BAOMING_END = 116; ///公会报名
	
	public const sbyte GUILD_EVENT_BAOMING_ADD = 117; ///公会报名
	
	public const sbyte GUILD_EVENT_BAOMING_ADD_OK = 118; ///公会报名
	
	public const sbyte GUILD_EVENT_BAOMING_ADD_CLEAR = 119; ///公会报名
	
	public const sbyte GUILD_EVENT_HUODONG_ROLE_DEL = 120; ///会长踢人
	
	public const sbyte GUILD_EVENT_HUODONG_ROLE_DEL_ALL = 121; ///会长踢人
	
	public const sbyte GUILD_EVENT_HUODONG_LOOK = 122;
	
	public const sbyte GUILD_EVENT_HUODONG_END = 123;
	
    public const sbyte GUILD_EVENT_HUODONG_AGAIN= 124;
    
    public const sbyte GUILD_EVENT_ALL_EVENT    = 125; ///查看公会事件(除了据点不在线事件)

    /// <summary>
    /// Guild event-log types are 0, 5, 6 and 10 to 13; the other values below 13 are unnamed.
    /// </summary>
    public const sbyte GUILD_EVEN_TYPE_CREATE          = 0;        /// 创建行会
    public const sbyte GUILD_EVEN_TYPE_JZ_START     = 5;        /// 开始维持某据点
    public const sbyte GUILD_EVEN_TYPE_JZ_END     = 6;        /// 结束维持某据点
    public const sbyte GUILD_EVEN_TYPE_GUOZHAN_XUANZHAN      = 10;       /// 国战宣战攻击方
    public const sbyte GUILD_EVEN_TYPE_GUOZHAN_BEIXUANZHAN    = 11;       /// 国战被宣战
    public const sbyte GUILD_EVEN_TYPE_GUOZHAN_WIN           = 12;       /// 国战宣战方胜利
    public const sbyte GUILD_EVEN_TYPE_GUOZHAN_SHIBAI        = 13;       /// 国战宣战方失败

    /// 以下为申请公会据点相关标记
    public const sbyte FG_ERROR  = 0;        /// 没有错误
    public const sbyte FG_GONG_NOTEAM  = 1;        /// 攻击方没有组队
    public const sbyte FG_FANG_NOTEAM  = 2;        /// 防御方没有组队
    public const sbyte FG_FIGHT_OK  = 3;        /// 宣战成功
    public const sbyte FG_GONG_NOLEADER  = 4;        /// 攻击方不是对长
    public const sbyte FG_FANG_NOLEADER  = 5;        /// 防御方不是队长


    public const sbyte FG_STATE_START_FIGHT = 51;
    public const sbyte FG_STATE_FENGDUI = 52;
    public const sbyte FG_STATE_FIGHTING = 53;
    public const sbyte FG_STATE_FIGHTED = 54;

    /// 战斗起始核对
    public const sbyte XUANZHAN_OK  = 1;        /// 可以战斗
    public const sbyte XUANZHAN_MY_NOLVL  = 2;        /// 我公会等级不够
    public const sbyte XUANZHAN_TAR_NOLVL  = 3;        /// 对方公会等级不够
    public const sbyte XUANZHAN_TOO_CHALVL  = 4;        /// 等级差距太大
    public const sbyte XUANZHAN_MY_FIGHTING  = 5;        /// 我公会正在战斗
    public const sbyte XUANZHAN_TAR_FIGHTING  = 6;        /// 对方公会正在战斗
    public const sbyte XUANZHAN_MY_STOPFIGHT  = 7;        /// 我公会维持中
    public const sbyte XUANZHAN_TAR_STOPFIGHT  = 8;        /// 对方公会类型不同
    public const sbyte XUANZHAN_BEIXUANZHAN  = 9;        /// 被宣战
    public const sbyte XUANZHAN_FIGHTING  = 10;       /// 攻防战中
    public const sbyte XUANZHAN_MY_NOMAP  = 11;       /// 没有占据点
    public const sbyte XUANZHAN_TAR_NOMAP  = 12;       /// 对方没有占据点
    public const sbyte XUANZHAN_NO_MONEY  = 13;       /// 没有钱
    public const sbyte XUANZHAN_MY_NOTIME  = 14;       /// 不在宣战时间内
    public const sbyte XUANZHAN_TAR_NOTIME  = 15;       /// 对方不在宣战时间内

	////////////////////////////////////////////牡丹城相关协议
	public const sbyte GONGCHENG_MSG_GETLIST       = 20;   /// 查询显示列表
	public const sbyte GONGCHENG_MSG_ADDMONEY      = 21;   /// 追加金钱
	public const sbyte GONGCHENG_MSG_GETINVITE     = 22;   /// 查询被邀请公会
	public const sbyte GONGCHENG_MSG_INVITE        = 23;   /// 邀请
	public const sbyte GONGCHENG_MSG_OKINVITE      = 24;   /// 确认接受邀请
	public const sbyte GONGCHENG_MSG_GIVEMONEY     = 25;   /// 公会城主专用分配钱
	public const sbyte GONGCHENG_MSG_HIGHMONEY     = 26;   /// 数额超过上限
	public const sbyte GONGCHENG_MSG_NOADDMONEY    = 27;   /// 追加金钱数额为0
	public const sbyte GONGCHENG_MSG_MONEYFEW      = 28;   /// 持有的金钱不足
	public const sbyte GONGCHENG_MSG_NOGETINVITE   = 29;   /// 没有被邀请的公会
	public const sbyte GONGCHENG_MSG_DELINVITE     = 30;   /// 取消邀请

    public const sbyte GONGCHENG_MSG_JISHA         = 31;   /// 公会几杀
	
	
	public const sbyte GONGCHENG_DATA_MY           = 32;   /// 查询自己
	public const sbyte GONGCHENG_DATA_MY_NULL      = 33;   /// 查询自己没结果
	public const sbyte GONGCHENG_DATA_LIST         = 34;   /// 列表查询
	public const sbyte GONGCHENG_DATA_LIST_NULL    = 35;   /// 列表查询没结果
	public const sbyte GONGCHENG_GX_MY             = 36;   /// 消耗贡献放
	public const sbyte GONGCHENG_GX_GUILD          = 37;   /// 城主公会贡献值
	public const sbyte GONGCHENG_GX_GUILDMAX       = 38;   /// 公会贡献达到最大值
	public const sbyte GONGCHENG_GX_ALL_GUILD      = 39;   /// 帮会贡献使用
	public const sbyte GONGCHENG_MSG_NOSHANZHAI    = 40;   /// 没有道具
	public const sbyte GONGCHENG_MSG_SHANZHAI_TYPE = 41;   /// 道具不对
	public const sbyte GONGCHENG_MSG_INVITE_TAR		= 42;   /// 通知对方可以邀请宣战了
	public const sbyte GONGCHENG_MSG_INVITE_JUJUE	= 43;   /// 通知对方拒绝邀请宣战了
	public const sbyte GONGCHENG_MSG_GET_GUILD		= 44;   /// 通知获取公会名称
	
    public const int MAX_GUILD_FIGHT_TEAM_GONG = 5;
    public const int MAX_GUILD_FIGHT_TEAM_FANG = 5;

    /// <summary>
    /// Guild posts run 0 to 3 and GUILD_ZW_MAX is 4, one past the last post, so an array sized by
    /// it has one slot per post including NONE.
    /// </summary>
    public const int GUILD_ZW_NONE = 0;
    public const int GUILD_ZW_RUMEN = 1;
    public const int GUILD_ZW_JUNSHI = 2;
    public const int GUILD_ZW_HUIZHANG = 3;
    public const int GUILD_ZW_MAX = 4;

    /// <summary>
    /// Powers run 0 to 17, so an array with GUILD_POWER_MAX slots covers every named power;
    /// GUILD_POWER_OTHER_MAX is one more, 19.
    /// </summary>
    public const int GUILD_POWER_MAXNUM = 0;
    public const int GUILD_POWER_ZHAOSHOU = 1; /// 招收
    public const int GUILD_POWER_KICTOUT = 2;
    public const int GUILD_POWER_MENGADD = 3; /// 加盟
    public const int GUILD_POWER_MENGOUT = 4; /// 脱离
    public const int GUILD_POWER_JIESAN = 5; /// 解散
    public const int GUILD_POWER_JIANZHU = 6;
    public const int GUILD_POWER_KEJI = 7;
    public const int GUILD_POWER_ITEMFEN = 8;
    public const int GUILD_POWER_GONGGAO = 9; /// 公会公告
    public const int GUILD_POWER_SHEWEIZHI = 10;
    public const int GUILD_POWER_XUANZHAN = 11;
    public const int GUILD_POWER_TUIWEI = 12;
    public const int GUILD_POWER_TUOLI = 13;
    public const int GUILD_POWER_GONGXIAN = 14; /// 捐献
    public const int GUILD_POWER_CANGKU = 15;
    public const int GUILD_POWER_TASK = 16;
    public const int GUILD_POWER_YONGBING = 17; /// 雇佣战力
    public const int GUILD_POWER_MAX = 18; /// 军师有权限的条数 军师权限直接赋予权限
    public const int GUILD_POWER_OTHER_MAX = 19; /// 一般成员有权限的条数

    public const int GUILD_NAME_LENGTH = 12; /// 公会最长名字
    public const int GUILD_XUYAN_LENGTH = 64; /// 最长宣言

    public const int MAXLEN_INALL = 17;/// "1:你已经加入所有行会"这样一句话能出来的最大长度
    public const int MAXLEN_INMY = 10;/// "1:你已经加入..."这样一句能出来的长度
    public const int MAXLEN_INCONTROLER = 16;/// "1:你已经加入xxx行会"这样一句话能出来的最大长度
    public const int MAXLEN_GUILD_G = 20; /// 公会G最大值
    public const int MAXLEN_EVEN = 10;


    /// <summary>
    /// The requests take 0 to 2, the buy errors 16 to 18 and the sell error 32, so results never
    /// overlap requests.
    /// </summary>
    public const short STOCK_GUILD_UP_MARKET = 0; /// 入市    client->login
    public const short STOCK_GUILD_BUY = 1; /// 买股    client->login
    public const short STOCK_GUILD_SELL = 2; /// 出售股票 client->login
    /// 退市 login->client
    public const short STOCK_GUILD_BUY_ERROR_MONEY = 16; /// 帮会币不足
    public const short STOCK_GUILD_BUY_ERROR_NOT_EXIST = 17; /// 该股票不存在
    public const short STOCK_GUILD_BUY_ERROR_SOLD_OUT = 18; /// 该股票已经出售
    /// 退市 client->login
    public const short STOCK_GUILD_SELL_ERROR = 32; /// 出售错误
	
    /// <summary>
    /// INFOTYPE_ values run 0 to 4, with 0 as the default of a zeroed field.
    /// </summary>
    public const int INFOTYPE_MESSAGEBOX  = 0;		///直接弹出对话框
	public const int INFOTYPE_CHATSHOW	  = 1;		///在聊天框出现
	public const int INFOTYPE_SHOWBIGTIP  = 2;      ///屏幕中间出现半透明信息框(错误提示框)
    public const int INFOTYPE_SHOWALWAYS  = 3;      ///屏幕中间出现始终显示信息(不消失)
    public const int INFOTYPE_SHOWALWAYS_RICHTEXT = 4;  ///屏幕中间始终显示信息(支持rtext)

    public const int CHAT_SAY_NORMAL	   = 0;		///普通聊天
	public const int CHAT_SAY_MY		   = 1;		///自言自语
	public const int CHAT_SAY_STOP         = 2;     ///自动关闭对话框


	////////////////////////////////////////////////////////////进阶返回

	public const int JINJIE_OK        = 0;
	public const int JINJIE_ERROR     = 1;
	public const int JINJIE_NOLVL1    = 2;
	public const int JINJIE_NOLVL2    = 3;
	public const int JINJIE_NOMONEY   = 4;
	public const int JINJIE_FUHUAING  = 5;

	////////////////////////////////////////////////////////////强化返回
	public const int QIANGHUA_OK        = 0;
	public const int QIANGHUA_ERROR     = 1;
	public const int QIANGHUA_NOLVL     = 2;
	public const int QIANGHUA_NOITEM    = 3;
	public const int QIANGHUA_ITEM_NOLVL  = 4;
	public const int QIANGHUA_NOMONEY     = 5;
	
/////////////////////////////////////////////////////////////离开面板设置
    public const sbyte MARRY_START          = 1;
	
    public const sbyte APEX_RE    = 1;
    public const short GUILD_DOOR_LINE        = 0;
////////////////////////////////////////////////////////////聊天状态
	public const sbyte F_LOOK_NULL      = 0;
    public const sbyte F_LOOK_SHIZU     = 1;
    public const sbyte F_LOOK_SHIFU     = 2;
    public const sbyte F_LOOK_SHISHU    = 3;
    public const sbyte F_LOOK_TUDI      = 4;
////////////////////////////////////////////////////////////聊天人物属性
	public const sbyte CHAT_ATTR_BLINK       = 1;	///闪烁
	public const sbyte CHAT_ATTR_GM_SAY      = 2;   ///GM发言
    public const sbyte CHAT_ATTR_PHY1        = 4;   ///阵营 木马
    public const sbyte CHAT_ATTR_PHY2        = 8;   ///阵营 夏侯惇   
   
////////////////////////////////////////////////////////////图鉴状态
    public const short PET_FANGSHEN_MIN_LEVEL    = 10; /// 放生最低等级限制

#region 	宠物命令
	/// <summary>
	/// The command values run 1 to 41 without a gap across the PET_, CHONG_, RIDE_ and SERVANT_
	/// names in this region, so the next free value is 42.
	/// </summary>
	public const sbyte PET_ATTACK       = 1;  ///宠物攻击
    public const sbyte PET_FOLLOW       = 2;  ///宠物跟随
    public const sbyte PET_STOP         = 3;  ///宠物原地等待
    public const sbyte PET_SKILL        = 4;  ///宠物技能
    public const sbyte PET_DELETE       = 5;  ///宠物存档
    public const sbyte PET_CALL         = 6;  ///宠物出战
    public const sbyte PET_DEAD         = 7;  ///宠物死亡
    public const sbyte PET_CLEAR        = 8;
    public const sbyte PET_FORCE_ATTACT = 9;  ///第一个攻击动作
    public const sbyte PET_FORCE_BACK   =10;  ///第一个逃跑动作
    public const sbyte PET_WALKTO       =11;
    public const sbyte CHONG_DEAD   =12;  ///宠物死亡
	////////////////////////////////////////////人物动作协议
    public const sbyte RIDE_UP       = 13; /// 人物上下马
    public const sbyte RIDE_DOWN     = 14; /// 人物上下马
    public const sbyte RIDE_WEI=15;             /// 喂宠物
    public const sbyte RIDE_LEVELUP  = 16;
    public const sbyte RIDE_JIANDING = 17;
    public const sbyte RIDE_LEARNSKILL = 18;
    public const sbyte RIDE_ERASESKILL = 19;

   public const sbyte CHONG_CATCH   =20;
   public const sbyte CHONG_ENHANCE = 21;
   public const sbyte CHONG_SHOUMING= 22;        /// 设置宠物守命
   public const sbyte CHONG_RESETPOINT= 23;
   public const sbyte CHONG_RELIVE= 24;        /// 宠物复活
   public const sbyte RIDE_RESETZIZI= 25;        /// 宠物点资质洗掉
   public const sbyte RIDE_GETBREEDCHONG= 26;        /// 得到可以繁殖的宠物
   public const sbyte CHONG_BREEDSELF= 27;        /// 宠物繁育
   public const sbyte CHONG_LOCK= 28;
   public const sbyte CHONG_FULLQINGXU= 29;        /// 宠物满情绪
   
   public const sbyte SERVANT_CHANGE= 30;        /// 更换前侍
   public const sbyte SERVANT_LEARNSKILL= 31;        ///前侍学习技能
   public const sbyte SERVANT_ADD = 32;				///使用随机数修炼
   public const sbyte SERVANT_CHANGE_BORN = 33;		///点选前侍进行转生
   public const sbyte SERVANT_ADD_ZHEN = 34;		///添加前侍阵法
   public const sbyte SERVANT_ADD_SOUL = 35;		///前侍战山海幽冥
   public const sbyte SERVANT_ADD_QUALITY = 36;		///前侍品质提升
   public const sbyte SERVANT_REMOVE = 37;
   public const sbyte SERVANT_QUIT_ZHEN = 38;
   public const sbyte SERVANT_DECOMPOSE = 39;
   public const sbyte SERVANT_GET_FREE_TILI = 40;		///前侍免费提取一次
   public const sbyte SERVANT_ADD_STAR = 41;		///前侍升星
#endregion
//////////////////////////////////////////////////////国战与攻城战
   public const sbyte CITY_EVEN_ADD_FAVORABILITY = 95; /// 攻击据点增加据点等级
   public const sbyte CITY_EVEN_UP_WARLEVEL = 96; /// 攻击据点

    /// 源证系统
   public const sbyte CSL_2E_YUANZHENG_BOX= 97;     /// 源证星级霸魂
   public const sbyte CITY_EVEN_SINGLE_END = 98; /// 清楼结束
   public const sbyte CITY_EVEN_SINGLE_FAST = 99;
   public const sbyte CITY_EVEN_RESET_LOU= 100;     /// 重置
   public const sbyte CSL_2E_YUANZHENG_INFO = 101;   /// 源证星级霸魂
   public const sbyte CSL_2E_YUANZHENG_RESET = 102; /// 源证系统重置霸魂
   public const sbyte CSL_2E_YUANZHENG_BEGIN = 103;
   public const sbyte CSL_2E_YUANZHENG_END= 104;
    
    /// 秘境系统
   public const sbyte CSL_2E_MIJING_INFO= 105;        /// 秘境牌子的相关信息
   public const sbyte CSL_2E_EVEN_MIJING = 106;        /// 处理秘境消息包

   public const sbyte CSL_2E_SHILIAN_END= 107; 

   public const sbyte CSL_2E_XINYAN_SUPPORT= 108; 
   public const sbyte CSL_2E_XINYAN_HUANXIA= 109; 
   public const sbyte CSL_2E_XINYAN_YAOQING= 110; 
   public const sbyte CSL_2E_XINYAN_YAOQING_ANSWER= 111; 
   public const sbyte CSL_2E_XINYAN_LOOKCHENYUAN= 112; 

   public const sbyte CSL_2E_COURATE_RESTART= 113; /// 重新加载物品包

   public const sbyte CSL_2E_YUANZHENG_BOX_JIANG= 114; /// 源证霸魂x0.5降低一些，阻止恶意刷宝

   public const sbyte CSL_2E_ARENA_TWOER_LOOK= 115; /// 两仪殿信息
   public const sbyte CSL_2E_ARENA_TWOER_INSTER= 116; /// 加入两仪殿

   public const sbyte CSL_2E_ARENA_TWOER_CHALLENGE= 117; /// 氏侗讨苊
   public const sbyte CSL_2E_ARENA_TWOER_CHALLENGE_UPDATE= 118; /// 氏侗讨苊
   public const sbyte CSL_2E_ARENA_TWOER_CHALLENGE_END= 119; /// 皇母刚召唤氏侗结束
   public const sbyte CSL_2E_ARENA_TWOER_CHALLENGE_END_AWARD= 120; /// 皇母刚召唤氏侗结束
   public const sbyte CSL_2E_ARENA_TWOER_UPDATE= 121; /// 更新两仪殿信息

    /// <summary>
    /// IS_PK_ values run 0 to 3, with 0 as the default of a zeroed field.
    /// </summary>
    public const int IS_PK_TRUE_NOPK			= 0;
    public const int IS_PK_KILL_PK				= 1;
    public const int IS_PK_NOKILL_PK			= 2;
    public const int IS_PK_QIECUO_PK			= 3;

    /// 秘境状态
    public const sbyte MIJING_LOOK          = 1;  /// 查看秘境信息
    public const sbyte MIJING_FIGHT_START   = 2;  /// 进入秘境战斗
    public const sbyte MIJING_FIGHT_WIN     = 3;
    public const sbyte MIJING_FIGHT_AWARD   = 4;
    public const sbyte MIJING_SAODANG      =  5;

    /// 物品合成信息
    public const int COMP_ITEM_ERROR        = 0;
    public const int COMP_ITEM_NOERROR      = 1;
    public const int COMP_ITEM_WANT         = 2;
    public const int COMP_ITEM_HIT          = 3;
    public const int COMP_ITEM_TIME         = 4;
    /// 合成消息分类
    public const sbyte NET_COMP_ITEM        = 1;
    public const sbyte NET_COMP_ITEM_BAO    = 2; /// 综合物品比较合成
    public const sbyte COMP_NET_ITEM         = 10; /// 确定效用物品
    public const sbyte COMP_ITEM_CORE        = 11; /// 合成核心内容
    public const sbyte COMP_ITEM_XISHOU      = 12; /// 洗守
    public const sbyte COMP_ITEM_FENJIE      = 13; /// 提炼
    public const sbyte COMP_ITEM_MOONBOX     = 14; /// 月光属性
    public const sbyte COMP_ITEM_MOONBOX_EQUIP = 15; /// 装备
    public const sbyte COMP_ITEM_MOONBOX_TZ   = 16; /// 通专属性属性
    public const sbyte COMP_ITEM_MINGKE   = 17; /// 命刻随机属性属性
    public const sbyte COMP_SHOW_EFFECT = 18; /// 显示合成光效
    public const sbyte COMP_ITEM_EQUIP      = 19; /// 装备合成 命刻
    public const sbyte COMP_ITEM_POT      = 20;

	////////////////////////////////////////切磋返回
	public const sbyte QIECUO_OVER_NONE    = 0;
	public const sbyte QIECUO_OVER_GIVEUP  = 1;
	public const sbyte QIECUO_OVER_TIMEOVER= 2;
    public const sbyte QIECUO_DESIRE       = 3; /// 切磋发出去消息
	public const sbyte QIECUO_DESIRE_OK    = 4; /// 切磋发出去消息
	public const sbyte QIECUO_DESIRE_NO    = 5; /// 切磋发出去消息
	public const sbyte QIECUO_STATIC_OK    = 6; /// 切磋状态对
	public const sbyte QIECUO_STATIC_HASQIECUO  = 7; /// 切磋状态对
	public const sbyte QIECUO_STATIC_DESIRE  = 8; /// 切磋状态对

    public const sbyte PK_CANCEL_LOST  = 9; /// 状态
    public const sbyte PK_DEAD_NOPK  = 10; /// 状态
    public const sbyte CHANGE_PK  = 11; /// 状态
    public const sbyte PK_ZHENGDANG  = 16; /// 状态
    public const sbyte PK_UPDATE_STATE  = 17; /// 状态

    public const sbyte QIECUO_UPDATE  = 18; /// 状态
    public const sbyte QIECUO_STATE_PK  = 19; /// 状态
	
	//npc关系值
	public const sbyte NPC_RT_UPDATE            = 1; ///< 开放脚本
	public const sbyte NPC_RT_UPDATE_ONE            = 2; ///< 修改一个人
	public const sbyte NPC_RT_ADD_POINT            = 3;
	
    /// <summary>
    /// INFO_ codes are 1, 2 and 5 to 13, then 20 to 25; 3, 4 and 14 to 19 have no name.
    /// </summary>
    public const sbyte INFO_TIANXING_USE            = 1; /// 天星INFO
    public const sbyte UPDATE_WCOPY_INFO_ALL	    = 2; /// 地图信息
    public const sbyte INFO_DOUSHI_USE	            = 5;
    public const sbyte INFO_LEARN_SKILL	            = 6;

    public const sbyte INFO_MAP_PK	                = 7; /// 地图信息
    public const sbyte INFO_MAP_PK_WIN	            = 8; /// 地图信息
    public const sbyte INFO_MAP_PK_CLEAR	        = 9; /// 地图信息

    public const sbyte INFO_XL_LVLUP                = 10;
    public const sbyte NPC_FB_INFO_UPDATE           = 11; /// 副本发送所有信息
    public const sbyte NPC_FB_INFO_UPDATE_ONE       = 12; /// 副本发送所有信息

    public const sbyte MINGJIE_NOUSE_SKILL          = 13; /// 命街T功能技能

    public const sbyte INFO_VIP_FEIXIN              = 20; /// 飞信上线
    public const sbyte INFO_VIP_FEIXIN2             = 21; /// 飞信上线
    public const sbyte INFO_DELETE_SKILL_ALL        = 22;
    
    public const sbyte INFO_WORLD_BOSS_DPS_RANK     = 23; ///世界boss的伤害排行
    public const sbyte INFO_WORLD_BOSS_MY_DPS         = 24; ///自己本人的排名
    public const sbyte INFO_WORLD_BOSS_DPS_AWARD     = 25; /// 更新世界BOSS伤害评比奖励

    /// 切磋
    public const long QIECUO_TIEM_STARTTIEM   = 5000;
    public const long QIECUO_TIME_ENDTIME     = 30000;
    public const long QIECUO_TIME_AUTOTIEM    = 20000;
    
    ///切磋等级差
    public const short QIECUO_LEVLE_CHA = 15;
    /// 玩家交易消息分类
    public const sbyte PUBLICSELL_ADD_ITEM              = 1; /// 申请摆摊
    public const sbyte PUBLICSELL_SELECT_ITEM           = 2; /// 查看别人货物
    public const sbyte PUBLICSELL_SELECT_ITEM_NAME      = 3; /// 查找玩家名字
    public const sbyte PUBLICSELL_SELECT_MY_SELL_ITEM   = 4; /// 查看我摆摊的货物
    public const sbyte PUBLICSELL_SELECT_MY_GET_ITEM    = 5; /// 查看我摆摊的货物
    public const sbyte PUBLICSELL_DELETE_ITEM           = 6; /// 删除我摆摊的货物
    public const sbyte PUBLICSELL_SELECT_MY_GET_MONEY   = 7; /// 查看我的收益
    public const sbyte PUBLICSELL_DELETE_MONEY          = 8; /// 删除我的收益
    public const sbyte PUBLICSELL_BUY_ITEM              = 9; /// c2r包，玩家买我的申请
    public const sbyte PUBLICSELL_BUY_ITEM_SERVER       = 10;
    public const sbyte PUBLICSELL_UPDATE_ITEM           = 11; /// r2c包，告诉玩家估计ID买到了，请关闭界面
    public const sbyte PUBLICSELL_GET_ITEM_OK           = 12;
    public const sbyte PUBLICSELL_BUY_ITEM_OK           = 13;
    public const sbyte PUBLICSELL_ADD_ITEM_OK           = 14;
    public const sbyte PUBLICSELL_BUY_ITEM_TO_SERVER    = 15; ///玩家买我的货，向服务器发一个包，让服务器保存一下
    public const sbyte PUBLICSELL_ADD_ITEM_MAX_NUM      = 16; /// 玩家只能同时买10种货物
    public const sbyte PUBLICSELL_SET_MAX_NUM           = 17; ///玩家只能同时买10种货物
    
    public const sbyte PUBLICSELL_SELECT_ROLE_ITEM      = 18;
    
    public const sbyte PUBLICSELL_MAX_NUM               = 12; /// 最大上架物品数量
    public const sbyte PUBLICSELL_START_NUM             = 6; /// 客户端第一次提示查看玩家货物最大数

    /// <summary>
    /// MYSHOP_ codes run 1 to 24 without a gap.
    /// </summary>
    public const sbyte MYSHOP_LOOK_SHOP                 = 1;
    public const sbyte MYSHOP_LOOK_ITEM                 = 2;
    public const sbyte MYSHOP_BUY_SHOP                  = 3;
    public const sbyte MYSHOP_BUY_SHOP_OK               = 4;
    public const sbyte MYSHOP_BUY_SHOP_NO               = 5;
    public const sbyte MYSHOP_LOOK_MY_SHOP              = 6;
    public const sbyte MYSHOP_LOOK_MY_SHOP_NO           = 7;
    public const sbyte MYSHOP_ADD_ITEM                  = 8;
    public const sbyte MYSHOP_ADD_ITEM_OK               = 9;
    public const sbyte MYSHOP_ADD_ITEM_NO               = 10;
    public const sbyte MYSHOP_GET_ITEM_OR_MOENY         = 11;
    public const sbyte MYSHOP_GET_ITEM_OR_MOENY_OK      = 12;
    public const sbyte MYSHOP_GET_ITEM_OR_MOENY_NO      = 13;
    public const sbyte MYSHOP_BUY_ITEM                  = 14;
    public const sbyte MYSHOP_BUY_ITEM_OK               = 15;
    public const sbyte MYSHOP_BUY_ITEM_NO               = 16;
    public const sbyte MYSHOP_BUY_ITEM_NOITEM           = 17;
    public const sbyte MYSHOP_LOOK_TMP_SHOP             = 18;
    public const sbyte MYSHOP_GET_TMP_ITEM              = 19;
    public const sbyte MYSHOP_GET_TMP_ITEM_ITEM         = 20;
    public const sbyte MYSHOP_GET_TMP_ITEM_MONEY        = 21;
    public const sbyte MYSHOP_GET_TMP_ITEM_OK           = 22;
    public const sbyte MYSHOP_GET_TMP_ITEM_NO           = 23;
	public const sbyte MYSHOP_UPDATE_SHOP_NAME  		= 24;
	
	public const int PHYLE_BASE_SHENGGUANG  = 0;
	public const int PHYLE_BASE_RONGYAO		= 1;

    /// <summary>
    /// Plant codes run 1 to 11 and 15 to 17; 12 to 14 are unnamed.
    /// </summary>
    public const sbyte UPDATE_PLANT             = 1; ///定时更新种子信息
    public const sbyte GROW_PLANT               = 2; ///浇水
    public const sbyte DELETE_PLANT             = 3; ///删除植物
    public const sbyte UPDATE_ALL_PLANT         = 4; ///客户端登录时 刷新所有植物信息
    public const sbyte GAIN_PLANT               = 5; ///收获植物
    public const sbyte UPDATE_GROW_RT           = 6; ///浇水完毕更新信息
    public const sbyte UPDATE_GAIN_RT           = 7; ///摘取完毕更新信息
    public const sbyte TELL_HOST_INFO           = 8; ///通知种植者种子信息(被偷时)
    public const sbyte PLANT_REACH_RIPE         = 9; ///植物成熟
    public const sbyte PLANT_BE_STOLE           = 10; ///种子被偷
    public const sbyte PLANT_ACTIVE             = 11; ///植物激活
    public const sbyte UPDATE_PLANT_LEVEL_UP    = 15; ///植物升级
    public const sbyte UPDATE_PLANT_REACH_RIPE  = 16;
    public const sbyte UPDATE_PLANT_STOLE       = 17;

    /// 小游戏
    public const sbyte SMALLGAME_FUWEN_SHENQING     = 1;	/// 申请
    public const sbyte SMALLGAME_FUWEN_SELF_PLAYING = 2; /// 自己正在游戏中
    public const sbyte SMALLGAME_FUWEN_OTHER_PLAYING= 3; ///对方正在游戏中
    public const sbyte SMALLGAME_FUWEN_SHENQING_OK		= 4; ///同意申请
    public const sbyte SMALLGAME_FUWEN_SHENQING_NO		= 5; ///拒绝申请
    public const sbyte SMALLGAME_FUWEN_PREPARE			= 6; ///游戏准备
    public const sbyte SMALLGAME_FUWEN_ONE_PREPARE_OK = 7; ///自己已准备好	
    public const sbyte SMALLGAME_FUWEN_PREPARE_OK		= 8; ///双方都准备好
    public const sbyte SMALLGAME_FUWEN_CANCEL			= 9; ///游戏取消
    public const sbyte SMALLGAME_FUWEN_GAME_START		= 10; ///游戏开始
    public const sbyte SMALLGAME_FUWEN_GAME_INIT		= 11; ///游戏开始初始化，或数据传输
    public const sbyte SMALLGAME_FUWEN_PLAY			= 12; ///游戏中
    public const sbyte SMALLGAME_FUWEN_DESTROY			= 13; ///层灭
    public const sbyte SMALLGAME_FUWEN_REPAIR			= 14; ///修复列
    public const sbyte SMALLGAME_FUWEN_EXCHANGE			= 15; ///符交封购用	,游戏中
    public const sbyte SMALLGAME_FUWEN_EXCHANGE_FAIL	= 16; ///符交封购用但失败
    public const sbyte SMALLGAME_FUWEN_USE_SKILL		= 17; ///使用符文技能
    public const sbyte SMALLGAME_FUWEN_USE_CYCLE_SKILL  = 18; ///符文技能周期更新
    public const sbyte SMALLGAME_FUWEN_TIME_OVER		= 19; ///超时，超时的玩家结束 c2l c2r l2c r2c
    public const sbyte SMALLGAME_FUWEN_DELETE_CYCLE_SKILL  = 20; ///符文技能周期：清除一种技能
    public const sbyte SMALLGAME_FUWEN_OTHER_NO_ONLINE		= 21; 
    public const sbyte SMALLGAME_FUWEN_CLOSE_WENDOUSKILL_WIN	= 22;
    public const sbyte SMALLGAME_FUWEN_GAME_OVER			= 23; /// 游戏结束
    public const sbyte SMALLGAME_FUWEN_QIANG_XING_GAME_OVER			= 24; /// 游戏强行结束
    public const sbyte SMALLGAME_SERVER_OUT					= 28; /// 服务器不允许此操作
    public const sbyte SMALLGAME_NO_ONLINE					= 29; /// 要约战的对象不在线

    public const sbyte SMALLGAME_FUWEN_CAN_FA_QI			= 30; /// 可以放弃
    public const sbyte SMALLGAME_FUWEN_FA_QI				= 31; /// 请求放弃游戏
    public const sbyte SMALLGAME_FUWEN_TIAO_ZHAN			= 32; /// 连线获胜界面
    public const sbyte SMALLGAME_FUWEN_GAME_OVER_FOR_ROUND	= 33; /// 游戏回合结束
    public const sbyte SMALLGAME_FUWEN_ROUND				= 34; /// 游戏连线次数
    public const sbyte SMALLGAME_FUWEN_RENSHU				= 35; /// 有CLOSE界面请求
    public const sbyte SMALLGAME_FUWEN_CLEAN_SERVER			= 36;
    public const sbyte SMALLGAME_FUWEN_IS_PLAYING			= 37;
    public const sbyte SMALLGAME_FUWEN_PLAYING				= 38;


    public const sbyte SMALLGAME_FUWEN_TUOJI				= 77;/// 托寄
	
    public const sbyte SMALLGAMECHAT_CMD_CHAT				= 0;
	
	
	/// 小游戏--宝宝王野
	public const sbyte SMALLGAME_BBWY_LOGIN					= 1;/// 请求登录
	/// <summary>
	/// BBWY codes run 1 to 7 without a gap.
	/// </summary>
	public const sbyte SMALLGAME_BBWY_LOGIN_OK				= 2;/// 同意登录
	public const sbyte SMALLGAME_BBWY_SELETE_ONE			= 3;/// 选择范围
	public const sbyte SMALLGAME_BBWY_OVER					= 4;/// 游戏结束
	public const sbyte SMALLGAME_BBWY_EXIT					= 5;/// 提出游戏
	public const sbyte SMALLGAME_BBWY_LIPING				= 6;/// 领取礼品
	public const sbyte SMALLGAME_BBWY_TIME					= 7;/// 更新时间 （客户端用
	
	
	public const sbyte NPC_EVEN_SKILL = 1;/// 技能
	public const sbyte NPC_EVEN_SAY = 2;/// 说话方向
	
	/// <summary>
	/// SHOW_OTHER_EVEN_ codes run 1 to 11 without a gap, separate from the two NPC_EVEN_ values
	/// above.
	/// </summary>
	public const sbyte SHOW_OTHER_EVEN_SET = 1;
	public const sbyte SHOW_OTHER_EVEN_CLEAR = 2;
	public const sbyte SHOW_OTHER_EVEN_ATTACK_TOW = 3;/// 远程普通攻击的准备和攻击
	public const sbyte SHOW_OTHER_EVEN_ATTACK_TOW_TELPORT = 4;/// XY不动清除轨迹
	public const sbyte SHOW_OTHER_EVEN_HAVE_TIANXING = 5;/// 别人的天星
	public const sbyte SHOW_OTHER_EVEN_FU_SHEN	= 6;
	public const sbyte SHOW_OTHER_EVEN_CANXIANG		= 7;
	public const sbyte SHOW_OTHER_EVEN_JI_TUI			= 8;
	public const sbyte SHOW_OTHER_EVEN_TAO_PAO			= 9;
	public const sbyte SHOW_OTHER_EVEN_EFFECT_UP		= 10;
	public const sbyte SHOW_OTHER_EVEN_DEAD_ATTR		= 11; /// 别人的生气值

    /// 复活命令
    public const sbyte RELIVE_CMD_NULL    = 0;                 //复活取消命令
    public const sbyte RELIVE_CMD_YUANDI  = 1;                 //原地复活命令

    /// <summary>
    /// Start and end are both 1, so an inclusive loop from one to the other visits only the value
    /// 1.
    /// </summary>
    public const int GUILD_ZIYUAN_START = 1;
    public const int GUILD_ZIYUAN_END   = 1;

    public const int GUILD_PINGJIA_ITEM =22368;//使用这个物品可以评价公会
    public const int GUILD_QIZHI_NPC=1931;//Tile定义的摆公会旗子NPCID
    public const int GUILD_QIZHI_ITEM=22450;
    public const int GUILD_MIANZHAN_ITEM=1;//作为免战牌提示用

    /// Tile定义的使用这个NPC可以帮助征线
    public const int ZHENGREN_NEED_ITEM = 21765;

    /// Tile定义的仇人查看傜丏的道具
    public const int FRIEND_CHOUREN_LOOK_ITEM=22502;


    /// <summary>
    /// Each ItemInfo flag is a single bit (0x01, 0x04, 0x08, 0x10, 0x20, 0x40), so they combine
    /// with OR: Soul | State is 0x14 and is tested with AND.
    /// </summary>
    public const int ItemInfo_L2S_XianZhi = 0x00000001;
    public const int ItemInfo_L2S_Soul = 0x00000004;
    public const int ItemInfo_L2S_Cus_Equipshow = 0x00000008;
    public const int ItemInfo_L2S_State = 0x00000010;
    public const int ItemInfo_L2S_Mingke = 0x00000020;
    public const int ItemInfo_L2S_Life = 0x00000040;
    /// <summary>
    /// STORAGE_ITEM_NO is 0, so a zeroed field reads as not reclaimed; 1 is reclaimed and 2 is an
    /// error.
    /// </summary>
    public const int STORAGE_ITEM_YES = 1; ///已回收
    public const int STORAGE_ITEM_NO = 0; ///未回收
    public const int STORAGE_ITEM_ERROR = 2; ///回收物品出错
    /// <summary>
    /// MAX_NPC_RELATION_LEVEL 9 equals the length of NPC_RELATION_LEVEL_LIST; the point and var
    /// caps are both 30000.
    /// </summary>
    public const sbyte MAX_NPC_RELATION_VAR_COUNT=5; /// NPC关系值等级数组大小
    public const sbyte MAX_NPC_RELATION_LEVEL = 9;/// 最大级别值
    public const int MAX_NPC_RELATION_POINT = 30000;/// 角色对npc关系值上限
    public const int MAX_NPC_RELATION_VAR = 30000;/// 关系合理上限
	public const sbyte CONST_LIUYAN_TYPE_WORLDEDIT=1;/// 世界编辑器留言本
	public const sbyte CONST_LIUYAN_TYPE_SHENDANSHU=2;///审单书留言本
	public const sbyte CONST_LIUYAN_TYPE_MAPEDIT=3;

	/// <summary>
	/// These codes run 1 to 11 and then 50 to 53, and the DOUSHI codes below continue at 60 to 64.
	/// </summary>
	public const sbyte UPDATE_CJ_ONE = 1;// 更新单个成就点
	public const sbyte UPDATE_CJ_ALL = 2;// 取得全部成就
	public const sbyte GET_CJ_AWARD = 3;// 领取成就点奖励
	public const sbyte UPDATE_HUOYUE_ONE = 4;// 更新单个活跃任务
	public const sbyte UPDATE_HUOYUE_ALL = 5;// 取得全部活跃任务
	public const sbyte UPDATE_HUOYUE_AWARD = 6;// 领取活跃任务奖励
	public const sbyte UPDATE_HERO_HUOYUE_ALL = 7;	/// 更新英雄剑情况
	public const sbyte UPDATE_HERO_HUOYUE_ADD = 8;	///  增加掌兵次数
	public const sbyte UPDATE_HERO_HUOYUE_AWARD = 9;	///  战场奖励
	public const sbyte UPDATE_HERO_HUOYUE_ZHAOHUAN = 10;/// 取得等级符文
	public const sbyte UPDATE_ITEM_COMPOSITE = 11;      /// 更新单个物品属性
	public const sbyte GET_CJ_DAY_ITEM = 50;      /// 领取每日物品
	public const sbyte GET_COPY_CHENGHAO = 51;
	public const sbyte GET_CJ2_FANG_QI_TIP = 52;
	public const sbyte GET_CJ2_FANG_QI = 53;

	/// 读/写门派斗法相关信息
	public const sbyte GET_INTO_DOUSHI_MAP      = 60;
	public const sbyte GET_LOOK_DOUSHI_INFO     = 61;
	public const sbyte INTO_DOUSHI_INFO         = 62;
	/// <summary>
	/// The DOUSHI_ results are a nested set 1 to 4 that reuses small numbers; they sit between
	/// INTO_DOUSHI_INFO 62 and GO_BACK_MAPXY 63 in the listing.
	/// </summary>
	public const sbyte DOUSHI_NO_LEADER         = 1;
	public const sbyte DOUSHI_NO_CHENGYUAN      = 2;
	public const sbyte DOUSHI_INTO_OVER         = 3;
	public const sbyte DOUSHI_INTO_TIMEWRONG    = 4;      /// 抱歉，未到进入时间
    public const sbyte GO_BACK_MAPXY = 63;
    public const sbyte GO_BACK_MAPXY_NOTIME = 64;
    
    /// 邮件
    public const sbyte MAILMSG_ADD          = 1; /// 发送邮件
    public const sbyte MAILMSG_ADD_NAME     = 2; /// 发送邮件没有这个人
    public const sbyte MAILMSG_ADD_OK       = 3; /// 发送邮件OK
    public const sbyte MAILMSG_LOOK         = 4; /// 请求查看邮件
    public const sbyte MAILMSG_LOOK_INFO    = 5; /// 返回查看的邮件信息
    public const sbyte MAILMSG_GET_INFO     = 6; /// 领取物品或钱
    public const sbyte MAILMSG_DELETE       = 7; /// 删除某一邮件
    public const sbyte MAILMSG_RETURN       = 8; /// 退回某已经发送的邮件
    public const sbyte MAILMSG_LOOK_OK      = 9; /// 查看成功没有邮件
    public const sbyte MAILMSG_NO_PLAYER    = 10;/// 查找这个玩家没有这个人
    public const sbyte MAILMSG_GET_INFO_MONEY    = 11; /// 查看邮件中是否有钱
    public const sbyte MAILMSG_DEL_ROLE			= 12;	/// 角色删除，邮件消息标记为删除
    public const sbyte MAILMSG_ADD_SYS		= 13;	/// 系统发送了一条消息给保存中的对方
    public const sbyte MAILMSG_LOOK_NO_MAIL		= 14;
	public const sbyte MAILMSG_LOOK_COUNT		= 15;
	public const sbyte MAILMSG_HAVE_MAIL		= 16;
	public const sbyte MAILMSG_NO_PHYLE		    = 17;	/// 对方种族不同
    public const sbyte MAILMSG_BLOCK		        = 18; /// 被service服务器封维档角色的帐号的角色不许登陆游戏服务器
    public const sbyte MAILMSG_ADD_SYS_2            = 19;/// 系统邮件2

    public const sbyte MAILMSG_TUO_JI            = 88;	/// 托寄

    /// <summary>
    /// PK_MAP_ codes run 1 to 17 without a gap, plus 120.
    /// </summary>
    public const sbyte PK_MAP_FLAG_ROLE_ATTR    = 1; /// 角色战旗更新
    public const sbyte PK_MAP_UPDATE_ROLE_ATTR  = 2; /// 请求更新某一个角色
    public const sbyte PK_MAP_UPDATE_FLAG       = 3; /// 更新战旗点
    public const sbyte PK_MAP_UPDATE_ALL_ATTR   = 4; /// 更新某一个角色
    public const sbyte PK_MAP_FLAG_END          = 5; /// 战旗争夺战结束GO_OUT	
    public const sbyte PK_MAP_UPDATE_STATE      = 6; /// 战旗点状态
    public const sbyte PK_MAP_GET_MAP_ATTR      = 7; /// 获得地图属性
    public const sbyte PK_MAP_OUT_ZHANCHANG     = 8; /// 更新门派斗法追分
    public const sbyte PK_MAP_ROLE_KILLDE       = 9; /// 更新门派斗法追分
    public const sbyte PK_MAP_UPDATE_ATTR       = 10; /// 更新某一个角色斗法追分
	public const sbyte PK_MAP_SHOW_BIGWORD       = 11;
	public const sbyte PK_MAP_UPDATE_NAME         = 12;
	
	public const sbyte PK_MAP_UPDATE_GUILD_ATTR =13; /// 通知自己是这边是所有玩家更新信息

    public const sbyte PK_MAP_UPDATE_ONE_PAIHANG = 14; ///  更新某一项的排行信息
    public const sbyte PK_MAP_UPDATE_PAIHANG     = 15; /// 地图排行	
    public const sbyte PK_MAP_UPDATE_PAIHANG_ALL = 16; /// 客户端加载世界地图时要得到的地图排行	
    public const sbyte PK_MAP_UPDATE_PAIHANG_MY  = 17; /// 自己的排行信息

    public const sbyte PK_MAP_WARINFO   = 120; /// 地图排行	

	///	钓鱼
    public const int MAX_FISH_DELAY_TIME    = 20000; /// 钓鱼延时

	/// <summary>
	/// The answer result is 0 for a correct answer, so a zeroed field reads as correct; 1 to 4 are
	/// the other outcomes.
	/// </summary>
	public const int CHAT_WENDA_RT_YES			= 0;	/// 正确回答问题
    public const int CHAT_WENDA_RT_NO			= 1;	/// 回答问题错误
	public const int CHAT_WENDA_RT_OVERTIME	= 2;	/// 没有答问题超时
	public const int CHAT_WENDA_RT_ANSWERED	= 3;	/// 自己本人回答这道题了
	public const int CHAT_WENDA_RT_OTER_ANSWERED= 4;/// 其他玩家回答这道题了

    public const short SERVEREVEN_NULL           = 0;
    public const short SERVEREVEN_GUOZHAN        = 1;	/// 国战纪念
    public const short SERVEREVEN_OTHERGUOZHAN   = 2;	/// 其他国的国战

    /// <summary>
    /// GONGCHENG_INV_OK is 1 and the failures are 2 to 6; 0 has no name here.
    /// </summary>
    public const sbyte GONGCHENG_INV_OK      = 1; /// 邀请成功
    public const sbyte GONGCHENG_INV_NOCRE   = 2; /// 没有这个公会
    public const sbyte GONGCHENG_INV_NOGUILD = 3; /// 不是自己的公会
    public const sbyte GONGCHENG_INV_NOPOWER = 4; /// 没有这个权限
    public const sbyte GONGCHENG_INV_HAVEMAP = 5; /// 已经拥有据点
    public const sbyte GONGCHENG_INV_NO_LINE = 6;
	public const sbyte GONGCHENG_STATE_NULL     = 0;
	public const sbyte GONGCHENG_STATE_SHENGQING = 1;
	public const sbyte GONGCHENG_STATE_ZHUNBEI  = 3;
	public const sbyte GONGCHENG_STATE_ATTACK   = 2;

    /// <summary>
    /// KUAFU_PK_TYPE_ values run 0 to 4, with 0 as the default of a zeroed field.
    /// </summary>
    public const sbyte KUAFU_PK_TYPE_NOCRE					= 0;
    public const sbyte KUAFU_PK_TYPE_FUBEN					= 1;
    public const sbyte KUAFU_PK_TYPE_JINGJICHANG			= 2;
    public const sbyte KUAFU_PK_TYPE_DUANWEISAI_ONE			= 3;
    public const sbyte KUAFU_PK_TYPE_DUANWEISAI_TUAN		= 4;
	
    public const sbyte CSL_WAIGUA  = 100;
    public const sbyte CSL_WAIGUA1 = 101;
    public const sbyte CSL_WAIGUA2 = 102;
    public const sbyte CSL_WAIGUA3 = 103;

    public const sbyte CSL_OPEN_XIAOMISHU  = 104; /// 打开小秘书
    public const sbyte CSL_CLOSE_XIAOMISHU = 105; /// 关闭小秘书
    public const int MAX_PAOTAO_GROUP = 32; ///组队跑跑进入


    /// <summary>
    /// PANTAO_STATE_ values run 0 to 3, with 0 as the default of a zeroed field.
    /// </summary>
    public const sbyte PANTAO_STATE_NULL        = 0;/// 没有报名
    public const sbyte PANTAO_STATE_BAOMING     = 1;/// 报名
    public const sbyte PANTAO_STATE_FIGHTING    = 2;///战斗中
    public const sbyte PANTAO_STATE_BEIZHAN     = 3;///被挑战了
	
	/// GM工具调试结果处理
	public const bool DEFAULT_OPEN_RANDCOPY = true; /// 个人副本默认开启

	
	/// <summary>
	/// Typed uint; comparing it with a signed int widens both to long in C#.
	/// </summary>
	public const uint g_uiHhodongMax = 10;
	/// <summary>
	/// MAIL_LOOK_ERROR is 0, so a zeroed result reads as an error.
	/// </summary>
	public const int MAIL_LOOK_ERROR = 0; /// 邮件查看出错
	public const int MAIL_LOOK_OK = 1; /// 邮件查看成功
	public const int MAIL_LOOK_NO_MAIL = 2;
	/// <summary>
	/// 2592000 is 30 * 86400 and MAIL_TIME_1_H is 3600, both consistent with counting in seconds.
	/// </summary>
	public const long MAIL_TIME_30_DAY   = 2592000;
	public const long MAIL_TIME_3_DAY    = 86480;
	public const long MAIL_TIME_1_H      = 3600;
    /// <summary>
    /// At most 50 mails per look; the mail types run 1 to 5 without a gap.
    /// </summary>
    public const int MAIL_MAX_LOOK        = 50;
    public const sbyte MAIL_TYPE_SYSTEM    = 1; 
    public const sbyte MAIL_TYPE_GENERAL    = 2; 
    public const sbyte MAIL_TYPE_MONEY      = 3; 
    public const sbyte MAIL_TYPE_RETURN     = 4; 
	public const sbyte MAIL_TYPE_SYSTEM_2   = 5; 

	public const long MAIL_INFO_MONEY = 20L;

    /// <summary>
    /// -2 and -1 sit below the no-error value 0, which carries the prefix HET_ rather than NET_.
    /// </summary>
    public const sbyte NET_SOUL_ERROR = -2;/// 没有脑
    public const sbyte NET_SOUL_HIT   = -1; /// 命中
	public const sbyte HET_SOUL_NOERROR = 0;

	public const sbyte NET_CATCH_LOCK = -1;
	
    /// <summary>
    /// The title limit is 32 and the body limit 128, four times as large.
    /// </summary>
    public const int MAIL_TITLE_MAX_SIZE    = 32;
    public const int MAIL_INFO_MAX_SIZE     = 128;


    public const uint WAR_INFO_MAX           = 32;/// 地图最多存32条孔雀翎信息


    public const int MAX_CHENGHAO_DUAN       = 3; 
    
    public const sbyte GUILD_LOG_FIGHT        = 1; 
    public const sbyte GUILD_LOG_UP           = 2; 
    public const sbyte GUILD_LOG_RENMING      = 3; 
    public const sbyte GUILD_LOG_JUANXIAN     = 4; 
    public const sbyte GUILD_LOG_QITA         = 5; 

	/// <summary>
	/// RAISE_EVEN_ codes run 1 to 16 without a gap; the sub-codes that follow restart at 1 and run
	/// 1 to 3 and 5 to 10.
	/// </summary>
	public const sbyte RAISE_EVEN_RAISE    = 1; /// 牧场喂养
	public const sbyte RAISE_EVEN_GET_GROWN    = 2; /// 牧场获取成熟
	public const sbyte RAISE_EVEN_GET_ALL_GROWN    = 3; /// 牧场一键获取成熟
	public const sbyte RAISE_EVEN_STEAL_FEED    = 4; /// c->l->g 偷饲料
	public const sbyte RAISE_EVEN_STEAL_HORSE    = 5; /// c->l->g 偷战兽
	public const sbyte RAISE_EVEN_WATER        = 6; /// 浇水
	public const sbyte RAISE_EVEN_CANCEL       = 7; /// 取消育种
	public const sbyte RAISE_EVEN_LOOK       = 8; /// 查看自己的
	public const sbyte RAISE_EVEN_WISH       = 9; /// 祈祷
	public const sbyte RAISE_EVEN_WATER_WISHTREE= 10; /// 浇水
	public const sbyte RAISE_EVEN_GROWN_INFO= 11;
	public const sbyte RAISE_EVEN_UPDATE_STATE= 12;
	public const sbyte RAISE_EVEN_DAYLOG= 13;
	public const sbyte RAISE_EVEN_CLEAR_DAYLOG= 14;
	public const sbyte RAISE_EVEN_RAISE_LVLUP= 15;
	public const sbyte RAISE_EVEN_GM_CMD= 16;

	public const sbyte RAISE_SUB_EVEN_SEED = 1; /// 种植处理
	public const sbyte RAISE_SUB_EVEN_PET = 2; /// 宠物喂野
	public const sbyte RAISE_SUB_EVEN_FEED_PET = 3; /// 偷饲料
	public const sbyte RAISE_SUB_EVEN_ADD = 5;
	public const sbyte RAISE_SUB_EVEN_DEL = 6; /// DEL
	public const sbyte RAISE_SUB_EVEN_UPDATE = 7; /// UPDATE
	public const sbyte RAISE_SUB_EVEN_UPDATE_ENDTIME = 8; /// 更新许愿树结束时间
	public const sbyte RAISE_SUB_EVEN_UPDATE_WISHTREE = 9; /// 更新许愿树
	public const sbyte RAISE_SUB_EVEN_UPDATE_RAISE_LVL = 10;

    #region 牧场返回结果类型
	/// <summary>
	/// Success is -1 here and 0 is RAISE_RS_ERROR, so a zero-initialized result reads as an error,
	/// never as success; every positive value is a specific failure.
	/// </summary>
	public const sbyte RAISE_RS_OK              = -1;
	public const sbyte RAISE_RS_ERROR			= 0;
	public const sbyte RAISE_RS_ERROR_DB		= 1;/// 数据库操作失败
	public const sbyte RAISE_RS_NOT_BABY 		= 2;/// 不是战兽宝宝
	public const sbyte RAISE_RS_NEED_BABY 		= 3;/// 需要战兽宝宝
	public const sbyte RAISE_RS_SLOT_NOT_EMPTY	= 4;/// 目标槽位不为空
	public const sbyte RAISE_RS_NONGTIAN_LVL_LOW= 5;/// 农田等级过低
	public const sbyte RAISE_RS_SLOT_IS_EMPTY	= 6;/// 目标槽位为空
	public const sbyte RAISE_RS_PET_RATE_OUT_RANGE=7;/// 培养率超出范围
	public const sbyte RAISE_RS_NO_PET          =8;/// 没有宠物，培养宠物获取精华
	public const sbyte RAISE_RS_PET_FED         =9;/// 已经喂养过了
	public const sbyte RAISE_RS_BABY_CANNT_BUY_FROM_SHOP=10;/// 战兽宝宝不能从商店购买
	public const sbyte RAISE_RS_NO_MONEY       = 11;/// 身上没有钱
	public const sbyte RAISE_RS_NO_FOOD        = 12;/// 身上没有饲料
	public const sbyte RAISE_RS_NOT_FEED       = 13;
	public const sbyte RAISE_RS_RAISE_EGG_NOT_FOUND=14;
	public const sbyte RAISE_RS_GROWING        =15;/// 战兽正在成长
	public const sbyte RAISE_RS_BACKPACK_NO_SPACE  =16;/// 包裹空间不足以获取战兽
	public const sbyte RAISE_RS_STEAL_LAST_HORSE=19;
	public const sbyte RAISE_RS_STEAL_FEED_ALREADY=20;
	public const sbyte RAISE_RS_STEAL_HORSE_ALREADY=21;
	public const sbyte RAISE_RS_STEAL_PLAYER_DAY_LIMIT=22;
	public const sbyte RAISE_RS_STEAL_NOTHING=23;
	public const sbyte RAISE_RS_STEAL_FEED_PRODUCTION_LIMIT=24;
	public const sbyte RAISE_RS_NOT_YOUR_FRIEND=25;
	public const sbyte RAISE_RS_NOT_TARGETS_FRIEND=26;
	public const sbyte RAISE_RS_NO_WATER = 27;
	public const sbyte RAISE_RS_WISHTREE_GROWN = 30;
	public const sbyte RAISE_RS_WATER_WISHTREE_ALREADY=31;
	public const sbyte RAISE_RS_CANNT_WATER_WISHTREE_YOURSELF=32;
	public const sbyte RAISE_RS_WISHTREE_GROWING= 35;
	public const sbyte RAISE_RS_WISHTREE_COOLDOWN = 36;
	public const sbyte RAISE_RS_STOLEN_DAY_LIMIT = 40;
    public const sbyte RAISE_RS_RAISE_LVL_MAX = 41;
    public const sbyte RAISE_RS_BUSY = 42;
    public const sbyte RAISE_RS_PET_NOT_FEED = 43;
    public const sbyte RAISE_RS_PET_RAISED = 44;
    public const sbyte RAISE_RS_FEED_MISMATCH = 45;
    #endregion

	public const int LOOP_CITY_TIME 	= 300000; /// 循环进入城市设定时间

	/// <summary>
	/// RAISE_SHORTEN_TIME_PER_WATER is 15 * 60 = 900 and RAISE_WISHTREE_COOLDOWN is 24 * 3600 =
	/// 86400, both computed when the code is compiled; 86400 is also the value of MOBI_TIEM_2.
	/// </summary>
	public const int RAISE_FEED_MAX_COUNT = 12;
	public const int RAISE_HORSE_MAX_COUNT = 7;
	public const int RAISE_WATERDROP_MAX_COUNT = 4;
    public const int RAISE_SHORTEN_TIME_PER_WATER = 15*60;
	public const int RAISE_STEAL_NUM_PER_DAY = 20;
	public const int RAISE_STOLEN_NUM_PER_DAY = 10;
    public const int RAISE_WISHTREE_GROWN_NEED_POINT = 200;
    public const int RAISE_WISHTREE_COOLDOWN = 24*3600;

	public const int UPDATE_MAIL_MIN_TIME=300;/// 邮件更新的最小时间间隔,不允许新邮件刷新查看命令

	/// <summary>
	/// DUNGEON_ codes run 1 to 15, then 20, 50 to 53 and 80 for DUNGEON_TUANZHAN.
	/// </summary>
	public const sbyte CHANGE_GOBACK            = 1;     /// 回到上次的地图去
	public const sbyte DUNGEON_ENTER            = 2;     /// 進入副本作怪
	public const sbyte DUNGEON_TEAM_ENTER       = 3;     /// 隊伍進入副本作怪
	public const sbyte DUNGEON_LEAVE            = 4;     /// 離開作怪副本
	public const sbyte DUNGEON_GET_CARD         = 5;     /// 得到玩家的卡片
	public const sbyte DUNGEON_UPDATE_TIAOZHAN  = 6;     /// 作怪成功時更新副本連勝次數
	public const sbyte DUNGEON_QUICK_FIGHT      = 7;     /// client->game 快速通关
	public const sbyte DUNGEON_GET_CHAPTER_AWARD= 8;
	public const sbyte DUNGEON_GET_PVP_AWARD    = 9;
	public const sbyte DUNGEON_DROP_ITEM        = 10;    /// 丢弃/取回物品(提升军衔后无法取回则丢弃物品->次日清除)
	public const sbyte DUNGEON_FETCH_ITEM       = 11;    /// 取回由于等级提升而飞入的物品乌有之乡
	public const sbyte DUNGEON_ZHU_ZHAN         = 12;    /// 点击主战箭可改主战类型
	public const sbyte DUNGEON_LVLUP_ZHANXUN_SKILL= 13;
	public const sbyte DUNGEON_ENTER_TMP        = 14;     /// 暂时进入副本
	public const sbyte DUNGEON_BUY_PVP_DOWN_TIME= 15;     /// 购买降军衔冷却时间
	public const sbyte DUNGEON_KILL_MONSTER     = 20;     /// 副本战斗胜利，副本怪被玩家杀死
	public const sbyte DUNGEON_CLEAR_AWARD      = 50;     /// 玩家清场结束后等NPC给奖励
	public const sbyte DUNGEON_CLEAR_ERROR      = 51;     /// 玩家清场失败
	public const sbyte DUNGEON_COURAGE_SEA_SHOW_CARD = 52;/// 如果玩家用王朝卡挑战，钗头凤勇者之海在副本里显示卡片
	public const sbyte DUNGEON_COURAGE_SEA_GET_CARD = 53; /// 如果玩家用王朝卡挑战，钗头凤勇者之海战斗胜利后得到此卡

	/// 团战
	public const sbyte DUNGEON_TUANZHAN		= 80;
	public const int TUANZHAN_MAP_MAX		= 3;	/// 地图总数
	public const int TUANZHAN_PT_MAX		= 2;	/// 场景最大人数

	/// <summary>
	/// As in the RAISE_RS_ set, success is -1 and 0 is the error, so a zeroed result reads as an
	/// error.
	/// </summary>
	public const sbyte TUANZHAN_RS_OK		= -1;
	public const sbyte TUANZHAN_RS_ERROR	= 0;
	public const sbyte TUANZHAN_RS_IN_TUANZHUAN				= 1;
	public const sbyte TUANZHAN_RS_IN_CLIENT_DUNGEON		= 2;
	public const sbyte TUANZHAN_RS_MAP_NOT_FOUND			= 3;
	public const sbyte TUANZHAN_RS_TIME_ERROR				= 4;
	public const sbyte TUANZHAN_RS_LVL_ERROR				= 5;
	public const sbyte TUANZHAN_RS_NO_COPYMAP				= 6;

    /// 掠夺系统用到的数组大小和区分宠物4种掠夺规则的徽章
    public const sbyte MAX_SELECT_FRIEND_NUM=50;

    /// <summary>
    /// Two float thresholds; the longer one is twice the minimum.
    /// </summary>
    public const float MIN_CLICK_TIME = 0.5f;
    public const float LONGER_CLICK_TIME = 1f;

    /// <summary>
    /// CLIENT_SCRIPT_ values run 1 to 5 without a gap.
    /// </summary>
    public const sbyte CLIENT_SCRIPT_GENERAL = 1; /// 通用类型一
    public const sbyte CLIENT_SCRIPT_GENERAL_WITH_VALUE = 2; /// 通用类型二，带参数
    public const sbyte CLIENT_SCRIPT_CITY_LVL_AWARD = 3; /// 领取XX城市称号
    public const sbyte CLIENT_SCRIPT_DAY_AWARD = 4; /// 领取7日连续登录奖励
    public const sbyte CLIENT_SCRIPT_SHOW_ACCUMULATION = 5;

	public const sbyte RELIVE_GENERAL = 1; /// 普通复活
    public const sbyte RELIVE_INFORM_STATUS = 2;
	
	/// <summary>
	/// LOGIN_FAST is 0, so a zeroed login mode reads as fast login; these values are a separate set
	/// from the LOGIN_ result codes that also start at 1.
	/// </summary>
	public const sbyte LOGIN_FAST = 0; /// 快速登录
	public const sbyte LOGIN_LOGIN = 1; /// 用户名登录
	public const sbyte LOGIN_REGISTER = 2; /// 注册开始登录
	public const sbyte LOGIN_NONE = 3;//暂时不处理登陆注册

    /// <summary>
    /// The maximum, 172800, is 96 times the minimum of 1800 and equals MOBI_TIEM_3.
    /// </summary>
    public const int CONST_MIN_MECENARY_TIME = 1800;
    public const int CONST_MAX_MECENARY_TIME = 172800;

    /// <summary>
    /// CHALLENGE_EVEN_ values run 0 to 6 and LIBAO_EVEN_ values 0 to 4, each starting at 0 as the
    /// default.
    /// </summary>
    public const sbyte CHALLENGE_EVEN_JOIN = 0;
    public const sbyte CHALLENGE_EVEN_CHANGE_ROLE = 1;
    public const sbyte CHALLENGE_EVEN_AUTO = 2;
    public const sbyte CHALLENGE_EVEN_BEGIN_FIGHT = 3;
    public const sbyte CHALLENGE_EVEN_RESET_PIPEI = 4;
    public const sbyte CHALLENGE_EVEN_FIGHTEND = 5;
    public const sbyte CHALLENGE_EVEN_EXIT = 6;

    public const sbyte LIBAO_EVEN_7DAY_GET_LIBAO = 0;
    public const sbyte LIBAO_EVEN_7DAY_GET_HUOYUE = 1;
    public const sbyte LIBAO_EVEN_7DAY_QIANDAO = 2;
    public const sbyte LIBAO_EVEN_7DAY_GET_QIANDAOBOX = 3;
    public const sbyte LIBAO_EVEN_ACTIVITY_CON_BUY = 4;

    public const int AUTO_FIGHT_LVL = 4;

    /// <summary>
    /// These negative codes fill holes in the negative range used above: -25 and -27 to -29 are not
    /// taken by any other name, while -26 is CSL_EVENT_HOME_JUAN.
    /// </summary>
    public const sbyte EVEN_HONGBAO_HISTORY = -25;
    public const sbyte EVEN_GIVE_HONGBAO = -27;
    public const sbyte EVEN_OPEN_HONGBAO = -28;
    public const sbyte EVEN_OPEN_HONGBAO_ME = -29;

	/// <summary>
	/// Returns true only for HIT_DOUBLE 2, HIT_SKILL_DOUBLE 4 and HIT_SKILL_DOUBLE_STATE 7.
	/// HIT_SKILL_GOOD_DOUBLE 12 is not included and is reported by IsHitGoodState instead. Any
	/// other int, including values with no HIT_ name such as 13 or -1, gives false.
	/// </summary>
	public static bool IsHitDoubleState(int hitState)
	{
		if(hitState == HIT_DOUBLE || hitState == HIT_SKILL_DOUBLE || hitState == HIT_SKILL_DOUBLE_STATE)
			return true;
		return false;
	}
	
	/// <summary>
	/// True for HIT_SKILL_GOOD 8, HIT_SKILL_GOOD_MP 11 and HIT_SKILL_GOOD_DOUBLE 12, false
	/// otherwise. Its set does not overlap that of IsHitDoubleState or IsHitEleAttState, so for any
	/// value at most one of the three predicates is true.
	/// </summary>
	public static bool IsHitGoodState(int hitState)
	{
		if(hitState == HIT_SKILL_GOOD || hitState == HIT_SKILL_GOOD_MP
			|| hitState == HIT_SKILL_GOOD_DOUBLE)
			return true;
		return false;
	}

	/// <summary>
	/// True for 26, 27, 28 and 29. Because these four are consecutive, the test is the same as 26
	/// &lt;= hitState &lt;= 29 as long as no other HIT_ value is placed inside that span;
	/// HIT_GOOD_END_FIGHT 25, just below it, gives false.
	/// </summary>
	public static bool IsHitEleAttState(int hitState)
	{
		if(hitState == HIT_ELE_ATT_FIRE || hitState == HIT_ELE_ATT_ICE
			|| hitState == HIT_ELE_ATT_DU  || hitState == HIT_ELE_ATT_LEI)
			return true;
		return false;
	}

    /// <summary>
    /// CMD_ITEM_JIZI takes 90, between CMD_ITEM_ZHANSHOU_ATTR_LVLUP 76 and CMD_ITEM_TEST_COPY_ITEM
    /// 100, a value no other CMD_ITEM_ code uses.
    /// </summary>
    public const sbyte CMD_ITEM_JIZI = 90;/// 机子福袋
    
    /// 选择信仰怪变身相关
    public const sbyte CITY_EVEN_BUY_ITEM		= 102;

    /// 苹果IOS支付
    public const sbyte APPSTORE_VERIFY_RECEIPT	= 35;

    /// <summary>
    /// Two small sbyte sizes, 5 and 4, unrelated to the message codes above.
    /// </summary>
    public const sbyte COMPLOSITE_ITEM_NUM = 5; /// 包裹中的栏位
    public const sbyte COMPLOSITE_CATELOGTY_NUM = 4; /// 合成的类型
}
