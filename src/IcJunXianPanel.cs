/*
 * Drives the JunXian window: the role's current and next JunXian, four skill slots with a detail
 * view of the selected one, a list of JunXian records 1 to 16, and a switch to a ChengHao
 * sub-panel. Start subscribes ClickSkill to IcCommonUIManager.onRole, wires the buttons and runs
 * TriggerJunXianButton, whose UpdateInfo refreshes role info, slots and list in that order. Slot
 * clicks arrive through onRole and set Index, which SendJunXianSkillUp, UpdateReturn and
 * SetAttrEffect all read. SendJunXianSkillUp checks costs locally and sends the request, and
 * UpdateReturn refreshes the view and shows the attribute gains for the selected slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 军衔界面脚本
/// </summary>
public class IcJunXianPanel : MonoBehaviour
{
    private const int MAX_SKILL_NUM = 2;                //最多两次升级

    #region 公用
    [SerializeField]
    private IcMoneyInfoUI m_pMoneyInfo;

    [SerializeField]
    private GameObject m_closeButton;                   //关闭按钮

    [SerializeField]
    private GameObject m_listButton;                    //军衔列表按钮

    [SerializeField]
    private GameObject m_upButton;                      //升级按钮

    [SerializeField]
    private GameObject m_junXianButton;                 //军衔按钮

    [SerializeField]
    private GameObject m_chenHaoButton;                 //称号按钮
    #endregion

    #region 军衔信息面板

    #region 战士信息
    [SerializeField]
    private UISprite m_roleIcon;                        //主角图标

    [SerializeField]
    private UILabel m_nowJunXian;                       //主角现在军衔

    [SerializeField]
    private UILabel m_nextJunXian;                      //主角下一军衔

    [SerializeField]
    private UILabel m_nowShengWang;                     //主角现在声望

    [SerializeField]
    private UILabel m_needShengWang;                    //主角升级需要声望

    [SerializeField]
    private UILabel m_needMoney;                        //升级需要金钱

    [SerializeField]
    private UILabel m_needZhanXun;                      //升级需要战勋

    [SerializeField]
    private UISprite m_selectEffect;                    //选择特效
    #endregion

    //当前选择的技能
    private CBaseSkill m_pNowSkill;

    #region 技能选择
    [SerializeField]
    private IcJunXianSkill[] m_allSkill = new IcJunXianSkill[4];         //所有技能的信息

    [SerializeField]
    private IcJunXianSkillInfo[] m_allSkillInfo = new IcJunXianSkillInfo[2];

    [SerializeField]
    private GameObject m_OpenObj;                                        //已开的技能信息

    [SerializeField]
    private GameObject m_LockObj;                                        //未开的技能信息

    /// <summary>
    /// Skill ids the role owns for its current JunXian; its Count decides which slot indexes count
    /// as open, and it is replaced on every UpdateAllSkill.
    /// </summary>
    private List<int> m_pOpenSkillList = new List<int>();               //主角拥有的技能列表
    #endregion

    #region 军衔列表
    [SerializeField]
    private GameObject m_junxianList;                                   //军衔列表界面

    [SerializeField]
    private GameObject m_closeList;                                     //对军衔列表的关闭按键

    [SerializeField]
    private GameObject m_items;                                         //列表的父节点

    [SerializeField]
    private GameObject m_templateItem;                                  //列表项
    #endregion

    #region 临时属性效果
    /// <summary>
    /// Attribute id mapped to its gain from the last upgrade, rebuilt by SetAttrEffect each time
    /// before being turned into text.
    /// </summary>
    private Dictionary<int, int> m_newDict = new Dictionary<int, int>();    //用来保存新旧技能等级间的差值
    #endregion
    #endregion

    #region 军衔和称号按钮切换
    /// <summary>
    /// Sprites found under the JunXian and ChengHao buttons by InitButtons; the active tab is
    /// tinted white and the other gray.
    /// </summary>
    private UISprite m_junxianSpirte;

    private UISprite m_chenghaoSprite;

    [SerializeField]
    private GameObject m_junXianObj;

    [SerializeField]
    private GameObject m_chengHaoPanel;

    /// <summary>
    /// Live instance of the ChengHao panel prefab while that tab is shown, null otherwise, so
    /// TriggerChengHaoButton knows whether to create one.
    /// </summary>
    private GameObject m_chenghao;

    #endregion


    // Use this for initialization
    void Start()
    {
        // Slot scripts raise onRole from their OnClick; OnDestroy removes this handler so the
        // manager's delegate does not keep calling into a destroyed panel.
        IcCommonUIManager.Instance.onRole += ClickSkill;

        InitButtons();

        // Passing null opens the JunXian tab and performs the first full refresh; InitButtons runs
        // first so the tab sprites exist to be tinted.
        TriggerJunXianButton(null);
    }

    void OnDestroy()
    {
        IcCommonUIManager.Instance.onRole -= ClickSkill;
    }

    #region 按键初始化和基本事件

    /// <summary>
    /// 初始化界面上的所有按键
    /// </summary>
    private void InitButtons()
    {
        if (null != m_closeButton)
        {
            UIEventListener.Get(m_closeButton).onClick = ClosePanel;
        }

        #region 军衔相关
        if (null != m_listButton)
        {
            UIEventListener.Get(m_listButton).onClick = ClickJunXianList;
        }

        if (null != m_upButton)
        {
            UIEventListener.Get(m_upButton).onClick = ClickLvlUp;
        }

        if (null != m_closeList)
        {
            UIEventListener.Get(m_closeList).onClick = CloseJunXianList;
        }

        if (null != m_junXianButton)
        {
            UIEventListener.Get(m_junXianButton).onClick = TriggerJunXianButton;
            m_junxianSpirte = m_junXianButton.GetComponentInChildren<UISprite>();
        }

        if (null != m_chenHaoButton)
        {
            UIEventListener.Get(m_chenHaoButton).onClick = TriggerChengHaoButton;
            m_chenghaoSprite = m_chenHaoButton.GetComponentInChildren<UISprite>();
        }
        #endregion
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    /// <param name="go"></param>
    private void ClosePanel(GameObject go)
    {
        // Removes this window, then shows the window for the current map type again.
        IcCommonUIManager.Instance.DeleteWindow("junxianPanel");

        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
    }

    /// <summary>
    /// 点击军衔列表
    /// </summary>
    /// <param name="go"></param>
    private void ClickJunXianList(GameObject go)
    {
        m_junxianList.SetActive(true);
    }

    /// <summary>
    /// 点击技能升级按键
    /// </summary>
    /// <param name="go"></param>
    private void ClickLvlUp(GameObject go)
    {
        SendJunXianSkillUp();
    }
    #endregion

    #region UI数据更新
    /// <summary>
    /// 将所有的UI数据更新。
    /// </summary>
    private void UpdateInfo()
    {
        // Hides the list popup so every refresh starts with it closed.
        Clear();

        UpdateRoleInfo();

        // Also selects slot 0, which relies on m_pOpenSkillList having been refreshed earlier in
        // the same call.
        UpdateAllSkill();

        UpdateJunXianList();
    }

    //数据清理
    private void Clear()
    {
        m_junxianList.SetActive(false);
    }

    /// <summary>
    /// 更新主角属性
    /// </summary>
    private void UpdateRoleInfo()
    {
        if (null != m_pMoneyInfo)
        {
            m_pMoneyInfo.UpdateMoney();
        }

        m_roleIcon.spriteName = CGameWorld.MainRole().IconSprite;
        m_nowShengWang.text = CGameWorld.MainRole().GetSaveAttr((int)ERoleAttr.ERA_GloryVal).ToString();

        int iNowJunXian = CGameWorld.MainRole().m_iJunXianId;
        stJunXianInfo pNowJunXian = CGameWorld.GetRoleManager().FindJunXian(iNowJunXian);

        // The record found for m_iJunXianId is read without a null check, so the role's id must
        // resolve to a record.
        m_nowJunXian.text = pNowJunXian.strName;

        // Below 16 the next record is id + 1; at 16 or above the labels show the full-rank texts
        // instead. Example: id 5 shows record 6 and its required ShengWang; if record id + 1 is
        // missing, both labels keep their previous text.
        if (iNowJunXian < 16)
        {
            stJunXianInfo pNextJunXian = CGameWorld.GetRoleManager().FindJunXian(iNowJunXian + 1);

            if (pNextJunXian != null)
            {
                m_nextJunXian.text = pNextJunXian.strName;

                m_needShengWang.text = pNextJunXian.iNeedShengWang.ToString();

            }
        }
        else
        {
            m_nextJunXian.text = Language.Get("TextNoNeed");

            m_needShengWang.text = Language.Get("TextFullJunXian");
        }
    }

    /// <summary>
    /// 更新所有BUFF技能
    /// </summary>
    private void UpdateAllSkill()
    {
        m_pOpenSkillList.Clear();

        int iJunxianId = CGameWorld.MainRole().m_iJunXianId;

        // The list is replaced by the manager's list for this JunXian id; the Clear above only
        // empties the previous list object.
        m_pOpenSkillList = CGameWorld.GetRoleManager().GetJunXianSkillById(iJunxianId);

        IcJunXianSkill pSkill = null;
        //更新技能信息
        for (int i = 0; i < 4; i++)
        {
            pSkill = m_allSkill[i];

            if (null != pSkill)
            {
                // Slot i's configured skill comes from the manager's table m_pJunXianSkill. A slot
                // is open only if the role's list has an entry at i and it equals that id; indexes
                // past the list's end are locked. Example: list {101, 102} opens slots 0 and 1
                // when the table starts with 101, 102, and locks 2 and 3.
                int iSkillId = CGameWorld.GetRoleManager().m_pJunXianSkill[i];

                if (i >= m_pOpenSkillList.Count)
                {
                    pSkill.UpdateInfo(i, iSkillId, false);
                }
                else
                {
                    pSkill.UpdateInfo(i, iSkillId, iSkillId == m_pOpenSkillList[i]);
                }

                // Selecting slot 0 after its refresh makes every full refresh show the first
                // slot's details; this is skipped when m_allSkill[0] is null.
                if (i == 0)
                {
                    ClickSkill(i, pSkill.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// 点击某项技能
    /// </summary>
    /// <param name="iIndex"></param>
    /// <param name="go"></param>
    private void ClickSkill(int iIndex, GameObject go)
    {
        if (null != go && null != m_selectEffect)
        {
            // Moves the single selection highlight under the clicked slot at a fixed local offset
            // and size, so only one slot looks selected at a time.
            m_selectEffect.cachedTransform.parent = go.transform;

            m_selectEffect.cachedTransform.localPosition = new Vector3(0.0f, 0.0f, 2.0f);

            m_selectEffect.cachedTransform.localScale = new Vector3(335.0f, 115.0f, 1.0f);
        }

        // Runs even when go is null, so the detail view and Index always follow iIndex.
        UpdateSkillInfo(iIndex);
    }

    /// <summary>
    /// 当前点击项
    /// </summary>
    private int Index
    {
        get;
        set;
    }

    /// <summary>
    /// 更新某项技能信息
    /// </summary>
    /// <param name="iIndex"></param>
    private void UpdateSkillInfo(int iIndex)
    {
        // Index is stored before anything else, so later upgrade requests and replies refer to
        // this slot, even when it is locked.
        Index = iIndex;

        // Reset so a locked slot leaves no skill selected, and SendJunXianSkillUp then refuses to
        // send.
        m_pNowSkill = null;

        //检测点击的技能是否已开
        if (iIndex >= m_pOpenSkillList.Count || iIndex < 0)
        {
            //未开
            m_LockObj.SetActive(true);
            m_OpenObj.SetActive(false);
        }
        else
        {
            //已开
            m_LockObj.SetActive(false);
            m_OpenObj.SetActive(true);

            // The open slot's skill is the role's list entry at this index, and its level comes
            // from the role.
            m_pNowSkill = CGameWorld.GetSkillManager().FindSkill(m_pOpenSkillList[iIndex]);

            int iLvl = CGameWorld.MainRole().GetJunXianSkillLvl(iIndex);

            if (m_pNowSkill != null && m_pNowSkill.m_pAttrInfo != null)
            {
                IcJunXianSkillInfo pInfo = null;
                // Row 0 shows the current level and row 1 the next level (iLvl + 1); the last
                // argument is true for row 0 only.
                for (int i = 0; i < 2; i++)
                {
                    pInfo = m_allSkillInfo[i];

                    if (null != pInfo)
                    {
                        pInfo.UpdateInfo(m_pNowSkill, (iLvl + i), 0 == i);
                    }
                }
            }

            //读取基础数据
            long iResult = (m_pNowSkill.GetSkillInfo().GetLevelInfo(1, 1) * (95 + 5 * iLvl)) / 100;

            // The ZhanXun cost is the level-1 value of column 1 scaled by (95 + 5 × level) / 100
            // with integer division: base 200 at level 4 gives 200 × 115 / 100 = 230, and at level
            // 0 it is 95% of the base.
            m_needZhanXun.text = iResult.ToString();

            // The money cost is the column-27 value times the current level, so it is 0 at level
            // 0; a value of 50 at level 3 costs 150.
            iResult = m_pNowSkill.GetSkillInfo().GetLevelInfo(1, 27) * (iLvl);

            m_needMoney.text = iResult.ToString();
        }
    }

    /// <summary>
    /// 升级技能请求
    /// </summary>
    public bool SendJunXianSkillUp()
    {
        // Checks run in order and the first failure shows its message and returns false: slot
        // range and selection, level 85, the skill's own max level, the required JunXian, ZhanXun,
        // then gold.
        sbyte iIndex = (sbyte)Index;
        if (iIndex < 0 || iIndex > 4 || m_pNowSkill == null)
        {
            return false;
        }

        IcPlayer roleNow = CGameWorld.MainRole();

        int iNowLvl = roleNow.GetJunXianSkillLvl(iIndex);

        if (iNowLvl >= 85)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_MaxLvl);
            return false;
        }

        if (iNowLvl >= m_pNowSkill.m_pAttrInfo.m_iMaxLevel)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_MaxLvl);
            return false;
        }

        #region 军衔等级限制
        // The required JunXian is the skill's base value plus one per four levels reached by the
        // upgrade, capped at 16. Example: base 3 at current level 6 gives 3 + 7 / 4 = 4, so the
        // role needs JunXian id 4 or higher.
        int iNeedJunxianLv = m_pNowSkill.GetSkillInfo().GetLevelInfo(1, (int)EJunXianSkillInfo.EJI_Dignity) + (iNowLvl + 1) / 4;

        if (iNeedJunxianLv >= 17)
        {
            iNeedJunxianLv = 16;
        }

        if (roleNow.m_iJunXianId < iNeedJunxianLv)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_JunXianLvl);
            return false;
        }
        #endregion

        //技能升级的需求为战勋
        long iNeedZhanXun = (m_pNowSkill.GetSkillInfo().GetLevelInfo(1, (int)EJunXianSkillInfo.EJI_NeedZhanXun) * (95 + 5 * (iNowLvl))) / 100;

        // ZhanXun is read from saved attribute 23 and compared with a cost that uses the same (95
        // + 5 × level) / 100 scaling as the one shown in UpdateSkillInfo.
        long iZhanXun = roleNow.GetSaveAttr(23);

        if (iZhanXun < iNeedZhanXun)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_ZhanXun);
            return false;
        }

        //所需金钱
        long iNeedGold = m_pNowSkill.GetSkillInfo().GetLevelInfo(1, (int)EJunXianSkillInfo.EJI_NeedMoney) * iNowLvl;

        long iGold = roleNow.GetSaveAttr((int)ERoleAttr.ERA_Gold);

        if (iGold < iNeedGold)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gold);
            return false;
        }

        CNet net = CGameWorld.GetApp().MapNet;
        if (null != net)
        {
            // The packet holds the chat command, then the JunXian-upgrade subtype, then the slot
            // index as one byte.
            CG_CmdPacket packet = net.BeginWrite();

            if (packet != null)
            {
                packet.WriteShort((short)ECmdType.CMD_C_CHAT);
                packet.WriteByte((sbyte)ESubChatType.ESCT_UPJUNXIAN);
                packet.WriteByte(iIndex);
                if (true == net.Send(packet))
                {
                    // A wait state starts after a successful send; true only means the request
                    // went out, and no displayed value changes here.
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeUpJunXianSkill);
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// 升级成功返回
    /// </summary>
    /// <param name="iIndex"></param>
    public void UpdateReturn(int iIndex)
    {
        // Only a reply for the slot currently shown refreshes money, details and the gain text; a
        // reply for another slot changes nothing.
        if (Index == iIndex)
        {
            if (null != m_pMoneyInfo)
            {
                m_pMoneyInfo.UpdateMoney();
            }

            UpdateSkillInfo(Index);

            // SetAttrEffect treats the role's current level minus one as the level before the
            // upgrade.
            SetAttrEffect();
        }
    }

    /// <summary>
    /// 更新军衔列表
    /// </summary>
    private void UpdateJunXianList()
    {
        // Rebuilt from scratch: old rows are deleted, one row is cloned from the template for each
        // id 1 to 16, and the UIGrid repositions them. A missing record still gets a row, whose
        // labels keep the template's text.
        CUtil.DeleteAllChildren(m_items);

        for (int i = 1; i <= 16; i++)
        {
            stJunXianInfo pInfo = CGameWorld.GetRoleManager().FindJunXian(i);

            GameObject go = CUtil.AddChild(m_items, m_templateItem);

            IcJunXianItem item = go.GetComponent<IcJunXianItem>();

            if (null != item)
            {
                item.UpdateInfo(pInfo);
            }
        }

        m_items.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// 关闭军衔列表
    /// </summary>
    /// <param name="go"></param>
    private void CloseJunXianList(GameObject go)
    {
        m_junxianList.SetActive(false);
    }
    #endregion


    //*********************************************************
    #region 节点特效

    /// <summary>
    /// 技能属性提升
    /// </summary>
    private void SetAttrEffect()
    {
        // The gain for each attribute is the level-info value at the role's current level minus
        // the one a level below, read from columns 9 and 10.
        m_newDict.Clear();
        this.m_pNowSkill = CGameWorld.GetSkillManager().FindSkill(this.m_pOpenSkillList[this.Index]);
        int iLvl = CGameWorld.MainRole().GetJunXianSkillLvl(this.Index) - 1;

        if (this.m_pNowSkill != null && this.m_pNowSkill.m_pAttrInfo != null)
        {
            int iAttr1Value = this.m_pNowSkill.GetSkillInfo().GetLevelInfo(iLvl + 1, 9) - this.m_pNowSkill.GetSkillInfo().GetLevelInfo(iLvl, 9);
            int iAttr2Value = this.m_pNowSkill.GetSkillInfo().GetLevelInfo(iLvl + 1, 10) - this.m_pNowSkill.GetSkillInfo().GetLevelInfo(iLvl, 10);

            int iAttr = this.m_pNowSkill.m_pAttrInfo.m_iRoleAttr1;
            // When the first attribute is 20 and the second 0x15, both deltas are averaged into
            // one entry under key 20 with integer division, so deltas 10 and 7 give 8. Otherwise
            // each positive attribute id gets its own delta, and equal ids are summed.
            if (iAttr == 20 && this.m_pNowSkill.m_pAttrInfo.m_iRoleAttr2 == 0x15)
            {
                if (this.m_newDict.ContainsKey(iAttr))
                {
                    this.m_newDict[iAttr] += (iAttr1Value + iAttr2Value) / 2;
                }
                else
                {
                    this.m_newDict.Add(iAttr, (iAttr1Value + iAttr2Value) / 2);
                }
            }
            else
            {
                if (iAttr > 0)
                {
                    if (this.m_newDict.ContainsKey(iAttr))
                    {
                        this.m_newDict[iAttr] += iAttr1Value;
                    }
                    else
                    {
                        this.m_newDict.Add(iAttr, iAttr1Value);
                    }
                }
                iAttr = this.m_pNowSkill.m_pAttrInfo.m_iRoleAttr2;
                if (iAttr > 0)
                {
                    if (this.m_newDict.ContainsKey(iAttr))
                    {
                        this.m_newDict[iAttr] += iAttr2Value;
                    }
                    else
                    {
                        this.m_newDict.Add(iAttr, iAttr2Value);
                    }
                }
            }
        }

        // Each entry becomes a green "name: +value" line, shown through the manager's text effect
        // only if one exists.
        List<string> allStr = new List<string>();
        foreach (KeyValuePair<int, int> kvp in m_newDict)
        {
            Color col = Color.green;

            string str = string.Format("{0}: +{1}", CRoleDefine.GetRoleAttrString(kvp.Key), kvp.Value);

            allStr.Add(IcColorDB.GetColorFormatStr(col, str));
        }

        if (IcCommonUIManager.Instance.TextEffectUIManage != null)
        {
            IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(allStr);
        }
    }
    #endregion


    //***********************************************
    #region 军衔和称号按钮切换
    private Color JunXianSpriteCol
    {
        set
        {
            if (m_junxianSpirte != null)
            {
                m_junxianSpirte.color = value;
            }
        }
    }

    private Color ChengHaoSpriteCol
    {
        set
        {
            if (m_chenghaoSprite != null)
            {
                m_chenghaoSprite.color = value;
            }
        }
    }

    /// <summary>
    /// 点击军衔按键
    /// </summary>
    /// <param name="go"></param>
    private void TriggerJunXianButton(GameObject go)
    {
        // Switching back destroys the ChengHao instance and runs a full refresh, so values from
        // before the switch are replaced.
        JunXianSpriteCol = Color.white;

        ChengHaoSpriteCol = Color.gray;

        JunXianObjEnable = true;

        if (m_chenghao != null)
        {
            CUtil.Destroy(m_chenghao);
            m_chenghao = null;
        }
		
		UpdateInfo();
    }

    private bool JunXianObjEnable
    {
        set
        {
            if (m_junXianObj != null)
            {
                m_junXianObj.SetActive(value);
            }
        }
    }

    /// <summary>
    /// 点击称号按键
    /// </summary>
    /// <param name="go"></param>
    private void TriggerChengHaoButton(GameObject go)
    {
        JunXianSpriteCol = Color.gray;

        ChengHaoSpriteCol = Color.white;

        JunXianObjEnable = false;

        // The ChengHao panel is created once per visit to the tab and placed 50 units below this
        // window's origin; repeated clicks reuse it.
        if (null == m_chenghao)
        {
            m_chenghao = CUtil.AddChild(gameObject, m_chengHaoPanel);

            m_chenghao.transform.localPosition = new Vector3(0.0f, -50.0f, 0.0f);
        }
    }
    #endregion
}
