/*
 * Shows an equipment part's four gem slots in compact form. setGemInfo stores the part data and
 * fills the slot items, and a click opens the full gem panel for that stored part.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcGemSlot : MonoBehaviour {
  private EquipPartGemInfo equipgemInfo = null;

  [SerializeField]
  private List<IcGemSlotItem> slotItems = new List<IcGemSlotItem>(4);
	// Use this for initialization
	void Start () {
    UIEventListener.Get(gameObject).onClick += this.ShowEquipGemPanel;
	}

  void ShowEquipGemPanel(GameObject go) {
    IcCommonUIManager.Instance.HeroEquipManage.ShowGemPanel(equipgemInfo);
  }

  // Update is called once per frame
  void Update() {

  }

  public void setGemInfo(EquipPartGemInfo infos) {
    equipgemInfo = infos;
    for(int i=0;i<4;i++) {
      slotItems[i].setSlotInfo(infos.equipInfo[i]);
    }
  }
}
