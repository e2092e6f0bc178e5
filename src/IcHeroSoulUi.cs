/*
 * Shows the main role's soul items in the child slots and lets the player pick one and choose a
 * count from 1 to 5. UpdateRole stores the role and refills the slots. The ClickItem handlers then
 * select an item by slot position, so the list filled by UpdateAllSloct must exist before any
 * click.
 */
using UnityEngine;

using System.Collections.Generic;

public class IcHeroSoulUi : MonoBehaviour
{
    [SerializeField]
    private UILabel m_txtInfo;
    [SerializeField]
    private UILabel m_txtItemNum;
    [SerializeField]
    private UILabel m_txtRateNum;

    [SerializeField]
    private UISprite m_point;
    [SerializeField]
    private UISprite m_rate;

    /// <summary>
    /// Selected count, kept between 1 and 5 by ClickLeft and ClickRight and reset to 1 on each new
    /// selection.
    /// </summary>
    private sbyte m_iSelectNum = 1;

    private IcRole m_pNowRole;
    private CIsObject m_pNowItem;
    /// <summary>
    /// 身上所有武器
    /// </summary>
    private List<CIsObject> m_oItemList;

    public void UpdateRole(IcRole pRole)
    {
        if (pRole == null)
        {
            return;
        }
        m_pNowRole = pRole;

        UpdateAllSloct();
    }

    /// <summary>
    /// 重新获取身上的所有物品，显示在格子上
    /// </summary>
    public void UpdateAllSloct()
    {
        m_oItemList = null;
        // Items come from the main role's backpack, not from the role passed to UpdateRole.
        m_oItemList = CGameWorld.MainRole().GetBackPack().GetItemBySoul();
        //先清除一次
        IcSlot[] slotes = GetComponentsInChildren<IcSlot>();
        IcSlot slot = null;

        for (int i = 0; i < slotes.Length; i++)
        {
            slot = slotes[i];
            if (null == slot)
            {
                continue;
            }
            // Slots are filled in child order; slots past the item count are emptied, and items
            // past the slot count are not shown.
            if (i < m_oItemList.Count)
            {
                slot.ServedObj = m_oItemList[i];
            }
            else
            {
                slot.ServedObj = null;
            }
        }
    }

    /// <summary>
    /// 更新选中的武器，显示出选中效果
    /// </summary>
    /// <param name="pItem"></param>
    private void UpdateItem(CIsObject pItem)
    {
        if (pItem == null)
        {
            return;
        }
        m_pNowItem = pItem;
        m_iSelectNum = 1;
        m_txtItemNum.text = m_iSelectNum.ToString();
        // Item name in blue, followed by its description.
        m_txtInfo.text = string.Format("{0} {1}",
            IcColorDB.GetColorFormatStr(IcColorDB.blue, m_pNowItem.Name),
            m_pNowItem.QueryItem().Description);
    }

    /// <summary>
    /// “-”按钮
    /// </summary>
    private void ClickLeft()
    {
        if (m_pNowItem == null || m_iSelectNum <= 1)
        {
            return;
        }
        m_iSelectNum--;
        m_txtItemNum.text = m_iSelectNum.ToString();
    }

    /// <summary>
    /// “+”按钮
    /// </summary>
    private void ClickRight()
    {
        if (m_pNowItem == null || m_iSelectNum >= 5)
        {
            return;
        }
        m_iSelectNum++;
        m_txtItemNum.text = m_iSelectNum.ToString();
    }

    /// <summary>
    /// 点击第一把武器
    /// </summary>
    private void ClickItem0()
    {
        ClickItem(0);
    }
    /// <summary>
    /// 点击第二把武器
    /// </summary>
    private void ClickItem1()
    {
        ClickItem(1);
    }
    /// <summary>
    /// 点击第三把武器
    /// </summary>
    private void ClickItem2()
    {
        ClickItem(2);
    }
    /// <summary>
    /// 点击第四把武器
    /// </summary>
    private void ClickItem3()
    {
        ClickItem(3);
    }
    /// <summary>
    /// 点击第五把武器
    /// </summary>
    private void ClickItem4()
    {
        ClickItem(4);
    }

    /// <summary>
    /// Indexes past the item list are ignored, so clicking an empty slot keeps the current
    /// selection.
    /// </summary>
    private void ClickItem(int iIndex)
    {
        if (iIndex < 0 || iIndex >= m_oItemList.Count)
        {
            return;
        }
        UpdateItem(m_oItemList[iIndex]);
    }

    /// <summary>
    /// 点击吸收武器
    /// </summary>
    private void ClickXiShou()
    {
        if (m_pNowItem == null || m_pNowRole == null)
        {
            return;
        }
    }
}
