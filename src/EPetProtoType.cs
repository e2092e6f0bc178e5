public enum EPetProtoType
{
	EPP_ASK_LOAD_PET_ITEM = 0,
	EPP_ASK_UNLOAD_PET_ITEM,
}
