/*
 * Shows one hot-selling bonus row. On Start it loads the bonus data for giftIndex, builds up to
 * four reward slots, and switches between the finished and unfinished sprites based on an
 * activity-state flag. Because giftIndex is a public field, it must be set before Start runs.
 */
using UnityEngine;

public class Ic7DayHotSellingBonus : MonoBehaviour
{
    public int giftIndex;

    [SerializeField]
    GameObject m_templateSlot;
    [SerializeField]
    GameObject m_items;
    [SerializeField]
    UISprite m_finish;
    [SerializeField]
    UISprite m_unfinish;

    void Start()
    {
        UpdateData();
    }

    bool HasGotAward()
    {
        bool bValue = false;
        // Only indices 0 and 1 map to a state flag; any other index counts as not received, so the
        // unfinished sprite shows.
        if (giftIndex == 0)
        {
            bValue = CGameWorld.MainRole().IsHuoDongState(EHuoDongStateType.EHuoDongState_7_HuoYue_ChengZhang);
        }
        else if(giftIndex == 1)
        {
            bValue = CGameWorld.MainRole().IsHuoDongState(EHuoDongStateType.EHuoDongState_7_HuoYue_YueKa);
        }

        return bValue;
    }

    void UpdateData()
    {
        stHotSellingBonusData stData = CGameWorld.GetItemManager().Get7DayHotSellingBonus(giftIndex);
        if (null != stData)
        {
            int iId = 0;
            int iNum = 0;
            int si = 0;

            GameObject getGo = null;
            IcSlot slot = null;
            bool needSlot = true;

            CUtil.DeleteAllChildren(m_items);

            for (int i = 0; i < 4; ++i)
            {
                iId = stData.iAwardId[i];
                iNum = stData.iAwardNum[i];

                // A new slot is cloned only after the previous one accepted a reward; a rejected
                // reward hides its slot and the next reward reuses it. With rewards 0 and 2 valid
                // and 1 rejected, the two filled slots land at x = 100 and 250.
                if (needSlot)
                {
                    getGo = CUtil.AddChild(m_items, m_templateSlot);
                    needSlot = false;
                    if (null != getGo)
                    {
                        getGo.transform.localPosition = new Vector3(100 + si * 150, -78, 0);
                        getGo.transform.localScale = Vector3.one * 0.9f;
                        slot = getGo.GetComponent<IcSlot>();
                    }
                }

                if (slot.SetAwardSlot((EAwardType)iId, iNum,false))
                {
                    si++;
                    needSlot = true;
                    getGo.SetActive(true);
                }
                else
                {
                    getGo.SetActive(false);
                }
            }

            UpdateState();
        }
    }

    void UpdateState()
    {
        bool state = HasGotAward();
        if (null != m_finish)
        {
            m_finish.enabled = state;
        }

        if(null != m_unfinish)
        {
            m_unfinish.enabled = !state;
        }
    }
}
