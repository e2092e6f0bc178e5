/// <summary>
/// Special behaviours of a skill. Most are the single "other event" value of the skill table, tested by IsOtherEven (0 is none); OSC_SELECT_ENEMY, OSC_FIXED_ATTACK_CURRENT_LIFE, OSC_MARKED_FIGURE_ATTACK_DMG_ADD and OSC_JIANTIANFUCHU are bits of its event mask, tested by IsEven.
/// </summary>
public enum eOSC
{
	OSC_PER_VALUE = 1,
	OSC_HITRATE_RATE = 2,
	OSC_CURE_ATTACK = 3,
	OSC_HIT_RECOVER = 4,
	OSC_DIE_ELIMINATE = 5,
	OSC_CLONE_ROLE = 6,
	OSC_NOT_DMG_RESTPLAYER = 7,
	OSC_FIXED_ATTACK_NO_CRITICAL_OR_DODGE = 8,
	OSC_DELAY = 9,
	OSC_SUPPORT = 10,
	OSC_SELECT_ENEMY = 0x01,
	OSC_FIXED_ATTACK_CURRENT_LIFE = 0x02,
	OSC_MARKED_FIGURE_ATTACK_DMG_ADD = 0x04,
	OSC_JIANTIANFUCHU = 0x08,
}
