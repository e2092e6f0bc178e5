/// <summary>
/// Named slots of CIsData.m_attr, as the wing fusion reads them.
/// </summary>
public enum AttrStrType
{
    SM_WingLvl = 6,            //翅膀星级
}
