/// <summary>
/// Map ids of the maps the activities send the player to.
/// </summary>
public enum EMapType
{
	EMT_MAINCITY_MAP = 1,
	EMT_Normal0 = 100,
	EMT_Normal1,
	EMT_Normal2,
	EMT_Normal3,
	EMT_HuSong0 = 200,
	EMT_HuSong1,
	EMT_HuSong2,
	EMT_HuSong3,
}
