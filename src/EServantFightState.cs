enum EServantFightState
{
    /// <summary>
    /// The state's number names its text (Text_FightState{n}): Mecenary is 4.
    /// </summary>
	None,
	InExpedition,
	InGuildChallenge,
	Zhen,
	Mecenary,
	MecenaryDel,
	OtherGuild,
	Expeditioned,
	Wounded,
	Transfer,
	Max,
}
