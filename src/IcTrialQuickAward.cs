/*
 * Shows the quick trial award panel. On creation it fills a draggable list with the trial
 * manager's pending messages and then clears them from the manager. Its two buttons either leave
 * the trial or continue to the next floor, and both behave differently on the tower map, where the
 * next wave loads in place, than elsewhere, where the client changes map.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcTrialQuickAward : MonoBehaviour
{
    [SerializeField]
    private Transform m_dragPanel;
    [SerializeField]
    private UIGrid m_grid;

    [SerializeField]
    private UIButton m_returnButton;
    [SerializeField]
    private UIButton m_nextButton;
    [SerializeField]
    private IcRichText m_tip;

    public int m_mapId = 2002;

    private void Awake()
    {
        if (null != m_returnButton)
        {
            UIEventListener.Get(m_returnButton.gameObject).onClick = OnClickReturn;
        }
        if (null != m_nextButton)
        {
            UIEventListener.Get(m_nextButton.gameObject).onClick = OnClickNext;
        }

        // Messages are read, laid out by the grid and then cleared from the manager, so a later
        // panel does not show them again.
        List<string> textList = CGameWorld.GetTrialManager().GetMsgToDisplay();
        for (int i = 0, iMax = textList.Count; i < iMax; ++i)
        {
            AddText(textList[i]);
        }
        SortText();
        CGameWorld.GetTrialManager().ClearDisplay();
    }

    private void OnClickReturn(GameObject go)
    {
        if (CGameWorld.GetMap() != null && CGameWorld.GetMap().IsLouMap())
        {
            // Leaving the tower goes to map 101: at position 74, 60 through the map server when
            // online, or by a local map change otherwise.
            int nextmapid = 101;
            if (CGameWorld.IsGameOnline())
            {
                CGameWorld.GetSceneManager().ChangeToMapServer(nextmapid, 74, 60);  
            }
            else
            {
                CGameWorld.GetSceneManager().ChangeToMap(nextmapid, false, false);
            }
        }
        else
        {
            // Off the tower map, only this result window is closed and the window for the current
            // map type is restored.
            IcCommonUIManager.Instance.DeleteWindow("shiLianFastSuccessPanel");
            IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
        }
    }

    /// <summary>
    /// Refuses at floor index 99 or above. On the tower map it checks the floor's minimum level,
    /// loads wave index + 1 in the current map and closes this window; elsewhere it travels to
    /// m_mapId. No backpack space is checked here.
    /// </summary>
    private void OnClickNext(GameObject go)
    {
        int nowShiLianWave = CGameWorld.MainRole().GetSaveAttr((int)eSaveAttr.eSave_NowTrial_Wave) % 1000;
        if (nowShiLianWave >= 99)
        {
            IcMessageQueue.PushMessage(Language.Get("IsTrialMax"));
            return;
        }

        if (CGameWorld.GetMap() != null && CGameWorld.GetMap().IsLouMap())
        {
            int level = CGameWorld.MainRole().GetLevel();
            stTrialLvl info;
            if (CGameWorld.GetTrialManager().GetTrialLevel(nowShiLianWave, out info))
            {
                if (level < info.minLvl)
                {
                    IcMessageQueue.PushMessage(string.Format(Language.Get("FormatShiLianNeed"), info.minLvl));
                    return;
                }
                CBaseMap map = CGameWorld.GetMap();
                if (map != null)
                {
                    map.LoadWave(nowShiLianWave + 1);
                    IcCommonUIManager.Instance.DeleteWindow("shiLianFastSuccessPanel");
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
                }
            }
            else
            {
                IcLog.LogError(string.Format("Trial info not found, floor index = {0}", nowShiLianWave));
            }
        }
        else
        {
            CGameWorld.GetSceneManager().ChangeToMapServer(m_mapId);
        }

    }

    private void AddText(string text)
    {
        if(null != m_dragPanel)
        {
            IcRichText label = IcRichText.CreateInstance();
            if(null != label)
            {
                CUtil.AddChild(m_dragPanel, label.cachedTransform, false);
                // Each row is scaled 20 by 20, anchored top-left and given UIDragPanelContents, so
                // dragging a row scrolls the panel.
                label.labelTransform.localScale = new Vector3(20, 20, 1);
                label.gameObject.AddComponent<UIDragPanelContents>();
                label.text = text;
                label.pivot = UIWidget.Pivot.TopLeft;
            }
        }
    }

    private void SortText()
    {
        if(null != m_grid)
        {
            m_grid.Reposition();
        }
    }

    public void SetTip(string text)
    {
        if(m_tip != null)
        {
            m_tip.text = text;
        }
    }
}
