/*
 * Panel that takes one strengthenable target item plus up to eight other items as material, shows
 * their icons and a gold cost, and sends them to the server. UpdateItem sets the target and resets
 * the slider and materials. Choosing a quality in the popup list refreshes the backpack view and
 * auto-fills materials of that quality through AddMaterial, which rejects duplicates, the target
 * itself and overflow. The cost is the sum of the materials' quality enum values, and ClickSoul
 * checks it against gold before sending the target id and material ids.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcSoulUi : MonoBehaviour
{
	//需要的金币
	[SerializeField]
	private UILabel m_NeedMoney;
    
	//装备强化等级
	[SerializeField]
	private UILabel m_FireNum;
	
	//装备图标
	[SerializeField]
	private UISprite m_ItemIcon;
	
	//当前物品
	private CIsObject m_pNowItem;
	
	//物品强化需要的金币
	private int m_iNeedMoney;   //需要的金币
	
	//排序列表
	private UIPopupList m_popList;

    //装备强化等级的小滑块的位置
    [SerializeField]
    private UISprite m_FirePlace;
    //装备强化的比率
    [SerializeField]
    private UISprite m_FireRate;

    //强化材料的图片
    [SerializeField]
    private UISprite[] m_MaterialItemIcon = new UISprite[MAX_SOUL_MATERIAL_NUM];
    /// <summary>
    /// Order matches the icon slots: the material at position n uses m_MaterialItemIcon[n].
    /// </summary>
    private List<CIsObject> m_oMaterial = new List<CIsObject>() ;//材料
    /// <summary>
    /// EIS_Max means no filter, and then no materials are auto-added.
    /// </summary>
    private EIsQuality m_iQuality = EIsQuality.EIS_Max;
    /// <summary>
    /// AddMaterial and ClearMaterial index the icon array up to this count, so the serialized array
    /// needs at least this many entries.
    /// </summary>
    private const int MAX_SOUL_MATERIAL_NUM = 8;

	// Use this for initialization
	private void Start ()
	{
        m_popList = GetComponentInChildren<UIPopupList>();
        if (m_popList != null)
        {
			m_popList.onSelectionChange = OnSelectList;        
        }
	}
    /// <summary>
    /// Matches the selected text against the localised quality names; any other text sets EIS_Max.
    /// </summary>
    private void OnSelectList(string s)
    {
        if (s == Language.Get("ITEM_QUALITY_1"))       //白色
        {
            m_iQuality = EIsQuality.EIS_White;
        }
        else if (s == Language.Get("ITEM_QUALITY_2"))     //绿色
        {
            m_iQuality = EIsQuality.EIS_Green;
        }
        else if (s == Language.Get("ITEM_QUALITY_3"))     //蓝色
        {
            m_iQuality = EIsQuality.EIS_Blue;
        }
        else if (s == Language.Get("ITEM_QUALITY_4"))     //紫色
        {
            m_iQuality = EIsQuality.EIS_Purple;
        }
        else if (s == Language.Get("ITEM_QUALITY_5"))     //橙色
        {
            m_iQuality = EIsQuality.EIS_Orange;
        }
        else     //品质
        {
            m_iQuality = EIsQuality.EIS_Max;
        }
        UpdateQuality();
    }
    /// <summary>
    /// Clears materials before refilling. The bag view always uses GetItemByQuality with true,
    /// while auto-fill uses the false variant and only when a quality is chosen.
    /// </summary>
    private void UpdateQuality()
    {
        ClearMaterial();
        //取出选中品质的物品
        List<CIsObject> eqlist = null;
        //筛选
        IcBackpack bag = IcCommonUIManager.Instance.HeroEquipManage.GetComponentInChildren<IcBackpack>();
        if (null != bag)
        {
            if (m_iQuality != EIsQuality.EIS_Max)
            {
                eqlist = bag.GetItemByQuality(m_iQuality, false);
            }
            bag.ShowItem(bag.GetItemByQuality(m_iQuality, true));
        }
        if (null != eqlist && eqlist.Count > 0)
        {
            //显示
            for (int i = 0; i < eqlist.Count && m_oMaterial.Count < MAX_SOUL_MATERIAL_NUM; i++)
            {
                AddMaterial(eqlist[i]);
            }
        }
    }
    /// <summary>
    /// ClearAll runs first; an item with no data, or with attribute 1 below 1, returns after that
    /// and leaves m_pNowItem unchanged.
    /// </summary>
    public void UpdateItem(CIsObject pItem)   //添加物品
    {
        //清除之前的素材
        ClearAll();
        if (null == pItem || null == pItem.QueryData())
        {
            return;
        }
        if (pItem.QueryData().GetAttr(1) < 1)   //道具不可强化
        {
            return;
        }

        m_pNowItem = pItem;
        // 强化物品图片
        m_ItemIcon.enabled = true;
        m_ItemIcon.spriteName = pItem.IconSprite;


        //目前强化等级
        int fireNum = 0;
        m_FireNum.text = string.Format("+{0}", fireNum);
        //滑块的位置
        float fireRate = fireNum / 99;
        m_FireRate.fillAmount = fireRate;
        // The knob x starts at 24 and moves right by the fill fraction times the bar's x scale; y
        // stays at -36.
        m_FirePlace.cachedTransform.localPosition = new Vector3(24 + fireRate * m_FireRate.cachedTransform.localScale.x, -36, 0);
    }
    /// <summary>
    /// With bAuto true the message boxes are suppressed, so auto-fill skips rejected items silently
    /// while manual adds explain the refusal.
    /// </summary>
    public void AddMaterial(CIsObject pItem, bool bAuto = true)
    {
        if (null == pItem)
        {
            return;
        }
        if (m_oMaterial.Count >= MAX_SOUL_MATERIAL_NUM)
        {
            if (!bAuto)
            {
                IcMessageBox.ShowMessage(string.Format(Language.Get("FormatMaxCheck"), MAX_SOUL_MATERIAL_NUM));
            }
            return;
        }
        if (m_pNowItem == pItem)
        {
            if (!bAuto)
            {
                IcMessageBox.ShowMessage(Language.Get("TextIsCheck"));
            }
            return;
        }
        foreach (CIsObject iter in m_oMaterial)
        {
            if (iter == pItem)
            {
                if (!bAuto)
                {
                    IcMessageBox.ShowMessage(Language.Get("TextIsCheck"));
                }
                return;
            }
        }
        m_oMaterial.Add(pItem);
        int index = m_oMaterial.Count - 1;
        m_MaterialItemIcon[index].enabled = true;
        m_MaterialItemIcon[index].spriteName = pItem.IconSprite;
        if (null != pItem && null != pItem.QueryItem())
        {
            // Each material adds its quality enum's integer value to the cost.
            m_iNeedMoney += (int)pItem.QueryItem().m_eQLvl;
        }
        m_NeedMoney.text = m_iNeedMoney.ToString();
    }
    /// <summary>
    /// Empties the target display and resets the knob to its start position, then clears the
    /// materials.
    /// </summary>
    public void ClearAll()   //清除物品
    {
        m_FireNum.text = string.Empty;
        m_ItemIcon.enabled = false;
        m_FireRate.fillAmount = 0.0f;
        m_FirePlace.cachedTransform.localPosition = new Vector3(24, -36, 0);
        ClearMaterial();
    }
    private void ClearMaterial()
    {
        m_iNeedMoney = 0;
        m_NeedMoney.text = string.Empty;
        m_oMaterial.Clear();
        for (int i = 0; i < MAX_SOUL_MATERIAL_NUM; ++i)
        {
            m_MaterialItemIcon[i].enabled = false;
        }
    }
    //点击拆分按钮
    public void ClickSoul()
    {
        if (m_pNowItem == null)
        {
            return;
        }
        // Compares the accumulated cost with the saved gold attribute.
        if (m_iNeedMoney > CGameWorld.MainRole().GetSaveAttr((int)ERAData.ERA_Gold))
        {
            IcMessageBox.ShowMessage(Language.GetToClientMsg(EToClientMsg.Msg_Err_Gold));
            return;
        }
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                // Packet: fixed header values, the target id, the material count as a byte, then
                // each material id in list order.
                pPacket.WriteShort(1006);
                pPacket.WriteByte((sbyte)11);
                pPacket.WriteInt((int)m_pNowItem.m_oId); //装备ID
                pPacket.WriteByte((sbyte)m_oMaterial.Count); //素材数量
                foreach (CIsObject iter in m_oMaterial)
                {
                    pPacket.WriteInt((int)iter.m_oId); //索引
                }
                pNet.Send(pPacket);
            }
        }
    }
}
