/*
 * Draws one level-reward chest whose sprite and size depend on its position, and switches it to an
 * opened sprite once its level is passed.
 */
using UnityEngine;


/// <summary>
/// 元征等级宝箱
/// </summary>
public class IcActivityYuanZhengLvlBox : MonoBehaviour 
{
    [SerializeField]
    private UISprite m_icon;

    Vector3 m_iconScale;

    /// <summary>
    /// 根据等级更新宝箱
    /// </summary>
    /// <param name="iNowLvl">当前可挑战的最高等级</param>
    public void UpdateInfo(int iIndex, int iNowLvl, bool bHaveBox)
    {
        //根据数据设置宝箱icon
        string kIconName = "icon_007";
        m_iconScale = new Vector3(70, 70, 1);
        // Position is counted from 1, and multiples of three take priority over even ones. Index 5
        // gets the large 100-unit icon, index 1 the middle icon, and index 0 the default 70-unit
        // one.
        if ((iIndex + 1) % 3 == 0)
        {
            kIconName = "icon_009";
            m_iconScale = new Vector3(100, 100, 1);
        }
        else if ((iIndex + 1) % 2 == 0)
        {
            kIconName = "icon_008";
        }

        m_icon.spriteName = kIconName;
        m_icon.transform.localScale = m_iconScale;

        // Chests below the current level are open. The chest at the current level opens only when
        // bHaveBox is false; e.g. iNowLvl 4 always opens indexes 0 to 2, and opens 3 only without
        // a box.
        if (iIndex < iNowLvl - 1 || (!bHaveBox && iIndex == iNowLvl - 1))
        {
            SetBoxOpen();
        }
    }

    /// <summary>
    /// Relies on m_iconScale from the last UpdateInfo, so UpdateInfo must run first. The height
    /// grows by a quarter, so 70 becomes 87.5.
    /// </summary>
    public void SetBoxOpen()
    {
        m_icon.spriteName = "icon_010";
        m_icon.transform.localScale = new Vector3(m_iconScale.x, m_iconScale.y + m_iconScale.y / 4, 1);
    }
}
