/*
 * Runs the NPC talk window. On Start it takes the selected NPC and picks the current task, using
 * slot 3 on map 531 and slot 0 elsewhere. It splits the matching dialog string at ';' into lines
 * and shows the first one. TriggerNextSentence advances through the lines. After the last line it
 * either closes the window or reveals a task panel with rewards and an animated scroll. Every
 * frame Update polls the TaskFinished and TaskStarted flags on IcCommonUIManager, clears them, and
 * either reloads the dialog or closes the window and calls GoToNpc. While alive, the window
 * registers itself as TaskDialogUIManage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IcTaskDialogUi : MonoBehaviour {

    [SerializeField]
    GameObject m_closeButton;

    [SerializeField]
    UISprite m_npcIcon;

    [SerializeField]
    UILabel m_npcName;

    [SerializeField]
    UILabel m_npcDialog;

    [SerializeField]
    IcRichText m_continueTip;

    [SerializeField]
    UILabel m_taskState;

    [SerializeField]
    UISprite m_taskButtonBg;

    [SerializeField]
    UISprite m_dialogContinue;

    [SerializeField]
    GameObject m_taskpanel;

    [SerializeField]
    UILabel m_taskName;

    [SerializeField]
    GameObject m_taskButton;

    [SerializeField]
    GameObject m_awards;
    
    [SerializeField]
    GameObject m_templateSlot;

    [SerializeField]
    GameObject m_downAxis;

    [SerializeField]
    UISprite m_axisBg;

    [SerializeField]
    UISprite m_axisRightBg;

    [SerializeField]
    GameObject m_dataObjs;

    /// <summary>
    /// Index of the next line to show. It starts at 1 because ShowDialogText displays element 0.
    /// </summary>
    int m_index = 1;
    private IcRole m_role;
    /// <summary>
    /// Dialog lines produced by splitting on ';'. Null means there is no dialog.
    /// </summary>
    private string[] m_oSprit;
    private IcTask m_pTask = null;
    /// <summary>
    /// Latch set at the end of the lines. Further advances are ignored until InitRoleInfo clears
    /// it.
    /// </summary>
    private bool m_isLastDialog = false;
    /// <summary>
    /// True when task dialog was chosen. At the end of the lines, this decides between opening the
    /// task panel and closing.
    /// </summary>
    private bool isFromTask = false;
    /// <summary>
    /// Duration in seconds of both the axis drop and the background fill.
    /// </summary>
    private float m_interTime = 1f;

    /// <summary>
    /// InitSelectedRole must run before InitCurrentTask because the task check compares the task
    /// against m_role.
    /// </summary>
    void Start()
    {
        InitCloseButton();
        InitSelectedRole();
        SetFont();
        RoleDialog = string.Empty;
        InitCurrentTask();
        IcCommonUIManager.Instance.TaskDialogUIManage = this;
    }

    private void SetMusic()
    {
        if (m_role != null)
        {
            List<string> musicList = CGameWorld.GetRoleManager().GetNpcMusicById(m_role.GetTypeId());
            if (musicList == null)
            {
                return;
            }
            // Random.Range with int arguments excludes the upper bound, so a list of 3 yields
            // index 0, 1 or 2. A name of "0" or an empty name plays nothing.
            int musicIndex = Random.Range(0, musicList.Count);
            string musicName = musicList[musicIndex];
            if (!string.IsNullOrEmpty(musicName) && musicName != "0")
            {
                m_role.PlayAudio(musicName, 1f, false, eRoleAudio.Talk);
            }
        }
    }

    /// <summary>
    /// Writes to the font object the label references rather than to the label itself, which is why
    /// OnDestroy sets it back to 0.
    /// </summary>
    private int CurrentFont
    {
        set
        {
            if (m_npcDialog != null)
            {
                m_npcDialog.font.verticalSpacing = value;
            }
        }
    }

    private void SetFont()
    {
        CurrentFont = 5;
    }

    void OnDestroy()
    {
        CurrentFont = 0;
        IcCommonUIManager.Instance.TaskDialogUIManage = null;
    }

    void InitCloseButton()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton, -1).onClick = ClosePanel;
        }
    }

    /// <summary>
    /// Ignores its argument, so internal callers pass null. It deletes this window and re-shows the
    /// window for the current map type.
    /// </summary>
    void ClosePanel(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow("taskdialogpanel");
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
    }

    void InitSelectedRole()
    {
        m_role = CGameWorld.GetTaskManager().NowSelectNpc;
        UpdateNpcBaseInfo();
    }

    string NpcIcon
    {
        set
        {
            if (m_npcIcon != null)
            {
                m_npcIcon.spriteName = value;
                m_npcIcon.MakePixelPerfect();
            }
        }
    }

    string NpcName
    {
        set
        {
            if (m_npcName != null)
            {
                m_npcName.text = value;
            }
        }
    }

    string RoleDialog
    {
        set
        {
            if (null != m_npcDialog)
            {
                m_npcDialog.text = value;
            }
        }
    }

    void UpdateNpcBaseInfo()
    {
        if (m_role != null)
        {
            NpcIcon = m_role.IconSprite;
            NpcName = string.Format("{0}:", m_role.GetLastName());
        }
    }

    string ContinueTip
    {
        set
        {
            if (m_continueTip != null)
            {
                m_continueTip.text = value;
            }
        }
    }

    string TaskState
    {
        set
        {
            if (m_taskState != null)
            {
                m_taskState.text = value;
            }
        }
    }

    string TaskButtonBg
    {
        set
        {
            if (m_taskButtonBg != null)
            {
                m_taskButtonBg.spriteName = value;
                m_taskButtonBg.MakePixelPerfect();
            }
        }
    }
    
    void InitCurrentTask()
    {
        ContinueTip = Language.Get("TextClickSreen");
        // On map id 531 the dialog follows task slot 3, and on every other map slot 0.
        if (CGameWorld.GetMap().m_iId == 531)
        {
            m_pTask = CGameWorld.GetTaskManager().m_pNowDoTask[3];
        }
        else
        {
            m_pTask = CGameWorld.GetTaskManager().m_pNowDoTask[0];
        }

        int level = CGameWorld.MainRole().GetLevel();
        // IsCurrentRoleTask returns true only with a non-null task, so m_level is read only when a
        // task exists. The player's level must also reach the task's level.
        if (IsCurrentRoleTask() && level >= m_pTask.m_level)
        {
            isFromTask = true;
            // An accepted task gets the completion dialog and the "finished" state. A task not yet
            // accepted gets the start dialog and the "accept" state.
            if (CGameWorld.GetTaskManager().IsNowTask(m_pTask.m_id))
            {
                m_oSprit = GetDialogText(m_pTask.m_finishedNpcDialog);
                TaskState = Language.Get("Task_Finished");
                TaskButtonBg = "icon_020";
            }
            else
            {
                m_oSprit = GetDialogText(m_pTask.m_startNpcDialog);
                TaskState = Language.Get("Task_Accept");
                TaskButtonBg = "icon_019";
            }
        }
        else
        {
            // Falls back to the NPC's general dialog. A missing dialog becomes one empty line, so
            // the first advance closes the window. With no NPC, m_oSprit is left unchanged.
            isFromTask = false;
            TaskPanelEnable = false;
            if (m_role != null)
            {
                string dialog = CGameWorld.GetRoleManager().GetNpcDialogById(m_role.GetTypeId());
				if (!string.IsNullOrEmpty(dialog))
                {
                    m_oSprit = GetDialogText(dialog);
                }
                else
                {
                    m_oSprit = new string[] { string.Empty };
                }
            }
        }
        ShowDialogText();
    }

    void ShowDialogText()
    {
        m_index = 1;
        if (m_oSprit != null)
        {
            RoleDialog = m_oSprit[0];
            if (m_oSprit.Length > 0)
            {
                DialogContinueEnable = true;
            }
            else
            {
                DialogContinueEnable = false;
            }
        }
    }

    /// <summary>
    /// Splits on ';', so "Hello;Go east" gives two lines. Null or empty input returns null, and the
    /// first advance then closes the window.
    /// </summary>
    string[] GetDialogText(string dialog)
    {
        if (string.IsNullOrEmpty(dialog))
        {
            return null;
        }
        string[] dialogs = dialog.Split(new char[]{';'});
        return dialogs;
    }

    void TriggerNextSentence()
    {
        if (m_isLastDialog)
        {
            return;
        }
        if (m_oSprit != null)
        {
            if (m_index < m_oSprit.Length)
            {
                RoleDialog = m_oSprit[m_index];
                m_index++;
            }
            else
            {
                DialogContinueEnable = false;
                m_isLastDialog = true;
                // Opens the task panel only if the dialog came from a task that still matches this
                // NPC. Otherwise the window closes.
                if (!IsCurrentRoleTask() || !isFromTask)
                {
                    ClosePanel(null);
                }
                else
                {
                    InitTaskInfo();
                }
            }
        }
        else
        {
            ClosePanel(null);
        }
    }

    bool DialogContinueEnable
    {
        set
        {
            if (m_dialogContinue != null)
            {
                m_dialogContinue.enabled = value;
            }
        }
    }

    bool TaskPanelEnable
    {
        set
        {
            if (m_taskpanel != null)
            {
                m_taskpanel.SetActive(value);
            }
        }
    }
    
    /// <summary>
    /// Swaps the tip text, shows the task panel, builds the reward slots and then starts the reveal
    /// animation.
    /// </summary>
    void InitTaskInfo()
    {
        ContinueTip = Language.Get("TextClickTask");
        TaskPanelEnable = true;
        UpdateTaskInfo();
        SetNewTask();
        IcNewGuideManagerUI.Instance.HandleGuild();
    }


    /// <summary>
    /// The NPC must be the task's start or end NPC. For an accepted task it must be the end NPC and
    /// the task must be finished. Otherwise it must be the start NPC. A null task or NPC gives
    /// false.
    /// </summary>
    bool IsCurrentRoleTask()
    {
        if (null != m_pTask && null != m_role)
        {
            if (m_pTask.m_startNpc != m_role.GetTypeId() && m_pTask.m_endNpc != m_role.GetTypeId())
            {
                return false;
            }
            if (CGameWorld.GetTaskManager().IsNowTask(m_pTask.m_id))
            {
                if (m_pTask.m_endNpc != m_role.GetTypeId())
                {
                    return false;
                }
                if (!CGameWorld.GetTaskManager().CheckFinished(m_pTask.m_id))
                {
                    return false;
                }
            }
            else
            {
                if (m_pTask.m_startNpc != m_role.GetTypeId())
                {
                    return false;
                }
            }
            return true;
        }
        return false;
    }


    string TaskName
    {
        set
        {
            if (null != m_taskName)
            {
                m_taskName.text = value;
            }
        }
    }

    void UpdateTaskInfo()
    {
        // Cleared before the null check so that stale reward slots disappear even when there is no
        // task.
        CUtil.DeleteAllChildren(m_awards);
        if (m_pTask == null)
        {
            return;
        }

        TaskName = m_pTask.m_name;
        InitTaskButton();

        int awardCount = m_pTask.GetAwardCount();
        // Centres the slots 100 units apart. For 3 awards, startX is -100 and the slots sit at
        // -100, 0 and 100.
        int startX = -50 * (awardCount - 1);
        List<IcSlot> slots = new List<IcSlot>();
        for (int i = 0; i < awardCount; i++)
        {
            GameObject slotObj = CUtil.AddChild(m_awards, m_templateSlot);
            if (null == slotObj)
            {
                continue;
            }
            slotObj.transform.localPosition = new Vector3(startX + 100 * i, -60f, 0f);
            IcSlot slot = slotObj.GetComponent<IcSlot>();
            if (null == slot)
            {
                continue;
            }
            slots.Add(slot);
        }

        int money = m_pTask.m_awardMoney;
        int exp = m_pTask.m_awardExp;
        int level = CGameWorld.MainRole().GetLevel();
        int buffIndex = CGameWorld.GetUIDataManager().GetGuildTuanZhanBuffIndex();
        // Category 5 multiplies money and experience by the player level and by a rate chosen by
        // the buff index. Money 10 at level 20 with rate 2 gives 400.
        if (m_pTask.m_category == 5)
        {
            money = money * level * CSkillDefine.g_GuildTuanZhan_AwardMoneyRate[buffIndex];
            exp = exp * level * CSkillDefine.g_GuildTuanZhan_AwardExpRate[buffIndex];
        }

        // Slot 0 always holds money and slot 1 experience. Each shown name is wrapped in an NGUI
        // colour tag.
        if (slots.Count > 0 && money > 0)
        {
            slots[0].SetAwardSlot(EAwardType.eAward_Money, money, true);
            string moneyName = slots[0].Name;
            slots[0].Name = string.Format("[4c2707]{0}[-]", moneyName);
        }
        if (slots.Count > 1 && exp > 0)
        {
            slots[1].SetAwardSlot(EAwardType.eAward_Exp, exp, true);
            string expName = slots[1].Name;
            slots[1].Name = string.Format("[4c2707]{0}[-]", expName);
        }
        // Item entry i is shown in slot 2 + i and is skipped when its id or count is 0. The item
        // id is cast directly to EAwardType.
        for (int i = 0; i < 3; i++)
        {
            if (m_pTask.m_awardItemId[i] != 0 && m_pTask.m_awardItemCount[i] != 0)
            {
                slots[2 + i].SetAwardSlot((EAwardType)m_pTask.m_awardItemId[i], m_pTask.m_awardItemCount[i], true);
                string itemName = slots[2 + i].Name;
                slots[2 + i].Name = string.Format("[4c2707]{0}[-]", itemName);
            }
        }
    }

    void InitTaskButton()
    {
        if (m_taskButton != null)
        {
            UIEventListener.Get(m_taskButton, -1).onClick = TriggerTaskButton;
        }
    }

    /// <summary>
    /// Hands the NPC and the current task to the NPC task manager. It does nothing while no task is
    /// set.
    /// </summary>
    void TriggerTaskButton(GameObject go)
    {
        Debug.Log("buttonClick");
        if (m_pTask == null)
        {
            return;
        }
        CGameWorld.GetUIManager().GetNpcTaskManage().ClickRoleByTask(m_role, m_pTask);
    }

    public void SetTaskPanelState()
    {
        TaskPanelEnable = false;
    }

    /// <summary>
    /// Runs every frame. It re-picks the task from the same slot rule as InitCurrentTask and closes
    /// the window when that slot is empty.
    /// </summary>
    public void UpdateRoleInfo()
    {
        if (m_role == null)
        {
            return;
        }
        if (CGameWorld.GetMap().m_iId == 531)
        {
            m_pTask = CGameWorld.GetTaskManager().m_pNowDoTask[3];
        }
        else
        {
            m_pTask = CGameWorld.GetTaskManager().m_pNowDoTask[0];
        }

        if (m_pTask == null)
        {
            ClosePanel(null);
            return;
        }

        // Each flag is cleared when read, so an event is handled once. On a finish: a player below
        // the task level closes. If this NPC starts the next task, the dialog reloads, except task
        // 59, which sets a guide and closes. For another NPC, the window closes and GoToNpc runs,
        // except for task 15.
        if (IcCommonUIManager.Instance.TaskFinished)
        {
            IcCommonUIManager.Instance.TaskFinished = false;
            if (CGameWorld.MainRole().GetLevel() >= m_pTask.m_level)
            {
                if (m_role.GetTypeId() == m_pTask.m_startNpc)
                {
                    if (null == m_taskButton)
                    {
                        return;
                    }

                    if (m_pTask.m_id == 59)
                    {
                        CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_JunXian, Guide_State.EGS_CityGuide);
                        ClosePanel(null);
                    }
                    else
                    {
                        InitRoleInfo();
                    }
                }
                else
                {
                    ClosePanel(null);
                    if (m_pTask.m_id != 15)
                    {
                        CGameWorld.GetTaskManager().GoToNpc();
                    }
                }
            }
            else
            {
                ClosePanel(null);
            }
        }

        // Runs even if the block above has already closed the window. The dialog reloads only when
        // this NPC is also the end NPC and the task is already finished.
        if (IcCommonUIManager.Instance.TaskStarted)
        {
            IcCommonUIManager.Instance.TaskStarted = false;
            if (m_role.GetTypeId() == m_pTask.m_endNpc && m_pTask.CheckFinished())
            {
                InitRoleInfo();
            }
            else
            {
                ClosePanel(null);
                CGameWorld.GetTaskManager().GoToNpc();
            }
        }
    }

    void Update()
    {
        UpdateRoleInfo();
    }

    /// <summary>
    /// Clears the latch and the task flag as well as the lines, because ShowDialogText resets only
    /// the index. Without this, later advances would stay ignored.
    /// </summary>
    void InitRoleInfo()
    {
        m_index = 1;
        m_oSprit = null;
        m_isLastDialog = false;
        isFromTask = false;
        InitCurrentTask();
    }

    /// <summary>
    /// Hides the data objects, drops the axis to y -340 and fills the backgrounds from 0.01 to 1
    /// over m_interTime. If the axis or background is missing, it returns early and the data
    /// objects stay hidden.
    /// </summary>
    void SetNewTask()
    {
        if (m_dataObjs != null)
        {
            m_dataObjs.SetActive(false);
        }
        if (m_downAxis == null || m_axisBg == null)
        {
            return;
        }
        IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("mapbutton"), 1f, false, eAudioType.SoundUI);
        m_downAxis.transform.localPosition = Vector3.zero;
        iTween.MoveTo(m_downAxis, iTween.Hash("islocal", true, "y", -340, "time", m_interTime, "easetype", iTween.EaseType.easeOutBounce));
        // iTween calls the update and complete handlers by name on this GameObject, so those names
        // must match the methods below.
        iTween.ValueTo(m_axisBg.gameObject, iTween.Hash("from", 0.01f, "to", 1f, "time", m_interTime,
            "onupdate", "OnAxisBgUpdate", "onupdatetarget", gameObject,
            "oncomplete", "OnAxisBgComplete", "oncompletetarget", gameObject,
            "easetype", iTween.EaseType.easeOutBounce));
        StartCoroutine(OnAxisBgCompleteCor());
    }

    void OnAxisBgUpdate(float fVal)
    {
        if (m_axisBg == null || m_axisRightBg == null)
        {
            return;
        }
        // Both background halves are filled by the same amount so they grow in step.
        m_axisBg.fillAmount = fVal;
        m_axisRightBg.fillAmount = fVal;
    }

    void OnAxisBgComplete()
    {
    }

    IEnumerator OnAxisBgCompleteCor()
    {
        // Waits 0.6 s, less than the 1 s tweens, so the content appears while the bounce is still
        // settling.
        yield return new WaitForSeconds(0.6f);
        if (m_dataObjs != null)
        {
            m_dataObjs.SetActive(true);
        }
        if (m_taskButton != null)
        {
            // Starts the button at scale 0.01 and grows it to full size over 0.3 s with an
            // overshooting ease.
            m_taskButton.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
            iTween.ScaleTo(m_taskButton, iTween.Hash("islocal", true, "scale", Vector3.one, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
        }
    }
}
