/// <summary>
/// Public enumerations for a game client and its Android side: dialog outcomes, calendar months,
/// activity result codes, asset loading states and camera moves, plus many game ids for activities,
/// attack modes, attributes, awards, equipment, guides, shops and currencies. Most members take
/// implicit values from 0 upward, so inserting one shifts every later value. Other enums fix
/// explicit ids or single-bit values. Several close with a Max or count member that serves as a
/// bound, and a few add aliases that share a value, such as eAward_Item, EGemBuy_Max and
/// EHuoDongState_Min.
/// </summary>
public enum AndroidDialogResult
{
	YES,
	NO,
	RATED,
	REMIND,
	DECLINED,
	CLOSED
}

public enum AndroidMonth
{
	/// <summary>
	/// Months are zero-based: JANUARY is 0 and DECEMBER is 11, as in Java's Calendar month fields,
	/// so adding 1 gives the usual month number.
	/// </summary>
	JANUARY,
	FEBRUARY,
	MARCH,
	APRIL,
	MAY,
	JUNE,
	JULY,
	AUGUST,
	SEPTEMBER,
	OCTOBER,
	NOVEMBER,
	DECEMBER
}

public enum AN_PlusBtnAnnotation
{
	ANNOTATION_NONE,
	ANNOTATION_BUBBLE,
	ANNOTATION_INLINE
}

public enum AN_PlusBtnSize
{
	SIZE_SMALL,
	SIZE_MEDIUM,
	SIZE_TALL,
	SIZE_STANDARD
}

public enum AdroidActivityResultCodes
{
	/// <summary>
	/// These are the numbers Android's Activity uses for result codes, so a raw int result casts
	/// straight to the matching member.
	/// </summary>
	RESULT_OK = -1,
	RESULT_CANCELED = 0,
	RESULT_FIRST_USER = 1
}

public enum AndroidCameraImageFormat
{
	JPG,
	PNG
}

public enum AssetStatus
{
	Initial,
	Loading,
	Loaded,
	Failed
}

public enum Coordinate
{
	Screen,
	World,
	ViewPort
}

public enum CameraMoveStyle
{
	MoveTo,
	MoveBy,
	PivotTo,
	FocusOn,
	BezierPath,
	Reset,
	SetFov,
	SetRotation,
	/// <summary>
	/// Max works out to 8, the count of move styles before it.
	/// </summary>
	Max
}

public enum EActivityUIType
{
	EGuildFight,
	EChallenge,
	EServerFight,
	EWorldFight,
	EGuildMecenary,
	EQiRiActivity,
	EQiRiActivityLiBao,
	EQiRiActivityTuiJian,
	EQiRiActivityQianDao,
	EQiRiActivityHuoYue,
	EQiRiActivityXiaoFei,
	EQIRIActivityCollectingExchange,
	EOpenChongZhi,
	ERedEnvelope,
	ERedEnvelope_Probability,
	ERedEnvelope_Type,
	EWing_Type,
	ERanking,
	EGonggao,
	EXiaozhushou,
	EMonthCard,
	EShouHuNvSheng,
	EDuoRenXunBao_LV55,
	EDuoRenXunBao_LV65,
	EZhuanShuWuQiJingJie,
	EWorldBoss,
	EZhuHun,
	EYongChuangLianYu,
	EYongQiZhiHai,
	/// <summary>
	/// Thirty panel types run implicitly from EGuildFight at 0 to EMeiLi at 29.
	/// </summary>
	EMeiLi
}

public enum EAideType
{
	EAT_ViaExp,
	EAT_ViaFight,
	EAT_ViaGold,
	EAT_ViaEquip,
	/// <summary>
	/// MAX_EAT_NUM is 4, the count of aide sources before it.
	/// </summary>
	MAX_EAT_NUM
}

