/// <summary>
/// Kinds of floating damage text; IcDamageText.damagePrefix follows this order, and Element plus 1..4 are the element hits.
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
	Parry,
	Continus,
	CriticalStrike,
	Withstand,
	Miss,
	AddHp,
	FightAddHp,
	XiShou,
	Immune_p,
	Immune_m,
	Immune,
	Lose,
	Win,
	CountDown,
}
