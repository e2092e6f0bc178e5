/// <summary>
/// Expedition, trial and courage sea are numbered 0 to 2; Type_Max, 3, counts them.
/// </summary>
public enum ESelectMecenaryType
{
    Type_YuanZheng = 0,
    Type_ShiLian,
	Type_CourageSea,		//勇气之海
    Type_Max,
}
