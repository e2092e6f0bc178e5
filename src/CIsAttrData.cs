/// <summary>
/// Holds one attribute entry: a template CIsObjectAttr, its id, its current value and values copied
/// from the template. SetAttr or Copy must fill m_pAttr before AddAttr, which reads it to cap the
/// value. GetStrInfo formats the entry as a name plus the value.
/// </summary>
public class CIsAttrData
{
    public CIsObjectAttr m_pAttr;   //根据AttrData设置该值
    public int m_iId;                    //属性编号，数据库中的策划自动编号
    public int m_iValid;				// 有效属性值. 原始属性值从这个值初始化之后可以变化
	public EAttrInfo m_eAttrInfo;		// 惊喜属性标识
	public int m_iIndex;                //角色属性里面的枚举值（运行时确定）只是这个属性的id
    public int m_iTaoZhuangId;          //属性所属套装
    public int m_iEndFuWenIndex;

    /// <summary>
    /// An iId of 0 takes the id from the template; any other value overrides it.
    /// </summary>
    public bool SetAttr(int num, CIsObjectAttr tmp,int iId)
    {
        if (tmp == null)
        {
            return false;
        }

        if (iId == 0)
        {
            m_iId = tmp.m_iId; //表个gs
        }
        else
        {
            m_iId = iId; 
        }

        m_iValid = num;
        m_pAttr = tmp;
        m_iIndex = tmp.m_iIndex;
        m_eAttrInfo = tmp.m_eAttrInfo;

        return true;
    }

    /// <summary>
    /// Only an upper cap is applied: with Max 50, a value of 45 plus 10 becomes 50, while a
    /// negative iAddNum can take the value below zero.
    /// </summary>
    public bool AddAttr(int iAddNum)
    {
        m_iValid += iAddNum;
       if(m_iValid > m_pAttr.m_iAttrNum.Max)
       {
           m_iValid =m_pAttr.m_iAttrNum.Max;
       }
        return true;
    }
    /// <summary>
    /// Leaves m_iTaoZhuangId and m_iEndFuWenIndex unchanged.
    /// </summary>
    public bool Copy(CIsAttrData pTmp)
    {
        if (pTmp == null || pTmp.m_pAttr == null)
        {
            return false;
        }

        m_pAttr = pTmp.m_pAttr;
        m_iId = pTmp.m_iId;
        m_iValid = pTmp.m_iValid;
        m_eAttrInfo = pTmp.m_eAttrInfo;
        m_iIndex = pTmp.m_iIndex;

        return true;
    }

    public void Clear()
    {
        m_pAttr = null;
        m_iId = 0;
        m_iValid = 0;
        m_eAttrInfo = EAttrInfo.EAI_Normal;
        m_iIndex = 0;
        m_iTaoZhuangId = 0;
        m_iEndFuWenIndex = 0;
    }
    public string GetStrInfo()
    {
        if (m_eAttrInfo == EAttrInfo.EAI_All_Fastness)
        {
           return   string.Format("{0}+{1}",Language.Get("ROLE_ALL_FASTNESS"), m_iValid);
        }
        return string.Format("{0}+{1}", CRoleDefine.GetRoleAttrString(m_iIndex), m_iValid);
    }
}