public enum EAttackModel
{
	EAM_NULL,
	/// <summary>
	/// Every mode after EAM_NULL has an explicit id, so reordering lines changes no value. Gaps
	/// such as 3, 4 and 10 to 99 have no member, and EAM_MAX is 204, one past EAM_COLLECT_FISH.
	/// </summary>
	EAM_ATTACK = 1,
	EAM_DEFENCE = 2,
	EAM_FOLLOW_HOST = 5,
	EAM_HUWEI = 6,
	EAM_ATTACK_NOMOVE = 7,
	EAM_TUTEND = 8,
	EAM_TRAP = 9,
	EAM_NOATTACK = 100,
	EAM_JIAXUE = 101,
	EAM_WALK_PATH = 103,
	EAM_LIUYAN = 104,
	EAM_XUNLUO = 106,
	EAM_TASK = 107,
	EAM_JUDIAN = 111,
	EAM_UNION_JUDIAN = 112,
	EAM_FLAG = 113,
	EAM_MARRY_CHE = 114,
	EAM_MARRY_CAIGUAN = 115,
	EAM_THROW_STONE = 120,
	EAM_XINYANG_JUDIAN = 188,
	EAM_MARRY_BAOXIANG = 190,
	EAM_UNION_DOOR = 191,
	EAM_UNION_JIEDAIYUAN = 192,
	EAM_SHI_TOU = 193,
	EAM_TELEPORT_DOOR = 194,
	EAM_GUILD_NEW_XIN = 195,
	EAM_GUILD_QIZHI = 196,
	EAM_COLLECT_CAOYAO = 200,
	EAM_COLLECT_WOOD = 201,
	EAM_COLLECT_ORE = 202,
	EAM_COLLECT_FISH = 203,
	EAM_MAX = 204
}

public enum EAttrInfo
{
	EAI_Normal,
	EAI_Block,
	EAI_Pet,
	/// <summary>
	/// EAI_Pet is 2 and this jumps to 4, so 3 has no member; the following entries count on from 5.
	/// </summary>
	EAI_SkillCoolDown = 4,
	EAI_All_Fastness,
	EAI_AddSkillVilue,
	EAI_All_Base,
	EAI_Tow_Ext,
	EAI_Fight_Buf,
	EAI_FightSkill,
	EAI_PetSkill,
	EAI_All_Skill_Rate,
	EAI_TIXI_ATTACK,
	EAI_TIXI_DEFENSE,
	EAI_SkillJiFa,
	EAI_SkillMyHpJiFaUp,
	EAI_SkillTarHpJiFaUp,
	EAI_SkillMyHpJiFaDown,
	EAI_SkillTarHpJiFaDown,
	EAI_My_Rate_Base,
	/// <summary>
	/// EAI_My_Rate_Base works out to 20 and this is 23, so EAI_My_Rate_3 through EAI_My_Rate_7 run
	/// 23 to 27, each equal to the base plus its suffix.
	/// </summary>
	EAI_My_Rate_3 = 23,
	EAI_My_Rate_4,
	EAI_My_Rate_5,
	EAI_My_Rate_6,
	EAI_My_Rate_7
}

public enum EAwardType
{
	eAward_None,
	eAward_Money,
	eAward_Exp,
	eAward_Hero,
	eAward_YuanBao,
	eAward_TiLi,
	eAward_Feng_Stone,
	eAward_ShengWang,
	eAward_Star,
	eAward_RongYu,
	eAward_ZhanXun,
	eAward_NaiLi,
	eAward_SkillPoint,
	eAward_Bag,
	eAward_GongXian,
	eAward_Mail,
	eAward_Courage,
	/// <summary>
	/// eAward_Max is 17. Adding an award type above it raises that boundary, and EAT_Item and
	/// eAward_Item move with it.
	/// </summary>
	eAward_Max,
	// Item ids of an award list start here; smaller ids are award types.
	EAT_Item = eAward_Max,
	eAward_Item = EAT_Item
}

public enum EBeatenModel
{
	EBeatenModel_OK,
	EBeatenModel_IMM
}

public enum EBigBossType
{
	Team,
	NvShen,
	// The goddess's boss id in bigboss.txt, as IcTeamManager's reply takes it (boss 5 opens the goddess's panel).
	ETBBT_ShouHuNvShen = 5
}

public enum EButtonGuide
{
	EBG_JueSe = 1,
	EBG_BeiBao,
	EBG_QiangHua,
	EBG_BeiZhan,
	EBG_Shop,
	/// <summary>
	/// Works out to 6, one past EBG_Shop at 5.
	/// </summary>
	EBG_Max_Horizontal_Num,
	/// <summary>
	/// The second group restarts at 11, so EBG_Max_Vertical_Num ends at 15, one past EBG_GongHui at
	/// 14.
	/// </summary>
	EBG_ZhaoHuan = 11,
	EBG_HuoDong,
	EBG_SheJiao,
	EBG_GongHui,
	EBG_Max_Vertical_Num
}

