/// <summary>
/// Award kinds of the shop rows.
/// </summary>
public enum eItemType
{
    IT_CREATURE = (int)EAwardType.eAward_Hero,
}
