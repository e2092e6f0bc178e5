/*
 * Drives a hero favour (affection) screen: it shows the chosen role's portrait, name, level and
 * favour, four defence attributes with their favour bonus, an element attack line, and a 90-row
 * table of per-level favour bonuses. UpdateRole fills everything when the role changes. Favour
 * items from the pack become slots; picking one (via the slot-selected event or the one-click
 * button) goes to AddFavor, which sends an upgrade request and makes the manager wait.
 * UpdateFavour and UpdateRoleAttr then refresh the view, and UpdateFavour repeats the one-click
 * request while that mode is on. m_selectRole and the bonus arrays are shared state that these
 * calls read and rewrite.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

public class IcHeroFriendlyUi : MonoBehaviour
{
    /// <summary>
    /// Number of defence attributes shown; it sizes m_attrValue, m_addAttrs and m_befAttrs and
    /// bounds every loop over them.
    /// </summary>
    private const int ATTR_COUNT = 4;
    /// <summary>
    /// Height of one bonus-table row, used to scroll the table so the current favour level is in
    /// view.
    /// </summary>
    private const float AFFECT_DISPLAY_HEIGHT = 52f;


    // 当前选择的角色
    private IcRole m_selectRole = null;

    [SerializeField]
    private UISprite m_heroPic;

    //元素属性加成总和
    [SerializeField]
    private UILabel m_eleAttValue;
    /// <summary>
    /// Write-only wrapper that skips the label when it is not assigned.
    /// </summary>
    private string EleAttValue
    {
        set
        {
            if (m_eleAttValue != null)
            {
                m_eleAttValue.text = value;
            }
        }
    }


    [SerializeField]
    private UILabel m_roleName;

    [SerializeField]
    private UILabel m_roleLvl;

    [SerializeField]
    private UILabel m_favorValue;

    /// <summary>
    /// Slot i of these labels shows the attribute m_indexToAttr[i], so the fire, ice, du, lei order
    /// must match the switch in the five-argument SetAttrs.
    /// </summary>
    [SerializeField]
    private UILabel[] m_attrValue = new UILabel[ATTR_COUNT];
    // 四个属性索引的转换
    private int[] m_indexToAttr = new int[] { (int)EAttribute.EA_DEF_FIRE, (int)EAttribute.EA_DEF_ICE, (int)EAttribute.EA_DEF_DU, (int)EAttribute.EA_DEF_LEI };
    private StringBuilder lvlBuilder = new StringBuilder(8);
    private StringBuilder favorBuilder = new StringBuilder(32);

    [SerializeField]
    private IcAffectDisplay m_affectTemplate;

    [SerializeField]
    private UIDraggablePanel m_itemPanel;

    [SerializeField]
    private UIDraggablePanel m_affectPanel;

    [SerializeField]
    private UIGrid m_itemGrid;

    [SerializeField]
    private UIGrid m_affectGrid;

    [SerializeField]
    private UILabel m_nextAffect;

    [SerializeField]
    private UISlider m_favorExpSlider;

    [SerializeField]
    private UILabel m_favorExp;

    /// <summary>
    /// Per-attribute favour bonus gained by the last update; only values above zero produce
    /// floating text in SetAttrEffect.
    /// </summary>
    int[] m_addAttrs = new int[ATTR_COUNT];
    /// <summary>
    /// Last favour bonus seen per attribute, the baseline that the next update is compared against.
    /// </summary>
    int[] m_befAttrs = new int[ATTR_COUNT];
    private StringBuilder activeBuilder = new StringBuilder(32);
    /// <summary>
    /// One row per favour level, 0 to 89, created lazily in UpdateAffect and reused afterwards; 90
    /// matches the favour cap checked in AddFavor.
    /// </summary>
    private IcAffectDisplay[] m_affectDisplay = new IcAffectDisplay[90];
    private StringBuilder affectBuilder = new StringBuilder(32);

    private IcHeroUiManage m_pHeroManage;
    /// <summary>
    /// True while one-click mode is running; UpdateFavour reads it to send the next request, and
    /// UpdateRole clears it.
    /// </summary>
    private bool m_bIsYiJian = false;

    /// <summary>
    /// Element attack attributes in fire, ice, du, lei order, indexed by element value minus one in
    /// GetEleAttIndex.
    /// </summary>
    private int[] m_eleAttIndex = new int[] { (int)EAttribute.EA_ATTACK_FIRE, (int)EAttribute.EA_ATTACK_ICE,
        (int)EAttribute.EA_ATTACK_DU, (int)EAttribute.EA_ATTACK_LEI};

    // 格斗模板物体
    public GameObject m_templateSlot;

    [SerializeField]
    private GameObject m_buttons;

    [SerializeField]
    private GameObject m_activityAward;

    [SerializeField]
    private GameObject m_mallButton;

    [SerializeField]
    private GameObject m_yijianButton;

 
 
	void Start ()
    {
        // Every slot selection in the shared UI manager becomes a favour request for the current
        // role.
        IcCommonUIManager.Instance.OnSlotSelected += AddFavor;
        InitButtons();
	}

    void OnDestroy()
    {
        // Unsubscribes only when the event has any handlers, so a handler is never removed from a
        // null delegate.
        if (IcCommonUIManager.Instance.OnSlotSelected != null)
        {
            IcCommonUIManager.Instance.OnSlotSelected -= AddFavor;
        }
    }
    // 激活状态时
    void OnEnable()
    {
        // 重置当前的角色
        m_selectRole = null;
        // m_selectRole is cleared just above so that the next UpdateRole call with the same role
        // still passes its change check and redraws the screen.
        for (int i = 0; i < ATTR_COUNT; i++)
        {
            SetAttrs(i, 0);
        }
        UpdateItem();
    }

    // 初始化按钮
    void InitButtons()
    {
        if (m_yijianButton != null)
        {
            UIEventListener.Get(m_yijianButton).onClick = TriggerYiJianButton;
        }
    }

    // 触发一键按钮
    void TriggerYiJianButton(GameObject go)
    {
        // 遍历所有的物品
        // 获取缓存的背包实例
        CIsContainer pCiscontain = CGameWorld.MainRole().GetItemContainer(EItemContainer.ITEM_PACK);
        // Only the first favour item is used per click; further items are sent one at a time as
        // UpdateFavour re-enters this method.
        List<CIsObject> pList = pCiscontain.GetItemByIsType(EIsType.EIS_FAVOR, false);
        if (pList == null || pList.Count == 0)
        {
            m_bIsYiJian = false;
            return;
        }
        // An empty pack clears one-click mode above, which stops the chain started by a previous
        // click.
        CIsObject pObj = pList[0];
        AddFavor(null, pObj);
        // The flag is set even when AddFavor rejects the item, so the chain goes on only when
        // UpdateFavour is called again.
        m_bIsYiJian = true;
    }

    /// <summary>
    /// Stores the manager that AddFavor later asks to wait; as m_selectRole is set only here, the
    /// manager is set whenever a role is selected.
    /// </summary>
    public void UpdateRole(IcHeroUiManage pManage,
        IcRole pRole)
    {
        m_bIsYiJian = false;
        m_pHeroManage = pManage;
        // Passing the same role again changes nothing on screen; only the one-click flag and the
        // manager are updated.
        if (pRole != m_selectRole)
        {
            m_selectRole = pRole;
            // Cleared first because the element line is rewritten below only when the role has an
            // element in range.
            EleAttValue = string.Empty;

            // 头像为空
            if (pRole == null)
            {
                // 属性加成为0
                for (int i = 0; i < ATTR_COUNT; i++)
                {
                    SetAttrs(i, 0);
                }
                SetHeroPic(string.Empty);
                SetName(string.Empty);
                SetLvl(0);
                SetFavor(0);
                SetNextAffect(-1, 0);
                SetFavorExp(0, 0);
            }
            else
            {
                // 属性加成
                int iMetier = pRole.GetAttr((int)EAttribute.EA_METIER);
                int favorLvl = pRole.GetAttr((int)EAttribute.EA_FAVOR);
                for (int i = 0; i < ATTR_COUNT; i++)
                {
                    int iIndex = m_indexToAttr[i];
                    //没有加好感度的属性
                    int iAttValue = pRole.GetValidAttr(iIndex);
                    // isAddFavor false seeds both bonus arrays with the current bonus, so the next
                    // UpdateRoleAttr reports only what was gained after this point.
                    SetAttrs(i, iAttValue, iMetier, favorLvl, false);
                }
                SetHeroPic(pRole.IconSprite);
                SetName(pRole.GetName());
                SetLvl(pRole.GetAttr((int)EAttribute.EA_LEVEL));

                // 好感度
                int iFavorExp = pRole.GetAttr((int)EAttribute.EA_FAVOR_EXP);
                SetFavor(favorLvl);
                SetNextAffect(iMetier, favorLvl);
                // The favour level's required experience is the slider maximum; SetFavorExp
                // handles a maximum of 0.
                SetFavorExp(iFavorExp, CGameWorld.GetRoleManager().GetFavorExe(favorLvl));

                if (pRole != null)
                {
                    int iele = pRole.GetAttr((int)EAttribute.EA_ELEMENTAL);
                    // A return value of 0 means the element is out of range, and the element line
                    // then stays empty.
                    int iAttIndex = GetEleAttIndex(iele);
                    if (iAttIndex != 0)
                    {
                        string enumStr = CRoleDefine.GetRoleAttrString(iAttIndex);
                        int iAtt = pRole.GetValidAttr(iAttIndex);
                        stAffect pAffect = CGameWorld.GetAffectManger().GetFavorAffect(iMetier, favorLvl);
                        int iFavorAtt = pAffect.iEleAtt;
                        EleAttValue = string.Format("{0} {1}[00FF00]({2})", enumStr, iAtt, iFavorAtt);
                    }
                }
            }
            // Runs for a null role as well, but UpdateAffect returns at once in that case.
            UpdateAffect();
        }
    }

    // 更新角色属性
    public void UpdateRoleAttr()
    {
        if (m_selectRole != null)
        {
            int iMetier = m_selectRole.GetAttr((int)EAttribute.EA_METIER);
            int favorLvl = m_selectRole.GetAttr((int)EAttribute.EA_FAVOR);
            for (int i = 0; i < ATTR_COUNT; i++)
            {
                int iIndex = m_indexToAttr[i];
                int iAttValue = m_selectRole.GetValidAttr(iIndex);
                // isAddFavor true compares with m_befAttrs so that SetAttrEffect below can show
                // only the increases.
                SetAttrs(i, iAttValue, iMetier, favorLvl, true);
            }
            SetEleAttr();
            // Must follow the loop, because the loop is what fills m_addAttrs.
            SetAttrEffect();
        }
    }

    /// <summary>
    /// Same element line as in UpdateRole, rebuilt from the role's current favour level.
    /// </summary>
    void SetEleAttr()
    {
        if (m_selectRole != null)
        {
            int iMetier = m_selectRole.GetAttr((int)EAttribute.EA_METIER);
            int favorLvl = m_selectRole.GetAttr((int)EAttribute.EA_FAVOR);
            int iele = m_selectRole.GetAttr((int)EAttribute.EA_ELEMENTAL);
            int iAttIndex = GetEleAttIndex(iele);
            if (iAttIndex != 0)
            {
                string enumStr = CRoleDefine.GetRoleAttrString(iAttIndex);
                int iAtt = m_selectRole.GetValidAttr(iAttIndex);
                stAffect pAffect = CGameWorld.GetAffectManger().GetFavorAffect(iMetier, favorLvl);
                int iFavorAtt = pAffect.iEleAtt;
                EleAttValue = string.Format("{0} {1}[00FF00]({2})", enumStr, iAtt, iFavorAtt);
            }
        }
    }

    // 设置头像图片
    void SetHeroPic(string picName)
    {
        if (m_heroPic != null)
        {
            m_heroPic.spriteName = picName;
        }
    }
    // 设置姓名
    void SetName(string name)
    {
        if (m_roleName != null)
        {
            m_roleName.text = name;
        }
    }

    // 设置等级
    void SetLvl(int lvl)
    {
        if (m_roleLvl != null)
        {
            // The builder is shared, so it is emptied before each use; level 12 yields "Lv.12".
            lvlBuilder.Length = 0;
            lvlBuilder.Append("Lv.").Append(lvl);
            m_roleLvl.text = lvlBuilder.ToString();
        }
    }
    // 设置好感度
    void SetFavor(int favor)
    {
        if (m_favorValue != null)
        {
            string favorStr = Language.Get("Favor");
            favorBuilder.Length = 0;
            // The number is tinted with the label colour code, e.g. "<Favor text>: [FF0000]7".
            favorBuilder.Append(favorStr).Append(": ").Append("[FF0000]").Append(favor);
            m_favorValue.text = favorBuilder.ToString();
        }
    }

    // 设置其中一个属性
    void SetAttrs(int index, int attrVal)
    {
        if (m_attrValue[index] != null)
        {
            // 找到属性的字串
            int iIndex = m_indexToAttr[index];
            string enumStr = CRoleDefine.GetRoleAttrString(iIndex);
            // 属性值
            m_attrValue[index].text = string.Format("{0} {1}", enumStr, attrVal);
        }
    }

    /// <summary>
    /// Shows an attribute as "name value(bonus)" with the bonus in green, and updates the delta
    /// bookkeeping.
    /// </summary>
    void SetAttrs(int index, int attrVal, int metier, int favorLvl, bool isAddFavor)
    {
        if (m_attrValue[index] != null)
        {
            // 找到属性的字串
            int iIndex = m_indexToAttr[index];
            string enumStr = CRoleDefine.GetRoleAttrString(iIndex);

            // 现在为加成前的
            stAffect pAffect = CGameWorld.GetAffectManger().GetFavorAffect(metier, favorLvl);

            // 增加的属性加成属性
            int iFavorAtt = 0;
            // The switch follows the label index, not the attribute id, so it relies on
            // m_indexToAttr keeping fire, ice, du, lei order.
            switch (index)
            {
                case 0:
                    iFavorAtt = pAffect.iFireFastness;
                    break;
                case 1:
                    iFavorAtt = pAffect.iIceFastness;
                    break;
                case 2:
                    iFavorAtt = pAffect.iDuFastness;
                    break;
                case 3:
                    iFavorAtt = pAffect.iLeiFastness;
                    break;
                default:
                    iFavorAtt = 0;
                    break;
            }
            m_attrValue[index].text = string.Format("{0} {1}[00FF00]({2})", enumStr, attrVal, iFavorAtt);
            // Example with isAddFavor true: baseline 10 and new bonus 14 give a delta of 4 and a
            // baseline of 14; a new bonus of 14 or less gives a delta of 0 and keeps the baseline.
            if (!isAddFavor)
            {
                m_addAttrs[index] = iFavorAtt;
                m_befAttrs[index] = iFavorAtt;
            }
            else
            {
                if (iFavorAtt > m_befAttrs[index])
                {
                    m_addAttrs[index] = iFavorAtt - m_befAttrs[index];
                    m_befAttrs[index] = iFavorAtt;
                }
                else
                {
                    m_addAttrs[index] = 0;
                }
            }
        }
    }

    // 设置属性的增加量
    void SetAttrEffect()
    {
        int iEnum = 0;
        List<string> strList = new List<string>();
        // Collects one green "+n" line per attribute that rose; an empty list is still passed to
        // the effect manager.
        for (int i = 0; i < ATTR_COUNT; i++)
        {
            iEnum = m_indexToAttr[i];
            if (m_addAttrs[i] > 0)
            {
                strList.Add(String.Format("[00ff00]{0}: +{1}[-]", CRoleDefine.GetRoleAttrString(iEnum), m_addAttrs[i]));
            }
        }
        if (IcCommonUIManager.Instance.TextEffectUIManage != null)
        {
            IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(strList, 0);
        }
    }

    // 设置下一级的加成
    void SetNextAffect(int metier, int curLevel)
    {
        if (m_nextAffect != null)
        {
            string detail = string.Format("{0}: {1}", Language.Get("NextLevel"), GetAffectImprove(metier, curLevel, true));
            m_nextAffect.text = detail;
        }
    }

    // 设置当前经验值与最大经验值
    void SetFavorExp(int curExp, int maxExp)
    {
        if (m_favorExpSlider != null)
        {
            // A maximum of 0 keeps the slider at 0 rather than dividing by zero; otherwise 30 of
            // 120 gives 0.25 and the text "30/120".
            if (maxExp == 0)
            {
                m_favorExpSlider.sliderValue = 0;
            }
            else
            {
                m_favorExpSlider.sliderValue = (float)curExp / maxExp;
            }
        }
        if (m_favorExp != null)
        {
            m_favorExp.text = string.Format("{0}/{1}", curExp, maxExp);
        }
    }

    // 物品插槽中显示当前要提高的英雄
    void AddFavor(GameObject go, object pObj)
    {
        // Does nothing without a selected role or when the payload is not a CIsObject.
        CIsObject pIsObj = (pObj as CIsObject);
        if (m_selectRole == null || pIsObj == null)
        {
            return;
        }
        // 好感度等级大于等于最大等级
        int favorLvl = m_selectRole.GetAttr((int)EAttribute.EA_FAVOR);
        // 90 is the top favour level, matching the 90 rows in the bonus table.
        if (favorLvl >= 90)
        {
            IcMessageQueue.PushMessage(Language.Get("Favor_Max_Limit"));
            return;
        }
        // Favour may not reach the role's level: a level 20 role stops at favour 20.
        if (favorLvl >= m_selectRole.GetAttr((int)(EAttribute.EA_LEVEL)))
        {
            // 好感度等级受限制
            IcMessageQueue.PushMessage(Language.Get("Favor_Level_Limit"));
            return;
        }

        // 直接发送好感度
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            // The packet carries the command id, the upgrade sub-command, the role's data id and
            // the item's object id, written in that order.
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((short)(NetCmdPackage.C2G_UPFAVOURITE));
                pPacket.WriteByte((sbyte)(EC2G_UpFavourite.E_ReqpUpFavourite));
                pPacket.WriteInt(m_selectRole.m_iDataId);
                pPacket.WriteInt((int)(pIsObj.m_oId));
                // BeginWait is called only when the send succeeds.
                if (pNet.Send(pPacket))
                {
                    //等待需求
                    m_pHeroManage.BeginWait();
                }
            }
        }
    }

    // 更新好感度
    public void UpdateFavour(int iExp)
    {
        // Uses valid attribute values for favour and favour experience, while the metier comes
        // from GetAttr.
        if (m_selectRole != null)
        {
            // 好感度值
            int favorLvl = m_selectRole.GetValidAttr((int)EAttribute.EA_FAVOR);
            // 好感度经验值
            int iFavorExp = m_selectRole.GetValidAttr((int)EAttribute.EA_FAVOR_EXP);

            SetFavor(favorLvl);
            SetNextAffect(m_selectRole.GetAttr((int)EAttribute.EA_METIER), favorLvl);
            SetFavorExp(iFavorExp, CGameWorld.GetRoleManager().GetFavorExe(favorLvl));
            // Only switches rows on; it does not rewrite descriptions and leaves rows above the
            // new level as they are.
            UpdateAffectTrigger();
            UpdateItem();

            // 如果有经验值显示
            if (iExp > 0)
            {
                string favorText = Language.Get("FavorNum");
                if (favorText != null)
                {
                    IcMessageQueue.PushMessage(string.Format("{0} {1} {2} {3}",
                        m_selectRole.GetName(),
                        favorText,
                        Language.Get("Increase"), iExp));
                }
            }

            // Sends the next one-click request after the view is refreshed; the chain ends when no
            // favour item remains or UpdateRole clears the flag.
            if (m_bIsYiJian)
            {
                TriggerYiJianButton(null);
            }
        }
    }

    /// <summary>
    /// Rebuilds the favour-item list from scratch each time: it deletes all children of the panel,
    /// then adds one slot per favour item in the pack.
    /// </summary>
    void UpdateItem()
    {
        if (m_itemPanel == null)
        {
            return;
        }
        // Children are attached to the panel's transform, while m_itemGrid is the one repositioned
        // afterwards.
        Transform trans = m_itemPanel.transform;
        // 清楚所有的物品
        CUtil.DeleteAllChildren(trans.gameObject);
        CIsContainer pCiscontain = CGameWorld.MainRole().GetItemContainer(EItemContainer.ITEM_PACK);
        if (pCiscontain != null)
        {
            List<CIsObject> pList = pCiscontain.GetItemByIsType(EIsType.EIS_FAVOR, false);
            if (pList != null && pList.Count != 0)
            {
                // When items exist, the other buttons are hidden and the one-click button is
                // shown; the empty branch does the reverse.
                if (m_buttons != null)
                {
                    m_buttons.SetActive(false);
                }
                if (m_yijianButton != null)
                {
                    m_yijianButton.SetActive(true);
                }
                int count = pList.Count;
                // Each slot carries its item and a label with the item's m_iVNum0 value in green.
                for (int i = 0; i < count; i++)
                {
                    GameObject pObj = GameObject.Instantiate(m_templateSlot.gameObject) as GameObject;
                    if (pObj != null)
                    {
                        CUtil.AddChild(trans, pObj.transform);
                        IcSlot pSlot = pObj.GetComponent<IcSlot>();
                        if (pSlot != null)
                        {
                            pSlot.ServedObj = pList[i];
                            pSlot.Name = string.Format("{0}[00FF00]+{1}",
                                Language.Get("FavorNum"), pList[i].QueryItem().m_iVNum0);
                        }
                    }
                    else
                    {
                        // A failed instantiate stops the loop, so only the items placed before it
                        // appear.
                        break;
                    }
                }
                if (m_itemGrid != null)
                {
                    m_itemGrid.Reposition();
                }
            }
            else
            {
                // With no favour items, the activity and mall shortcuts are shown and their click
                // handlers are attached again on each rebuild.
                if (m_buttons != null)
                {
                    m_buttons.SetActive(true);
                }
                if (m_yijianButton != null)
                {
                    m_yijianButton.SetActive(false);
                }
                // 注册活动按钮
                if (m_activityAward != null)
                {
                    UIEventListener.Get(m_activityAward).onClick = OnTriggerActivityAward;
                }
                if (m_mallButton != null)
                {
                    UIEventListener.Get(m_mallButton).onClick = OnTriggerMallButton;
                }
            }
        }
    }
    /// <summary>
    /// Fills 90 rows, one per favour level: row i shows the gain from level i to i+1, labelled i+1,
    /// and it is marked active when i is below the current favour level.
    /// </summary>
    void UpdateAffect()
    {
        if (m_affectPanel == null || m_affectTemplate == null)
        {
            return;
        }
        if (m_selectRole == null)
        {
            return;
        }
        Transform trans = m_affectPanel.transform;
        int metier = m_selectRole.GetAttr((int)EAttribute.EA_METIER);
        int favorLvl = m_selectRole.GetAttr((int)EAttribute.EA_FAVOR);
        // Rows are created only while their slot is empty, so later calls reuse them; a failed
        // instantiate stops the loop at that row.
        for (int i = 0; i < 90; i++)
        {
            if (m_affectDisplay[i] == null)
            {
                GameObject pObj = GameObject.Instantiate(m_affectTemplate.gameObject) as GameObject;
                if (pObj != null)
                {
                    CUtil.AddChild(trans, pObj.transform);
                    IcAffectDisplay pDis = pObj.GetComponent<IcAffectDisplay>();
                    m_affectDisplay[i] = pDis;
                }
            }
            if (m_affectDisplay[i] != null)
            {
                activeBuilder.Length = 0;
                // With favour level 3, rows 0 to 2 (labels 1 to 3) are active and are drawn with
                // the green colour code.
                bool isActive = i < favorLvl;
                activeBuilder.Append(GetAffectImprove(metier, i, isActive));
                m_affectDisplay[i].SetLevel(i + 1);
                m_affectDisplay[i].SetDescription(activeBuilder.ToString());
                m_affectDisplay[i].trigger = isActive;
            }
            else
            {
                break;
            }
        }
        if (m_affectGrid != null)
        {
            m_affectGrid.Reposition();
        }
        m_affectPanel.ResetPosition();
        // Scrolls so the current level's row is near the top: favour 10 gives 9 rows, i.e. 468
        // units; favour 0 gives 0, and 90 is clamped to 85 rows, i.e. 4420 units.
        int level = Mathf.Clamp(favorLvl - 1, 0, 85);
        m_affectPanel.MoveRelative(new Vector3(0, level * AFFECT_DISPLAY_HEIGHT, 0));
    }

    /// <summary>
    /// Expects m_selectRole to be set; UpdateFavour checks this before calling.
    /// </summary>
    void UpdateAffectTrigger()
    {
        int favorLvl = m_selectRole.GetAttr((int)EAttribute.EA_FAVOR);
        // The loop is bounded by the favour level, so it relies on that level staying at or below
        // 90, the size of m_affectDisplay.
        for (int i = 0; i < favorLvl; i++)
        {
            if (m_affectDisplay[i] != null)
            {
                m_affectDisplay[i].trigger = true;
            }
        }
    }

    // 获取下一个好感度能提高的值
    string GetAffectImprove(int metier, int curLevel, bool active)
    {
        // Returns a text for only one attribute: the first one whose bonus rises from curLevel to
        // curLevel+1, checked in the order element attack, fire, ice, du, lei.
        stAffect oldAffect = CGameWorld.GetAffectManger().GetFavorAffect(metier, curLevel);
        stAffect newAffect = CGameWorld.GetAffectManger().GetFavorAffect(metier, curLevel + 1);

        if (oldAffect != null && newAffect != null)
        {
            int oldValue;
            int newValue;
            affectBuilder.Length = 0;
            // Active rows get the green colour code before the plus sign; inactive rows get a
            // plain " +".
            string colorStr = active ? "[00FF00] +" : " +";
            // 元素攻防
            if (m_selectRole != null)
            {
                int iele = m_selectRole.GetAttr((int)EAttribute.EA_ELEMENTAL);
                int iAttIndex = GetEleAttIndex(iele);
                // The element attack is checked first only if the role has an element in range;
                // otherwise the checks start with fire.
                if (iAttIndex != 0)
                {
                    oldValue = oldAffect.iEleAtt;
                    newValue = newAffect.iEleAtt;
                    if (newValue > oldValue)
                    {
                        affectBuilder.Append(CRoleDefine.GetRoleAttrString(iAttIndex))
                            .Append(colorStr).Append(newValue - oldValue);
                        return affectBuilder.ToString();
                    }
                }
            }

            // 火灵气攻防
            oldValue = oldAffect.iFireFastness;
            newValue = newAffect.iFireFastness;
            // Example: fire bonus 20 at this level and 25 at the next yields "<fire name> +5".
            if (newValue > oldValue)
            {
                affectBuilder.Append(CRoleDefine.GetRoleAttrString((int)EAttribute.EA_DEF_FIRE))
                    .Append(colorStr).Append(newValue - oldValue);
                return affectBuilder.ToString();
            }
            // 冰灵气攻防
            oldValue = oldAffect.iIceFastness;
            newValue = newAffect.iIceFastness;
            if (newValue > oldValue)
            {
                affectBuilder.Append(CRoleDefine.GetRoleAttrString((int)EAttribute.EA_DEF_ICE))
                         .Append(colorStr).Append(newValue - oldValue);
                return affectBuilder.ToString();
            }
            // 毒灵气攻防
            oldValue = oldAffect.iDuFastness;
            newValue = newAffect.iDuFastness;
            if (newValue > oldValue)
            {
                affectBuilder.Append(CRoleDefine.GetRoleAttrString((int)EAttribute.EA_DEF_DU))
                        .Append(colorStr).Append(newValue - oldValue);
                return affectBuilder.ToString();
            }
            // 雷灵气攻防
            oldValue = oldAffect.iLeiFastness;
            newValue = newAffect.iLeiFastness;
            if (newValue > oldValue)
            {
                affectBuilder.Append(CRoleDefine.GetRoleAttrString((int)EAttribute.EA_DEF_LEI))
                    .Append(colorStr).Append(newValue - oldValue);
                return affectBuilder.ToString();
            }
            // Empty when no tracked bonus rises between the two levels, or when either level has
            // no bonus data.
            return string.Empty;
        }
        return string.Empty;
    }

    /// <summary>
    /// Maps an element value to its attack attribute; element value 1 maps to the first entry,
    /// fire.
    /// </summary>
    int GetEleAttIndex(int iEle)
    {
        // Values outside the BAT_TURTLE to BAT_SNAKE range return 0, which callers treat as having
        // no element.
        if (iEle < (int)EBattleAttributeType.BAT_TURTLE || iEle > (int)EBattleAttributeType.BAT_SNAKE)
        {
            return 0;
        }
        // The range check above keeps iEle - 1 within m_eleAttIndex only if that range covers
        // element values 1 to 4.
        return m_eleAttIndex[iEle - 1];
    }

    // 触发活动按钮
    void OnTriggerActivityAward(GameObject go)
    {
        // 战领
        int openLvl = CGameWorld.GetUIDataManager().GetTuanZhanLvl((int)EFunckey.EF_ZhanLing);
        // The shortcut is blocked below the unlock level, and the message shows the required
        // level.
        if (CGameWorld.MainRole().GetLevel() < openLvl)
        {
            IcMessageQueue.PushMessage(string.Format(
Language.Get("Open_ZhanZheng_Level"), openLvl));
            return;
        }
        // Closes the activity panel before opening the target window.
        IcCommonUIManager.Instance.DeleteWindow("activitypanel");
        IcCommonUIManager.Instance.ShowWindow("crystalContention", EWindowOpenType.EWT_None, false);
    }

    // 触发商城按钮
    void OnTriggerMallButton(GameObject go)
    {
        // Closes the training panel and then opens the shop window.
        IcCommonUIManager.Instance.DeleteWindow("peiyangpanel");
        IcCommonUIManager.Instance.ShowWindow("shoppanel", EWindowOpenType.EWT_None, false);
    }


}
