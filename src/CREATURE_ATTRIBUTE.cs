/// <summary>
/// Star level shares its value with CRoleDefine.ATTR_QUALITY_LVL.
/// </summary>
public enum CREATURE_ATTRIBUTE
{
    CA_StarLevel = CRoleDefine.ATTR_QUALITY_LVL,
}
