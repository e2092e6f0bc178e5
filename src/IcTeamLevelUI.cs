/*
 * Fills one boss stage entry with its opening-level text and a map background sprite. On click it
 * reports the stage id and its own object through the shared onIndexObj callback.
 */
using UnityEngine;

public class IcTeamLevelUI : MonoBehaviour
{
    #region 序列化字段
    [SerializeField]
    private UILabel m_lvlOpen;
    [SerializeField]
    private UISprite m_mapBg;
    #endregion

    #region Field
    private CBigBossBaseInfo m_pInfo;
    #endregion

    #region Property
    private string LvlOpen 
    {
        set 
        {
            if (m_lvlOpen != null)
            {
                m_lvlOpen.text = value;
            }
        }
    }

    private string MapBg 
    {
        set
        {
            if (m_mapBg != null)
            {
                m_mapBg.spriteName = value;
            }
        }
    }
    #endregion

    #region Method
    public void UpdateData(CBigBossBaseInfo pInfo)
    {
        if (pInfo == null)
        {
            return;
        }
        m_pInfo = pInfo;
        LvlOpen = string.Format(Language.Get("FormatLvlOpen"), pInfo.m_iFbLvl);
        // The sprite name is the map id as text, so each map needs a sprite named after its id.
        MapBg = pInfo.m_iMapId.ToString();
    }

    private void OnClick()
    {
        if (IcCommonUIManager.Instance.onIndexObj != null)
        {
            IcCommonUIManager.Instance.onIndexObj(m_pInfo.m_iId, gameObject);
        }
    }
    #endregion
}
