/// <summary>
/// Client-to-game command groups written as a short: the pet group is the map server's pet command
/// (c2r_pet_command), whose replies come on r2c_pet_command.
/// </summary>
public enum ECGType
{
	ECG_NONE = 0,
	ECG_PET = CmdDefine.c2r_pet_command,
}
