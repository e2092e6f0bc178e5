/// <summary>
/// Values are explicit and sparse; EPingTai_MAX, 18, is one past the highest listed id, 17.
/// </summary>
enum EPingTaiType
{
	//push
	EPingTai_JALTEVO	=	0,
	EPingTai_MJ2_EVDELIN	=	17,
	EPingTai_MAX	=	18,
};
