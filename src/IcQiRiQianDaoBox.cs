/*
 * One of the three sign-in reward boxes. It shows the number of days it requires, is clickable
 * while unclaimed and glows once enough days are signed. On click it asks the sign-in panel to
 * open the reward popup for its index.
 */
using UnityEngine;

public class IcQiRiQianDaoBox : MonoBehaviour
{
    [SerializeField]
    private UISprite m_boxBg;			//物品框
    [SerializeField]
    private GameObject m_effect;		//物品框光辉
    [SerializeField]
    private UILabel m_lableDay;			//物品框对应的天数

    private bool m_bClick;				//是否可以点击
    private IcQiRiQianDao m_pQianDao;	//奖励
    private int m_iIndex = -1;			//对应信息索引

    public void UpdateInfo(IcQiRiQianDao pQianDao, int iIndex, stQiRiQianDao pInfo, int iSumDay)
    {
        Clear();

        m_pQianDao = pQianDao;
        m_lableDay.text = pInfo.m_iDay.ToString();

		//领取了最后一个物品之后，不能领取
        int iState = 0x00200000 << iIndex;
        if (CGameWorld.MainRole().IsHuoDongState((EHuoDongStateType)iState))
        {
            m_boxBg.spriteName = "icon_010";
        }
        else													//可以领取的物品
        {
            m_bClick = true;									//可以点击
            if (iSumDay >= pInfo.m_iDay)
            {
                m_effect.SetActive(true);						//前面还有物品可以领取是，光辉效果
            }
        }

        m_iIndex = iIndex;
    }

    void Clear()
    {
        m_bClick = false;
        m_iIndex = -1;
        m_pQianDao = null;
        m_effect.SetActive(false);
        m_lableDay.text = string.Empty;
    }

    void OnClick()
    {
        if (m_bClick && null != m_pQianDao)
        {
            m_pQianDao.ShowAwardUI(m_iIndex);		//显示领取的奖励
        }
    }
}
