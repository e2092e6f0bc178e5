/*
 * Shows one JunXian record as a list row, its name and required ShengWang; a null record leaves
 * both labels unchanged.
 */
using UnityEngine;

/// <summary>
/// 军衔项脚本
/// </summary>
public class IcJunXianItem : MonoBehaviour 
{

    [SerializeField]
    private UILabel m_junxian;
    
    [SerializeField]
    private UILabel m_shengWang;


    /// <summary>
    /// 数据更新
    /// </summary>
    /// <param name="pInfo"></param>
    public void UpdateInfo(stJunXianInfo pInfo)
    {
        if (pInfo != null)
        {
            m_junxian.text = pInfo.strName;
            m_shengWang.text = pInfo.iNeedShengWang.ToString();
        }
    }
}
