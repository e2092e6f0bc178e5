/// <summary>
/// Rows of the VIP shop table (stVipShopData.m_iIndex) that buy stamina and skill points.
/// </summary>
public enum E_SHOP_BUY_TYPE
{
    TYPE_STRENG = 2,           //体力
    TYPE_MEDITATION = 3,       //耐力
    TYPE_SKILL_L = 8,          //技能点
    TYPE_SKILL_B = 9,
}
