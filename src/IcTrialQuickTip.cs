/*
 * Confirmation tip for a quick trial sweep: the sure button saves the old fight data, turns off
 * item-change display and sends the sweep request, and the return button hides the tip root.
 */
using UnityEngine;

public class IcTrialQuickTip : MonoBehaviour
{
    [SerializeField]
    private GameObject m_root;
    [SerializeField]
    private UIButton m_returnButton;
    [SerializeField]
    private UIButton m_sureButton;

    [SerializeField]
    private UILabel m_gold;
    [SerializeField]
    private UILabel m_level;

    private void Awake()
    {
        if (null != m_returnButton)
        {
            UIEventListener.Get(m_returnButton.gameObject).onClick = OnClickReturn;
        }
        if (null != m_sureButton)
        {
            UIEventListener.Get(m_sureButton.gameObject).onClick = OnClickSure;
        }
    }

    /// <summary>
    /// Sends the same packet as the main panel's sweep button, without its backpack or floor checks
    /// and without starting a wait.
    /// </summary>
    private void OnClickSure(GameObject go)
    {
        //保存旧数据
        IcCommonUIManager.Instance.SaveOldFightData(false);
        IcCommonUIManager.Instance.IsShowItemChange = false;
        CNet net = CGameWorld.GetApp().MapNet;
        if(net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if(packet != null)
            {
                packet.WriteShort((short)GameCmd.ENET_CMD_SPECIALATTR);
                packet.WriteByte((sbyte)ESpecialAttr.ESPE_LaunchShiLianSaoDang);
                net.Send(packet);
            }
        }
    }

    private void OnClickReturn(GameObject go)
    {
        if(null != m_root)
        {
            m_root.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the given level plus one, next to a fixed gold text.
    /// </summary>
    public void Goto(int level)
    {
        if(null != m_gold)
        {
            m_gold.text = "x200";
        }

        level = level + 1;
        if(null != m_level)
        {
            m_level.text = level.ToString();
        }
    }
}
