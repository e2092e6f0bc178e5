/*
 * A row in a polishing list that shows one item and counts how many materials have been added to
 * it, up to the item's attribute 0. Holding the row repeats AddMaterial every 0.1 seconds,
 * AutoClick adds one, and the remove icon takes one back. Each change goes through the parent
 * IcNewPolishedUI's ChangeMaterial, and only on its success are the count, remove icon and
 * "added/total" text updated. UpdateInfo must run first, since it sets the item, parent and slot
 * the other methods need.
 */
using UnityEngine;
/// <summary>
/// 抛光物品
/// </summary>
public class IcPolishedItem : MonoBehaviour
{
    #region 序列化成员
    //物品显示区
    [SerializeField]
    private GameObject m_slot;

    [SerializeField]
    private GameObject m_templateSlot;

    [SerializeField]
    private GameObject m_removeIcon;
    #endregion

    #region 其他成员

    //当前物品
    private CIsObject m_object;

    private IcNewPolishedUI m_parent;

    private IcSlot m_pNowSlot;

    // 该物品要添加的数量
    private int m_iAddNum;

    #endregion
    #region 方法
    void Start()
    {
        UIEventListener.Get(m_removeIcon).onClick = ClickRemove;
    }


    //更新信息
    public void UpdateInfo(CIsObject pObject,IcNewPolishedUI parent)
    {
        // Clear runs even when the arguments are null, leaving an empty row.
        Clear();
        if(pObject == null || null == parent)
        {
            return;
        }
        m_object = pObject;
        m_parent = parent;
        m_pNowSlot = CUtil.AddChild(m_slot, m_templateSlot).GetComponent<IcSlot>();
        if(null != m_pNowSlot)
        {
            m_pNowSlot.ServedObj = pObject;
            m_pNowSlot.IsEnable = false;
            
            //设置已加的材料数和总的材料数
            m_pNowSlot.NumStr = string.Format("0/{0}", pObject.QueryData().GetAttr(0));
        }
    }

    // 清空信息
    void Clear()
    {
        CUtil.DeleteAllChildren(m_slot);
		m_removeIcon.SetActive(false);

        m_iAddNum = 0;
    }

    /// <summary>
    /// Pressing starts AddMaterial at once and then every 0.1 seconds; releasing cancels it.
    /// </summary>
    void OnPress(bool bDown)
    {
        if (bDown)
        {
            InvokeRepeating("AddMaterial", 0f, 0.1f);
        }
        else
        {
            CancelInvoke("AddMaterial");
        }
    }

    /// <summary>
    /// 加入材料到待抛光道具
    /// </summary>
    void AddMaterial()
    {
        if (m_object == null)
        {
            return;
        }
        // Stops the loop at the cap, e.g. a cap of 5 with 5 added.
        if (m_iAddNum >= m_object.QueryData().GetAttr(0))
        {   
            IcMessageQueue.PushMessage(Language.Get("Text_HasNoMoreMaterial"));
            CancelInvoke("AddMaterial");
            return;
        }
        //如果数量满了或者扣费失败就停止循环
        if (!ChangeMaterial(true))
        {
            CancelInvoke("AddMaterial");
        }
    }

    /// <summary>
    /// 自动加
    /// </summary>
    public void AutoClick()
    {
        // Adds at most one per call, and only for quality below level 4.
        if (m_iAddNum >= m_object.QueryData().GetAttr(0))
        {
            return;
        }
        //紫色才自动加满
        if (m_object.QueryItem() != null && m_object.QueryItem().m_eQLvl < EM_ITEM_EQUAL_LEVEL.EM_ITEM_EQUAL_LEVEL4)
        {
            ChangeMaterial(true);
        }
    }

    //通知界面减少材料
    void ClickRemove(GameObject go)
    {
        // Nothing to remove at zero.
        if (m_iAddNum < 1)
        {
            IcLog.Log("已经没有了，不能减了！");
            return;
        }

        ChangeMaterial(false);
    }

    /// <summary>
    /// 添加和去除材料
    /// </summary>
    /// <param name="bAdd">是否是添加材料操作</param>
    /// <returns>成功与否</returns>
    bool ChangeMaterial(bool bAdd)
    {
        if (m_object == null || null == m_parent || null == m_pNowSlot)
        {
            return false;
        }
        if (m_parent.ChangeMaterial(m_object, bAdd))
        {
            if (bAdd)
            {
                m_iAddNum++;
            }
            else
            {
                m_iAddNum--;
            }
            //<=0则不显示，大于0显示去除图标 
            m_removeIcon.SetActive(m_iAddNum > 0);
            
            //设置已加的材料数和总的材料数
            m_pNowSlot.NumStr = string.Format("{0}/{1}", m_iAddNum, m_object.QueryData().GetAttr(0));
    
            return true;
        }
        return false;
    }
    #endregion
}
