/// <summary>
/// Named slots of CIsData.m_attr, as the equipment code reads them.
/// </summary>
public static class EDataAttr
{
    public const int EDA_PreUse = 0;        //数量
    public const int EDA_Strength = 1;      //强化等级
    public const int EDA_HP = 2;            //角色属性1的数值
    public const int EDA_MP = 3;            //角色属性2的数值
}