public enum EChengHaoType
{
	/// <summary>
	/// The fourteen title ids run from 51 up to ECH_QianQiuWanDai at 64.
	/// </summary>
	ECH_FuHaoJiangLin = 51,
	ECH_WuZhuangYaChi,
	ECH_XianQuZhe,
	ECH_LueYouXiaoCheng,
	ECH_JinPenZhanLi,
	ECH_ZhanWuBuSheng,
	ECH_TianJianZhuZai,
	ECH_LianYuTiaoZhan,
	ECH_FuMoChuanQi,
	ECH_HaiZeiWang,
	ECH_XiongBaLinZhu,
	ECH_ShiShangDaRen,
	ECH_JinZhu,
	ECH_QianQiuWanDai
}

public enum ECloseType
{
	ECT_RolePanel,
	ECT_ActivityPanel,
	ECT_WorldMapPanel,
	ECT_ChatPanel,
	ECT_LibaoPanel,
	ECT_ShopPanel,
	ECT_FightSuccenssPanel,
	ECT_MailPanel,
	ECT_AchievementPanel,
	ECT_GuildPanel,
	ECT_ChargePanel,
	ECT_OpActivity,
	ECT_MakePanel,
	ECT_PeiYangPanel,
	ECT_EquipPanel,
	/// <summary>
	/// Here ECT_None is last, with value 15. ECoinType's ECT_None is -1 instead, so the two are not
	/// interchangeable.
	/// </summary>
	ECT_None
}

public enum ECoinType
{
	/// <summary>
	/// The -1 keeps "no coin" outside the range of real coins, which run 0 to 4.
	/// </summary>
	ECT_None = -1,
	ECT_GongXian,
	ECT_JunXian,
	ECT_FengMoShi,
	ECT_Jingji,
	ECT_Courage
}

public enum EDemoDir
{
	EDIR_NONE = -1,
	EDIR_LEFT,
	EDIR_RIGHT
}

public enum EEnhanceType
{
	EEnhanceType_Common,
	EEnhanceType_Amulets,
	EEnhanceType_Medal,
	EEnhanceType_Fashion,
	EEnhanceType_Ride,
	EEnhanceType_Wing,
	EEnhanceType_Max
}

public enum EEquipPart
{
	EEP_NULL = -1,
	EEP_Weapon,
	EEP_Armor,
	EEP_Necklace,
	EEP_Ring,
	EEP_Amulets,
	EEP_HuiJi,
	EEP_Wing,
	EEP_SZ_Armor,
	EEP_Ride,
	/// <summary>
	/// EEP_Max is 9, the count of parts from EEP_Weapon at 0 to EEP_Ride at 8. EEP_NULL at -1 lies
	/// outside that range.
	/// </summary>
	EEP_Max,
	/// <summary>
	/// The looks that IcRole.ReadShow reads, one per slot of the show table (eEquipType).
	/// </summary>
	EEQUIPPART_COUNT = (int)eEquipType.Total
}

public enum EFunctionGuideType
{
	EFT_None = -1,
	EFT_QiangHua,
	EFT_XiLian,
	EFT_HuoDong,
	EFT_TiaoZhan,
	EFT_SheJiao,
	EFT_TuiJianFriend,
	EFT_SangJinHuSong,
	EFT_JingJiChang,
	EFT_MoWangBaoZang,
	EFT_MaoXian,
	EFT_KunNanMoShi,
	EFT_GongHui,
	EFT_YingXiongShiLian,
	EFT_QiYuan,
	EFT_FuMoZhengTu,
	EFT_FuMoRenWu,
	EFT_FuMoZhiTa,
	EFT_GongMoShiLian,
	EFT_JingJiTuanZhan,
	EFT_DuoRenXunBao,
	EFT_JueSe,
	EFT_JueSeRole,
	EFT_ZhuHun,
	EFT_MingKe,
	EFT_ShouHuNvShen,
	EFT_JingJiDanTao,
	EFT_YongChuangLianYu,
	EFT_ShengXing,
	EFT_JinJie,
	EFT_JiNengShengJi,
	EFT_YiJi,
	EFT_ZhaoHuan,
	EFT_RongYuShangDian,
	EFT_GuildDuiHuan,
	EFT_FanPai,
	EFT_XiLianCaiLiao,
	EFT_XiLianButton,
	EFT_DuoBaoFuWen,
	EFT_DuoBaoQiangDuo,
	EFT_AddFriend,
	EFT_FingerMove,
	EFT_NormalAtt,
	EFT_SkillAtt,
	EFT_AutoFight,
	EFT_StrengthEquip,
	EFT_JunXian,
	EFT_JunXianShengJi,
	/// <summary>
	/// The guide ids run implicitly from 0, so this last one is 47, and inserting a member shifts
	/// every later id.
	/// </summary>
	EFT_FuBenYiJi
}

