/// <summary>
/// Selection contexts numbered 0 to 6 in order; Type_Max, 7, counts them.
/// </summary>
public enum EServantSelectType
{
	Type_Zhen = 0,
    Type_Servant,
    Type_YongBing,
    Type_Mecenary,
	Type_DuoCheng,
	Type_Challenge,
	Type_ArenaTower,
	Type_Max,
}
