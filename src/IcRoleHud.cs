/*
 * Manages the overhead display for one IcRole. On first show it adds an IcHud component to the
 * role's GameObject and fills it with HP-bar visibility, HP colour, top info, title text and the
 * indicator; after that, calls only toggle or refresh it. Whether the role counts as an enemy sets
 * both the HP colour and the name colour. Names are read from a "[first]last" string and cached
 * until ResetName.
 */
#region

using System.Text;
using UnityEngine;

#endregion

public class IcRoleHud
{
    /// <summary>
    /// Every method checks this for null and quietly does nothing, or returns a default, when it is
    /// missing.
    /// </summary>
    private IcRole m_owner;
    /// <summary>
    /// Holds the last indicator assigned, so one set before the hud exists can be applied when
    /// InitHud creates it.
    /// </summary>
    private eIndictor tempIndictor;

    public IcRoleHud(IcRole owner)
    {
        m_owner = owner;
    }

    public IcHud hud { get; private set; }

    /// <summary>
    /// If a hud with a root exists, this toggles the root. Otherwise only show == true does
    /// anything, by trying to create the hud; show == false with no hud is a no-op.
    /// </summary>
    public void ShowHud(bool show)
    {
        if (hud != null && hud.root != null)
        {
            hud.root.SetActive(show);
        }
        else
        {
            if (show)
            {
                InitHud();
            }
        }
    }

    public void ShowHealthBar(bool bShow)
    {
        if (hud != null)
        {
            hud.ShowHealthBar(bShow);
        }
    }

    public void ShowTitle(bool bShow)
    {
        if (hud != null)
        {
            hud.ShowTitle(bShow);
        }
    }


    /// <summary>
    /// Only forwards the flag; if the hud has not been created yet, the value is dropped, not
    /// stored.
    /// </summary>
    public void AdjustHudHeight(bool value)
    {
        if (hud != null)
        {
            hud.shouldAdjustHeight = value;
        }
    }

    /// <summary>
    ///   初始化头顶信息
    /// </summary>
    public void InitHud(bool show)
    {
        // Same branching as ShowHud: toggle the existing root, or create the hud only when asked
        // to show.
        if (hud != null && hud.root != null)
        {
            hud.root.SetActive(show);
        }
        else
        {
            if (show)
            {
                InitHud();
            }
        }
    }

    /// <summary>
    ///   初始化头顶信息
    /// </summary>
    public void InitHud()
    {
        // Returns silently when the owner, its GameObject or its show data is missing. Creation
        // happens once; later calls do nothing because hud is already set.
        if (m_owner == null)
        {
            return;
        }
        GameObject owner = m_owner.GetGameObject();
        IcRoleShowData roleShowData = m_owner.GetRoleShowData();
        if (owner == null)
        {
            return;
        }
        if (roleShowData == null)
        {
            return;
        }
        if (hud == null)
        {
            hud = owner.AddComponent<IcHud>();
            if (hud != null)
            {
                var hp = m_owner.GetValidAttr(14);
                var hpMax = m_owner.GetValidAttr(1); 
                // For example, values 50 and 100 force the bar and title on; only when the two are
                // equal do the show-data flags decide.
                if (hp != hpMax)
                {
                    //不满血时强制显示血条和称号
                    hud.showHP = true;
                    hud.showTitle = true;
                }
                else
                {
                    hud.showHP = roleShowData.bShowHP;
                    hud.showTitle = roleShowData.bShowTitle;
                }
                hud.SetOwner(m_owner);
                ERoleType type = m_owner.GetPlayerType();
                hud.showDiscription = false;
                UpdateHpColor();
                hud.discContent = m_owner.GetTopInfo();
                UpdateTitle();
                // Applies any indicator stored through the indictor property before the hud
                // existed.
                hud.ShowIndictor(tempIndictor);
            }
        }
    }

