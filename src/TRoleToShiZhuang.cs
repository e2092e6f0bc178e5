/// <summary>
/// One row of the role-to-outfit table: the outfit that a role type wears for an outfit item type.
/// </summary>
public struct TRoleToShiZhuang
{
    public int shiZhuangId;
}
