/*
 * Shows a map's award items as icons with frames coloured by quality. Clicking an item button
 * opens a detail panel for that item. UpdateCurrentMapInfo looks up the first four award ids
 * through the item manager and caches the results in m_mapItems. The click handlers record which
 * slot was pressed in m_index, and TriggerItemButton reads that cached entry.
 */
using UnityEngine;

public class IcShowItemUI : MonoBehaviour {
    [SerializeField]
    private GameObject m_itemShowPanel;
    [SerializeField]
    private UISprite[] m_mapItemIcons = new UISprite[4];
    [SerializeField]
    private UISprite[] m_mapItemFrames = new UISprite[4];
    /// <summary>
    /// Filled by UpdateCurrentMapInfo. An entry stays null when the lookup finds nothing.
    /// </summary>
    private CIsItem[] m_mapItems = new CIsItem[4];
    [SerializeField]
    private GameObject[] m_itemButtons = new GameObject[4];
    /// <summary>
    /// Index of the last clicked item button. -1 means none has been clicked yet.
    /// </summary>
    private int m_index = -1;

    private void Start() {
        InitButtons();
    }

    public void UpdateCurrentMapInfo(IcMapSetting mapSetting) {
        for(int i = 0; i < 4; i ++) {
            // Reads indices 0 to 3 of m_awardItemId, so the setting must hold at least four ids.
            m_mapItems[i] = CGameWorld.GetItemManager().Search(mapSetting.m_awardItemId[i]);
        }
        for(int j = 0; j < 4; j ++) {
            // A slot is only touched when both its icon and frame are assigned. A missing item
            // hides both.
            if(null!= m_mapItemIcons[j] &&
                null!= m_mapItemFrames[j]) {
                if (null != m_mapItems[j]) {
                    m_mapItemIcons[j].spriteName = m_mapItems[j].DisplayPic;
                    m_mapItemFrames[j].color = CItemDefine.GetColorByQuality(m_mapItems[j].m_eQLvl);
                    m_mapItemIcons[j].enabled = true;
                    m_mapItemFrames[j].enabled = true;
                }
                else {
                    m_mapItemIcons[j].enabled = false;
                    m_mapItemFrames[j].enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Hooks nothing unless all four button objects are assigned. Click handlers are then attached
    /// to buttons 0, 1 and 2.
    /// </summary>
    private void InitButtons() {
        for(int i = 0; i < 4; i ++) {
            if(null == m_itemButtons[i]) {
                return;
            }
        }
        UIEventListener.Get(m_itemButtons[0]).onClick = TriggerItemButton01;
        UIEventListener.Get(m_itemButtons[1]).onClick = TriggerItemButton02;
        UIEventListener.Get(m_itemButtons[2]).onClick = TriggerItemButton03;
    }

    private void TriggerItemButton01(GameObject go) {
        m_index = 0;
        TriggerItemButton();
    }

    private void TriggerItemButton02(GameObject go) {
        m_index = 1;
        TriggerItemButton();
    }

    private void TriggerItemButton03(GameObject go) {
        m_index = 2;
        TriggerItemButton();
    }

    private void TriggerItemButton() {
        if(m_index <0 || m_index > 4) {
            return;
        }
        if(null!= m_mapItems[m_index] &&
            null!= m_itemShowPanel) {
            // Each click adds a new panel instance as a child of this object, at z -10 in front of
            // it.
            GameObject go = CUtil.AddChild(gameObject, m_itemShowPanel);
            go.transform.localPosition = new Vector3(0, 0, -10);
            IcEquipItemInfoUi cIcEquipItemInfoUi = go.GetComponent<IcEquipItemInfoUi>();
            if(null!= cIcEquipItemInfoUi) {
                cIcEquipItemInfoUi.InitItemData(m_mapItems[m_index],
                    true, false, false,false, null);
            }
        }
    }
}
