/*
 * Renders one set-bonus tier: the title shows the required gem level and the body lists each
 * positive attribute bonus. Both turn gray until the tier is reached.
 */
using UnityEngine;

public class IcGemExtraAward : MonoBehaviour {
  [SerializeField]
  private UILabel namelbl = null;
  [SerializeField]
  private UILabel attrlbl = null;

  public void showInfo(stGemExtraAttr info, bool isReached) {
    if (namelbl != null) {
      namelbl.text = string.Format(Language.Get("Text_ALLGemLvl"), info.neeedlvl);
      if (!isReached) {
        namelbl.color = Color.gray;
      } else {
        namelbl.color = Color.green;
      }
    }

    if (attrlbl != null) {
      string attrStr = string.Empty;
      int line = 0;
      // Two shown entries per line: the counter alternates comma and newline.
      foreach (int attrkey in info.addAttr.Keys) {
        // Zero or negative entries are skipped and do not advance the comma/newline counter.
        if (info.addAttr[attrkey] > 0) {
          attrStr += CRoleDefine.GetRoleAttrString(attrkey) + " +" + info.addAttr[attrkey] + (line % 2 == 0 ? "," : "\n");
          line++;
        }
      }
      attrlbl.text = attrStr;
      if (!isReached) {
        attrlbl.color = Color.gray;
      } else {
        attrlbl.color = new Color(110 / 255f, 250 / 255f, 231 / 255f);
      }
    }
  }

}
