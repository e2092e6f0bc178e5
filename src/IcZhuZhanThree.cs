using UnityEngine;

public class IcZhuZhanThree : MonoBehaviour
{
    public const int SERVANT_NUM = 3;

    [SerializeField]
    private IcActivityYuanZhengServantUI[] m_servants = new IcActivityYuanZhengServantUI[SERVANT_NUM];

    public void ClearYuanZheng()
    {
        ClearAll();
    }

    public void ClearZhuZhan()
    {
        ClearAll();
    }

    /// <summary>
    /// Shows pRole on card iIndex of the row, as a selectable card; bIsYuanZheng tells the
    /// expedition (which tracks the heroes' health) from a trial.
    /// </summary>
    public void UpdateYuanZhengInfo(IcRole pRole, int iIndex, bool bIsYuanZheng)
    {
        IcActivityYuanZhengServantUI pCard = GetYuanZhengServant(iIndex);
        if (pCard == null)
        {
            return;
        }
        pCard.gameObject.SetActive(true);
        pCard.UpdateInfo(pRole, true, iIndex, bIsYuanZheng);
    }

    public IcActivityYuanZhengServantUI GetYuanZhengServant(int iIndex)
    {
        if (iIndex < 0 || iIndex >= m_servants.Length)
        {
            return null;
        }
        return m_servants[iIndex];
    }

    private void ClearAll()
    {
        for (int i = 0; i < m_servants.Length; i++)
        {
            if (m_servants[i] != null)
            {
                m_servants[i].gameObject.SetActive(false);
            }
        }
    }
}
