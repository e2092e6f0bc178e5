/*
 * Runs the world boss resurrect countdown and then returns the player to a city. Update advances
 * m_time from 1 and shows it as whole seconds, with a fill of m_time/5. The countdown ends once
 * m_time passes 6, or as soon as the resurrect button sets m_isResurrectNow. BackToLocal then
 * sends the resurrect packet and closes the panel, restoring the window for the current map type.
 */
using UnityEngine;
using System.Text;

public class IcActivityWorldBossResurrectUI : MonoBehaviour
{
    [SerializeField]
    private GameObject m_goldStrButton;
    [SerializeField]
    private GameObject m_gemStrButton;
    [SerializeField]
    private GameObject m_resurrectButton;
    [SerializeField]
    private UILabel m_cooldown;
    [SerializeField]
    private UISprite m_coolDownVal;

    private StringBuilder m_sb;
    private float m_time;
    private bool m_isResurrectNow;

    // Use this for initialization
    void Start()
    {
        InitButtons();
        // Counting starts at 1, so the countdown runs about 5 seconds before m_time passes 6.
        m_time = 1.0f;
    }

    private void InitButtons()
    {
        if (m_goldStrButton != null)
        {
            UIEventListener.Get(m_goldStrButton).onClick = TriggerGoldStrButton;
        }

        if (m_gemStrButton != null)
        {
            UIEventListener.Get(m_gemStrButton).onClick = TriggerGemStrButton;
        }

        if (m_resurrectButton != null)
        {
            UIEventListener.Get(m_resurrectButton).onClick = TriggerResurrectButton;
        }
    }

    private void TriggerGoldStrButton(GameObject go)
    {

    }

    private void TriggerGemStrButton(GameObject go)
    {

    }

    private void TriggerResurrectButton(GameObject go)
    {
        // Acted on at the next Update, which goes straight to BackToLocal.
        m_isResurrectNow = true;
    }

    private string Cooldown
    {
        set
        {
            if (m_cooldown != null)
            {
                m_cooldown.text = value;
            }
        }
    }

    private float CooldownVal
    {
        set
        {
            if (m_coolDownVal != null)
            {
                m_coolDownVal.fillAmount = value;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (m_isResurrectNow)
        {
            BackToLocal();
        }
        else
        {
            m_sb = new StringBuilder();
            // Example: at m_time 3.7 the label reads 3s and the fill is 0.74.
            if (m_time <= 5 + 1)
            {
                m_sb.AppendFormat("{0}s", ((int)m_time));
                Cooldown = m_sb.ToString();
                CooldownVal = m_time / 5;
                m_time += Time.deltaTime;
            }
            else
            {
                BackToLocal();
            }
        }
    }

    private void BackToLocal()
    {
        int localId = (int)EMaplD.EMAP_CITY;

        // The target city id switches when the current map id is 521.
        if (CGameWorld.GetMap().m_iId == 521)
        {
            localId = (int)EMaplD.EMAP_CITY_510;
        }

        // A missing entry only logs a warning; the packet is sent either way.
        stTuanZhanInfo info = CGameWorld.GetSceneManager().FindTuanZhanInfo(localId);
        if (info == null)
        {
            IcLog.LogWarning(string.Format("TuanZhanInfo not found, id={0}.", localId));
        }

        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                sbyte type = 0;
                packet.WriteShort((short)EMessage.EM_C_RESUFFEREDIE);
                packet.WriteByte(type);
                net.Send(packet);
            }
        }

        // The panel closes even when no packet could be built or sent.
        ClosePanel();
    }

    private void ClosePanel()
    {
        IcCommonUIManager.Instance.DeleteWindow("worldBossResurrectPanel");
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
        if (IcCommonUIManager.Instance.FightUIMessageManage != null)
        {
            IcCommonUIManager.Instance.FightUIMessageManage.OnResurreEvent();
        }
    }
}
