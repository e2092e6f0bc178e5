/*
 * Lists every recipe-type item in the main role's backpack as a row and closes itself once a row
 * is used. SetInfo rebuilds the rows and passes the current selection to each so it can mark
 * itself; Cancel closes the picker and clears the recipe on the EquipHeChengPanel.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 选择配方界面
/// </summary>
public class IcSelectPeiFangUI : MonoBehaviour 
{
    [SerializeField]
    private GameObject m_closeButton;       //关闭按钮

    [SerializeField]
    private GameObject m_cancleButton;      //取消按钮

    [SerializeField]
    private GameObject m_listParent;

    [SerializeField]
    private GameObject m_listPrefab;


	// Use this for initialization
	void Start () 
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = TriggerCloseButton;
        }

        if (m_cancleButton != null)
        {
            UIEventListener.Get(m_cancleButton).onClick = TriggerCancleButton;
        }
	}

    private void TriggerCloseButton(GameObject go)
    {
        CUtil.Destroy(gameObject);
    }

    private void TriggerCancleButton(GameObject go)
    {
        TriggerCloseButton(null);

        if (IcCommonUIManager.Instance.EquipHeChengPanel)
        {
            IcCommonUIManager.Instance.EquipHeChengPanel.ClearPeiFang();
        }
    }

    public void SetInfo(CIsObject cobj = null)
    {
        if (m_listParent == null || m_listPrefab == null)
        {
            return;
        }

        // Old rows are deleted first so repeated calls don't stack lists; cobj may be null, which
        // leaves no row selected.
        CUtil.DeleteAllChildren(m_listParent);

        EIsType[] eType = { EIsType.EIS_COMPOSITE_PEIFANG };

        List<CIsObject> itemList = CGameWorld.MainRole().GetBackPack().GetItemByTheseType(CGameWorld.MainRole(), eType);

        int iCount = itemList.Count;

        for (int i = 0; i < iCount; i++)
        {
            GameObject go = CUtil.AddChild(m_listParent, m_listPrefab);

            IcPeiFangItemUI peiFangItem = go.GetComponent<IcPeiFangItemUI>();
            if (peiFangItem != null)
            {
                peiFangItem.SetInfo(this, itemList[i], cobj);
            }
        }
    }
    
    /// <summary>
    /// Rows call this after a valid choice; it only destroys the picker.
    /// </summary>
    public void FinishSelectPeiFang()
    {
        TriggerCloseButton(null);
    }    
}
