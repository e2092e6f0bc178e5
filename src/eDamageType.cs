/// <summary>
/// Kinds of floating damage text, in the order of the fights' texts, IcRole.dmgEffect (Withstand has its second reflect
/// text); IcDamageText.damagePrefix agrees but at 11 and 13 to 15. Element plus 1..4 are the element hits.
/// </summary>
public enum eDamageType
{
	Normal = 0,
	Hit,
	Element,
	Fire,
	Ice,
	Poison,
	Electric,
	Refelect,
	Withstand,
	Continus,
	CriticalStrike,
	Parry,
	Miss,
	XiShou,
	AddHp,
	FightAddHp,
	Immune_p,
	Immune_m,
	Immune,
	Lose,
	Win,
	CountDown,
}
