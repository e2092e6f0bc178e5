/*
 * Fills one daily-login row: a day label and up to three reward slots from a stDayAward. Rewards
 * it recognises are packed into m_items from index 0 upward, so skipped entries leave no gaps.
 */
using UnityEngine;

/// <summary>
/// 每日登录
/// </summary>
public class IcMeiRiDengLu : MonoBehaviour
{

    [SerializeField] private UILabel m_txtDay;

    [SerializeField] private GameObject m_button = null;

    // 多个奖励物品
    [SerializeField] private IcSlot[] m_items = new IcSlot[3] { null, null, null };

    void Start()
    {
    }

    void Update()
    {
    }

    public void UpdateInfo(int iIndex, stDayAward pInfo)
    {
        // Set before the null check, so a row whose award is missing still shows its day.
        m_txtDay.text = string.Format(Language.Get("FormatDayLogin"), iIndex);
        if (pInfo == null)
            return;

        int awardType = 0;
        int awardValue = 0;
        int index = 0;

        for (int i = 0; i < 3; i++)
        {
            awardType = pInfo.m_iAwardType[i];
            awardValue = pInfo.m_iAwardValue[i];

            // A negative type means an item whose id is the negated type, e.g. -12 searches item
            // 12; awardValue becomes the count.
            if(awardType < 0)
            {
                CIsItem item = CGameWorld.GetItemManager().Search(-awardType);
                if (item != null)
                {
                    this.m_items[index].ServedObj = item;
                    this.m_items[index].Num = awardValue;
                    this.m_items[index].Name = string.Empty;
                    ++index;
                }
            }
            else if (awardType == (int)EAwardType.eAward_Hero && awardValue > 0)
            {
                // For hero rewards the value is a creature type id; a hero that can't be found
                // takes no slot.
                IcRoleInfo creatureTP = CGameWorld.GetRoleManager().FindCreatureTP(awardValue);
                if (creatureTP != null)
                {
                    this.m_items[index].ServedObj = creatureTP;
                    this.m_items[index].Name = string.Empty;
                    ++index;
                }
            }
            else if (awardType == (int)EAwardType.eAward_Money && awardValue > 0)
            {
                // Money, YuanBao and TiLi are drawn by SetAwardSlot; types not listed here are
                // skipped.
                this.m_items[index].SetAwardSlot(EAwardType.eAward_Money, awardValue, false);
                ++index;
            }
            else if (awardType == (int)EAwardType.eAward_YuanBao && awardValue > 0)
            {
                this.m_items[index].SetAwardSlot(EAwardType.eAward_YuanBao, awardValue, false);
                ++index;
            }
            else if (awardType == (int)EAwardType.eAward_TiLi && awardValue > 0)
            {
                this.m_items[index].SetAwardSlot(EAwardType.eAward_TiLi, awardValue, false);
                ++index;
            }
        }
    }
}
