public enum ERoleType
{
    EROLE_NULL = 0,                          // 0  空

    EROLE_PLAYER,                      // 1  主角
    EROLE_SERVANT,                     // 2  伙伴
    EROLE_PET,                            // 3  宠物
    EROLE_NPC,                             // 4  npc
    EROLE_MONSTER,                   // 5  怪物
    EROLE_MONSTER_ELITE,        // 6  精英怪
    EROLE_BOSS,                           // 7  boss
    EROLE_MONSTER_UNDERLING,  // 8  小怪
    /// <summary>
    /// 9 is skipped, so the values after this are 10 to 13 as their comments list.
    /// </summary>
    EROLE_TRAP = 10,                          // 10  陷阱
    EROLE_CLONE,                       // 11  替身傀儡
    EROLE_COLLECTION,              // 12  采集物
    /// <summary>
    /// A bound, not a role.
    /// </summary>
    EROLE_MAX,                             // 13  最大

	// The monster kinds: [EROLE_MON_GREEN, EROLE_MON_8).
	EROLE_MON_GREEN = EROLE_MONSTER,
	EROLE_MON_8 = EROLE_MONSTER_UNDERLING + 1,
}
