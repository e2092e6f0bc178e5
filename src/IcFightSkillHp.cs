/*
 * Drives a quick heal skill button with a 30-second cooldown that starts from ResetAddHpTime.
 * m_iAddHpTime holds the moment the cooldown ends. Update derives the overlay fill and countdown
 * from it each frame and flips CanClick only when the state changes. A click while CanClick is
 * true sends a player action packet. The heal percentage and icon come from the main role's VIP
 * level.
 */
using UnityEngine;

public class IcFightSkillHp : MonoBehaviour
{
    [SerializeField]
    private UISprite m_icon;
    [SerializeField]
    private UILabel m_attrNum;
    [SerializeField]
    private UISprite m_coolDown;
    [SerializeField]
    private UILabel m_coolTime;
    float m_iAddHpTime = 0f;
    private bool CanClick { get; set; }

    private string Icon { set { if (null != m_icon) { m_icon.spriteName = value; } } }

    private string AttrNum { set { if (null != m_attrNum) { m_attrNum.text = value; } } }

    private float CoolDown { set { if (null != m_coolDown) { m_coolDown.fillAmount = value; } } }

    private string CoolTime { set { if (null != m_coolTime) { m_coolTime.text = value; } } }

    /// <summary>
    /// 刷新冷却显示
    /// </summary>
    public void Update()
    {
        float f = m_iAddHpTime - Time.time ;
        if (f < 0)
        {
            f = 0f;
        }
        if (f > 0)
        {
            // Fill is the remaining share of 30 seconds, so 12 s left gives 0.4. The label shows
            // whole seconds above one (12.3 gives 13) and one decimal otherwise (0.64 gives 0.6).
            CoolDown = f / 30f;
            CoolTime = Mathf.Ceil(f) > 1 ? Mathf.Ceil(f).ToString() : f.ToString("f" + 1);
            if (CanClick == true)
            {
                m_coolDown.enabled = true;
                m_coolTime.enabled = true;
                CanClick = false;
            }
        }
        else
        {
            if (CanClick == false)
            {
                m_coolDown.enabled = false;
                m_coolTime.enabled = false;
                CanClick = true;
            }
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void InitInfo()
    {
        // An end time already passed is moved to now, so the button starts out of cooldown.
        // Setting CanClick false lets the next Update hide the overlays and enable clicks.
        if (m_iAddHpTime < Time.time)
        {
            m_iAddHpTime = Time.time;
        }
        int index = 0;
        int rate = GetSkillHpRate(out index);
        AttrNum = string.Format("+{0}%", rate);
        Icon = string.Format("skillhp{0}", index);
        CanClick = false;
    }

    /// <summary>
    /// 恢复Cd时间
    /// </summary>
    public void ResetAddHpTime()
    {
        m_iAddHpTime = Time.time +30f;
    }

    void OnClick()
    {
        if(CanClick == false)
        {
            return;
        }
        SendUseFightAddHpSkill();
    }


    /// <summary>
    /// 请求使用快速加血技能
    /// </summary>
    private void SendUseFightAddHpSkill()
    {
        // Sending does not restart the cooldown; only ResetAddHpTime does that.
        if (!CGameWorld.CanClick)
        {
            return;
        }

        CNet net = CGameWorld.GetApp().MapNet;
        if (null != net)
        {
            CG_CmdPacket packet = net.BeginWrite();

            // 成功，发送数据包
            if (null != packet)
            {
                packet.WriteShort((short)G2C_MSG.G2C_MSG_PLAYER_ACTION);
                packet.WriteByte((sbyte)E_PLAYER_ACTION.EPA_USE_ITEM);
                net.Send(packet);
            }
        }
    }

    /// <summary>
    /// VIP below 5 gives 15% and icon index 0, VIP 5 to 9 gives 20% and index 1, and VIP 10 and up
    /// gives 30% and index 2. VIP 7 therefore shows "+20%" with sprite skillhp1.
    /// </summary>
    public static int GetSkillHpRate(out int index)
    {
        IcPlayer player = CGameWorld.MainRole();
        int vipLv = player.GetVipLv();
        int rate = 15;
        index = 0;
        if(vipLv >= 5)
        {
            if (vipLv >= 10)
            {
                rate = 30;
                index = 2;
            }
            else
            {
                rate = 20;
                index = 1;
            }
        }
        return rate;  
    }
}
