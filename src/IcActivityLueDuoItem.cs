/*
 * Fills one row of a plunder list. UpdateInfo stores a stPlunderInfo and writes its level and
 * name, rank label and icon; the row's button then sends a plunder fight for the stored entry's
 * data id. Until UpdateInfo runs, clicks do nothing.
 */
using UnityEngine;


public class IcActivityLueDuoItem : MonoBehaviour 
{
    [SerializeField]
    private UILabel m_lableNameLvl;

    [SerializeField]
    private UILabel m_lableRankIndex;

    [SerializeField]
    private GameObject m_button;

    [SerializeField]
    private UISprite m_icon;

    private stPlunderInfo m_pInfo;

	void Start () 
    {
        UIEventListener.Get(m_button).onClick = ClickLueDuo;
	}

    void ClickLueDuo(GameObject go)
    {
        if (m_pInfo == null)
        {
            return;
        }
        CGameWorld.GetArenaDataManage().SendPlunderFight(m_pInfo.m_iDataId);
    }

    /// <summary>
    /// 更新掠夺信息
    /// </summary>
    /// <param name="pInfo">掠夺信息</param>
    /// <param name="iPage">当前显示页数</param>
    public void UpdateInfo(stPlunderInfo pInfo, int iPage)
    {
        if (pInfo == null)
        {
            return;
        }
        m_pInfo = pInfo;
        // Page numbers past EPN_second fall back to 0 and use the first-page numbering.
        if (iPage > (int)EPlunderNum.EPN_second)
        {
            iPage = 0;
        }
        m_lableNameLvl.text = string.Format("Lv.{0}  {1}",pInfo.m_iLvl, pInfo.m_szName);//等级 姓名
        // The rank label is the localized key LueDuo_N. On later pages N = m_iIndex + iPage; on
        // the first page N = EPN_second - m_iIndex, so the numbering runs in reverse there.
        if (iPage > 0) //非第一页
        {
            m_lableRankIndex.text = Language.Get(string.Format("LueDuo_{0}", m_pInfo.m_iIndex + iPage));
        }
        else //第一页
        {
            m_lableRankIndex.text = Language.Get(string.Format("LueDuo_{0}", (int)EPlunderNum.EPN_second - m_pInfo.m_iIndex + iPage));
        }
        // The icon sprite is looked up by the entry's type id as text.
        m_icon.spriteName = m_pInfo.m_iTypeId.ToString();       //头像
    }
}
