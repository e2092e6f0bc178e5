/*
 * Drives a gem-combine popup. setCombineInfo loads one gem stack and derives the largest batch
 * count from it, at five gems per combine. It also fills the current-gem and result preview slots
 * and refreshes the cost line. The least, add, subtract and max buttons edit the quantity label,
 * the only stored copy of the chosen count, and each edit recomputes the cost through updateCost.
 * The combine button checks gold and sends the upgrade request through IcGemEquipPanel.levelupGem.
 * combineCallBack then either reloads the popup or hides it once fewer than five gems remain.
 */
using UnityEngine;

public class IcGemCombine : MonoBehaviour {
  [SerializeField]
  private GameObject m_lowGemSlot = null;
  [SerializeField]
  private GameObject m_highGemSlot = null;

  [SerializeField]
  private GameObject m_GemSlotPrefab = null;

  [SerializeField]
  private GameObject m_leastBtn = null;
  [SerializeField]
  private GameObject m_addBtn = null;
  [SerializeField]
  private GameObject m_subtBtn = null;
  [SerializeField]
  private GameObject m_maxBtn = null;
  [SerializeField]
  private GameObject m_combineBtn = null;

  [SerializeField]
  private UILabel m_costgold = null;
  [SerializeField]
  private UILabel m_combineNum = null;
  [SerializeField]
  private UILabel m_hasNum = null;

  /// <summary>
  /// Largest count the add and max buttons allow; setCombineInfo sets it to gem count / 5, so 23
  /// gems give 4.
  /// </summary>
  private int maxCombinenNum = 0;
  /// <summary>
  /// Gem stack being combined; updateCost and OnCombineGem read it without a null check, so
  /// setCombineInfo must run before any button is used.
  /// </summary>
  private CIsObject gemComData = null;

  private int inputNum = 0;
	// Use this for initialization
	void Start () {
    UIEventListener.Get(gameObject).onClick += this.OnClickClose;
    UIEventListener.Get(m_leastBtn).onClick += this.OnClickLeatNum;
    UIEventListener.Get(m_addBtn).onClick += this.OnClickAddNum;
    UIEventListener.Get(m_subtBtn).onClick += this.OnClickSumNum;
    UIEventListener.Get(m_maxBtn).onClick += this.OnClickMaxNum;

    UIEventListener.Get(m_combineBtn).onClick += this.OnCombineGem;
	}

  void OnClickClose(GameObject go) {
    gameObject.SetActive(false);
  }

  void OnClickLeatNum(GameObject go) {
    m_combineNum.text = "1";
    updateCost();
  }

  void OnClickAddNum(GameObject go) {
    // The label text is parsed back on each click, so it must stay a plain integer; add stops at
    // maxCombinenNum.
    int num = int.Parse(m_combineNum.text);
    if (num < maxCombinenNum)
      num++;
    m_combineNum.text = num.ToString();
    updateCost();
  }

  void OnClickSumNum(GameObject go) {
    int num = int.Parse(m_combineNum.text);
    if (num > 1)
      num--;
    m_combineNum.text = num.ToString();
    updateCost();
  }

  void OnClickMaxNum(GameObject go) {
    m_combineNum.text = maxCombinenNum.ToString();
    updateCost();
  }

  void OnCombineGem(GameObject go) {
    inputNum = int.Parse(m_combineNum.text);
    // Cost scales with the batch count: 3 batches at price 200 cost 600 gold.
    int costGold = inputNum * gemComData.m_pItem.m_iPrice;
    int hasGold = CGameWorld.MainRole().GetSaveAttr((int)eSaveMoney.eSM_Gold);
    if (hasGold < costGold) {
      IcMessageQueue.PushMessage(Language.Get("GuildGoldNotEnough"));
      return;
    }
    if (inputNum > 0) {
      IcGemEquipPanel.levelupGem((int)gemComData.m_oId, (short)inputNum);
    }
  }

  private void updateCost() {
    int num = int.Parse(m_combineNum.text);
    int costGold = num * gemComData.m_pItem.m_iPrice;
    int hasGold = CGameWorld.MainRole().GetSaveAttr((int)eSaveMoney.eSM_Gold);
    // The label uses one color tag when the gold covers the cost and another when it does not.
    if (costGold <= hasGold)
      m_costgold.text = Language.Get("Text_UseJinbi") + "[FFFF00]" + costGold + "/" + hasGold;
    else
      m_costgold.text = Language.Get("Text_UseJinbi") + "[FF0000]" + costGold + "/" + hasGold;
    // Shows gems consumed (five per batch) against gems owned, e.g. 2 batches with 12 owned reads
    // 10/12.
    m_hasNum.text = (num * 5) + "/" + gemComData.QueryData().GetAttr(0);
  }

  public void combineCallBack() {
    if (gemComData != null) {
      // Reloads the stack from the gems manager; a false result hides the popup.
      if (CGameWorld.GetGemsManage().getGemdata((int)gemComData.m_oId)) {
        if (gemComData.QueryData().GetAttr(0) < 5) {
          gameObject.SetActive(false);
        } else {
          setCombineInfo(gemComData);
        }
      } else {
        gameObject.SetActive(false);
      }
    } else {
      gameObject.SetActive(false);
    }
  }

  public void setCombineInfo(CIsObject gemdata) {
    gemComData = gemdata;
    maxCombinenNum = gemdata.QueryData().GetAttr(0) / 5;
    m_combineNum.text = "1";
    if (m_GemSlotPrefab != null) {
      CUtil.DeleteAllChildren(m_lowGemSlot);
      CUtil.DeleteAllChildren(m_highGemSlot);
      GameObject lowobj = CUtil.AddChild(m_lowGemSlot, m_GemSlotPrefab);
      IcSlot lowSlot = lowobj.GetComponent<IcSlot>();
      lowSlot.ServedObj = gemdata;
      lowSlot.ShowNum(false);
      lowSlot.ShowName(true);
      lowSlot.Name = gemComData.m_pItem.QualityName;
      // The result preview is the item whose ID is one above this gem's; when none exists the high
      // slot stays empty.
      CIsItem highitem = CGameWorld.GetItemManager().Search(gemdata.m_pItem.m_iItemID + 1);
      if (highitem != null) {
        GameObject highobj = CUtil.AddChild(m_highGemSlot, m_GemSlotPrefab);
        IcSlot highSlot = highobj.GetComponent<IcSlot>();
        highSlot.ServedObj = highitem;
        highSlot.ShowNum(false);
        highSlot.ShowName(true);
        highSlot.Name = highitem.QualityName;
      }
    }
    updateCost();
  }
}