    /// <summary>
    ///   刷新名字、工会、官职、佩戴称号等信息
    /// </summary>
    public void UpdateTitle()
    {
        if (hud != null && m_owner != null)
        {
            var nameColor = GetNameColor();
            var sb = new StringBuilder(64);
            // For the fight role, the title id comes from CGameWorld.FightRole() and the guild
            // name from CGameWorld.MainRole(); other roles use their own fields.
            var chengHaoId = m_owner == CGameWorld.FightRole() ? CGameWorld.FightRole().m_iChengHaoId : m_owner.m_iChengHaoId;
            stChengHaoInfo info = CGameWorld.GetChengHaoManage().FindChengHao(chengHaoId);
            if (info != null)
            {
                // Only a title id that the title manager resolves is written, after its "#f"
                // marker and on its own line.
                sb.Append("#f").Append(chengHaoId).AppendLine();
            }
            var guildName = m_owner == CGameWorld.FightRole() ? CGameWorld.MainRole().guildName : m_owner.guildName;
            if (!string.IsNullOrEmpty(guildName))
            {
                // Guild name and first name each take their own line; the coloured last name and
                // the optional "•" rank name then share the final line.
                sb.Append(IcRichTextUtil.ColorFormat(IcColorDB.YELLOW)).Append(guildName).Append("/c").AppendLine();
            }
            //芳名
            if (!string.IsNullOrEmpty(FirstName))
            {
                sb.AppendLine(IcRichTextUtil.ColorString(IcColorDB.ORANGE, FirstName));
            }
            //名字
            sb.Append(IcRichTextUtil.ColorString(nameColor, LastName));
            //官衔
            if (m_owner.m_iJunXianId > 0)
            {
                var junxian = CGameWorld.GetRoleManager().FindJunXian(m_owner.m_iJunXianId);
                if (junxian != null)
                {
                    sb.Append(IcRichTextUtil.ColorFormat(IcColorDB.ORANGE)).Append("•").Append(junxian.strName).Append("/c");
                }
            }
            // Replaces the whole title text on each call, including any debug text that UpdateHud
            // wrote.
            hud.titleContent = sb.ToString();
        }
    }


    /// <summary>
    ///   刷新头顶"信息"
    /// </summary>
    public void UpdateHud()
    {
        if (hud != null && m_owner != null)
        {
            if (hud.healthBar != null)
            {
                //算此时的值
                var hpPer = (float)m_owner.GetValidAttr(14) / m_owner.GetValidAttr(1);
                hud.hpValue = hpPer;
            }
            // While the debug flag is set, each call overwrites the title with the full name, the
            // buff log and zhanli. The normal title returns only after UpdateTitle runs again.
            if (CGameWorld.GetDebugGizmos().m_drawBuf)
            {
                //调试用的BUF信息显示
                UpdateHpColor();
                var sb = new StringBuilder();
                sb.Append(FullName);
                if (m_owner != null && m_owner.GetPSkill() != null)
                {
                    m_owner.GetPSkill().LogBufDebug(sb);
                }
                if (m_owner != null)
                {
                    sb.Append(string.Format("\n zhanli = {0}", m_owner.GetZhanLi()));
                }
                hud.titleContent = sb.ToString();
            }
        }
    }

    public void UpdateHpColor()
    {
        // Writes to the hud only when the colour actually changes.
        var c = IsEnemyColor() ? IcColorDB.red2 : IcColorDB.green;
        if (hud!= null && hud.hpColor != c)
        {
            hud.hpColor = c;
        }
    }

    private int GetNameColor()
    {
        var color = IcColorDB.WHITE;
        if (m_owner != null)
        {
            var isEnemy = IsEnemyColor();
            var isNpc = m_owner.GetPlayerType() == ERoleType.EROLE_NPC;
            //名字颜色
            if (isEnemy)
            {
                if (m_owner.IsPlayerType())
                {
                    // 玩家    ：红色
                    color = IcColorDB.RED;
                }
                else
                {
                    // For example, 12 against a main-role level of 5 gives 7, so red; 8 against 5
                    // gives 3, so orange. Any lower value is also orange.
                    var dif = m_owner.GetAttr(22) - CGameWorld.MainRole().GetLevel();
                    // 怪物：等级差不超过5时为橙色；否则为红色
                    color = dif > 5 ? IcColorDB.RED : IcColorDB.ORANGE;
                }
            }
            else
            {
                var map = m_owner.GetMap();
                // Friendly roles in a team map that is not the main city are blue; elsewhere NPCs
                // are white and every other friendly role is blue.
                if (map != null && map.IsTeamMap() && !map.IsMainCityMap())
                {
                    //在组队副本中时，名字为蓝色
                    color = IcColorDB.BLUE;
                }
                else
                {
                    color = isNpc ? IcColorDB.WHITE : IcColorDB.BLUE;
                }
            }
        }
        return color;
    }