public enum EGameStatusType
{
	/// <summary>
	/// Each nonzero status is its own bit (1, 2, 4, 16, 32, 64), so statuses can be OR-ed together
	/// and tested with a mask without clashing.
	/// </summary>
	EGameStatusNone = 0,
	EGameStatusPlay = 1,
	EGameStatusLoading = 2,
	EGameStatusAccountInput = 4,
	EGameStatusSelectRole = 0x10,
	EGameStatusCreateRole = 0x20,
	EGameStatusSelectServer = 0x40
}

public enum EGemBuyType
{
	Gold,
	Tili,
	Naili,
	Max,
	/// <summary>
	/// This is an alias sharing the value 3 with Max.
	/// </summary>
	EGemBuy_Max = Max
}

public enum EGoType
{
	EGT_HeiShi,
	EGT_YongQiDuiHuan,
	EGT_DuoBaoTiaoZhan,
	EGT_YingXiongShiLian,
	EGT_QiRiQianDao,
	EGT_DaXingGuoZhan,
	EGT_ShopPanel,
	EGT_YongQiZhiHai,
	EGT_FengMoShiDuiHuan,
	EGT_RongYuDuiHuan,
	EGT_GongXianDuiHuan,
	EGT_YiJI,
	EGT_FoMoTa,
	EGT_MoWangBaoZang
}

public enum EGuideGoddessPos
{
	EGG_NONE = -1,
	EGG_LEFTUP,
	EGG_UP,
	EGG_RIGHTUP,
	EGG_LEFT,
	EGG_MIDDLE,
	EGG_RIGHT,
	EGG_LEFTDOWN,
	EGG_DOWN,
	EGG_RIGHTDOWN,
	/// <summary>
	/// EGG_Max is set to 10, not to the 9 that would follow EGG_RIGHTDOWN at 8, so it is not the
	/// count of the nine positions.
	/// </summary>
	EGG_Max = 10
}

public enum EGuideStep
{
	EGS_NONE = -1,
	EGS_Click_Task_Pathfinding = 101,
	EGS_Click_Task_Continue,
	EGS_Click_Task_FinOrTake,
	EGS_Click_Map_Lvl01,
	EGS_Click_Map_Into,
	EGS_Click_Back_Button,
	EGS_Click_Equip_YiJian,
	EGS_Click_Map_Lvl02,
	EGS_Click_Make_Button,
	EGS_Click_Map_Lvl03,
	EGS_Click_Preparing_Button,
	EGS_Click_Select_Servant,
	EGS_Click_Add_Servant,
	EGS_Click_Close_Panel,
	EGS_Click_Prop_Button,
	EGS_Click_Use_Exp,
	EGS_Click_Servant_Icon,
	EGS_Click_Map_Lvl04,
	EGS_Click_Equip_Button,
	EGS_Click_Map_Lvl05,
	EGS_Click_Fight_Skill,
	EGS_Click_ChouJiang_Button,
	EGS_Click_Free_Chou,
	EGS_Click_ChouJiang_Sure,
	EGS_Click_Skill_Button,
	EGS_CLICK_Second_Skill,
	EGS_CLICK_Learn_Skill,
	EGS_Click_Auto_Fight,
	/// <summary>
	/// 0x83 is 131. EGS_Click_Auto_Fight is 128, so 129 and 130 have no member, and the later steps
	/// run 132 to 140.
	/// </summary>
	EGS_Do_Nothing = 0x83,
	EGS_DO_ToMap,
	EGS_Do_HandleSame,
	EGS_DO_PathFinding,
	EGS_FanPai,
	EGS_AideIntro,
	EGS_TiaoZhuanBeiZhan,
	EGS_BeiZhanAddSecondeJiang,
	EGS_XiaoZhuShou,
	EGS_CloseXiaoZhuShou
}

public enum EGuildPowerType
{
	EPT_None,
	EPT_HuiYuan,
	EPT_FuHuiZhang,
	EPT_HuiZhang
}

public enum EGuildSupport
{
	EGS_None,
	EGS_Fang,
	EGS_Gong
}

