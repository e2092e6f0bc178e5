/*
 * Runs a collapsible main menu. A click on the toggle calls OnTriggerMain, which tweens ten menu
 * buttons between one stacked point and a fanned-out layout (five to the left, five upward), spins
 * a dial, and moves the system and chat buttons. A full-screen cover collider blocks input until
 * the rotate callbacks finish. m_isClick holds the state, where true means collapsed, and it is
 * copied into UIDataManager.ShrinkMenuEnable so that SetInitState can restore it on Start. Each
 * button handler closes the current map window and opens a named panel, some only after a level
 * check. The make submenu and the strength panel share the IsMakeClick flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IcShrinkMenu : MonoBehaviour
{
    #region 缩小主菜单
    // 开关按钮
    public GameObject cover = null;
    /// <summary>
    /// Indices into m_buttons. Indices 0–4 fan out to the left and 5–9 fan upward, and the code
    /// splits them with the literal test i &lt; 5.
    /// </summary>
    private const int ROLE_BUTTON_NUM = 0; //武将
    private const int BACK_BUTTON_NUM = 1; //背包
    private const int MAKE_BUTTON_NUM = 2; //制作
    private const int PREPARE_BUTTON_NUM = 3; //编队
    private const int SHOP_BUTTON_NUM = 4; //商店
    private const int BEIYONG_BUTTON_NUM = 5; //备用
    private const int CHOUJIANG_BUTTON_NUM = 6; //抽奖
    private const int ACTIVE_BUTTON_NUM = 7; //活动
    private const int SOCIALITY_BUTTON_NUM = 8; //交友
    private const int GUIDE_BUTTON_NUM = 9; //指引
    private const int MAX_BUTTON_NUM = 10;
    // 按钮数组
    [SerializeField]
    private GameObject[] m_buttons = new GameObject[MAX_BUTTON_NUM];
    /// <summary>
    /// The menu's own local position, read once in Start. Both layouts are computed from it:
    /// stacked buttons sit here, and fanned buttons are offset from it.
    /// </summary>
    private Vector3 mainPosition;
    private BoxCollider m_covercollider;
    // 上方特殊按钮位置
    private const int MALL_BUTTON_NUM = 0;
    private const int QIANDAO_BUTTON_NUM = 1;
    private const int AWARD_BUTTON_NUM = 2;
    private const int RANK_BUTTON_NUM = 3;
    private const int ACHIEVEMENT_BUTTON_NUM = 4;
    private const int JINGJI_BUTTON_NUM = 5;
    private const int HUOYUE_BUTTON_NUM = 6;
    private const int LIBAO_BUTTON_NUM = 7;
    private const int MAX_UP_BUTTON_NUM = 8;
    private const int MAKE_TYPE_EQUIP = 0;
    private const int MAX_MAKE_TYPE_NUM = 2;
    [SerializeField]
    private GameObject[] m_upButtons = new GameObject[MAX_UP_BUTTON_NUM];
    /// <summary>
    /// Filled only by AddDictionary, where keys below 5 go to m_leftDict and the rest go to
    /// m_upDict.
    /// </summary>
    private Dictionary<int, GameObject> m_leftDict = new Dictionary<int, GameObject>();
    private Dictionary<int, GameObject> m_upDict = new Dictionary<int, GameObject>();
    [SerializeField]
    private GameObject m_rotateObj = null;
    [SerializeField]
    private GameObject m_systemButton = null;
    /// <summary>
    /// True while the menu is collapsed: the buttons are inactive and the system button is shown.
    /// The rotate completion callbacks flip it, not the click itself.
    /// </summary>
    private bool m_isClick;
    [SerializeField]
    private GameObject m_chatButton = null;
    [SerializeField]
    private Transform m_anchorCenter = null;
    [SerializeField]
    private Transform m_anchorBottomLeft = null;
    /// <summary>
    /// Unused backing field; the IsMakeClick auto-property below is what the make logic reads and
    /// writes.
    /// </summary>
    private bool m_isMakeClick;

    // 移动和旋转的数值
    public float m_intervalTime = 0.1f;
    public int m_intervalXDistance = 100;
    public int m_intervalYDistance = 105;

    // 顶部的一些信息
    private float m_chatButtonSizeX = 178.0f;
    private float m_tempButtonPosX = -415.0f;

    /// <summary>
    /// The order matters. mainPosition and m_covercollider must be set before SetInitState, because
    /// that method calls the rotate completion callbacks, which use the collider and place buttons
    /// relative to mainPosition.
    /// </summary>
    void Start()
    {
        mainPosition = transform.localPosition;
        m_covercollider = cover.GetComponent<BoxCollider>();

        InitButtonDelegate();
        InitMakeButtons();

        SetInitState();
    }

    /// <summary>
    /// Handlers are bound only when IsNUll finds every required reference, so one empty slot leaves
    /// all menu buttons unbound. The system button is checked on its own and is bound either way.
    /// </summary>
    private void InitButtonDelegate()
    {
        if (!IsNUll())
        {
            UIEventListener.Get(m_buttons[0]).onClick = OnTriggerRoleButton;
            UIEventListener.Get(m_buttons[BACK_BUTTON_NUM]).onClick = OnTriggerBackButton;
            UIEventListener.Get(m_buttons[PREPARE_BUTTON_NUM]).onClick = OnTriggerFightButton;
            UIEventListener.Get(m_buttons[MAKE_BUTTON_NUM]).onClick = OnTriggerForgingButton;

            UIEventListener.Get(m_buttons[SHOP_BUTTON_NUM]).onClick = OnTriggerShopButton;
            UIEventListener.Get(m_buttons[CHOUJIANG_BUTTON_NUM]).onClick = OnTriggerChouJiangButton;
            UIEventListener.Get(m_buttons[GUIDE_BUTTON_NUM]).onClick = OnTriggerGuildButton;
            // The BEIYONG slot opens the arena handler.
            UIEventListener.Get(m_buttons[BEIYONG_BUTTON_NUM]).onClick = OnTriggerJingJiButton;
            UIEventListener.Get(m_buttons[SOCIALITY_BUTTON_NUM]).onClick = OnTriggerSocialityButton;
            UIEventListener.Get(m_buttons[ACTIVE_BUTTON_NUM]).onClick = OnTriggerActivityButton;

            UIEventListener.Get(m_upButtons[RANK_BUTTON_NUM]).onClick = OnTriggerRankButton;
            UIEventListener.Get(m_upButtons[QIANDAO_BUTTON_NUM]).onClick = OnTriggerQianDaoButton;
            UIEventListener.Get(m_upButtons[ACHIEVEMENT_BUTTON_NUM]).onClick = OnTriggerAchievementButton;
            UIEventListener.Get(m_upButtons[HUOYUE_BUTTON_NUM]).onClick = OnTriggerHuoYueButton;
            UIEventListener.Get(m_upButtons[LIBAO_BUTTON_NUM]).onClick = OnTriggerLiBaoButton;

            UIEventListener.Get(m_chatButton).onClick = OnTriggerChatButton;
        }

        if (m_systemButton != null)
        {
            UIEventListener.Get(m_systemButton).onClick = OnTriggerSystemButton;
        }
    }

    /// <summary>
    /// Each call reads at most one digit key, because of the else-if chain. The key does not always
    /// match the index: Alpha2 adds PREPARE (3), Alpha3 adds MAKE (2), Alpha4 adds GUIDE (9) and
    /// Alpha6 adds SOCIALITY (8).
    /// </summary>
    private void InitButtonCount()
    {
        if (Input.GetKeyDown(KeyCode.Alpha0))
        {
            AddDictionary(0, m_buttons[ROLE_BUTTON_NUM]);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            AddDictionary(1, m_buttons[BACK_BUTTON_NUM]);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            AddDictionary(3, m_buttons[PREPARE_BUTTON_NUM]);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            AddDictionary(2, m_buttons[MAKE_BUTTON_NUM]);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            AddDictionary(9, m_buttons[GUIDE_BUTTON_NUM]);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            AddDictionary(5, m_buttons[BEIYONG_BUTTON_NUM]);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            AddDictionary(8, m_buttons[SOCIALITY_BUTTON_NUM]);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha7))
        {
            AddDictionary(7, m_buttons[ACTIVE_BUTTON_NUM]);
        }
       
    }

    /// <summary>
    /// Routes by key: 0–4 go to the left dictionary and 5 or more to the upper one. A key that is
    /// already present is ignored, so adding it twice keeps the first GameObject.
    /// </summary>
    private void AddDictionary(int i, GameObject go)
    {
        if (i < 5)
        {
            if (!m_leftDict.ContainsKey(i))
            {
                m_leftDict.Add(i, go);
            }
        }
        else
        {
            if (!m_upDict.ContainsKey(i))
            {
                m_upDict.Add(i, go);
            }
        }
    }

    /// <summary>
    /// Returns true if any required reference is missing. The first loop stops at MAX_BUTTON_NUM -
    /// 1, so it checks m_buttons indices 0–8. It then checks all eight up buttons, the chat button
    /// and the rotate dial. m_systemButton and the anchors are not checked here.
    /// </summary>
    private bool IsNUll()
    {
        for (int i = 0; i < MAX_BUTTON_NUM - 1; i++)
        {
            if (m_buttons[i] == null)
            {
                return true;
            }
        }

        for (int i = 0; i < MAX_UP_BUTTON_NUM; i++)
        {
            if (m_upButtons[i] == null)
            {
                return true;
            }
        }

        if (m_chatButton == null || m_rotateObj == null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Pattern shared by the panel handlers: SetWindow(GetMapType(), false) closes the current map
    /// window first, then ShowWindow opens the target panel.
    /// </summary>
    private void OnTriggerRoleButton(GameObject go)
    {
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("zhaohuanpanel", EWindowOpenType.EWT_None, false);
        // Only this handler also requires IsInNewGuild before calling HandleGuild. The other
        // guide-aware handlers call it whenever the guide instance exists.
        if (IcNewGuideManagerUI.Instance != null && IcNewGuideManagerUI.Instance.IsInNewGuild)
        {
            IcNewGuideManagerUI.Instance.HandleGuild();
        }
    }

    private void OnTriggerBackButton(GameObject go)
    {
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("equippanel", EWindowOpenType.EWT_None, false);
        if (IcNewGuideManagerUI.Instance != null)
        {
            IcNewGuideManagerUI.Instance.HandleGuild();
        }
    }

    private void OnTriggerFightButton(GameObject go)
    {
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("zhenpanel", EWindowOpenType.EWT_None, false);
        if (IcNewGuideManagerUI.Instance != null)
        {
            IcNewGuideManagerUI.Instance.HandleGuild();
        }
    }

    /// <summary>
    /// If the main role's level is below the EMD_RoleZhuHun limit, this opens makenewpanel, first
    /// preselecting a formation role when one can be strengthened. At or above the limit it toggles
    /// the strength panel instead.
    /// </summary>
    private void OnTriggerForgingButton(GameObject go)
    {
        int lvlLimit = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_RoleZhuHun);

        if (CGameWorld.MainRole().GetLevel() < lvlLimit)
        {
            IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
            IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
            IcRole pRole = null;
            if (IsCanStrength(out pRole))
            {
                CGameWorld.GetUIDataManager().SelectRole = pRole;
            }
            IcCommonUIManager.Instance.ShowWindow("makenewpanel", EWindowOpenType.EWT_None, false);
            if (IcNewGuideManagerUI.Instance != null)
            {
                IcNewGuideManagerUI.Instance.HandleGuild();
            }
        }
        else
        {
            TriggerStrengthButton();
        }
    }

    /// <summary>
    /// Below the guild level limit, this only pushes a formatted message with the limit. Otherwise
    /// m_iGuildId below 1 opens guildpanel, and any other id opens myguildpanel.
    /// </summary>
    private void OnTriggerGuildButton(GameObject go)
    {
        int lvlLimit = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_GongHui);

        if (CGameWorld.MainRole().GetLevel() < lvlLimit)
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("Open_GongHui_Level"), lvlLimit));
            return;
        }

        if (CGameWorld.MainRole().m_iGuildId < 1)
        {                                                  
            IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
            IcCommonUIManager.Instance.ShowWindow("guildpanel", EWindowOpenType.EWT_None, false);
        }
        else
        {
            IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
            IcCommonUIManager.Instance.ShowWindow("myguildpanel", EWindowOpenType.EWT_None, false);
        }
    }

    private void OnTriggerSystemButton(GameObject go)
    {
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("systempanel", EWindowOpenType.EWT_None, false);
    }

    private void OnTriggerJingJiButton(GameObject go)
    {
        int lvlLimit = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_JinjiChang);

        if (CGameWorld.MainRole().GetLevel() < lvlLimit)
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("Open_JinJiChang_Level"), lvlLimit));
            return;
        }
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("arenapanel", EWindowOpenType.EWT_None, false);
    }

    private void OnTriggerSocialityButton(GameObject go)
    {
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("socialitypanel", EWindowOpenType.EWT_None, false);
    }

    private void OnTriggerQianDaoButton(GameObject go)
    {
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("libaopanel", EWindowOpenType.EWT_None, false);
        // The coroutine runs on the global coroutine manager, not on this component, and it starts
        // right after libaopanel is asked to open.
        CGameWorld.GetCoroutineManager().StartCoroutine(IcCommonUIManager.Instance.LiBaoCoroutine());
    }

    private void OnTriggerChatButton(GameObject go)
    {
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("citychat", EWindowOpenType.EWT_None, false);
    }

    private void OnTriggerRankButton(GameObject go)
    {
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("rankingpanel", EWindowOpenType.EWT_None, false);
    }

    private void OnTriggerActivityButton(GameObject go)
    {
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None, false);
    }

    // 商店
    private void OnTriggerShopButton(GameObject go)
    {
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("shoppanel", EWindowOpenType.EWT_None, false);
    }

    private void OnTriggerAchievementButton(GameObject go)
    {
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("achievementpanel", EWindowOpenType.EWT_None, false);
    }

    private void OnTriggerChouJiangButton(GameObject go)
    {
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("lotterypanel", EWindowOpenType.EWT_None, false);
        if (IcNewGuideManagerUI.Instance != null)
        {
            IcNewGuideManagerUI.Instance.HandleGuild();
        }
    }

    private void OnTriggerHuoYueButton(GameObject go)
    { 
        int lvlLimit = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HuoYue);

        if (CGameWorld.MainRole().GetLevel() < lvlLimit)
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("Open_HuoYue_Level"), lvlLimit));
            return;
        }
        // gotoTarget is set before ShowWindow so the value is already in place when libaopanel
        // opens. The QianDao and LiBao handlers open the same panel without setting it.
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_HuoYue;
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("libaopanel", EWindowOpenType.EWT_None, false);   
    }

    private void OnTriggerLiBaoButton(GameObject go)
    {
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("libaopanel", EWindowOpenType.EWT_None, false);
    }

    /// <summary>
    /// Read-only view of m_isClick; the make and strength handlers use it to do nothing while the
    /// menu is collapsed.
    /// </summary>
    public bool IsClick
    {
        get
        {
            return m_isClick;
        }
    }
    #endregion
    #region 主菜单主体

    // 主菜单点击事件接口
    private void OnTriggerMain()
    {
        // Nothing moves when a reference is missing. The chat button is also repositioned before
        // the branch, while m_isClick still holds the old state.
        if (IsNUll())
        {
            return;
        }

        UpdateChatButtonPos();

        // Collapsed state, so expand. Left button i goes to x = main.x - (5 - i) * 100, so i = 0
        // lands at -500 and i = 4 at -100. Upper button i goes to y = main.y + (10 - i) * 105, so
        // i = 5 lands at +525 and i = 9 at +105. Each time equals its distance divided by speed.
        if (m_isClick)
        {
            // 左收
            for (int i = 0; i < MAX_BUTTON_NUM; ++i)
            {
                if (i < 5)
                {
                    iTween.MoveTo(m_buttons[i], iTween.Hash(
                    "x", mainPosition.x - Math.Abs(5 - i) * m_intervalXDistance,
                    "time", Math.Abs(5 - i) * m_intervalTime,
                    "islocal", true, "easetype", iTween.EaseType.linear));
                }
                else
                {
                    iTween.MoveTo(m_buttons[i], iTween.Hash(
                    "y", mainPosition.y + Mathf.Abs(MAX_BUTTON_NUM - i) * m_intervalYDistance,
                    "time", Mathf.Abs(MAX_BUTTON_NUM - i) * m_intervalTime,
                    "islocal", true, "easetype", iTween.EaseType.linear));
                }
            }
            // 转盘
            iTween.RotateTo(m_rotateObj, iTween.Hash("z", 180.0f, "islocal", true, "time", 5 * m_intervalTime,
                "onstart", "OnStartTrueRotate", "onstarttarget", gameObject,
                "oncomplete", "OnCompleteTrueRotate", "oncompletetarget", gameObject, "delay", m_intervalTime));

            if (m_systemButton != null)
            {
                // The system button moves back down to mainPosition.y and is hidden by
                // OnStartTrueRotate.
                iTween.MoveTo(m_systemButton, iTween.Hash(
                "y", mainPosition.y, "time", 5 * m_intervalTime,
                "islocal", true, "easetype", iTween.EaseType.linear));
            }
        }
        else
        {
            // Setting IsMakeClick to true before TriggerStrengthButton makes that call hide the
            // strength parent and then reset IsMakeClick to false.
            IsMakeClick = true;
            TriggerStrengthButton();
            // 右展
            for (int i = 0; i < MAX_BUTTON_NUM; ++i)
            {
                if (i < 5)
                {
                    // Collapse timing: the delay is i * 0.1 and the duration (5 - i) * 0.1, so
                    // every left button ends at 0.5 s. For example, i = 0 runs 0–0.5 s and i = 4
                    // runs 0.4–0.5 s.
                    iTween.MoveTo(m_buttons[i], iTween.Hash(
                    "x", mainPosition.x,
                    "time", Math.Abs(5 - i) * m_intervalTime,
                    "delay", i * m_intervalTime,
                    "islocal", true, "easetype", iTween.EaseType.linear));
                }
                else
                {
                    // Same idea upward: the delay is (i - 5) * 0.1 and the duration (10 - i) *
                    // 0.1, so i = 5 runs 0–0.5 s and i = 9 runs 0.4–0.5 s. All of them arrive
                    // together with the 0.5 s dial rotation.
                    iTween.MoveTo(m_buttons[i], iTween.Hash(
                    "y", mainPosition.y,
                    "time", Mathf.Abs(MAX_BUTTON_NUM - i) * m_intervalTime,
                    "delay", Mathf.Abs(i - 5) * m_intervalTime,
                    "islocal", true, "easetype", iTween.EaseType.linear));
                }
            }

            // 转盘
            iTween.RotateTo(m_rotateObj, iTween.Hash("z", 0.0f, "islocal", true, "time", 5 * m_intervalTime,
                "onstart", "OnStartFalseRotate", "onstarttarget", gameObject,
                "oncomplete", "OnCompleteFalseRotate", "oncompletetarget", gameObject));

            if (m_systemButton != null)
            {
                // Raises the system button to y = m_intervalYDistance, a height SetInitState
                // reproduces for the collapsed layout.
                iTween.MoveTo(m_systemButton, iTween.Hash(
                "y", m_intervalYDistance, "time", 5 * m_intervalTime,
                "islocal", true, "easetype", iTween.EaseType.linear));
            }
        }
    }

    //缩小菜单开始打开时
    private void OnStartTrueRotate()
    {
        // 开启，关闭全屏屏蔽
        m_covercollider.enabled = true;

        // The buttons are activated when the delayed dial rotation starts, so they appear while
        // their move tweens are already under way. The system button is hidden at the same moment.
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
            m_buttons[i].SetActive(true);
        }
        if (m_systemButton != null)
        {
            m_systemButton.SetActive(false);
        }
    }

    //缩小菜单打开完成后
    private void OnCompleteTrueRotate()
    {
        // The menu is now expanded. The make button's position and collider are captured here, so
        // the make submenu depends on this callback having run at least once.
        m_isClick = false;
        IsMakeClick = m_isClick;
        MakePosition = m_buttons[2].transform.localPosition;
        MakeCollider = m_buttons[2].GetComponent<BoxCollider>();

        if (CGameWorld.GetUIDataManager() != null)
        {
            CGameWorld.GetUIDataManager().ShrinkMenuEnable = m_isClick;
        }
        // 校正一下旋转角度
        m_rotateObj.transform.localEulerAngles = new Vector3(0f, 0f, 180.0f);
        // 关闭全屏屏蔽
        m_covercollider.enabled = false;
        if (IcCommonUIManager.Instance.CityHandUIManage != null)
        {
            IcCommonUIManager.Instance.CityHandUIManage.SetOperateTip();
        }
    }

    //缩小菜单缩回时
    private void OnStartFalseRotate()
    {
        // 开启，关闭全屏屏蔽
        m_covercollider.enabled = true;
    }

    //缩小菜单缩回时完成后
    private void OnCompleteFalseRotate()
    {
        m_isClick = true;
        IsMakeClick = m_isClick;
        if (CGameWorld.GetUIDataManager() != null)
        {
            CGameWorld.GetUIDataManager().ShrinkMenuEnable = m_isClick;
        }
        // 校正一下旋转角度
        m_rotateObj.transform.localEulerAngles = new Vector3(0f, 0f, 0f);

        // Buttons are hidden only after the collapse tween finishes, so they stay visible while
        // they slide in.
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
            m_buttons[i].SetActive(false);
        }
        if (m_systemButton != null)
        {
            m_systemButton.SetActive(true);
        }
        // 关闭全屏屏蔽
        m_covercollider.enabled = false;
        if (IcCommonUIManager.Instance.CityHandUIManage != null)
        {
            IcCommonUIManager.Instance.CityHandUIManage.SetOperateTip();
        }
    }

    /// <summary>
    /// Returns Vector3.zero when there is no chat button, and a set is ignored in that case.
    /// </summary>
    private Vector3 ChatButtonPos
    {
        get
        {
            if (m_chatButton != null)
            {
                return m_chatButton.transform.localPosition;
            }
            return Vector3.zero;
        }
        set
        {
            if (m_chatButton != null)
            {
                m_chatButton.transform.localPosition = value;
            }
        }
    }

    /// <summary>
    /// Runs before the state flips. When collapsed (about to expand), the chat button is reparented
    /// to the bottom-left anchor and tweened to x = 178 over 0.4 s. When expanded, it goes back to
    /// the centre anchor at the origin, but only if that anchor exists.
    /// </summary>
    private void UpdateChatButtonPos()
    {
        if (IsNUll())
        {
            return;
        }

        if (m_isClick)
        {
            m_chatButton.transform.parent = m_anchorBottomLeft;
            float i = m_chatButtonSizeX;
            TweenPosition.Begin(m_chatButton, 0.4f, new Vector3(m_chatButtonSizeX, 0.0f, 0.0f));
        }
        else
        {
            if (m_anchorCenter != null)
            {
                m_chatButton.transform.parent = m_anchorCenter;
                TweenPosition.Begin(m_chatButton, 0.4f, Vector3.zero);
            }
        }
    }

    // 开启缩小按钮点击
    private void OnClick()
    {
        OnTriggerMain();
    }

    // 初始化主菜单状态
    private void SetInitState()
    {
        // Restores the stored state with no tweens, placing every object directly where the
        // matching animation would leave it. Without UIDataManager, m_isClick keeps its default of
        // false, which means the expanded layout.
        if (IsNUll())
        {
            return;
        }

        if (CGameWorld.GetUIDataManager() != null)
        {
            m_isClick = CGameWorld.GetUIDataManager().ShrinkMenuEnable;
            IsMakeClick = m_isClick;
        }

        // Collapsed: buttons are stacked on mainPosition, the system button sits at height 105 and
        // the chat button is centred. OnCompleteFalseRotate then sets the flags and the
        // visibility.
        if (m_isClick)
        {
            for (int i = 0; i < MAX_BUTTON_NUM; ++i)
            {
                if (i < 5)
                {
                    m_buttons[i].transform.localPosition = mainPosition;
                }
                else
                {
                    m_buttons[i].transform.localPosition = mainPosition;
                }
            }
            if (m_systemButton != null)
                m_systemButton.transform.localPosition =
                    new Vector3(mainPosition.x, m_intervalYDistance, mainPosition.z);

            if (m_anchorCenter != null)
            {
                m_chatButton.transform.parent = m_anchorCenter;
                m_chatButton.transform.localPosition = Vector3.zero;
            }

            OnCompleteFalseRotate();
        }
        else
        {
            // OnCompleteTrueRotate runs before the buttons are placed, so the MakePosition it
            // records is stale. That is why it is read again at the end of this branch.
            OnCompleteTrueRotate();
            for (int i = 0; i < MAX_BUTTON_NUM; ++i)
            {
                m_buttons[i].SetActive(true);
            }
            if (m_systemButton != null)
            {
                m_systemButton.SetActive(false);
            }
            for (int i = 0; i < MAX_BUTTON_NUM; ++i)
            {
                if (i < 5)
                {
                    m_buttons[i].transform.localPosition =
                        new Vector3(mainPosition.x - Math.Abs(5 - i) * m_intervalXDistance, mainPosition.y, mainPosition.z);
                }
                else
                {
                    m_buttons[i].transform.localPosition =
                        new Vector3(mainPosition.x, mainPosition.y + Mathf.Abs(MAX_BUTTON_NUM - i) * m_intervalYDistance, mainPosition.z);
                }
            }
            if (m_systemButton != null)
                m_systemButton.transform.localPosition =
                    new Vector3(mainPosition.x, mainPosition.y, mainPosition.z);

            m_chatButton.transform.parent = m_anchorBottomLeft;
            float sizeX = m_chatButtonSizeX;
            m_chatButton.transform.localPosition = new Vector3(m_chatButtonSizeX, 0.0f, 0.0f);
            MakePosition = m_buttons[2].transform.localPosition;
            MakeCollider = m_buttons[2].GetComponent<BoxCollider>();
        }
    }
    #endregion

    #region 制作二级菜单
    [SerializeField]
    private GameObject[] m_makeButtons = new GameObject[(int)ENUM_MAKE_TYPE.EMT_MAX];
    // 点击制作
    private void OnTriggerMakeButton()
    {
        // Does nothing while the menu is collapsed. The make collider is disabled until
        // MakeClickCor ends, so a second click cannot start overlapping tweens.
        if (IsClick) return;
        MakeCollider.enabled = false;
        if (!IsMakeClick)
        {
            for (int i = 0; i < (int)ENUM_MAKE_TYPE.EMT_MAX; ++i)
            {
                m_makeButtons[i].SetActive(true);
                // Opening: sub-button i is shown and raised to MakePosition.y + (i + 1) * 105, so
                // EQUIP ends at +105 after 0.1 s and PEIYANG at +210 after 0.2 s.
                iTween.MoveTo(m_makeButtons[i], iTween.Hash(
                "y", MakePosition.y + (i + 1) * m_intervalYDistance,
                "time", (i + 1) * m_intervalTime,
                "islocal", true, "easetype", iTween.EaseType.linear));
            }
        }
        else
        {
            for (int i = 0; i < (int)ENUM_MAKE_TYPE.EMT_MAX; ++i)
            {
                iTween.MoveTo(m_makeButtons[i], iTween.Hash(
                "y", MakePosition.y,
                "time", (i + 1) * m_intervalTime,
                "islocal", true, "easetype", iTween.EaseType.linear));
            }
        }
        // IsMakeClick is flipped only in the coroutine, after the tweens, not here.
        StartCoroutine(MakeClickCor());
    }

    System.Collections.IEnumerator MakeClickCor()
    {
        // Waits 2 * m_intervalTime, which equals the longest sub-button tween when there are two
        // entries. If EMT_MAX grows, this wait ends before the last tween finishes.
        yield return new WaitForSeconds(2 * m_intervalTime);
        IsMakeClick = !IsMakeClick;
        MakeCollider.enabled = true;
        // Closing is complete, so the sub-buttons are deactivated after they have slid back.
        if (!IsMakeClick)
        {
            for (int i = 0; i < (int)ENUM_MAKE_TYPE.EMT_MAX; ++i)
            {
                m_makeButtons[i].SetActive(false);
            }
        }
    }

    private void InitMakeButtons()
    {
        for (int i = 0; i < (int)ENUM_MAKE_TYPE.EMT_MAX; ++i)
        {
            if (m_makeButtons[i] != null)
            {
                // The index i is stored with the listener and passed back to TriggerMakeButton,
                // which maps it to ENUM_MAKE_TYPE. The subscription uses +=, so OnDestroy must
                // remove it with the same index.
                UIEventListener.Get(m_makeButtons[i], i).onClickIndex += TriggerMakeButton;
            }
        }
    }

    private void OnDestroy()
    {
        for (int i = 0; i < (int)ENUM_MAKE_TYPE.EMT_MAX; ++i)
        {
            if (m_makeButtons[i] != null)
            {
                UIEventListener.Get(m_makeButtons[i], i).onClickIndex -= TriggerMakeButton;
            }
        }
    }

    /// <summary>
    /// EMT_MAX is the count of real entries and sizes m_makeButtons and the loops.
    /// </summary>
    private enum ENUM_MAKE_TYPE : int
    {
        EMT_EQUIP = 0,
        EMT_PEIYANG,
        EMT_MAX,
    }

    /// <summary>
    /// Index 0 opens makenewpanel, preselecting a role as the forging handler does, and index 1
    /// opens peiyangpanel. Any other index does nothing.
    /// </summary>
    private void TriggerMakeButton(GameObject go, int index)
    {
        ENUM_MAKE_TYPE type = (ENUM_MAKE_TYPE)index;
        switch (type)
        {
            case ENUM_MAKE_TYPE.EMT_EQUIP:
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                IcRole pRole = null;
                if (IsCanStrength(out pRole))
                {
                    CGameWorld.GetUIDataManager().SelectRole = pRole;
                }
                IcCommonUIManager.Instance.ShowWindow("makenewpanel", EWindowOpenType.EWT_None, false);
                break;

            case ENUM_MAKE_TYPE.EMT_PEIYANG:
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                IcCommonUIManager.Instance.ShowWindow("peiyangpanel", EWindowOpenType.EWT_None, false);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Checks formation slots 0, 1 and 2 in order and returns the first non-null role whose
    /// IsCanStrength is true. If none qualifies, pRole stays null and the result is false.
    /// </summary>
    private bool IsCanStrength(out IcRole pRole)
    {
        pRole = null;
        for (int i = 0; i < 3; ++i)
        {
            IcRole role = CGameWorld.MainRole().GetZhenServant(i);

            if (role != null && role.IsCanStrength())
            {
                pRole = role;
                return true;
            }
        }
        return false;
    }
    #endregion

    #region 制作
    /// <summary>
    /// Captured from m_buttons[2] when the menu is expanded. Before that it is a zero vector and
    /// MakeCollider is null.
    /// </summary>
    private Vector3 MakePosition { get; set; }

    private BoxCollider MakeCollider { get; set; }

    /// <summary>
    /// Shared between the make submenu and TriggerStrengthButton, so toggling one flips the state
    /// the other sees.
    /// </summary>
    private bool IsMakeClick { get; set; }
    #endregion

    [SerializeField]
    private GameObject m_strengthFortyLvlParent = null;
    #region 锻造
    // 40级锻造大师
    private void TriggerStrengthButton()
    {
        // Does nothing while collapsed. Otherwise the strength parent's active state is set to the
        // inverse of the flag, and then the flag flips, so calls alternate between show and hide.
        if (IsClick) return;
        if (m_strengthFortyLvlParent != null)
        {
            m_strengthFortyLvlParent.SetActive(!IsMakeClick);
        }
        IsMakeClick = !IsMakeClick;
    }

    #endregion
}
