/*
 * Manages the gem panel for one equipment part. setGemInfo takes the part's four slot records and
 * fills the slot items, the summed attribute text, and the title and tips that depend on the part
 * type. Picking an empty slot through ShowGemsList opens a bag of gems that match that slot's hole
 * type, and a gem chosen there comes back through EquipGem(object). The equip, unequip and upgrade
 * requests are static packet writers that raise the waiting indicator after a successful send.
 * Unequip-all relies on setGemInfo being called again after each reply, so it can send the next
 * request.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcGemEquipPanel : MonoBehaviour {
  [SerializeField]
  private GameObject m_closeBtn = null;
  [SerializeField]
  private UILabel m_titlebl = null;
  [SerializeField]
  private UILabel m_tipsbl = null;
  [SerializeField]
  private UILabel m_attrlbl = null;
  [SerializeField]
  private GameObject m_unequipBtn = null;
  [SerializeField]
  private GameObject m_unequipAllBtn = null;

  [SerializeField]
  private GameObject m_gemsbag = null;
  [SerializeField]
  private UIGrid m_itemgrid = null;

  [SerializeField]
  private GameObject m_gemEquipItemPrefab = null;

  [SerializeField]
  private List<IcGemSlotItem> slotItems = new List<IcGemSlotItem>(4);
  private EquipPartGemInfo equipgemInfo = null;

  private RoleGemSlotInfo m_currentSlot = null;

  /// <summary>
  /// Together with unEquipIndex, tracks an unequip-all run across refreshes: the index stays on the
  /// slot just requested, so the next refresh rechecks it and moves on once its gemID is 0.
  /// </summary>
  private bool isInUnEquipAll = false;
  private int unEquipIndex = 0;

	// Use this for initialization
	void Start () {
    UIEventListener.Get(m_closeBtn).onClick += this.OnClosePanel;
    UIEventListener.Get(m_gemsbag).onClick += this.CloseBaglist;
    UIEventListener.Get(m_unequipBtn).onClick += this.OnClickUnEquip;
    UIEventListener.Get(m_unequipAllBtn).onClick += this.OnClickUnEquipAll;
	}

  void OnClosePanel(GameObject go) {
    GameObject.Destroy(gameObject);
  }

  void OnClickUnEquip(GameObject go) {
    if (m_currentSlot != null) {
      unEquipGem(m_currentSlot);
    }
  }

  void OnClickUnEquipAll(GameObject go) {
    if (equipgemInfo != null) {
      // Sends at most one request per call, for the first slot from unEquipIndex onward that holds
      // a gem.
      for(;unEquipIndex < 4;unEquipIndex++) {
        if (equipgemInfo.equipInfo[unEquipIndex].gemID > 0) {
          unEquipGem(equipgemInfo.equipInfo[unEquipIndex]);
          isInUnEquipAll = true;
          break;
        }
      }
      // With no gems left to remove, the run ends and the index returns to 0 for the next press.
      if (unEquipIndex >= 4) {
        isInUnEquipAll = false;
        unEquipIndex = 0;
      }
    }
  }

  private void updateTitle() {
    // Weapon, amulet, wing and ride parts get the attack title with red and yellow gem hints;
    // every other part gets the defense title with four gem colors.
    if(equipgemInfo.equipPart == EEquipPart.EEP_Weapon
	    || equipgemInfo.equipPart == EEquipPart.EEP_Amulets
	    || equipgemInfo.equipPart == EEquipPart.EEP_Wing
		|| equipgemInfo.equipPart == EEquipPart.EEP_Ride) {
      m_titlebl.text =  Language.Get("Text_AttackBar");
      m_tipsbl.text = "[FFFFFF]" + Language.Get("Text_GemSet") + " [FF0000]" + Language.Get("Text_RedGem") + ",[FFFF00]" + Language.Get("Text_YellowGem");
     }
    else  {
      m_titlebl.text =  Language.Get("Text_DefenseBar");
      m_tipsbl.text = "[FFFFFF]" + Language.Get("Text_GemSet") + " [FFF000]" + Language.Get("Text_OrangeGem")
        + ",[FF0DFF]" + Language.Get("Text_PurpleGem")
        + ",[00FF00]" + Language.Get("Text_GreenGem")
        + ",[0000FF]" + Language.Get("Text_BlueGem");
    }
  }

  public void setGemInfo(EquipPartGemInfo infos) {
    m_gemsbag.SetActive(false);
    m_currentSlot = null;
    hideAllSelect();
    equipgemInfo = infos;
    updateAttrValue();
    updateTitle();
    for(int i=0;i<4;i++) {
      slotItems[i].setSlotInfo(infos.equipInfo[i]);
    }

    // Continues a running unequip-all once new slot data arrives.
    if (isInUnEquipAll && (unEquipIndex < 4)) {
      OnClickUnEquipAll(null);
    }
  }

  private void updateAttrValue() {
    Dictionary<int, int> data = new Dictionary<int, int>();
    // Sums bonus values per attribute over equipped gems, e.g. two gems adding 10 and 15 to the
    // same attribute show as +25.
    foreach (RoleGemSlotInfo info in equipgemInfo.equipInfo.Values) {
      if (info.gemID > 0 && info.state == GemSlotState.GemSlotState_equipped) {	
        CIsItem item = CGameWorld.GetItemManager().Search(info.gemID);
        if(item != null) {
          if (data.ContainsKey(item.m_iVNum1)) {
            data[item.m_iVNum1] += item.m_iVNum2;
          } else {
            data.Add(item.m_iVNum1, item.m_iVNum2);
          }
        }
      }
    }
    if (data.Count > 0) {
      string valuestr = string.Empty;
      foreach (int  attr in data.Keys) {
        valuestr += CRoleDefine.GetRoleAttrString(attr) + " +" + data[attr] + "\n";
      }
      m_attrlbl.text = valuestr;
    } else {
      m_attrlbl.text = Language.Get("TextNone");
    }
  }

  private void hideAllSelect() {
    for(int i=0;i<4;i++) {
      slotItems[i].ShowSelect(false);
    }
  }

  public void ShowGemsList(System.Object slotinfo) {
    hideAllSelect();
    RoleGemSlotInfo gemslotinfo = (RoleGemSlotInfo)slotinfo;
    m_currentSlot = gemslotinfo;
    // An occupied slot is only selected, for the unequip button; the bag opens only for empty
    // slots.
    if (gemslotinfo.gemID > 0)
      return;
    IcRole role = CGameWorld.MainRole().GetServantByDataId(gemslotinfo.serventId);
    GemSlotInfo holeInfo = CGameWorld.GetItemManager().getGemHoleInfo(gemslotinfo.parttype, gemslotinfo.slotIndex);
    List<CIsObject> gemptrs = CGameWorld.GetGemsManage().GetItemGemsList();
    gemptrs.Sort(this.CompareByGems);
    if(gemptrs.Count > 0) {
      m_gemsbag.SetActive(true);
      CUtil.DeleteAllChildren(m_itemgrid.gameObject);
      for (int i = 0; i < gemptrs.Count; i++ ) {
        // Only gems whose type field matches the hole's canEquipType are listed; if none match,
        // the bag still opens with an empty grid.
        if (gemptrs[i].QueryItem().m_iVNum0 == holeInfo.canEquipType) {
          GameObject slot = CUtil.AddChild(m_itemgrid.gameObject, m_gemEquipItemPrefab);
          IcGemEquipItem geItem = slot.GetComponent<IcGemEquipItem>();
          geItem.setData(gemptrs[i]);
        }
      }

      m_itemgrid.Reposition();
    }
  }

  /// <summary>
  /// Orders gems by descending m_iSmithingLvl, with null entries placed last.
  /// </summary>
  private int CompareByGems(CIsObject x, CIsObject y)
  {
    if (x == null) {
      if (y == null) {
        return 0;
      } else {
        return 1;
      }
    } else {
      if (y == null) {
        return -1;
      } else {
        if (x.m_pItem.m_iSmithingLvl > y.m_pItem.m_iSmithingLvl) {
          return -1;
        } else if (x.m_pItem.m_iSmithingLvl < y.m_pItem.m_iSmithingLvl) {
          return 1;
        } else {
          return 0;
        }
      }
    }
  }

  void CloseBaglist(GameObject go) {
    m_gemsbag.SetActive(false);
  }

  /// <summary>
  /// Receives the message sent by IcGemEquipItem; it is ignored until a slot has been selected.
  /// </summary>
  void EquipGem(System.Object iteminfo) {
   
    CIsObject equipitem = (CIsObject)iteminfo;

    if (equipitem != null && m_currentSlot != null) {
      EquipGem(m_currentSlot, equipitem);
    }
  }

   //The static version
  public static void EquipGem(RoleGemSlotInfo gemslotinfo, CIsObject cisobj) {
    CIsObject equipitem = cisobj;
    if (equipitem != null && gemslotinfo!=null) {        
      CNet net = CGameWorld.GetApp().MapNet;
      if (net != null) {
        CG_CmdPacket packet = net.BeginWrite();
        if (packet != null) {
          // Packet layout: command short, subcommand byte, servant ID int, part byte, slot index
          // byte, then the gem object ID int.
          packet.WriteShort((short)enCmd.CMD_ROLE);
          packet.WriteByte((sbyte)enRoleCmdType.MDCMD_EQUIP_GEM);//req
          packet.WriteInt((int)gemslotinfo.serventId);
          packet.WriteByte((sbyte)gemslotinfo.parttype);
          packet.WriteByte((sbyte)gemslotinfo.slotIndex);
          packet.WriteInt((int)equipitem.m_oId);//itemid
          // The waiting indicator is raised only when Send reports success.
          if (net.Send(packet)) {
            CGameWorld.GetUIManager().ShowWaiting(true);
          }
        }
      }
    }
  }

  public static void unEquipGem(RoleGemSlotInfo gemslotinfo) {
    // Empty slots send nothing.
    if (gemslotinfo != null && gemslotinfo.gemID > 0) {
      CNet net = CGameWorld.GetApp().MapNet;
      if (net != null) {
        CG_CmdPacket packet = net.BeginWrite();
        if (packet != null) {
          packet.WriteShort((short)enCmd.CMD_ROLE);
          packet.WriteByte((sbyte)enRoleCmdType.MDCMD_UNEQUIP_GEM);//req
          packet.WriteInt((int)gemslotinfo.serventId);
          packet.WriteByte((sbyte)gemslotinfo.parttype);
          packet.WriteByte((sbyte)gemslotinfo.slotIndex);
          if (net.Send(packet)) {
            CGameWorld.GetUIManager().ShowWaiting(true);
          }
        }
      }
    }
  }

  public static void levelupGem(int gemid, short icount) {
    CNet net = CGameWorld.GetApp().MapNet;
    if (net != null) {
      CG_CmdPacket packet = net.BeginWrite();
      if (packet != null) {
        packet.WriteShort((short)enCmd.CMD_ROLE);
        packet.WriteByte((sbyte)enRoleCmdType.MDCMD_GEM_UPGRADE);
        // The upgrade request carries the gem object ID and the batch count as a short.
        packet.WriteInt(gemid);
        packet.WriteShort(icount);
        if (net.Send(packet)) {
          CGameWorld.GetUIManager().ShowWaiting(true);
        }
      }
    }
  }
}
