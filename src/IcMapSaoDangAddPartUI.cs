using UnityEngine;

/// <summary>
/// Total row under a sweep's results: the gold and experience of all runs together.
/// </summary>
public class IcMapSaoDangAddPartUI : MonoBehaviour
{
    #region 序列化成员变量
    [SerializeField]
    private UILabel m_gold;
    [SerializeField]
    private UILabel m_exp;
    #endregion

    public void SetInfo(int iGold, int iExp)
    {
        if (m_gold != null)
        {
            m_gold.text = iGold.ToString();
        }
        if (m_exp != null)
        {
            m_exp.text = iExp.ToString();
        }
    }
}
