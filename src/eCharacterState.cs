/// <summary>
/// Bits of a creature's 64-bit state mask (IsStateAttr); 0x4 marks a transformed role and 0x80 a hidden one, as the code tests them.
/// </summary>
public enum eCharacterState
{
	CHARACTERSTATE_DIZZINESS = 0x1,
	CHARACTERSTATE_DISABLE_MOVE = 0x2,
	CHARACTERSTATE_FEAR = 0x8,
	CHARACTERSTATE_STONE = 0x10,
	CHARACTERSTATE_GLOW = 0x20,
	CHARACTERSTATE_FAKEHIDE = 0x40,
	CHARACTERSTATE_HIDE = 0x80,
	CHARACTERSTATE_MINBUFFVALUE = 0x100,
	CHARACTERSTATE_MAXBUFFVALUE = 0x200,
}
