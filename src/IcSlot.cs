//  /----------------\
//  |    game-res    |
//  \----------------/
//
// o1 ------------ o3
// |               |
// |               |
// |               |
// o2 ------------ o4
//

using UnityEngine;

[AddComponentMenu("NGUI/Extention/IcSlot")]
[ExecuteInEditMode]
[RequireComponent(typeof(BoxCollider))]
public class IcSlot : MonoBehaviour{

    /// <summary>
    /// Main icon sprite; its atlas is switched among the atlases below depending on what the slot
    /// shows.
    /// </summary>
    [SerializeField]
    UISprite m_slotIcon;
    //icon
    public UIAtlas m_ItemAtlas0;
    public UIAtlas m_ItemAtlas1;
    public UIAtlas m_ItemAtlas2;
    public UIAtlas m_HeroAtlas;
    [SerializeField]
    UISprite m_backGround;

    [SerializeField]
    UILabel m_slotName;
    [SerializeField]
    UILabel m_slotNum;

    [SerializeField]
    Transform scaleRoot;

    [SerializeField]
    BoxCollider m_box;
    /// <summary>
    /// Toggles the box collider; with it off, NGUI raycasts no longer hit this slot, so OnClick
    /// does not fire.
    /// </summary>
    public bool IsEnable
    {
        set { m_box.enabled = value; }
    }

    protected Transform mCachedTrans;
    /// <summary>
    /// Looks up the transform on first use and reuses the cached reference afterwards.
    /// </summary>
    public Transform cachedTransform
    {
        get
        {
            if (mCachedTrans == null) mCachedTrans = transform;
            return mCachedTrans;
        }
    }

    [SerializeField]
    GameObject m_ItemObj;
    [SerializeField]
    UISprite m_StrengthBg;  //ǿܶε
    [SerializeField]
    UILabel m_StrengthLvl;  //ǿܶε
    [SerializeField]
    UISprite m_isSuiPian;

    [SerializeField]
    GameObject m_starObject;
    /// <summary>
    /// Fixed five entries; SetStar walks exactly these five.
    /// </summary>
    [SerializeField]
    UISprite[] m_stars = new UISprite[5];

    [SerializeField]
    GameObject m_roleObj;
    [SerializeField]
    UISprite m_roleFlag;
    [SerializeField]
    UISprite m_roleHorT;   //Horͼ
    [SerializeField]
    UISprite m_roleState;   // ۳սȷ
    [SerializeField]
    UILabel m_roleLvl;      //ȼ

