/*
 * Builds the seven-day spending reward list and shows the player's accumulated total as a row of
 * digit sprites. UpdateConsume clears old rows, refreshes the total, then clones one
 * Ic7DayConsumeAwardItem per configured tier from the template and keeps them in
 * m_consumeAwardList in tier order. UpdateConsumeAward later reaches a row by that same tier
 * index, so it only has an effect after UpdateConsume has filled the array.
 */
using UnityEngine;

public class Ic7DayConsumeAward : MonoBehaviour
{
    [SerializeField]
    GameObject m_consumeAwards;
    [SerializeField]
    GameObject m_consumeAwardTemplate;

    [SerializeField]
    UISprite[] m_consumes;
    [SerializeField]
    UISprite m_vipMoney;
    [SerializeField]
    GameObject m_tip;

    Ic7DayConsumeAwardItem[] m_consumeAwardList;

    int m_accum = -1;

    public void UpdateConsume()
    {
        ClearConsumeAwards();

        UpdateConsumeAccum();

        if (null == m_consumeAwardTemplate || null == m_consumeAwards)
        {
            return;
        }

        CItemManager manager = CGameWorld.GetItemManager();
        int iNum = manager.Get7DayConsumeDataCount();

        m_consumeAwardList = new Ic7DayConsumeAwardItem[iNum];

        for (int i = 0; i < iNum; ++i)
        {
            GameObject go = NGUITools.AddChild(m_consumeAwards, m_consumeAwardTemplate);
            Ic7DayConsumeAwardItem awardItem = go.GetComponent<Ic7DayConsumeAwardItem>();
            // If the template lacks the row component, building stops at this tier: the later
            // array slots stay null and the grid is not repositioned.
            if(null == awardItem)
            {
                IcLog.LogError("IcDailyConsumeAwardItem component can not be found in the template.");
                return;
            }

            awardItem.UpdateData(i);
            m_consumeAwardList[i] = awardItem;
        }

        UIGrid uiGrid = m_consumeAwards.GetComponent<UIGrid>();
        if (null != uiGrid)
        {
            uiGrid.Reposition();
        }
    }

    public void UpdateConsumeAward(int index)
    {
        if(null != m_consumeAwardList)
        {
            // Indices outside the array, and calls made before the list exists, are ignored.
            if(index >= 0 && index < m_consumeAwardList.Length)
            {
                m_consumeAwardList[index].UpdateOnReceive();
            }
        }
    }

    void ClearConsumeAwards()
    {
        CUtil.DeleteAllChildren(m_consumeAwards.gameObject);
        m_consumeAwardList = null;
    }

    public void UpdateConsumeAccum()
    {
        int accum = GetAccumConsume();
        SetVipMoney(accum);
    }

    int GetAccumConsume()
    {
        return CGameWorld.MainRole().GetPlayerVar((short)EUInt32VarIndex.EPIVI_Vip);
    }

    void EnableTip(bool enable)
    {
        if(null != m_tip)
        {
            m_tip.SetActive(enable);
        }
    }

    void SetVipMoney(int accum)
    {
        EnableTip(true);

        // Eight digit sprites cover at most 99,999,999; from 100,000,000 up the tip is hidden and
        // the digits keep whatever they showed before.
        if(accum >= 100000000)
        {
            EnableTip(false);
            return;
        }

        Vector3 pos = Vector3.zero;

        // Walks from the highest place down so each shown digit sits 15 units right of the
        // previous one; 305 shows 3, 0, 5 at x = 0, 15, 30.
        for(int i = 7; i >= 0; --i)
        {
            if(null != m_consumes && m_consumes.Length > i)
            {
                SetConsumeNum(accum, i, m_consumes[i], ref pos);                
            }
        }

        // The money icon follows the last digit: for 305, pos.x ends at 45 and the icon lands at
        // (60, 5).
        pos.x += 15.0f;
        pos.y += 5.0f;

        if(null != m_vipMoney)
        {
            m_vipMoney.cachedTransform.localPosition = pos;
        }
    }

    void SetConsumeNum(int accum, int index, UISprite sprite, ref Vector3 pos)
    {
        if(null != sprite)
        {
            int num = (int)System.Math.Pow(10, index);
            // A digit shows only once accum reaches its place value, which hides leading zeros;
            // the zero case keeps a single "0" visible when the total is 0.
            if(accum >= num || ((accum == 0) && (index == 0)))
            {
                sprite.cachedTransform.localPosition = pos;

                sprite.enabled = true;

                // Picks the digit at this place: for 305 and index 1, (305 % 100) / 10 = 0.
                int value = (accum % (num * 10)) / num;
                sprite.spriteName = string.Format("vip_{0}", value);

                pos.x += 15.0f;
            }
            else
            {
                sprite.enabled = false;
            }
        }
    }
}
