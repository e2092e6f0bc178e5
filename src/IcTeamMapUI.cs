/*
 * Shows the details of one team boss map: its name, remaining daily count, star rating, gold and
 * experience rewards, and up to four award items. It also offers create-team and quick-match
 * buttons. InitMap stores the map id, makes the panel active and loads the map setting, which
 * UpdateCurrentMapInfo writes into the labels and award slots. The two team buttons check the
 * player's level and remaining count against that setting before passing the request to the team
 * panel. OnSelectedSlot opens an item or prop detail popup for a clicked award.
 */
using UnityEngine;

public class IcTeamMapUI : MonoBehaviour
{
    #region 静态字段
    /// <summary>
    /// Horizontal spacing, in local units, between neighbouring award slots.
    /// </summary>
    const int DISTANCE_X = 120;
    const string FULL_STAR = "icon_001";
    const string EMPTY_STAR = "icon_002";
    #endregion

    #region 序列化字段
    //技能地图
    [SerializeField]
    private UILabel m_mapName;
    [SerializeField]
    private UILabel m_mapLeftNum;
    [SerializeField]
    private UILabel m_mapTime;
    [SerializeField]
    private UILabel m_mapGold;
    [SerializeField]
    private UILabel m_mapExp;

    #endregion

    #region Field
    /// <summary>
    /// Stays null until InitMap finds a setting, and both team buttons do nothing while it is null.
    /// </summary>
    IcMapSetting m_mapSetting;
    int m_id;

    #endregion

    #region Proerty
    private string MapName
    {
        set
        {
            if (m_mapName != null)
            {
                m_mapName.text = value;
            }
        }
    }
    private string MapLeftNum
    {
        set
        {
            if (m_mapLeftNum != null)
            {
                m_mapLeftNum.text = value;
            }
        }
    }
    private string MapTime
    {
        set
        {
            if (m_mapTime != null)
            {
                m_mapTime.text = value;
            }
        }
    }
    private string MapGold
    {
        set
        {
            if (m_mapGold != null)
            {
                m_mapGold.text = value;
            }
        }
    }
    private string MapExp
    {
        set
        {
            if (m_mapExp != null)
            {
                m_mapExp.text = value;
            }
        }
    }
    #endregion

    #region 序列化字段
    //奖励的展示
    [SerializeField]
    private GameObject m_slotParent;
    [SerializeField]
    private GameObject m_slotPrefab;

    [SerializeField]
    private GameObject m_createTeamButton;
    [SerializeField]
    private GameObject m_quickTeamButton;

    [SerializeField]
    private UISprite[] m_mapStars = new UISprite[3];

    [SerializeField]
    private IcTeamPanelManage m_teamPanel;

    [SerializeField]
    private GameObject m_infoChild;
    [SerializeField]
    private GameObject m_propChild;


    private CIsItem[] m_mapItems = new CIsItem[4];
    #endregion

    #region 方法
    void Start()
    {
        InitButtons();
    }

