/*
 * Shows the world boss victory panel. Start caches the UIGrid on this object, wires the confirm
 * button and adds one label per award from GetWorldBossItem, then repositions the grid. The
 * confirm button moves to map 101, through the map server at the city point when online and
 * locally otherwise.
 */
using UnityEngine;

public class IcActivityWorldBossSuccessUI : MonoBehaviour
{
    private UIGrid grid;

    [SerializeField]
    private GameObject m_sureButton;

    [SerializeField]
    private GameObject m_awardItemParent;

    [SerializeField]
    private UIFont m_font;

    // Use this for initialization
    void Start()
    {
        grid = GetComponent<UIGrid>();
        InitButtons();
        ShowAwardItems();
    }

    private void InitButtons()
    {
        if (m_sureButton != null)
        {
            UIEventListener.Get(m_sureButton).onClick = TriggerSureButton;
        }
    }

    private void TriggerSureButton(GameObject go)
    {
        int localId = 101;
        if (CGameWorld.IsGameOnline())
        {
            CGameWorld.GetSceneManager().ChangeToMapServer(localId, (int)EMapPos.EMP_CITYPOINT_X, (int)EMapPos.EMP_CITYPOINT_Y);
        }
        else
        {
            CGameWorld.GetSceneManager().ChangeToMap(localId, false, false);
        }
    }

    private void ShowAwardItems()
    {
        // Without a parent or a font no labels are built.
        if (m_awardItemParent == null || m_font == null)
        {
            return;
        }

        CUtil.DeleteAllChildren(m_awardItemParent);

        WorldBossData awardTemp = CGameWorld.GetItemCollection().GetWorldBossItem();
        
        UILabel lab;
        string name = null;

        for (int ii = 0; ii < awardTemp.itemCount; ++ii)
        {           
            // A label is added for every award before its type is checked, so an unnamed currency
            // or an unknown item leaves an empty label in the grid.
            lab = NGUITools.AddWidget<UILabel>(m_awardItemParent);
            lab.font = m_font;
            lab.pivot = UIWidget.Pivot.TopLeft;
            lab.cachedTransform.localPosition = new Vector3(0, 0, -1);
            lab.cachedTransform.localScale = new Vector3(20, 20, 1);

            //金币、钻石、绑钻
            if (!CGameWorld.GetItemCollection().IsWorldBossItem(awardTemp.items[ii].itemId, out name))
            {
                // When IsWorldBossItem returns false, the name it outputs, if any, is shown with
                // the amount.
                if (!string.IsNullOrEmpty(name))
                {
                    lab.text = string.Format(string.Format("{0} {1}", name, awardTemp.items[ii].num));
                }
                continue;
            }

            //装备
            CIsItem item = CGameWorld.GetItemManager().Search(awardTemp.items[ii].itemId);
            if (item == null)
            {
                continue;
            }
            // Known items use the localized award format with their quality name and amount.
            lab.text = string.Format(string.Format(Language.Get("Activity_BaoXiang_Award"), item.QualityName, awardTemp.items[ii].num));
        }
        if (grid != null)
        {
            grid.Reposition();
        }
    }
}
