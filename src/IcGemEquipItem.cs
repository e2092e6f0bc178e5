/*
 * Shows one candidate gem in the equip bag. setData adds a display slot and sets the name and
 * attribute bonus text. The equip button passes the stored gem up the hierarchy.
 */
using UnityEngine;

public class IcGemEquipItem : MonoBehaviour {
  [SerializeField]
  private GameObject m_slotParent = null;
  [SerializeField]
  private UILabel m_gemname = null;
  [SerializeField]
  private UILabel m_attrlbl = null;
  
  [SerializeField]
  private GameObject m_equipBtn = null;
  [SerializeField]
  private GameObject m_slotPrefab = null;

  private CIsObject itemdata = null;
 
	// Use this for initialization
	void Start () {
    UIEventListener.Get(m_equipBtn).onClick += this.OnEquipGem;   
	}

  public void setData(CIsObject iteminfo) {
    itemdata = iteminfo;
    GameObject slot = NGUITools.AddChild(m_slotParent, m_slotPrefab);
    IcSlot slotObj = slot.GetComponent<IcSlot>();
    slotObj.enabled = false;
    slotObj.ServedObj = itemdata;

    m_gemname.text = itemdata.QualityName;

    string attrStr = CRoleDefine.GetRoleAttrString(iteminfo.QueryItem().m_iVNum1)
      + " +" + iteminfo.QueryItem().m_iVNum2;
    m_attrlbl.text = attrStr;
  }

  void OnEquipGem(GameObject go) {
    // SendMessageUpwards calls EquipGem on this object and its ancestors, reaching
    // IcGemEquipPanel's EquipGem(object) when the panel is one of them.
    SendMessageUpwards("EquipGem", itemdata);
  }

}