public enum EHeiShiType
{
	EHS_None = -1,
	/// <summary>
	/// Starts at 1, so 0 has no member; the shops run up to EHS_HeiShi_Courage at 7.
	/// </summary>
	EHS_HeiShi_YuanBao = 1,
	EHS_HeiShi_01,
	EHS_HeiShi_YuanZheng,
	EHS_HeiShi_Guild,
	EHS_HeiShi_ZhuanPan,
	EHS_HeiShi_XianGou,
	EHS_HeiShi_Courage
}

public enum EHeroHuoYueType
{
	Login,
	LuoDuo,
	Danguage,
	Pvp,
	ShiLian,
	YZ,
	GZ_BOSS,
	RandItem,
	Max
}

public enum EHuoDongStateType
{
	/// <summary>
	/// Each state is a separate bit, from 1 up to 1 &lt;&lt; 24, so one int can hold many states at
	/// once. EHuoDongState_Min shares bit 1 with this member.
	/// </summary>
	EHuoDongState_7_LiBao_JiHuo = 1,
	EHuoDongState_Min = EHuoDongState_7_LiBao_JiHuo,
	EHuoDongState_7_LiBao_0_Can = 2,
	EHuoDongState_7_LiBao_0 = 4,
	EHuoDongState_7_LiBao_1 = 8,
	EHuoDongState_7_LiBao_2_Can = 16,
	EHuoDongState_7_LiBao_2 = 32,
	EHuoDongState_7_HuoYue_Hero = 64,
	EHuoDongState_7_HuoYue_BuyLiBao = 128,
	EHuoDongState_7_HuoYue_FuLi = 256,
	EHuoDongState_7_HuoYue_YueKa = 512,
	EHuoDongState_7_HuoYue_ChengZhang = 1024,
	EHuoDongState_7_HuoYue_QianDao = 2048,
	EHuoDongState_7_HuoYue_XiaoFei = 4096,
	EHuoDongState_7_HuoYue_Get = 8192,
	/// <summary>
	/// The seven sign-in day flags take bits 14 to 20, and the three Day_Get flags take bits 21 to
	/// 23.
	/// </summary>
	EHuoDongState_7_QianDao_Day_0 = 16384,
	EHuoDongState_7_QianDao_Day_1 = 32768,
	EHuoDongState_7_QianDao_Day_2 = 65536,
	EHuoDongState_7_QianDao_Day_3 = 131072,
	EHuoDongState_7_QianDao_Day_4 = 262144,
	EHuoDongState_7_QianDao_Day_5 = 524288,
	EHuoDongState_7_QianDao_Day_6 = 1048576,
	EHuoDongState_7_QianDao_Day_Get_0 = 2097152,
	EHuoDongState_7_QianDao_Day_Get_1 = 4194304,
	EHuoDongState_7_QianDao_Day_Get_2 = 8388608,
	EHuoDongState_7_QianDao_Day_Can = 16777216
}

public enum EHuoYueType
{
	HUOYUE_DailyTask,
	HUOYUE_GuildSay,
	HUOYUE_LOU,
	HUOYUE_Challenge,
	HUOYUE_TeamMap,
	HUOYUE_WorldBoss,
	HUOYUE_StrengthItem,
	HUOYUE_PolishedItem,
	HUOYUE_HeroFavor,
	HUOYUE_PVP,
	HUOYUE_SkillUp,
	HUOYUE_PresentedTiLi,
	HUOYUE_VipShop,
	HUOYUE_MiJing,
	HUOYUE_HardMap,
	HUOYUE_HeroShiLian,
	HUOYUE_HeiShi,
	HUOYUE_YuanZheng,
	/// <summary>
	/// MAX_HUOYUE is 18 and counts only the kinds above it. HUOYUE_ZhaoHuan through
	/// HUOYUE_GuildDuiHuan (31 to 39) lie beyond this bound.
	/// </summary>
	MAX_HUOYUE,
	HUOYUE_ZhaoHuan = 31,
	HUOYUE_ShengXing,
	HUOYUE_ZHUHUn,
	HUOYUE_JinJie,
	HUOYUE_ShangJinHuSong,
	HUOYUE_MoWangBaoZang,
	HUOYUE_DuoBaoTiaoZhan,
	HUOYUE_RongYuMall,
	HUOYUE_GuildDuiHuan
}

public enum EIsQuality
{
	EIS_White = 1,
	EIS_Green,
	EIS_Blue,
	EIS_Purple,
	EIS_Orange,
	EIS_Red,
	/// <summary>
	/// The qualities run from 1 to 6, so EIS_Max is 7, and no quality takes 0.
	/// </summary>
	EIS_Max
}
