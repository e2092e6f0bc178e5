// The item sub-commands of c2r_pet_command, CmdDefine's pet protocol: an item given to a servant
// and taken back; the formation's EPlayerCmd values share that command.
public enum EPetProtoType
{
	EPP_ASK_LOAD_PET_ITEM = CmdDefine.PET_GIVE_ITEM,
	EPP_ASK_UNLOAD_PET_ITEM = CmdDefine.PET_GET_ITEM,
}
