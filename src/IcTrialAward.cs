/*
 * Fills the trial reward panel and handles its return, quick-climb and next-floor buttons. Awake
 * registers the single live instance, wires the buttons and reads save attribute 10, which packs
 * the current floor (value % 1000) and the record floor (value / 1000). Set looks up the trial
 * level entry, and UpdateAll writes the floor number, gold, experience and item, plus the floors
 * left until the next multiple of five.
 */
using UnityEngine;

using stQuaternion = UnityEngine.Quaternion;
using stVector3 = UnityEngine.Vector3;

public class IcTrialAward : MonoBehaviour
{
    private const int MAX_AWARD_COUNT = 3;

    [SerializeField]
    private UILabel m_currentLevel;
    [SerializeField]
    private UILabel m_awardGold;
    [SerializeField]
    private UILabel m_awardExp;
    [SerializeField]
    private IcRichText m_awardItem;
    [SerializeField]
    private UILabel m_tips;
    [SerializeField]
    private UIButton m_returnButton;
    [SerializeField]
    private UIButton m_quickButton;
    [SerializeField]
    private UIButton m_nextButton;
    [SerializeField]
    private IcTrialQuickTip m_quickTip;
    [SerializeField]
    private GameObject m_quickTipRoot;
    [SerializeField]
    private UISprite m_quickButtonBack;

    private BoxCollider m_quickCollider;

    /// <summary>
    /// Only the latest panel is registered; OnDestroy clears the reference only if it still points
    /// to this panel.
    /// </summary>
    private static IcTrialAward sInstance;

    public static IcTrialAward instance
    {
        get { return sInstance; }
    }

    private void Awake()
    {
        if (sInstance != null)
        {
            // The previous instance is handed to CUtil.Destroy before this one takes its place.
            CUtil.Destroy(sInstance);
        }
        sInstance = this;

        if (m_returnButton != null)
        {
            UIEventListener.Get(m_returnButton.gameObject).onClick = OnClickReturn;
        }
        if (m_quickButton != null)
        {
            UIEventListener.Get(m_quickButton.gameObject).onClick = OnClickQuick;
        }
        if (m_nextButton != null)
        {
            UIEventListener.Get(m_nextButton.gameObject).onClick = OnClickNext;
        }

        IcPlayer role = CGameWorld.MainRole();

        if (role == null)
        {
            return;
        }
        // For a stored value of 12007, 12007 % 1000 = 7 is the current floor and 12007 / 1000 = 12
        // is the record, so the entry shown is index 6.
        int curLv = role.GetSaveAttr(10) % 1000;
        
        Set(curLv - 1);
    }
    
	private void OnDestroy()
    {
        if (sInstance == this)
        {
            sInstance = null;
        }
    }
	
    public void Set(int curLvl)
    {
        stTrialLvl lvl;
        // An unknown level leaves every label unchanged.
        if (!CGameWorld.GetTrialManager().GetTrialLevel(curLvl, out lvl))
        {
            return;
        }
        UpdateAll(lvl);
    }

    private void UpdateAll(stTrialLvl lvl)
    {
        // Entries are zero-based, so the label shows level + 1.
        int floorIndex = lvl.level + 1;

        if (m_currentLevel != null)
        {
            m_currentLevel.text = floorIndex.ToString();
        }

        var awards = lvl.m_award;

        int awardCount = awards != null ? awards.Length : 0;

        // At least three awards are needed: index 0 is gold, index 1 is experience, and the
        // absolute Key of index 2 is the item id. With fewer awards, those labels keep their old
        // text.
        if (awards != null && awardCount > 2)
        {
            if (m_awardGold != null)
            {
                m_awardGold.text = awards[0].Value.ToString();
            }
            if (m_awardExp != null)
            {
                m_awardExp.text = awards[1].Value.ToString();
            }

            if (m_awardItem != null)
            {
                int itemId = Mathf.Abs(awards[2].Key);
                CIsItem item = CGameWorld.GetItemManager().Search(Mathf.Abs(itemId));
                if (item != null)
                {
                    string itemInfo = string.Format("{0}({1})", item.QualityName, item.Description);
                    itemInfo = string.Format(Language.Get("AwardItem"), itemInfo);
                    m_awardItem.text = itemInfo;
                }
                else
                {
                    m_awardItem.text = string.Empty;
                }
            }

        }

        if (m_tips != null)
        {
            // Floors left until the next multiple of five, ranging from 1 to 5. Level 6 (floor 7)
            // gives 5 - 2 = 3, and level 4 (floor 5) gives 5 rather than 0.
            int remainFloor = 5 - (lvl.level + 1) % 5;
            m_tips.text = string.Format(Language.Get("AwardRemainFloor"), remainFloor);
        }
    }

