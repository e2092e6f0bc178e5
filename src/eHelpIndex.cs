/// <summary>
/// Bonus kinds of a helping servant (HELP_SERVANT_ of CRoleDefine).
/// </summary>
public enum eHelpIndex
{
	eAttribute_Hp = 0,
	eAttribute_Defense = 1,
	eAttribute_Blast = 2,
}
