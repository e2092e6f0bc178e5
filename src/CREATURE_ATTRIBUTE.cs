/// <summary>
/// Creature attribute ids by name, on the numbers of CRoleDefine.
/// </summary>
public enum CREATURE_ATTRIBUTE
{
    CA_StarLevel = CRoleDefine.ATTR_QUALITY_LVL,
}