    [SerializeField]
    GameObject m_lvlObj;
    [SerializeField]
    GameObject m_staticObj;//隐藏的物品图
    [SerializeField]
    UILabel m_staticLable;
    /// <summary>
    /// Current content; null means the slot shows only the cleared state.
    /// </summary>
    IcSlotObject mObjServed;
    public  virtual IcSlotObject ServedObj
    {
        get { return mObjServed; }
        // Clears all visuals first, so nothing from the previous content remains when the new one
        // is drawn or when null is assigned.
        set
        {
            ClearInfo();
            mObjServed = value;

            if (value != null)
            {
                // ClearInfo turned the static object on; any non-null content hides it again.
                m_staticObj.SetActive(false); 
                // Each case also checks the runtime type with as; if Type and the class disagree,
                // nothing is drawn and the slot stays cleared.
                switch (mObjServed.Type)
                {
                    case eSlotType.Item:
                        CIsItem mainItem = mObjServed as CIsItem;
                        if (mainItem != null)
                        {
                            UpdateItem(mainItem);
                        }
                        break;
                    case eSlotType.IsObject:
                        CIsObject mainIsObj = mObjServed as CIsObject;
                        if (mainIsObj != null)
                        {
                            UpdateIsObject(mainIsObj);
                        }
                        break;
                    case eSlotType.Hero:
                        CBaseCreature mainservant = mObjServed as CBaseCreature;
                        if (mainservant != null)
                        {
                            UpdateServant(mainservant);
                        }
                        break;
                    case eSlotType.Role:
                        IcRoleInfo mainjiang = mObjServed as IcRoleInfo;
                        if (mainjiang != null)
                        {
                            UpdateRole(mainjiang);
                        }
                        break;

                    default:
                        break;
                }
                if (m_liuGuangObj != null)
                {
                    Transform tranLG = m_liuGuangObj.transform;
                    // Hero content gets a 120 scale on the effect object and everything else 100,
                    // matching the larger hero artwork.
                    float scale = mObjServed.Type ==eSlotType.Hero ? 120 : 100;//(120 / 100)
                    tranLG.localScale = new Vector3(scale, scale, 1);
                }
            }
        }
    }
    public bool IsShowLvl
    {
        set 
        {
            if (m_lvlObj != null)
            {
                m_lvlObj.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Passes the icon's game object to the UI data manager, which swaps it between a grey and a
    /// normal atlas.
    /// </summary>
    public void SetRoleIconGry(bool bGry)
    {
        IcUIDataManager uiDataManager = CGameWorld.GetUIDataManager();
        uiDataManager.SetSpritesAtlas(m_slotIcon.gameObject, bGry);
    }
    public string staticLable
    {
        set
        {
            if (null != m_staticLable)
            {
                m_staticLable.text=value;
            }
        }
    }
    /// <summary>
    /// Counts of 1 or less show no text, so single items carry no number; 5 shows "5".
    /// </summary>
    public int Num
    {
        set
        {
            if (value > 1)
            {
                m_slotNum.text = value.ToString();
            }
            else
            {
                m_slotNum.text = string.Empty;
            }
        }
    }
    /// <summary>
    /// Unlike Num, always shows the number, including 0; below 1 it is red and otherwise green,
    /// e.g. 0 gives a red "0".
    /// </summary>
    public int NumZero
    {
        set
        {
            Color c = value<1? Color.red : Color.green;
            m_slotNum.color=c;
            m_slotNum.text=value.ToString();
        }
    }
    public string NumStr
    {
        set
        {
            if (m_slotNum != null)
            {
                m_slotNum.text = value;
            }
        }
    }
    public void ShowNum(bool show)
    {
        if (m_slotNum != null)
        {
            m_slotNum.enabled = show;
        }
    }
    public string Name
    {
        get
        {
            return m_slotName.text;
        }
        set
        {
            m_slotName.text = value;
        }
    }
    public void ShowName(bool show)
    {
        if (m_slotName != null)
        {
            m_slotName.enabled = show;
        }
    }
    //  szName==null,atlas!=null,
    //  szName==null,atlas==null,возض
    //  szName!=null,atlas!=null,
    public void SetBackGround(string szName, UIAtlas pBackAtlas = null)
    {
        if (null != pBackAtlas)
        {
            m_backGround.atlas = pBackAtlas;
        }

        if (!string.IsNullOrEmpty(szName))
        {
            m_backGround.spriteName = szName;
            m_backGround.MakePixelPerfect();
        }
    }
    /// <summary>
    /// Only the scale root is scaled, keeping the slot's own transform and collider unchanged.
    /// </summary>
    public void SetScale(float scaleXY)
    {
        if (scaleRoot != null)
        {
            scaleRoot.localScale = new Vector3(scaleXY, scaleXY, 1);
        }
    }
    //IIEffectStyle
    public void SetFont(float scale,UILabel.Effect effect)
    {
        if(m_slotName != null)
        {
            m_slotName.cachedTransform.localScale = new Vector3(scale,scale,1);
            m_slotName.effectStyle = effect;
        }
    }
    /// <summary>
    /// Puts the slot back to its base look; the ServedObj setter, SetAwardSlot and the 10000 mail
    /// case rely on it. It assigns Num, Name, StrengthLvl and Index, so those go back to defaults
    /// as well.
    /// </summary>
    void ClearInfo()
    {
        m_backGround.enabled = true;
        m_backGround.color = Color.white;
        m_slotIcon.enabled = false;
        StrengthLvl = 0;
        Num = 0;
        Name = string.Empty;
        // Index is reset to 0 so OnEquipEffect cannot match a stale index from earlier content.
        Index = 0;

        m_staticObj.SetActive(true);

        m_ItemObj.SetActive(false);
        m_roleObj.SetActive(false);
        m_liuGuangObj.SetActive(false);
        IsSuiPian = false;
        if (m_roleHorT != null) m_roleHorT.enabled = false;
        if (m_starObject != null) m_starObject.SetActive(false);
    }

    public bool ShowEffect
    {
        set
        {
            m_liuGuangObj.SetActive(value);
        }
    }
    //Ʒ
    void UpdateIsObject(CIsObject cObj)
    {

        // The object's item template drives the icon; without one the slot stays cleared.
        CIsItem pItem = cObj.QueryItem();
        if (pItem == null)
        {
            return;
        }
        UpdateItem(pItem);
        CIsData pData = cObj.QueryData();

        if (pData == null) return;
        if (null != m_slotNum)
        {
            // The count comes from the object's own data; 1 or less leaves the empty text set by
            // ClearInfo.
            int curNum = pData.GetAttr((int)EIsDataType.EISDT_Item_Num);
            if (curNum > 1)
            {
                m_slotNum.text = curNum.ToString();
            }
        }

        if (pItem.m_eType == EIsType.EIS_Wing)
        {
            // Wings use the smaller star layout, passing false to SetStar.
            SetStar(pData.GetAttr((int)EIsDataType.EISDT_Wing_XingJi), false);
        }

        StrengthLvl = pData.GetAttr((int)EIsDataType.EISDT_StrengThenLvl);
    }

    //--------------------------------
    //ǿ
    public int StrengthLvl
    {
        set
        {
            if (value > 0)
            {
                m_StrengthBg.enabled = true;
                m_StrengthLvl.text = string.Format("+{0}", value);
            }
            else
            {
                m_StrengthBg.enabled = false;
                m_StrengthLvl.text = string.Empty;
            }
        }
    }

    //ΪⲿAward
    //return --false: ---true:
    public bool SetAwardSlot(EAwardType iType, int num = 0, bool bShowName = false)
    {
        ClearInfo();
        // The count check runs before any branch, so a negative num rejects even the hero case,
        // where num is a template id.
        if ((int)iType > 17 || iType == EAwardType.eAward_None || num < 0)
        {
            return false;
        }
        //Ʒ
        if((int)iType < 0)
        {
            // Negating the type recovers the item id, e.g. -1234 searches item 1234.
            CIsItem pItem = CGameWorld.GetItemManager().Search(-(int)iType);
            if (pItem == null)
            {
                return false;
            }
            // Player-type items are swapped for the item returned by GetPlayerItem, the same
            // substitution UpdateItem makes.
            if (pItem.m_eType == EIsType.EIS_Player)
            {
                pItem = CGameWorld.GetItemManager().GetPlayerItem(pItem);
                if (pItem == null)
                {
                    return false;
                }
            }
            // Assigning ServedObj triggers ClearInfo again and then draws the item; Num is set
            // after that so it is not wiped.
            ServedObj=pItem;
            Num = num;
            if (bShowName)
            {
                Name = pItem.QualityName;
            }
        }
        else if(iType==EAwardType.eAward_Hero)
        {
            // For heroes, num is used as the template id to look up, not as a count.
            IcRoleInfo pCreatureInfo = CGameWorld.GetRoleManager().FindCreatureTP(num);
            if (pCreatureInfo == null)
            {
                return false;
            }
            ServedObj = pCreatureInfo;
            // Heroes get the effect object and a 0.8 scale root; no count is shown.
            this.ShowEffect = true;
            SetScale(0.8f);
            if (bShowName)
            {
                Name = pCreatureInfo.QualityName;
            }
        }
        else
        {
            // Plain award kinds have no served object: the static object is hidden and a fixed
            // sprite from the second item atlas is used.
            m_staticObj.SetActive(false);
            m_slotIcon.atlas = m_ItemAtlas1;
            m_slotIcon.enabled = true;
            switch (iType)
	        {
                case EAwardType.eAward_Money:
                    m_slotIcon.spriteName = "item_038";
                    break;
                case EAwardType.eAward_YuanBao:
                    m_slotIcon.spriteName = "item_036";
                    break;
                case EAwardType.eAward_Exp:
                    m_slotIcon.spriteName = "item_037";	
                    break;
                case EAwardType.eAward_TiLi:
                    m_slotIcon.spriteName = "item_032";	
                    break;
                case EAwardType.eAward_Feng_Stone:
                    m_slotIcon.spriteName = "item_040";	
                    break;
                case EAwardType.eAward_ShengWang:
                    m_slotIcon.spriteName = "item_076";	
                    break;
                case EAwardType.eAward_Star:
                    m_slotIcon.spriteName = "item_077";	
                    break;
                case EAwardType.eAward_RongYu:
                    m_slotIcon.spriteName = "item_078";	
                    break;
                case EAwardType.eAward_ZhanXun:
                    m_slotIcon.spriteName = "item_079";	
                    break;
                case EAwardType.eAward_NaiLi:
                    m_slotIcon.spriteName = "item_043";
                    break;
                case EAwardType.eAward_SkillPoint:
                    m_slotIcon.spriteName = "item_067";
                    break;
                case EAwardType.eAward_Bag:
                    m_slotIcon.spriteName = "item_074";
                    break;
                case EAwardType.eAward_GongXian:
                    m_slotIcon.spriteName = "item_069";
                    break;
                case EAwardType.eAward_Mail:
                    m_slotIcon.spriteName = "mail_001";
                    break;
                case EAwardType.eAward_Courage:
                    m_slotIcon.spriteName = "item_081";
                    break;
                // Kinds with no case here keep the icon enabled but with no new sprite name
                // assigned.
                default:
                    break;
	        }
			m_slotIcon.MakePixelPerfect();

			Num = num;
            if (bShowName)
            {
                Name = GetAwardName(iType);
            }
        }
        return true;
    }

    /// <summary>
    /// Fixed ids from 10000 to 10010 map to currency-style awards; any other id is looked up as an
    /// item. Always returns true, even when a lookup fails.
    /// </summary>
    public bool SetMailSlot(stMailInfo pInfo)
    {
        switch (pInfo.m_iItemId)
        {
            case 10001:
                SetAwardSlot(EAwardType.eAward_YuanBao, pInfo.m_iNum);
                // Name is replaced after SetAwardSlot so the label shows name and count together,
                // e.g. "Gold" and 50 give the name followed by "x50".
                Name = string.Format("[6f3001]{0}x{1}", GetAwardName(EAwardType.eAward_YuanBao), pInfo.m_iNum);
                break;
            case 10000:
                {
                    // 10000 has no award kind, so the slot is set up by hand with the mail sprite
                    // and the announcement text.
                    ClearInfo();
                    m_staticObj.SetActive(false);
                    m_slotIcon.atlas = m_ItemAtlas1;
                    m_slotIcon.enabled = true;
                    m_slotIcon.spriteName = "mail_001";
                    Name = Language.Get("TextSystemGongGao");
                }
                break;
            case 10002:
                SetAwardSlot(EAwardType.eAward_Money, pInfo.m_iNum);
                Name = string.Format("[6f3001]{0}x{1}", GetAwardName(EAwardType.eAward_Money), pInfo.m_iNum);
                break;
            case 10003:
                SetAwardSlot(EAwardType.eAward_TiLi, pInfo.m_iNum);
                Name = string.Format("[6f3001]{0}x{1}", GetAwardName(EAwardType.eAward_TiLi), pInfo.m_iNum);
                break;
            case 10010:
                SetAwardSlot(EAwardType.eAward_RongYu, pInfo.m_iNum);
                Name = string.Format("[6f3001]{0}x{1}", GetAwardName(EAwardType.eAward_RongYu), pInfo.m_iNum);
                break;
            case 10004:
                SetAwardSlot(EAwardType.eAward_GongXian, pInfo.m_iNum);
                Name = string.Format("[6f3001]{0}x{1}", GetAwardName(EAwardType.eAward_GongXian), pInfo.m_iNum);
                break;
            case 10005:
                SetAwardSlot(EAwardType.eAward_ShengWang, pInfo.m_iNum);
                Name = string.Format("[6f3001]{0}x{1}", GetAwardName(EAwardType.eAward_ShengWang), pInfo.m_iNum);
                break;
            case 10008:
                SetAwardSlot(EAwardType.eAward_ZhanXun, pInfo.m_iNum);
                Name = string.Format("[6f3001]{0}x{1}", GetAwardName(EAwardType.eAward_ZhanXun), pInfo.m_iNum);
                break;
            case 10009:
                SetAwardSlot(EAwardType.eAward_Feng_Stone, pInfo.m_iNum);
                Name = string.Format("[6f3001]{0}x{1}", GetAwardName(EAwardType.eAward_Feng_Stone), pInfo.m_iNum);
                break;
            default:
                {
                    CIsItem item = CGameWorld.GetItemManager().Search(pInfo.m_iItemId);
                    if (item != null)
                    {
                        ServedObj = item;
                        if (pInfo.m_iNum > 1)
                        {
                            // Counts above 1 are appended in a second colour; a count of 1 shows
                            // only the quality name.
                            Name = string.Format("{0}[2a5dc6]x{1}[-]", item.QualityName, pInfo.m_iNum);
                        }
                        else
                        {
                            Name = item.QualityName;
                        }
                    }
                    else
                    {
                        // An unknown item id falls back to the mail icon, with the count shown by
                        // Num.
                        SetAwardSlot(EAwardType.eAward_Mail, pInfo.m_iNum);
                    }
                }
                break;
        }

        return true;
    }

    #region
    /// <summary> IsSuiPian ʾƬǱ </summary>
    public bool IsSuiPian
    {
        set
        {
            if (m_isSuiPian != null)
            {
                m_isSuiPian.enabled = value;
            }
        }
    }
    public bool ShowRoleFlag
    {
        set
        {
            m_roleFlag.enabled = value;
        }
    }
    /// <summary> ʾ߶Ӧ </summary>>
    void UpdateItem(CIsItem pItem)
    {
        if (pItem == null)
        {
            return;
        }
        if (pItem.m_eType == EIsType.EIS_Player)
        {
            // Player-type items are replaced by GetPlayerItem's result; a null result leaves the
            // slot cleared.
            pItem = CGameWorld.GetItemManager().GetPlayerItem(pItem);
            if (pItem == null)
            {
                return;
            }
        }

        m_ItemObj.SetActive(true);
        m_backGround.color = CItemDefine.GetColorByQuality(pItem.m_eQLvl);
        if (CItemDefine.IsAtlas1EquipType(pItem.m_eType))
        {
            m_slotIcon.atlas = m_ItemAtlas0;
        }
        else if (CItemDefine.IsAtlas3EquipType(pItem.m_eType))
        {
            m_slotIcon.atlas = m_ItemAtlas2;
        }
        else if (pItem.m_eType == EIsType.EIS_ITEM_DEBRIS)
        {
            // Debris items take their atlas from the item named by m_iVNum0, so the fragment uses
            // its source's icon set.
            CIsItem debri = CGameWorld.GetItemManager().Search(pItem.m_iVNum0);
            if (CItemDefine.IsAtlas3EquipType(debri.m_eType))
            {
                m_slotIcon.atlas = m_ItemAtlas2;
            }
            else if (debri.m_eType == EIsType.EIS_COMPOSITE_PEIFANG)
            {
                m_slotIcon.atlas = m_ItemAtlas1;
            }
            else
            {
                m_slotIcon.atlas = m_ItemAtlas0;
            }
        }
        else if (pItem.m_eType == EIsType.EIS_SEVANT_DEBRIS)
        {
            m_slotIcon.atlas = this.m_HeroAtlas;
        }
        else
        {
            m_slotIcon.atlas = m_ItemAtlas1;
        }

        m_slotIcon.enabled = true;
        m_slotIcon.spriteName = pItem.IconSprite;
        // Fixed icon size; OnEquipEffect may later reset it to the sprite's native size.
        m_slotIcon.cachedTransform.localScale = new Vector3(80, 80, 80);

        IsSuiPian = pItem.IsDebris();
        // The effect object is shown when the item has m_pTaoZhuang set, or when it is debris
        // whose source item has it.
        if (pItem.m_pTaoZhuang != null) 
        {
            m_liuGuangObj.SetActive(true);
        }
        else
        {
            m_liuGuangObj.SetActive(false);
            if (pItem.m_eType == EIsType.EIS_ITEM_DEBRIS)
            {
                CIsItem itemSrc = CGameWorld.GetItemManager().Search(pItem.m_iVNum0);
                if (itemSrc != null && itemSrc.m_pTaoZhuang != null && m_liuGuangObj != null)
                {
                    m_liuGuangObj.SetActive(true);
                }
            }
        }

        this.OnEquipEffect();
    }
    //װ
    public int Index
    {
        get;
        set;
    }
    private void OnEquipEffect()
    {
        if (IcCommonUIManager.Instance.OnRoleEquip == Index)
        {
            if (m_slotIcon != null)
            {
                // Reset to -1 right away so only this one slot animates for the current request.
                IcCommonUIManager.Instance.OnRoleEquip = -1;

                // The icon is set to native size first, so the tween starts from 1.2 times that
                // size and shrinks back over 0.2 seconds.
                m_slotIcon.MakePixelPerfect();
                Vector3 tempScale = m_slotIcon.cachedTransform.localScale;
                iTween.ScaleFrom(m_slotIcon.gameObject, iTween.Hash("scale", new Vector3(tempScale.x * 1.2f, tempScale.y * 1.2f, 1)
                                , "time", 0.2f, "easetype", iTween.EaseType.easeInCubic));
            }
        }
    }
    /// <summary>
    /// Draws a role from the hero atlas with no background, a camp flag, a level label and
    /// quality+1 stars; the state marker is hidden here.
    /// </summary>
    void UpdateRole(IcRoleInfo pJiang)
    {
        m_roleObj.SetActive(true);
        m_backGround.enabled = false;
        m_slotIcon.atlas = m_HeroAtlas;
        m_slotIcon.enabled = true;
        m_slotIcon.spriteName = pJiang.IconSprite;
        m_slotIcon.MakePixelPerfect();
        // Camp 1 to 3 map to a flag sprite name; other values give an empty name.
        m_roleFlag.spriteName = GetFlagToString(pJiang.GetAttr((int)EIcRoleDataType.EIRT_Camp));
        if (m_roleLvl != null)
        {
            m_roleLvl.text = string.Format("Lv{0}", pJiang.GetAttr((int)EIcRoleDataType.EIRT_Level));
        }
        if (m_roleState != null && pJiang != null)
        {
            m_roleState.enabled = false;     //״̬ʾ
        }
        // Quality is zero-based while stars start at one, e.g. quality 2 shows three stars.
        SetStar(pJiang.GetAttr((int)EIcRoleDataType.EIRT_Role_Quality) + 1, true);
    }
    //ʾ
    void UpdateServant(CBaseCreature pServant)
    {
        if (pServant == null)
        {
            return;
        }
        UpdateRole(pServant.GetRoleInfo());
        #region Ԥ İ

        // A creature that passes IsZhenServant gets "chuzhan"; otherwise, if it passes
        // IsHasHelpServant, it gets "zhuzhan"; if neither, the marker stays hidden from
        // UpdateRole.
        if(CGameWorld.MainRole().IsZhenServant(pServant))
        {
            m_roleState.spriteName = "chuzhan";
            m_roleState.MakePixelPerfect();
            m_roleState.enabled = true;
        }
        else if (CGameWorld.MainRole().IsHasHelpServant(pServant.m_iDataId))
        {
            m_roleState.spriteName = "zhuzhan";
            m_roleState.MakePixelPerfect();
            m_roleState.enabled = true;
        }
        #endregion 
        if (m_roleLvl != null)
        {
            m_roleLvl.text = string.Format("Lv{0}", pServant.GetAttr((int)EIcRoleDataType.EIRT_Level));
        }
        SetStar(pServant.GetAttr((int)EIcRoleDataType.EIRT_Role_Quality) + 1, true);
    }
    
    /// <summary> ½ ShowJiangHor</summary>
    public void ShowJiangHor(IcRoleInfo pJiang)
    {
        string iconSprite = pJiang.IconHorSprite;
        if (m_roleHorT != null)
        {
            // An empty sprite name hides the image instead of showing a blank sprite.
            if (!string.IsNullOrEmpty(iconSprite))
            {
                m_roleHorT.spriteName = iconSprite;
                m_roleHorT.MakePixelPerfect();
                m_roleHorT.enabled = true;
            }
            else
            {
                m_roleHorT.enabled = false;
            }
        }
    }

    public bool SlotScale
    {
        set
        {
            // Scales the whole slot transform, not the scale root, to 0.8 or back to 1.
            transform.localScale = value ? new Vector3(0.8f, 0.8f, 1) : Vector3.one;
            if (value && m_slotName != null)
            {
                Vector3 namePos = m_slotName.cachedTransform.localPosition;
                Vector3 nameScale = m_slotName.cachedTransform.localScale;
                m_slotName.cachedTransform.localPosition = new Vector3(namePos.x, namePos.y, namePos.z);
                // Each assignment of true adds 2 to the name's current scale on x and y, so
                // repeated true assignments keep enlarging it; false does not undo this.
                m_slotName.cachedTransform.localScale = new Vector3(nameScale.x + 2, nameScale.y + 2, 1);
            }
        }
    }

    //string ת
    private string GetFlagToString(int index)
    {
        string name = string.Empty;
        if (index > 0 && index < 4)
        {
            // Adds 4 to the camp, e.g. camp 1 gives "icon_005" and camp 3 gives "icon_007".
            name = string.Format("icon_00{0}", 4 + index);
        }
        return name;
    }
    //ʾݺְܼ
    public void HileStar()
    {
        if (m_starObject != null)
        {
            m_starObject.SetActive(false);
        }
    }
    #endregion
    /// <summary>
    /// Shows starNum stars centred on the star object; roles use larger, wider spacing than items.
    /// </summary>
    private void SetStar(int starNum, bool bRole = true)
    {
        if (m_starObject != null)
        {
            m_starObject.SetActive(true);
        }

        int yScore = -40;
        int itemWidth = 25;
        int itemDist = 20;
        // The start offset is half the total spread, so the stars centre on zero, e.g. 3 role
        // stars sit at -20, 0 and 20, and 3 item stars at -15, 0 and 15.
        float starPosX = -10 * (starNum - 1);
        if (!bRole)
        {
            yScore = -30;
            itemWidth = 20;
            itemDist = 15;
            starPosX = -7.5f * (starNum - 1);
        }
        if (m_starObject != null)
        {
            m_starObject.transform.localPosition = new Vector3(0, yScore, -11);
        }
        // Only the first five stars can be shown; higher counts still enable all five.
        for (int i = 0; i < 5; i++)
        {
            if (i < starNum)
            {
                m_stars[i].enabled = true;
                m_stars[i].cachedTransform.localScale = new Vector3(itemWidth, itemWidth, 1);
                m_stars[i].cachedTransform.localPosition = new Vector3(starPosX + i * itemDist, 0, -10);
            }
            else
            {
                m_stars[i].enabled = false;
            }
        }
    }

 //Ϣ
    [SerializeField]
    GameObject m_liuGuangObj; //ذ
    [SerializeField] 
    GameObject m_itemInfo; //ogame
    /// <summary>
    /// Prefab that OnClick instantiates for non-equipment items whose m_iLifeXiangGuan is 0.
    /// </summary>
    [SerializeField]
    GameObject m_itemProp;

    /// <summary>
    /// When false, clicks still raise OnSlotSelected but open no detail panel.
    /// </summary>
    bool m_bOnInfo = true;
    public bool IsOnInfo {
        get { return m_bOnInfo; }
        set { m_bOnInfo = value; }
    }

	void Awake()
    {
        if (m_HeroAtlas != null)
        {
            // Registers the hero atlas with the UI data manager so it has it when SetRoleIconGry
            // swaps atlases.
            CGameWorld.GetUIDataManager().SetAtlas(m_HeroAtlas);
        }
    }
	
    void OnClick()
    {
        if (mObjServed == null)
        {
            return;
        }
        // The selection callback runs before any detail panel opens and fires for every content
        // type.
        if (IcCommonUIManager.Instance.OnSlotSelected != null)
        {
            IcCommonUIManager.Instance.OnSlotSelected(gameObject, this.ServedObj);
        }

        if (IsOnInfo)
        {
            //Ӽ
            switch (mObjServed.Type)
            {
                case eSlotType.Item:
                    CIsItem pItem = mObjServed as CIsItem;
                    if (pItem != null)
                    {
                        // Only one detail panel exists at a time: the one stored in GameSlot is
                        // destroyed before a new one is made.
                        GameObject pUI = CGameWorld.GetUIDataManager().GameSlot;
                        if (pUI != null)
                        {
                            CUtil.Destroy(pUI);
                            pUI = null;
                        }

                        // Equipment opens the equipment panel directly; other items open either
                        // the prop panel or, when m_iLifeXiangGuan is not 0, the equipment panel
                        // for the item chosen from the description.
                        if (CItemDefine.IsEquipType(pItem.m_eType))
                        {
                            pUI = CUtil.AddChild(IcCommonUIManager.Instance.gameObject, m_itemInfo);
                            IcEquipItemInfoUi goSubWin = pUI.GetComponent<IcEquipItemInfoUi>();
                            goSubWin.InitItemData(pItem, true, false, false, false);
                        }
                        else
                        {
                            if (pItem.m_iLifeXiangGuan == 0)
                            {
                                pUI = CUtil.AddChild(IcCommonUIManager.Instance.gameObject, m_itemProp);
                                IcItemChuChuInfoUI UiComp = pUI.GetComponent<IcItemChuChuInfoUI>();
                                if (UiComp != null)
                                {
                                    UiComp.SetChuChuInfo(pItem);
                                }
                            }
                            else
                            {
                                string[] equipstring = new string[3];
                                string temp = pItem.Description;
                                // Splits on both the ASCII and the full-width semicolon, e.g.
                                // "101;102;103" gives three ids; missing entries become empty
                                // strings.
                                string[] equipid = temp.Split(new char[] { ';', '；' });
                                for (int i = 0; i < 3; i++)
                                {
                                    if (i < equipid.Length)
                                        equipstring[i] = equipid[i];
                                    else
                                        equipstring[i] = string.Empty; ;
                                }

                                // Camp 1 to 3 selects entries 0 to 2. Entries that are empty or
                                // not numeric open no panel.
                                int equipindex = CGameWorld.MainRole().GetAttr((int)EIcRoleDataType.EIRT_Camp) - 1;
                                int itemindex;
                                if (equipindex >= 0 && equipindex < 3 && int.TryParse(equipstring[equipindex], out itemindex))
                                {
                                    CIsItem item = CGameWorld.GetItemManager().Search(itemindex);
                                    if (item != null)
                                    {
                                        pUI = CUtil.AddChild(IcCommonUIManager.Instance.gameObject, m_itemInfo);
                                        IcEquipItemInfoUi goSubWin = pUI.GetComponent<IcEquipItemInfoUi>();
                                        goSubWin.InitItemData(item, true, false, false, false);
                                    }
                                }
                            }
                        }
                        //-400 400.
                        if (pUI != null)
                        {
                            // The panel is placed at z -500 when the "worldmapui" window is open
                            // and at -490 otherwise.
                            if (CGameWorld.GetUIManager().IsHasWindow("worldmapui"))
                            {
                                pUI.transform.localPosition = new Vector3(0, 0, -500);
                            }
                            else
                            {
                                pUI.transform.localPosition = new Vector3(0, 0, -490);
                            }
                        }
                        // Stored even when null, so a click that opens nothing clears the
                        // reference to the destroyed panel.
                        CGameWorld.GetUIDataManager().GameSlot= pUI;
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Maps an award kind to its localized name and always wraps it in purple colour formatting;
    /// unknown kinds give an empty name inside that formatting.
    /// </summary>
    public static string GetAwardName(EAwardType iType)
    {
        string name = string.Empty;
        switch (iType)
        {
            case EAwardType.eAward_Money:
                name = Language.Get("Gold");
                break;
            case EAwardType.eAward_Exp:
                name = Language.Get("Exp");
                break;
            case EAwardType.eAward_YuanBao:
                name = Language.Get("VIP_MONEY");
                break;
            case EAwardType.eAward_TiLi:
                name = Language.Get("TILI");
                break;
            case EAwardType.eAward_Feng_Stone:
                name = Language.Get("FengMoShi");
                break;
            case EAwardType.eAward_ShengWang:
                name = Language.Get("ShengWang");
                break;
            case EAwardType.eAward_Star:
                name = Language.Get("FbStar");
                break;
            case EAwardType.eAward_RongYu:
                name = Language.Get("RongYu");
                break;
            case EAwardType.eAward_ZhanXun:
                name = Language.Get("ZhanXun");
                break;
            case EAwardType.eAward_NaiLi:
                name = Language.Get("NAILI");
                break;
            case EAwardType.eAward_SkillPoint:
                name = Language.Get("SkillPoint");
                break;
            case EAwardType.eAward_Bag:
                name = Language.Get("MaxBag");
                break;
            case EAwardType.eAward_GongXian:
                name = Language.Get("GongXian");
                break;
            case EAwardType.eAward_Courage:
                name = Language.Get("FormatIconTip_4");
                break;
            default:
                name = string.Empty;
                break;
        }
        return IcColorDB.GetColorFormatStr(IcColorDB.purple, name);
    }
}
