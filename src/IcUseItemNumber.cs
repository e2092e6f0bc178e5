/*
 * A dialog for using several of one item. The scrollbar picks a count from 1 to the held total,
 * and while no use is running, Update reads that count every frame. OK starts a coroutine that
 * uses one item every 0.2 seconds, updating the totals and bar, and the dialog closes once none
 * are left. SetItemInfo must be called before the dialog is used.
 */
using System.Collections;
using UnityEngine;

public class IcUseItemNumber : MonoBehaviour
{
    [SerializeField]
    private GameObject m_btnOK;
    [SerializeField]
    private GameObject m_btnClose;
    [SerializeField]
    private GameObject m_btnAdd;
    [SerializeField]
    private GameObject m_btnRemove;
    [SerializeField]
    private UIScrollBar m_scrollbar;
    [SerializeField]
    private UILabel m_numlabel;
    [SerializeField]
    private GameObject m_slotitem;
    [SerializeField]
    private GameObject m_tempslotitem;
    [SerializeField]
    private UILabel m_itemname;

    private CIsObject m_Cobj;
    private IcSlot pSlot;
    //总数
    private int m_count = 1;
    //要使用的数量
    private int m_usecount = 1;
    /// <summary>
    /// Stays true while no use run is in progress. Update stops reading the scrollbar while it is
    /// false, so the coroutine's own scrollValue writes are not read back into m_usecount.
    /// </summary>
    private bool m_isUseItemEnd = true;

    private void Start()
    {
        m_scrollbar.scrollValue = 0.0f;
        UpdataBarSize();
        UpdataScrollValue();

        UIEventListener.Get(m_btnOK).onClick = OnClickBtnOK;
        UIEventListener.Get(m_btnClose).onClick = OnClickBtnClose;
    }

    private void Update()
    {
        if (m_isUseItemEnd)
        {
            UpdataBarSize();
            UpdataScrollValue();
            m_numlabel.text = m_usecount.ToString();
        }
    }

    public void SetItemInfo(CIsObject Cobj, int count)
    {
        m_Cobj = Cobj;
        m_count = count;
        CUtil.DeleteAllChildren(m_slotitem);
        // The slot's BoxCollider is disabled so the slot ignores clicks.
        pSlot = NGUITools.AddChild(m_slotitem, m_tempslotitem).GetComponent<IcSlot>();
        if (null != pSlot)
        {
            pSlot.ServedObj = Cobj;
            pSlot.gameObject.GetComponent<BoxCollider>().enabled = false;
        }

        m_itemname.text = Cobj.QueryItem().QualityName;
    }

    /// <summary>
    /// 点击使用道具按钮时
    /// </summary>
    /// <param name="go"></param>
    private void OnClickBtnOK(GameObject go)
    {
        if (m_isUseItemEnd)
        {
            // The count is copied because the coroutine lowers m_usecount as it goes.
            int num = m_usecount;
            if (m_usecount >= 1)
            {
                m_isUseItemEnd = false;
                StartCoroutine(StartUseItem(num));
            }
        }
    }
    /// <summary>
    /// Uses one item per step and stops at the first failed UseItem. The bar follows what is left:
    /// with 10 held and 3 chosen, the first step leaves 9 and 2, giving a scrollValue of 2/9.
    /// </summary>
    private IEnumerator StartUseItem(int num)
    {
        for (int i = 0; i < num; i++)
        {
            if (CGameWorld.GetItemManager().UseItem(m_Cobj, 1, -1))
            {
                m_count--;
                m_usecount--;
                if (m_count != 0)
                {
                    m_scrollbar.scrollValue = ((float)m_usecount / (float)m_count);
                }
                m_numlabel.text = m_usecount.ToString();
                pSlot.NumStr = m_count.ToString();
                yield return new WaitForSeconds(0.2f);
                continue;
            }
            break;
        }
        // Resets the bar and re-enables Update's syncing, then closes once nothing is left.
        m_scrollbar.scrollValue = 0.0f;
        m_isUseItemEnd = true;
        if (m_count <= 0)
        {
            OnClickBtnClose(this.gameObject);
        }
    }
    /// <summary>
    /// 点击关闭按钮时
    /// </summary>
    /// <param name="go"></param>
    private void OnClickBtnClose(GameObject go)
    {
        // Sets the count back to 1 and the bar to 0, so the dialog opens fresh next time.
        m_usecount = 1;
        m_isUseItemEnd = true;
        m_scrollbar.scrollValue = 0.0f;
        this.gameObject.SetActive(false);
    }

    //根据滚动条改变使用道具数量
    private void UpdataScrollValue()
    {
        // Maps the bar to a count from 1 to m_count. With 10 held, a value of 0 gives 1, 0.5 gives
        // 6 and 1.0 gives 10.
        int usecount = (int)(m_scrollbar.scrollValue * m_count);
        m_usecount = usecount < m_count ? usecount + 1 : m_count;
    }
    //根据道具总数更改滚动条大小
    private void UpdataBarSize()
    {
        // The handle is one item's share of the bar, but never less than 0.1: 4 items give 0.25,
        // and 20 items give 0.05, which is raised to 0.1.
        m_scrollbar.barSize = (1f / m_count);
        if (m_scrollbar.barSize < 0.1f)
            m_scrollbar.barSize = 0.1f;
    }
}
