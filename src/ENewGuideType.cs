/// <summary>  拓展教学系统  </summary>

public enum ENewGuideType
{
    /// <summary>
    /// EGT_None, -1, sits below every guide and stands for no guide.
    /// </summary>
    EGT_None = -1,
    /// <summary>
    /// Numbering starts at 0 and each later member counts up by one, so EGT_AutoFight is 36 and
    /// EGT_YiJi is 39.
    /// </summary>
    EGT_XiLian = 0,
    EGT_DuoBao,
    EGT_Sociality,
    EGT_HuSong,
    EGT_JingJiChang,
    EGT_BaoZang,
    EGT_KunNamMoShi,
    EGT_GongHui,
    EGT_QiYuan,
    EGT_FuMoRenWu,
    EGT_FuMoZhiTa,
    EGT_ShiLian,
    EGT_XunBao,
    EGT_ZhuHun,
    EGT_MingKe,
    EGT_ShouHuNvShen,
    EGT_DanTiao,
    EGT_YongChuangLianYu,
    EGT_MaoXian,
    EGT_QiangHua,
    EGT_ShengXing,
    EGT_JinJie,
    EGT_JiNengShengJi,
    EGT_TanSuoYiJi,
    EGT_ZhaoHuan,
    EGT_RongYuShangDian,
    EGT_GongHuiDuiHuan,
    EGT_FanPai,
    EGT_DiJingShengXing,
    EGT_FingerMove,
    EGT_NormalAtt,
    EGT_NormalAttPress,
    EGT_SkillAtt,
    EGT_FingerMoveNew,
    EGT_FingerMoveFirst,
    EGT_FingerMoveSecond,
    EGT_AutoFight,// 自动战斗 : 开始自动战斗设置 自动战斗中
	EGT_StrengthEquip,// 强化装备 : 强化装备 强化细节
	EGT_JunXian, // 俊仙 : 初始化俊仙开始 俊仙基础界面 俊仙具体内容
	EGT_YiJi, // 一骑当千 : 一骑当千 俊仙属性提示框
	/// <summary>
	/// EGT_MAX, implicitly 40, is one past the last guide and serves as the count, not as a guide.
	/// </summary>
	EGT_MAX


};
