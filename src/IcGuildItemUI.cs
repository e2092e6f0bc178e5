/*
 * Fills one row of a guild list from a stGuildData and lets the player apply to join that guild.
 * SetGuildInfo caches the shared atlas and the join button's BoxCollider, then writes the labels.
 * It also sets the button's look and whether it can be clicked from m_bShenQing. A join click
 * checks the member count and sends the request by m_iDataId. It then switches the button's
 * sprites and disables its collider so it cannot be clicked again.
 */
using System;
using UnityEngine;

using System.Net.Sockets;
using Object = UnityEngine.Object;

//关于兵团什么的
public class IcGuildItemUI : MonoBehaviour
{
    /// <summary>
    /// Fetched in CacheAtlas, so it stays null until SetGuildInfo has run; disabling it blocks
    /// further clicks on the join button.
    /// </summary>
    private BoxCollider m_collider;
    [SerializeField]
    private GameObject m_joinButton;
    [SerializeField]
    private UIAtlas m_shareUIAtlas = null;

    [SerializeField]
    private UISprite m_guildFlag;//标志
    [SerializeField]
    private UILabel m_guildLead;//会长
    [SerializeField]
    private UILabel m_guildName;//兵团名称
    [SerializeField]
    private UILabel m_guildMember;//兵团成员人数
    [SerializeField]
    private UILabel m_guildLvl;//等级
    [SerializeField]
    private UILabel m_guildXuanYan;//宣言
    
    private stGuildData m_guildData;

    /// <summary>
    /// 缓存图集
    /// </summary>
    private void CacheAtlas()
    {
        if (m_shareUIAtlas != null)
        {
            // Passes the shared atlas to the UI data manager before SetSpritesAtlas is used on the
            // join button.
            CGameWorld.GetUIDataManager().SetAtlas(m_shareUIAtlas);
        }
        if (m_joinButton != null)
        {
            m_collider = m_joinButton.GetComponent<BoxCollider>();
        }
    }

    void Start()
    {
        InitButtons();
    }

    private void InitButtons()
    {
        if (m_joinButton != null)
        {
            UIEventListener.Get(m_joinButton).onClick += TriggerJoinButton;
        }
    }

    private void OnDestroy()
    {
        if (m_joinButton != null)
        {
            UIEventListener.Get(m_joinButton).onClick -= TriggerJoinButton;
        }
    }

    private void TriggerJoinButton(GameObject go)
    {
        if (m_guildData == null)
        {
            return;
        }
        // A full guild, for example 30 of 30 members, only shows a message and sends no request.
        if (m_guildData.m_iNum >= m_guildData.m_iMaxNum)
        {
            IcMessageQueue.PushMessage(Language.Get("GuildListMemberMax"));
            return;
        }
        CGameWorld.GetGuildDataManage().RequsetAddGuild(m_guildData.m_iDataId);
        if (m_shareUIAtlas != null)
        {
            // Uses the same true state that SetGuildInfo applies when m_bShenQing is set, so the
            // row matches one that was loaded after applying.
            CGameWorld.GetUIDataManager().SetSpritesAtlas(m_joinButton, true);
        }
        if (m_collider != null)
        {
            m_collider.enabled = false;
        }
    }

    private string GuildFlag
    {
        set
        {
            if (m_guildFlag != null)
            {
                m_guildFlag.spriteName = value;
            }
        }
    }

    private string GuildLead
    {
        set
        {
            if (m_guildLead != null)
            {
                m_guildLead.text = value;
            }
        }
    }

    private string GuildName
    {
        set
        {
            if (m_guildName != null)
            {
                m_guildName.text = value;
            }
        }
    }

    private string GuildMember
    {
        set
        {
            if (m_guildMember != null)
            {
                m_guildMember.text = value;
            }
        }
    }

    private string GuildLvl
    {
        set
        {
            if (m_guildLvl != null)
            {
                m_guildLvl.text = value;
            }
        }
    }

    private string GuildXuanYan
    {
        set
        {
            if (m_guildXuanYan != null)
            {
                m_guildXuanYan.text = value;
            }
        }
    }

    public void SetGuildInfo(stGuildData data)
    {
        // CacheAtlas runs on every call, so m_collider is set even if SetGuildInfo is called
        // before Start.
        CacheAtlas();
        m_guildData = data;
        GuildFlag = GetGuildFlag(data.m_iFlag);
        GuildLead = data.m_iLeadName;
        GuildName = data.m_iStrName;
        // For example, 12 members out of 20 shows "12/20".
        GuildMember = string.Format("{0}/{1}", data.m_iNum, data.m_iMaxNum);
        // The level is inserted into the "LvlFormat" language string as its first argument.
        GuildLvl = string.Format(Language.Get("LvlFormat"), data.m_iLvl.ToString());
        GuildXuanYan = data.m_iDesc;
        if (m_shareUIAtlas != null)
        {
            CGameWorld.GetUIDataManager().SetSpritesAtlas(m_joinButton, data.m_bShenQing);
        }
        if (m_collider != null)
        {
            // The collider is enabled only when m_bShenQing is false.
            m_collider.enabled = !data.m_bShenQing;
        }
    }

    string GetGuildFlag(int flag)
    {
        // Maps flag values to sprite names: 0 gives "5", 1 gives "4", 2 gives "3", and any other
        // value, including negative ones, gives "2".
        string flagname = string.Empty;
        switch (flag)
        {
            case 0:
                flagname = "5";
                break;
            case 1:
                flagname = "4";
                break;
            case 2:
                flagname = "3";
                break;
            default:
                flagname = "2";
                break;
        }

        return flagname;
    }
}
