public enum EServantDayState
{
	EServantDayState_ZhuZhan = 1 << 0,
    /// <summary>
    /// A bound for a bit flag enum; 1 &lt;&lt; 30 still fits in a signed int.
    /// </summary>
    ESaveAttrState_Max = 1 << 30,
	// The first and last day-state flags, the range that IsDayState and SetDayState accept.
	StateDelayMapSynchronize = EServantDayState_ZhuZhan,
	StateServantSkillInteractive = ESaveAttrState_Max
};
