/*
 * Shows the results of a sweep. Either a server packet or the secret-realm award list is turned
 * into per-run reward records, and each record gets a row under a parent object, followed by a
 * totals row. Update then scrolls that parent upward over time. SetSaoDangInfo and
 * SetMiJingSaoDangInfo cache the panel's clip range, which SetSaoDangData uses for the scroll
 * distance, so they run before it. Disabling the object removes the rows and returns the scroll
 * panel and parent to their starting positions. Closing it passes the current secret realm's index
 * to the world land UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IcMapSaoDangJieSuanUI : MonoBehaviour
{

    /// <summary>
    /// Local y that the draggable panel is moved back to on disable.
    /// </summary>
    private const float m_sourcePanelPosY = 185f;

	#region 成员变量
    #region 序列化成员变量
    [SerializeField]
    private GameObject m_closeButton;

    [SerializeField]
    private UIDraggablePanel m_dragPanel;

    [SerializeField]
    private GameObject m_saoDangParent;

    [SerializeField]
    private GameObject m_saoDangItem;

    [SerializeField]
    private GameObject m_saoDangItemEnd;

	[SerializeField]
	private UIPanel m_panel;

    #endregion

    #region 非序列化成员变量
    private int m_gold;
    private int m_exp;

    private Vector4 clipRange;
    /// <summary>
    /// Total upward travel of the parent, set once the totals row is placed.
    /// </summary>
    private float distance;
    /// <summary>
    /// Scroll duration in seconds, derived from the row count.
    /// </summary>
    private float num = 1;

    private float m_startTime;

    /// <summary>
    /// True while the scroll animation runs; Update clears it when time is up, and OnDisable resets
    /// it.
    /// </summary>
    private bool m_shiLianSuccess;
    #endregion
    #endregion

    #region 生命周期函数
	void Start()
	{
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnTriggerCloseButton;
        }
	}
    #endregion

    #region Unity回调函数

    private void OnTriggerCloseButton(GameObject go)
    {
        this.gameObject.SetActive(false);

        if (IcCommonUIManager.Instance.WorldMapUIManage != null)
        {
			stMiJingData data = CGameWorld.GetRoleManager().FindMiJing(CGameWorld.GetArenaDataManage().m_iNowMiJingId);
			if(data != null)
			{
				IcCommonUIManager.Instance.WorldMapUIManage.WorldLandUI.ClickMiJingIndex(data.iIndex);
			}
        }

    }

    void OnDisable()
    {
        if (m_saoDangParent == null)
        {
            return;
        }

        CUtil.DeleteAllChildren(m_saoDangParent);
        if (m_dragPanel != null)
        {
            // Offset from the rest height, computed before ResetPosition: e.g. a panel at y 400
            // gives 185 - 400 = -215, which MoveRelative applies after the reset.
            float delDis = m_dragPanel.transform.localPosition.y;
            delDis = m_sourcePanelPosY - delDis;
            m_dragPanel.ResetPosition();
            m_dragPanel.MoveRelative(new Vector3(0, delDis, 0));
        }
        m_saoDangParent.transform.localPosition = Vector3.zero;
        m_shiLianSuccess = false;
    }
    #endregion

    #region 内部使用函数

    public IEnumerator SetSaoDangData(List<stSaoDangAwardInfo> itemList)
    {
        yield return StartCoroutine(SetSaoDangData(itemList, false, 0));
    }

    public IEnumerator SetSaoDangData(List<stSaoDangAwardInfo> itemList, bool isMiJing, int mijingId)
    {
        // Totals restart at zero and are summed only over rows whose item component was found.
        m_gold = 0;
        m_exp = 0;

        if (itemList == null || itemList.Count < 1)
        {
            yield return null;
        }
        if (m_saoDangParent == null || m_saoDangItem == null || m_panel == null)
        {
            yield return null;
        }

        float y = 0;
        float distance = 180;
        GameObject go = null;
        // Integer division: 5 runs give 2 seconds, and a single run gives 0, which Update raises
        // to 0.5.
        num = itemList.Count / 2;
        for (int i = 0; i < itemList.Count; i ++)
        {
            go = CUtil.AddChild(m_saoDangParent, m_saoDangItem);
            if (null != go)
            {
                // Rows are stacked downward 180 units apart: row 0 at 0, row 2 at -360.
                y = -distance * i;
                go.transform.localPosition = new Vector3(0, y, 0);
                IcMapSaoDangItemUI itemUI = go.GetComponent<IcMapSaoDangItemUI>();
                if (itemUI != null)
                {
                    m_gold += itemList[i].m_iMoney;
                    m_exp += itemList[i].m_iExp;
                    itemUI.SetData(itemList[i], i, isMiJing, mijingId);
                }
            }
        }
        // After the loop y holds the last row's position; one more step puts the totals row below
        // it, at -180 times the count.
        y -= distance;
        distance = 350;
        go = null;
        if (null != m_saoDangItemEnd)
        {
            go = CUtil.AddChild(m_saoDangParent, m_saoDangItemEnd);
            if (null != go)
            {
                go.transform.localPosition = new Vector3(0, y, 0);
                IcMapSaoDangAddPartUI addPartUI = go.GetComponent<IcMapSaoDangAddPartUI>();
                if (addPartUI != null)
                {
                    addPartUI.SetInfo(m_gold, m_exp);
                }
                // Writes the field, not the local 350-unit extra: e.g. 5 runs and a clip range w
                // of 400 give 900 + 350 - 400 = 850 units of travel.
                this.distance = Mathf.Abs(y) + distance - (clipRange.w);
                m_shiLianSuccess = true;
                m_startTime = Time.time;
            }
        }
    }
    private void Update()
    {
        if (m_shiLianSuccess && (m_saoDangParent != null))
        {
            num = num < 1 ? 0.5f : num;
            // Moves the parent from 0 up to distance as elapsed time reaches num; Vector3.Lerp
            // clamps its factor, so the last frame lands on distance.
            m_saoDangParent.transform.localPosition = Vector3.Lerp(Vector3.zero, new Vector3(0, distance, 0), (Time.time - m_startTime) / num);

            if ((Time.time - m_startTime) / num > 1)
            {
                m_shiLianSuccess = false;
            }
        }
    }
    private void ClickStop()
    {
        m_shiLianSuccess = false;
    }

    #endregion

    #region public方法

    public void SetSaoDangInfo(CG_CmdPacket pPacket)
    {
		if(m_panel != null)
		{
			clipRange = m_panel.clipRange;
		}
        // Reads follow the wire order: run count, then for each run exp, money, an item count, and
        // that many id and count short pairs.
        int num = pPacket.ReadSByte();
        List<stSaoDangAwardInfo> itemList = new List<stSaoDangAwardInfo>();
        for (int j = 0; j < num; ++j)
        {
            stSaoDangAwardInfo item = new stSaoDangAwardInfo();
            item.m_iExp = pPacket.ReadInt();
            item.m_iMoney = pPacket.ReadInt();
            int itemNum = pPacket.ReadSByte();
            for (int i = 0; i < itemNum; ++i)
            {
                item.m_iItem[i].m_iItemId = (short)pPacket.ReadShort();
                item.m_iItem[i].m_iItemNum = (short)pPacket.ReadShort();
            }
            itemList.Add(item);
        }
        StartCoroutine(SetSaoDangData(itemList));
    }

    public void SetMiJingSaoDangInfo(int mijingId)
    {
        if (m_panel != null)
        {
            clipRange = m_panel.clipRange;
        }
        List<stItemInfo> items = CGameWorld.GetArenaDataManage().m_pMiJingAward;

        List<stSaoDangAwardInfo> itemList = new List<stSaoDangAwardInfo>();
        stSaoDangAwardInfo item = new stSaoDangAwardInfo();
        int itemNum = 0;
        for (int i = 0; i < items.Count; ++i )
        {
            // Id 2 entries fill exp and id 1 entries fill money. Every other entry takes the next
            // of at most four item slots, and later ones are dropped. All of it goes into one
            // record.
            if (items[i].m_iItemId == 2)
            {
                item.m_iExp = items[i].m_iItemNum;
            }
            else if(items[i].m_iItemId == 1)
            {
                item.m_iMoney = items[i].m_iItemNum;
            }            
            else
            {
                if (itemNum < 4)
                {
                    item.m_iItem[itemNum] = items[i];
                    ++itemNum;
                }
            }
        }
        itemList.Add(item);
        StartCoroutine(SetSaoDangData(itemList, true, mijingId));
    }

    #endregion

}