    private void OnClickReturn( GameObject go )
    {
        int mapId = 101;
        // Both branches change to map 101; when online, the change goes through the server with
        // two extra arguments.
        if (CGameWorld.IsGameOnline())
        {
            CGameWorld.GetSceneManager().ChangeToMapServer(mapId, 74, 60);
        }
        else
        {
            CGameWorld.GetSceneManager().ChangeToMap(mapId, false, false);
        }
    }
    
    private void OnClickQuick( GameObject go )
    {
        IcPlayer role = CGameWorld.MainRole();
        if (role == null)
        {
            return;
        }

        int savedLvl = role.GetSaveAttr(10) % 1000;
        int recordLvl = role.GetSaveAttr(10) / 1000;
        // Quick climbing is offered only while the current floor is below the record; otherwise a
        // message is shown instead.
        if (savedLvl >= recordLvl)
        {
            IcMessageQueue.PushMessage(Language.Get("IsTrialRecord"));
            return;
        }

        if (m_quickTipRoot != null)
        {
            m_quickTipRoot.SetActive(true);
            if (m_quickTip != null)
            {
                int floor = role.GetSaveAttr(10) / 1000;
                // The tip is sent to the record floor.
                m_quickTip.Goto(floor);
            }
        }
    }
    
    /// <summary>
    /// Orange when enabled and gray when disabled; each part is skipped if its reference is null.
    /// </summary>
    private void SetQuickEnable(bool enable)
    {
        if (m_quickCollider != null)
        {
            m_quickCollider.enabled = enable;
        }
        if (m_quickButtonBack != null)
        {
            m_quickButtonBack.color = enable ? IcColorDB.GetColor(255, 170, 0, 255) : IcColorDB.gray;
        }
    }

    private void OnClickNext( GameObject go )
    {
        int savedLvl = CGameWorld.MainRole().GetSaveAttr(10) % 1000;
        // Floor 99 or above ends the trial with a message.
        if (savedLvl >= 99)
        {
            IcMessageQueue.PushMessage(Language.Get("IsTrialMax"));
            return;
        }
        int roleLvl = CGameWorld.MainRole().GetLevel();
        stTrialLvl currLvl;
        // The entry checked is at index savedLvl, one past the index Awake displays. Its minLvl
        // gates the role's level before wave savedLvl + 1 is loaded.
        if (CGameWorld.GetTrialManager().GetTrialLevel(savedLvl, out currLvl))
        {
            if (roleLvl < currLvl.minLvl)
            {
                IcMessageQueue.PushMessage(string.Format(Language.Get("FormatShiLianNeed"), currLvl.minLvl));
                return;
            }
            CBaseMap map = CGameWorld.GetMap();
            if (map != null)
            {
                map.LoadWave(savedLvl + 1);
                // Removes the success panel and shows the window for the current map type again.
                IcCommonUIManager.Instance.DeleteWindow("shiLianSuccessPanel");
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
            }
        }
        else
        {
            IcLog.LogError(string.Format("Trial info not found, floor index = {0}", savedLvl), null);
        }

    }
}
