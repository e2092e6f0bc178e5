public enum ERule_Type
{
	// 规则副本
	ERT_FuMoTa,				// 伏魔
	ERT_YongChuangLianYu,	// 勇闯炼狱
	ERT_QiYuan,				// 奇遇
	ERT_DuoCheng,			// 夺城
	ERT_LuanZhan,			// 混乱之战
	ERT_Challenge,          // 挑战
	ERT_Mecenary,			// 雇佣副本(攻防)
    ERT_Fuse,               // 血色回廊
    ERT_CourageSea,         // 勇气之海
    ERT_HeCheng,            // 伙伴合成

    /// <summary>
    /// Implicitly 10, after the ten rule types 0 to 9.
    /// </summary>
    ERT_None,
}