    /// <summary>
    /// Activates the object if it was hidden, then reloads the map setting for the stored id.
    /// </summary>
    private void Init()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        InitCurrentMap();
    }

    public void InitMap(int mapId)
    {
        m_id = mapId;
        Init();
    }

    private void InitCurrentMap()
    {
        // When no setting exists for the id, the labels keep the previous map's contents, but
        // m_mapSetting becomes null.
        m_mapSetting = CGameWorld.GetSceneManager().GetMapSetting(m_id);
        if (m_mapSetting != null)
        {
            UpdateCurrentMapInfo(m_mapSetting);
        }
    }

    private void UpdateCurrentMapInfo(IcMapSetting mapSetting)
    {
        MapName = mapSetting.name;
        // This is the same count the team buttons require to be at least 1. A positive value is
        // shown in green; zero or less is shown in red.
        int doEven = CGameWorld.MainRole().GetDoEven(9, 6);
        string str = doEven > 0 ? IcColorDB.GetColorFormatStr(Color.green, doEven.ToString()) : IcColorDB.GetColorFormatStr(Color.red, doEven.ToString());
        MapLeftNum = string.Format(Language.Get("FormatDaySurplus"), str);        //<----- 组队排行榜剩余次数
        int star = CGameWorld.MainRole().GetGuanStar((short)mapSetting.id);
        SetStar(star);
        MapGold = string.Format(CItemDefine.GetAwardTypeString(EAwardType.eAward_Money), mapSetting.m_awardMoney);
        MapExp = string.Format(CItemDefine.GetAwardTypeString(EAwardType.eAward_Exp), mapSetting.m_awardExp);
        // Without a slot parent or prefab, the text fields are still filled but the award row is
        // left as it was.
        if (m_slotParent == null || m_slotPrefab == null)
        {
            return;
        }
        //记录道具
        CUtil.DeleteAllChildren(m_slotParent);

        // The first loop counts how many of the four award ids resolve to an item. The second loop
        // walks all four ids and places each resolved item in the next slot position.
        int count = 0;
        for (int i = 0; i < 4; i++)
        {
            if (CGameWorld.GetItemManager().Search(mapSetting.m_awardItemId[i]) == null)
            {
                continue;
            }
            count++;
        }

        int index = 0;
        for (int i = 0; i < 4; ++i)
        {
            int itemId = mapSetting.m_awardItemId[i];//副本展示
            CIsItem item = CGameWorld.GetItemManager().Search(itemId);
            if (item == null)
            {
                continue;
            }

            GameObject obj = CUtil.AddChild(m_slotParent, m_slotPrefab);

            // Slots are centred on zero. With 3 items (odd) the offsets are (index - 1) * 120,
            // giving -120, 0, 120. With 2 items (even) a half step is added: (index - 1) * 120 +
            // 60 gives -60, 60, and 4 items give -180, -60, 60, 180. The count from the first loop
            // is needed here because the centre depends on the total.
            if (count % 2 != 0)
            {
                obj.transform.localPosition = new Vector3((index - (count / 2)) * DISTANCE_X, 0, 0);
            }
            else
            {
                obj.transform.localPosition = new Vector3((index - (count / 2)) * DISTANCE_X + (DISTANCE_X / 2), 0, 0);
            }
            // index counts only placed items, so skipped ids leave no gaps.
            index++;
            IcSlot slot = obj.GetComponent<IcSlot>();
            slot.ServedObj = item;
        }
    }

    /// <summary>
    /// Fills the first num stars and empties the rest. For example, num 2 gives full, full, empty;
    /// num 0 or less gives all empty; num 3 or more gives all full. Only the first three array
    /// entries are set.
    /// </summary>
    private void SetStar(int num)
    {
        for (int i = 0; i < 3; i++)
        {
            if (m_mapStars[i] != null)
            {
                if (i < num)
                {
                    m_mapStars[i].spriteName = FULL_STAR;
                }
                else
                {
                    m_mapStars[i].spriteName = EMPTY_STAR;
                }
            }
        }
    }

    private void InitButtons()
    {
        // If either button is missing, neither handler is attached.
        if (m_createTeamButton == null || m_quickTeamButton == null)
        {
            return;
        }
        UIEventListener.Get(m_createTeamButton).onClick = TriggerCreateTeamButton;
        UIEventListener.Get(m_quickTeamButton).onClick = TriggerQuickTeamButton;
    }

    /// <summary>
    /// Checks in order that the map is loaded, the player level is at least intoLvl and the
    /// remaining count is at least 1. Only then is the team panel asked to create a team (quick
    /// flag false).
    /// </summary>
    private void TriggerCreateTeamButton(GameObject go)
    {
        if (m_mapSetting == null)
        {
            return;
        }
        if (CGameWorld.MainRole().GetLevel() < m_mapSetting.intoLvl)
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("FormatMapOpenLvl"), m_mapSetting.name, m_mapSetting.intoLvl));
            return;
        }

        if (CGameWorld.MainRole().GetDoEven(9, 6) < 1)//次数不足
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_DayNoNum);//作为客户端消息
            return;
        }

        if (m_teamPanel != null)
        {
            m_teamPanel.SetCurrentTeam(false);
        }
    }

    /// <summary>
    /// Runs the same checks as the create button, but asks the team panel for quick matching.
    /// </summary>
    private void TriggerQuickTeamButton(GameObject go)
    {
        if (m_mapSetting == null)
        {
            return;
        }
        if (CGameWorld.MainRole().GetLevel() < m_mapSetting.intoLvl)
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("FormatMapOpenLvl"), m_mapSetting.name, m_mapSetting.intoLvl));
            return;
        }

        if (CGameWorld.MainRole().GetDoEven(9, 6) < 1)//次数不足
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_DayNoNum);//作为客户端消息
            return;
        }


        if (m_teamPanel != null)
        {
            m_teamPanel.SetCurrentTeam(true);
        }
    }

    /// <summary>
    /// 选中此格子的回调
    /// </summary>
    /// <param name="go">格子对象</param>
    /// <param name="pObj">格子中的对象</param>
    private void OnSelectedSlot(GameObject go, object pObj)
    {
        if (pObj is CIsItem)
        {
            //点击展示物品信息
            CIsItem item = pObj as CIsItem;
            // A debris entry is replaced by the item it points to via m_iVNum0; if that lookup
            // fails, nothing is shown.
            if (item.m_eType == EIsType.EIS_ITEM_DEBRIS)
            {
                item = CGameWorld.GetItemManager().Search(item.m_iVNum0);
            }
            if (item != null)
            {
                // Non-prop types and servant debris open the prop popup; other items open the
                // equipment info popup. Either popup is added as a new child of this object at
                // local z -100.
                if (CItemDefine.IsNoPropType(item.m_eType) || item.m_eType == EIsType.EIS_SEVANT_DEBRIS)
                {
                    if (m_propChild != null)
                    {
                        GameObject go1 = CUtil.AddChild(gameObject, m_propChild);
                        go1.transform.localPosition = new Vector3(0, 0, -100);

                        IcPropItemUI ui = go1.GetComponent<IcPropItemUI>();
                        if (ui != null)
                        {
                            ui.SetInfo(item, 1, EHeiShiType.EHS_HeiShi_YuanZheng, -1, null);
                        }
                    }
                }
                else
                {
                    if (m_infoChild != null)
                    {
                        GameObject go1 = CUtil.AddChild(gameObject, m_infoChild);
                        go1.transform.localPosition = new Vector3(0, 0, -100);

                        IcEquipItemInfoUi ui = go1.GetComponent<IcEquipItemInfoUi>();
                        if (ui != null)
                        {
                            ui.InitItemData(item, true, false, false, false, null);
                        }
                    }
                }
            }
        }
        else if (pObj is CBaseCreature)
        {
            CBaseCreature cbc = pObj as CBaseCreature;
            if (cbc != null)
            {
                // Creatures only get their name pushed as a message.
                IcMessageQueue.PushMessage(cbc.GetName());
            }
        }
    }

    #endregion

}
