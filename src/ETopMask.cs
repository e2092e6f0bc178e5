/// <summary>
/// Bits of the title mask shown over a role's head.
/// </summary>
public enum ETopMask
{
	GUILD = 0x01,
	ENEMY_GUILD = 0x02,
	CHENGHAO = 0x04,
	XUNXIAN = 0x08,
	VIPLVL = 0x10,
}
