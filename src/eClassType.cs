/// <summary>
/// Skill classes read from the skill table.
/// </summary>
public enum eClassType
{
	CS_NONE = 0,
	CS_MAGIC,
	CS_IMPACT,
	CS_EFFECT,
	CS_SUMMON,
	CS_POTENTIATE,
	CS_NUM,
}