    private bool IsEnemyColor()
    {
        if (CGameWorld.GetMap() == null) //选角色时没有地图
            return false;
        // On every map except this id, a role is an enemy when its attribute 24 differs from the
        // fight role's, so the fight role is never its own enemy.
        if (CGameWorld.GetMap().m_iId != 531)
        {
            var campFlag = CGameWorld.FightRole().GetAttr(24); //主角的阵营标记m_iCampFlag
            var isEnemy = false;
            if (m_owner != null)
            {
                isEnemy = m_owner.GetAttr(24) != campFlag;
            }
            return isEnemy;
        }
        var allianceFlag = CGameWorld.MainRole().m_iGuildId;  //主角联盟标记
        var enemy = false;
        if (m_owner != null)
        {
            // On map 531, if the main role has a guild id above zero, enemies are roles from other
            // guilds, with the fight role excluded. Without a guild, every role except the fight
            // role is an enemy.
            if (allianceFlag > 0)
            {
                if (CGameWorld.FightRole() == m_owner)
                {
                    enemy = false;
                }
                else
                {
                    enemy = m_owner.m_iGuildId != allianceFlag;
                }
            }
            else
            {
                enemy = CGameWorld.FightRole() != m_owner;
            }
        }
        return enemy;
    }

    public eIndictor indictor
    {
        get
        { return tempIndictor; }
        // With a hud, the value is forwarded only when it changes. Without one, it is just stored
        // for InitHud.
        set
        {
            if (hud != null)
            {
                if (tempIndictor != value)
                {
                    hud.ShowIndictor(value);
                    tempIndictor = value;
                }
            }
            else
            tempIndictor = value;
        }
    }

    /// <summary>
    /// Clears the three name caches so the next read parses GetOwnerName again, such as after a
    /// rename.
    /// </summary>
    public void ResetName()
    {
        mlastName = null;
        mfirstName = null;
        mfullName = null;
    }

   
    private string mlastName;

    /// <summary>
    /// Everything after the first ']' or '】': "[Rose]Tom" gives "Tom", and a name with no bracket
    /// is kept whole. A null or empty owner name leaves the cache null, so the getter returns null
    /// and tries again on the next read.
    /// </summary>
    public string LastName
    {
        get
        {
            //handle的名字是 "[芳名]名字" 这种格式，需要分离出名字和芳名两部分
            if (mlastName == null)
            {
                string name = GetOwnerName();
                if (!string.IsNullOrEmpty(name))
                {
                    mlastName = name;
                    var separator = new[] {']', '】'};
                    var firstIndex = name.IndexOfAny(separator);
                    if (firstIndex >= 0)
                    {
                        mlastName = name.Remove(0, firstIndex + 1);
                    }
                }
            }
            return mlastName;
        }
    }

    private string mfirstName;

    /// <summary>
    /// Text between the first opening and first closing bracket: in "[Rose]Tom", first = 0 and last
    /// = 5, so the substring is 4 characters, "Rose". With no bracketed part it returns
    /// string.Empty uncached, so parsing repeats on each read; an empty owner name returns null.
    /// </summary>
    public string FirstName
    {
        get
        {
            if (mfirstName == null)
            {
                string name = GetOwnerName();
                if (!string.IsNullOrEmpty(name))
                {
                    var separator = new[] { '[', '【' };
                    var first = name.IndexOfAny(separator);
                    separator = new[] { ']', '】' };
                    var last = name.IndexOfAny(separator);
                    if (first >= 0 && first >= 0 && last - first - 1 > 0)
                    {
                        mfirstName = name.Substring(first + 1, last - first - 1);
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            }
            return mfirstName;
        }
    }

    private string mfullName;

    /// <summary>
    /// Last name, then a newline and the first name when there is one, such as "Tom\nRose". It
    /// stays null, and is rebuilt on the next read, while LastName is empty.
    /// </summary>
    public string FullName
    {
        get
        {
            if (mfullName == null)
            {
                if (!string.IsNullOrEmpty(LastName))
                {
                    mfullName = LastName;
                    if (!string.IsNullOrEmpty(FirstName))
                    {
                        mfullName = mfullName + "\n" + FirstName;
                    }
                }
            }
            return mfullName;
        }
    }

    private string GetOwnerName()
    {
        // A missing owner gives null, which the name getters treat the same as an empty name.
        if (m_owner != null)
        {
            return m_owner.GetName();
        }
        return null;
    }
}
