/*
 * Acts as a shared store for UI state: selections, flags, guide progress and cached NGUI atlases.
 * It also computes the "red dot" hints from role data and server time, and routes window closing
 * and navigation through IcCommonUIManager. Normal atlases are registered once through SetAtlas,
 * and their gray twins are built lazily the first time a Gray… property is read, so GetAtlas and
 * SetSpritesAtlas only resolve names that were registered earlier. Several methods reach this
 * state back through CGameWorld.GetUIDataManager() rather than `this`, so they act on whatever
 * instance that call returns. Small lists of chosen ids are kept in PlayerPrefs with zero padding.
 * One-shot callbacks are kept per Delegate_Type and removed after they run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class IcUIDataManager
{
    /// <summary>
    /// Page indices passed to GetLueDuoItemListByPage by the three rune exchange checks; each page
    /// is read as exactly FUWEN_NUM (4) entries, so the list returned for a page must hold at least
    /// four items or indexing throws.
    /// </summary>
    public const int LOW_FUWEN_INDEX = 0;
    public const int MID_FUWEN_INDEX = 1;
    public const int HIG_FUWEN_INDEX = 2;
    private const int FUWEN_NUM = 4;

    /// <summary>
    /// Signature for one-shot UI callbacks; the object[] handed to it is the argument array stored
    /// with AddDelegate, or the one given to OnCallBack when none was stored.
    /// </summary>
    public delegate void Callback(object[] args);

    /// <summary>
    /// Set before a guide tip panel opens; CloseGuideTipPanel and DeleteGuideTipPanel read it to
    /// pick the window to return to, then reset it to ECT_None.
    /// </summary>
    public ECloseType closeType = ECloseType.ECT_None;
    /// <summary>
    /// Material-guide target read by CloseShowPanel; both CloseShowPanel and DeleteShowPanel put it
    /// back to Default afterwards.
    /// </summary>
    public stMaterialStruct MatStruct = stMaterialStruct.Default;

    public ERule_Type ruleType = ERule_Type.ERT_None;

    public bool BLvlUp;
    /// <summary>
    /// When true, IsContainTuanZhan reports no hint for map 101; BActivityGuoZhan does the same for
    /// map 100.
    /// </summary>
    public bool BActivityWorldBoss;
    public bool BActivityGuoZhan;
    public bool BActivityTuanZhan;
    public bool BRemoveBlacklist;
    public bool BNewGuideChangePos;
    public GameObject GameSlot;

    public StNewGuideChange stGuideChange = StNewGuideChange.Default;
    public bool BGuildFirstTime = true;
    /// <summary>
    /// Three slots, all null until filled by other code.
    /// </summary>
    public CBigBossPlayer[] m_teamRole = new CBigBossPlayer[3];

    /// <summary>
    /// Item caches for the low, mid and high rune exchange checks, filled on the first call of each
    /// check; no method in this class empties them, so later calls reuse the same four items and
    /// only re-read the owned fragment counts.
    /// </summary>
    private List<CIsItem> m_lowList = new List<CIsItem>();
    private List<CIsItem> m_midList = new List<CIsItem>();
    private List<CIsItem> m_higList = new List<CIsItem>();

    private Callback mCallback;
    private object[] mArgs;

    private bool m_shrinkMenuEnable;
    public bool ShrinkMenuEnable
    {
        get { return m_shrinkMenuEnable; }
        set { m_shrinkMenuEnable = value; }
    }

    private bool m_isNewGuide = false;
    public bool IsNewGuide
    {
        get { return m_isNewGuide; }
        set { m_isNewGuide = value; }
    }

    /// <summary>
    /// 主角等级
    /// </summary>
    public int RoleLvl
    {
        get
        {
            // The null test is on FightRole while the level is read from MainRole; with no fight
            // role the level is reported as 1.
            if (CGameWorld.FightRole() != null)
            {
                return CGameWorld.MainRole().GetLevel();
            }
            return 1;
        }
    }
    

    /// <summary>
    /// 玩家等级 开启技能时 担心提示等级提升 前端先+1 如果失败在+1
    /// </summary>
    public int CurrentLvl { get; set; }

    public int CurrentPvpRank { get; set; }

    private bool m_isTask = true;
    public bool IsTask
    {
        get { return m_isTask; }
        set { m_isTask = value; }
    }


    private bool m_isSkillUpSuccess = false;
    public bool IsSkillUpSuccess
    {
        get { return m_isSkillUpSuccess; }
        set { m_isSkillUpSuccess = value; }
    }

    /// <summary>
    /// 选中的佣兵数据
    /// </summary>
    public IcRole SelectRole { get; set; }

    public CIsObject SelectItem { get; set; }

    /// <summary>
    /// 选中战斗单位 技能中
    /// </summary>
    public CBaseCreature SelectCreature{ get; set; }

    /// <summary>
    /// 技能中选中的角色
    /// </summary>
    public CBaseCreature SelEctSkillCreature { get; set; }

    /// <summary>
    /// 聊天查看物品的部件名
    /// </summary>
    public string ChatSpecialObjName { get; set; }

    /// <summary>
    /// 打开界面时候 加经验升级 更新界面
    /// </summary>
    public bool IsOpenUpdateUI { get; set; }

    /// <summary>
    /// 战斗胜利，还是战斗失败
    /// </summary>
    public bool IsWinOrLose { get; set; }

    /// <summary>
    /// 私聊的人名字
    /// </summary>
    public string PrivateRoleName { get; set; }

    /// <summary>
    /// 魂长推荐名字
    /// </summary>
    public string InviteHuiZhangName { get; set; }

    /// <summary>
    /// 魂长列表界面是否有申请消息
    /// </summary>
    public bool IsHasGuildRequestMsg { get; set; }

    /// <summary>
    /// 判断是否是共用buffer的推送消息
    /// </summary>
    public bool IsRefreshDuoChengMember { get; set; }


    /// <summary>
    /// 保存过的buttongudie
    /// </summary>
    public bool IsSaveButtonGuide { get; set; }

    /// <summary>
    /// 存储引导Id
    /// </summary>
    public int SaveButtonGUide { get; set; }

    /// <summary>
    /// 乱斗战功意见达到的数值
    /// </summary>
    public int LuanZhangGongXianNum { get; set; }

    /// <summary>
    /// 竞技场 还是主城 竞技场信号类型
    /// </summary>
    public EPvpFightType VSMapType { get; set; }
    /// <summary>
    /// 纪录军团列表搜索
    /// </summary>
    public string GuildListSearchContent { get; set; }

    /// <summary>
    /// 创建军团缓存数据
    /// </summary>
    public stGuildCreateInfo GuildCreateInfo { get; set; }

    /// <summary>
    /// 军团邀请缓存数据
    /// </summary>
    public stGuildYaoQingData GuildYaoQingData { get; set; }


    /// <summary>
    /// 功能引导
    /// </summary>
    public EFunctionGuideType FunctionGuideType { get; set; }

    /// <summary>
    /// Starts at -1; SetNewGuide stores the ENewGuideType value here and SetNewGuideKeyId branches
    /// on it.
    /// </summary>
    private int iNewFunctionId = -1;
    public int INewFunctionId
    {
        get { return iNewFunctionId; }
        // Assigning a new function id always rewinds the step counter to 0, so a freshly started
        // guide begins at its first step; SetNewGuideKeyId then advances INewFunctionKeyId one
        // step at a time.
        set
        {
            iNewFunctionId = value;
            INewFunctionKeyId = 0;
        }
    }

      

    public int INewFunctionKeyId { get; set; }

    /// <summary>
    /// 行会红包剩余个数
    /// </summary>
    public int RedEnvelopeLeftNum = 0;


    #region 异端之治

    public EHeiShiType HeiShiType = EHeiShiType.EHS_HeiShi_01;

    public EHeiShiType OldHeiShiType = EHeiShiType.EHS_HeiShi_01;

    #endregion

    #region Atlas Begin
    /// <summary>
    /// Every normal atlas property is write-once: the setter ignores any value once the field is
    /// non-null, so the first atlas registered for a name wins and later SetAtlas calls with the
    /// same name change nothing.
    /// </summary>
    private UIAtlas m_normalShareAtlas;
    public UIAtlas NormalShareAtlas
    {
        get { return m_normalShareAtlas; }
        set
        {
            if (m_normalShareAtlas == null)
            {
                m_normalShareAtlas = value;
            }
        }
    }

    /// <summary>
    /// The getter builds the gray copy from NormalShareAtlas on first read and keeps it; while the
    /// normal atlas is still null GetGrayAtlas returns null, nothing is cached, and the build is
    /// retried on the next read.
    /// </summary>
    private UIAtlas m_grayShareAtlas;
    public UIAtlas GrayShareAtlas
    {
        get
        {
            if (m_grayShareAtlas == null)
            {
                m_grayShareAtlas = GetGrayAtlas(NormalShareAtlas);
            }
            return m_grayShareAtlas;
        }
        set
        {
            if (m_grayShareAtlas == null)
            {
                m_grayShareAtlas = value;
            }
        }
    }

    /// <summary>
    /// Pair used for the trimmed atlas name "mapui" in SetAtlas and GetAtlas; same write-once
    /// normal and lazy gray rules as the share pair.
    /// </summary>
    private UIAtlas m_normalMapUIAtlas;
    public UIAtlas NormalMapUIAtlas
    {
        get { return m_normalMapUIAtlas; }
        set
        {
            if (m_normalMapUIAtlas == null)
            {
                m_normalMapUIAtlas = value;
            }
        }
    }

    private UIAtlas m_grayMapUIAtlas;
    public UIAtlas GrayMapUIAtlas
    {
        get
        {
            if (m_grayMapUIAtlas == null)
            {
                m_grayMapUIAtlas = GetGrayAtlas(NormalMapUIAtlas);
            }
            return m_grayMapUIAtlas;
        }
        set
        {
            if (m_grayMapUIAtlas == null)
            {
                m_grayMapUIAtlas = value;
            }
        }
    }

    /// <summary>
    /// Pair used for the trimmed name "servantUI".
    /// </summary>
    private UIAtlas m_normalServantUIAtlas;
    public UIAtlas NormalServantUIAtlas
    {
        get { return m_normalServantUIAtlas; }
        set
        {
            if (m_normalServantUIAtlas == null)
            {
                m_normalServantUIAtlas = value;
            }
        }
    }

    private UIAtlas m_grayServantUIAtlas;
    public UIAtlas GrayServantUIAtlas
    {
        get
        {
            if (m_grayServantUIAtlas == null)
            {
                m_grayServantUIAtlas = GetGrayAtlas(NormalServantUIAtlas);
            }
            return m_grayServantUIAtlas;
        }
        set
        {
            if (m_grayServantUIAtlas == null)
            {
                m_grayServantUIAtlas = value;
            }
        }
    }

    /// <summary>
    /// Pair used for the trimmed name "window_top".
    /// </summary>
    private UIAtlas m_normalWindowTopAtlas;
    public UIAtlas NormalWindowTopAtlas
    {
        get { return m_normalWindowTopAtlas; }
        set
        {
            if (m_normalWindowTopAtlas == null)
            {
                m_normalWindowTopAtlas = value;
            }
        }
    }

    private UIAtlas m_grayWindowTopAtlas;
    public UIAtlas GrayWindowTopAtlas
    {
        get
        {
            if (m_grayWindowTopAtlas == null)
            {
                m_grayWindowTopAtlas = GetGrayAtlas(NormalWindowTopAtlas);
            }
            return m_grayWindowTopAtlas;
        }
        set
        {
            if (m_grayWindowTopAtlas == null)
            {
                m_grayWindowTopAtlas = value;
            }
        }
    }

    /// <summary>
    /// Pair used for the trimmed name "skill".
    /// </summary>
    private UIAtlas m_normalSkillAtlas;
    public UIAtlas NormalSkillAtlas
    {
        get { return m_normalSkillAtlas; }
        set
        {
            if (m_normalSkillAtlas == null)
            {
                m_normalSkillAtlas = value;
            }
        }
    }

    private UIAtlas m_graySkillAtlas;
    public UIAtlas GraySkillAtlas
    {
        get
        {
            if (m_graySkillAtlas == null)
            {
                m_graySkillAtlas = GetGrayAtlas(NormalSkillAtlas);
            }
            return m_graySkillAtlas;
        }
        set
        {
            if (m_graySkillAtlas == null)
            {
                m_graySkillAtlas = value;
            }
        }
    }

    /// <summary>
    /// Pair used for the trimmed name "MenuUI".
    /// </summary>
    private UIAtlas m_normalMenuUIAtlas;
    public UIAtlas NormalMenuUIAtlas
    {
        get { return m_normalMenuUIAtlas; }
        set
        {
            if (m_normalMenuUIAtlas == null)
            {
                m_normalMenuUIAtlas = value;
            }
        }
    }

    private UIAtlas m_grayMenuUIAtlas;
    public UIAtlas GrayMenuUIAtlas
    {
        get
        {
            if (m_grayMenuUIAtlas == null)
            {
                m_grayMenuUIAtlas = GetGrayAtlas(NormalMenuUIAtlas);
            }
            return m_grayMenuUIAtlas;
        }
        set
        {
            if (m_grayMenuUIAtlas == null)
            {
                m_grayMenuUIAtlas = value;
            }
        }
    }

    /// <summary>
    /// Pair used for the trimmed name "item2" (lower case, unlike "Item3").
    /// </summary>
    private UIAtlas m_normalItem2Atlas;

    public UIAtlas NormalItem2Atlas
    {
        get { return m_normalItem2Atlas; }
        set
        {
            if (m_normalItem2Atlas == null)
            {
                m_normalItem2Atlas = value;
            }
        }
    }

    private UIAtlas m_grayIteme2Atlas;
    public UIAtlas GrayItem2Atlas
    {
        get
        {
            if (m_grayIteme2Atlas == null)
            {
                m_grayIteme2Atlas = GetGrayAtlas(NormalItem2Atlas);
            }
            return m_grayIteme2Atlas;
        }
        set
        {
            if (m_grayIteme2Atlas == null)
            {
                m_grayIteme2Atlas = value;
            }
        }
    }

    /// <summary>
    /// Pair used for the trimmed name "Item3"; name matching is case-sensitive, so an atlas named
    /// "item3" is not registered.
    /// </summary>
    private UIAtlas m_normalItem3Atlas;
    public UIAtlas NormalItem3Atlas
    {
        get
        {
            return m_normalItem3Atlas;
        }
        set
        {
            if (m_normalItem3Atlas == null)
            {
                m_normalItem3Atlas = value;
            }
        }
    }

    private UIAtlas m_grayIteme3Atlas;
    public UIAtlas GrayItem3Atlas
    {
        get
        {
            if (m_grayIteme3Atlas == null)
            {
                m_grayIteme3Atlas = GetGrayAtlas(NormalItem3Atlas);
            }
            return m_grayIteme3Atlas;
        }
        set
        {
            if (m_grayIteme3Atlas == null)
            {
                m_grayIteme3Atlas = value;
            }
        }
    }

    /// <summary>
    /// Pair used for the trimmed name "libaoUI".
    /// </summary>
    private UIAtlas m_normalLiBaoUIAtlas;
    public UIAtlas NormalLiBaoUIAtlas
    {
        get { return m_normalLiBaoUIAtlas; }
        set
        {
            if (m_normalLiBaoUIAtlas == null)
            {
                m_normalLiBaoUIAtlas = value;
            }
        }
    }

    private UIAtlas m_grayLiBaoUIAtlas;
    public UIAtlas GrayLiBaoUIAtlas
    {
        get
        {
            if (m_grayLiBaoUIAtlas == null)
            {
                m_grayLiBaoUIAtlas = GetGrayAtlas(NormalLiBaoUIAtlas);
            }
            return m_grayLiBaoUIAtlas;
        }
        set
        {
            if (m_grayLiBaoUIAtlas == null)
            {
                m_grayLiBaoUIAtlas = value;
            }
        }
    }

    /// <summary>
    /// Pair used for the trimmed name "opActivityUI".
    /// </summary>
    private UIAtlas m_normaOpActivityUIAtlas;
    public UIAtlas NormalOpActivityUIAtlas
    {
        get { return m_normaOpActivityUIAtlas; }
        set
        {
            if (m_normaOpActivityUIAtlas == null)
            {
                m_normaOpActivityUIAtlas = value;
            }
        }
    }

    private UIAtlas m_grayOpActivityUIAtlas;
    public UIAtlas GrayOpActivityUIAtlas
    {
        get
        {
            if (m_grayOpActivityUIAtlas == null)
            {
                m_grayOpActivityUIAtlas = GetGrayAtlas(NormalOpActivityUIAtlas);
            }
            return m_grayOpActivityUIAtlas;
        }
        set
        {
            if (m_grayOpActivityUIAtlas == null)
            {
                m_grayOpActivityUIAtlas = value;
            }
        }
    }

    #endregion Atlas End

    /// <summary>
    /// Registers a normal atlas under its trimmed name, so "shareUI (Clone)" lands in
    /// NormalShareAtlas. Null atlases and names outside the ten cases are ignored. Because the
    /// setters are write-once, only the first atlas for each name is kept.
    /// </summary>
    public void SetAtlas(UIAtlas atlas)
    {
        if (atlas != null)
        {
            switch (GetTrimName(atlas.name))
            {
                case "shareUI":
                    NormalShareAtlas = atlas;
                    break;
                case "mapui":
                    NormalMapUIAtlas = atlas;
                    break;
                case "servantUI":
                    NormalServantUIAtlas = atlas;
                    break;
                case "window_top":
                    NormalWindowTopAtlas = atlas;
                    break;
                case "skill":
                    NormalSkillAtlas = atlas;
                    break;
                case "item2":
                    NormalItem2Atlas = atlas;
                    break;
                case "Item3":
                    NormalItem3Atlas = atlas;
                    break;
                case "MenuUI":
                    NormalMenuUIAtlas = atlas;
                    break;
                case "libaoUI":
                    NormalLiBaoUIAtlas = atlas;
                    break;
                case "opActivityUI":
                    NormalOpActivityUIAtlas = atlas;
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Maps any atlas to the cached normal or gray version sharing its trimmed name. Gray copies
    /// carry "(gray)" after the name, so "skill(gray)" trims back to "skill" and switching a sprite
    /// back to normal works. The result is null for a null atlas, for a name not in the table, or
    /// when that normal atlas was never registered.
    /// </summary>
    public UIAtlas GetAtlas(UIAtlas atlas, bool gray)
    {
        UIAtlas result = null;
        if (atlas == null)
        {
            return result;
        }
        string atlasName = GetTrimName(atlas.name);
        switch (atlasName)
        {
            case "shareUI":
                result = gray ? GrayShareAtlas : NormalShareAtlas;
                break;
            case "mapui":
                result = gray ? GrayMapUIAtlas : NormalMapUIAtlas;
                break;
            case "servantUI":
                result = gray ? GrayServantUIAtlas : NormalServantUIAtlas;
                break;
            case "window_top":
                result = gray ? GrayWindowTopAtlas : NormalWindowTopAtlas;
                break;
            case "skill":
                result = gray ? GraySkillAtlas : NormalSkillAtlas;
                break;
            case "item2":
                result = gray ? GrayItem2Atlas : NormalItem2Atlas;
                break;
            case "Item3":
                result = gray ? GrayItem3Atlas : NormalItem3Atlas;
                break;
            case "MenuUI":
                result = gray ? GrayMenuUIAtlas : NormalMenuUIAtlas;
                break;
            case "libaoUI":
                result = gray ? GrayLiBaoUIAtlas : NormalLiBaoUIAtlas;
                break;
            case "opActivityUI":
                result = gray ? GrayOpActivityUIAtlas : NormalOpActivityUIAtlas;
                break;
            default:
                break;
        }
        return result;
    }

    /// <summary>
    /// Cuts the name at the first '(', full-width '（', space or ideographic space, e.g. "mapui
    /// (Instance)" becomes "mapui" and "skill(gray)" becomes "skill"; a null or empty name yields
    /// an empty string, which matches no atlas case.
    /// </summary>
    private string GetTrimName(string name)
    {
        string trimName = string.Empty;
        if (!string.IsNullOrEmpty(name))
        {
            trimName = name;
            char[] tc = new char[] { '(', '（', ' ', '　' };
            int index = name.IndexOfAny(tc);
            if (index >= 0)
            {
                trimName = name.Remove(index);
            }
        }
        return trimName;
    }

    /// <summary>
    /// Builds a new gray atlas object on every call: a material using the gray shader takes the
    /// source material's properties, and an instantiated copy of the atlas gets that material. Null
    /// input, or a gray shader that Shader.Find cannot locate, gives null. Caching happens only in
    /// the Gray… properties, so direct callers get a fresh copy each time.
    /// </summary>
    public UIAtlas GetGrayAtlas(UIAtlas atlas)
    {
        if (atlas == null)
        {
            return null;
        }
        UIAtlas grayAtlas = null;
        Shader grayShader = Shader.Find("Unlit/Transparent Colored (Gray)");
        if (grayShader != null)
        {
            Material grayMat = new Material(grayShader);
            grayMat.CopyPropertiesFromMaterial(atlas.spriteMaterial);
            grayMat.shader = grayShader;
            // The "(gray)" suffix lets GetTrimName map the copy back to its base name in GetAtlas.
            grayAtlas = UnityEngine.Object.Instantiate(atlas) as UIAtlas;
            grayAtlas.spriteMaterial = grayMat;
            grayAtlas.name = atlas.name + "(gray)";
        }
        return grayAtlas;
    }

    /// <summary>
    /// Same gray build, but the source atlas is loaded by path through the game resources and the
    /// copy is simply named "gray". It is not stored in any of the cached Gray… fields.
    /// </summary>
    public UIAtlas GetGrayAtlas(string path)
    {
        UIAtlas atlas = CGameWorld.GetResources().GetAtlas(path);
        if (atlas == null)
        {
            return null;
        }
        UIAtlas grayAtlas = null;
        Shader grayShader = Shader.Find("Unlit/Transparent Colored (Gray)");
        if (grayShader != null)
        {
            Material grayMat = new Material(grayShader);
            grayMat.CopyPropertiesFromMaterial(atlas.spriteMaterial);
            grayMat.shader = grayShader;
            grayAtlas = UnityEngine.Object.Instantiate(atlas) as UIAtlas;
            grayAtlas.spriteMaterial = grayMat;
            grayAtlas.name = "gray";
        }
        return grayAtlas;
    }

    /// <summary>
    /// Switches every UISprite under go to the normal or gray version of its current atlas.
    /// GetComponentsInChildren without arguments skips inactive children. A sprite whose atlas is
    /// not one of the ten registered names gets a null atlas from GetAtlas.
    /// </summary>
    public void SetSpritesAtlas(GameObject go, bool gray)
    {
        if (go != null)
        {
            UISprite[] sprites = go.GetComponentsInChildren<UISprite>();
            if (sprites != null && sprites.Length > 0)
            {
                for (int i = 0, imax = sprites.Length; i < imax; i++)
                {
                    sprites[i].atlas = GetAtlas(sprites[i].atlas, gray);
                }
            }
        }
    }

    /// <summary>
    /// 引导到具体的位置
    /// </summary>
    public delegate void GradeGuideDelegate(EGuideStep step, Vector3 v);

    public GradeGuideDelegate OnGuide;

    /// <summary>
    /// Closes currentPanel first (and the world map view when that panel is "worldmapui"), then
    /// opens the target for index. Indices 0–4 open a window, 5 starts the material coroutine, and
    /// 10, 12, 14 and 26 open a window and set gotoTarget. Most others start a function guide with
    /// EGS_LvlGuide, which SetNewGuide fires at once without checking the city UI. Unlisted values,
    /// such as 11, 22–25 and 27–30, return to the map window.
    /// </summary>
    public void HandleGradeGuide(string currentPanel, int index)
    {
        if (!string.IsNullOrEmpty(currentPanel))
        {
            IcCommonUIManager.Instance.DeleteWindow(currentPanel);
            if ("worldmapui" == currentPanel)
            {
                IcWorldMap.instance.Close();
            }
        }
        switch (index)
        {
            case 0:
                IcCommonUIManager.Instance.ShowWindow("shoppanel", EWindowOpenType.EWT_None, false);
                break;
            case 1:
                IcCommonUIManager.Instance.ShowWindow("equippanel", EWindowOpenType.EWT_None, false);
                break;
            case 2:
                IcCommonUIManager.Instance.OpenWorldMap("worldmapui");
                break;
            case 3:
                IcCommonUIManager.Instance.ShowWindow("libaopanel", EWindowOpenType.EWT_None, false);
                break;
            case 4:
                IcCommonUIManager.Instance.ShowWindow("lotterypanel", EWindowOpenType.EWT_None, false);
                break;
            case 5:
                CGameWorld.GetCoroutineManager().StartCoroutine(IcCommonUIManager.Instance.ActivityMaterialDefaultCoroutine(0));
                break;
            case 8:
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_FuMoZhiTa, Guide_State.EGS_LvlGuide);
                break;
            case 6:
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_HuSong, Guide_State.EGS_LvlGuide);
                break;
            case 7:
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_BaoZang, Guide_State.EGS_LvlGuide);
                break;
            case 9:
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_DuoBao, Guide_State.EGS_LvlGuide);
                break;
            case 21:
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_ShiLian, Guide_State.EGS_LvlGuide);
                break;
            case 10:
                IcCommonUIManager.Instance.ShowWindow("attributepanel", EWindowOpenType.EWT_None, false);
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_RoleSkill;
                break;
            case 19:
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_KunNamMoShi, Guide_State.EGS_LvlGuide);
                break;
            case 12:
                IcCommonUIManager.Instance.ShowWindow("attributepanel", EWindowOpenType.EWT_None, false);
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_RoleJinJie;
                break;
            case 13:
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_Sociality, Guide_State.EGS_LvlGuide);
                break;
            case 14:
                IcCommonUIManager.Instance.ShowWindow("peiyangpanel", EWindowOpenType.EWT_None, false);
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_RoleMeiLi;
                break;
            case 15:
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_JingJiChang, Guide_State.EGS_LvlGuide);
                break;
            case 16:
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_GongHui, Guide_State.EGS_LvlGuide);
                break;
            case 17:
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_FuMoRenWu, Guide_State.EGS_LvlGuide);
                break;
            case 26:
                IcCommonUIManager.Instance.ShowWindow("zhenpanel", EWindowOpenType.EWT_None, false);
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_JiBan;
                break;
            case 18:
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_ZhuHun, Guide_State.EGS_LvlGuide);
                break;
            case 34:
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_MingKe, Guide_State.EGS_LvlGuide);
                break;
            case 20:
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_XunBao, Guide_State.EGS_LvlGuide);
                break;
            case 32:
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_XiLian, Guide_State.EGS_LvlGuide);
                break;
            case 31:
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_YongChuangLianYu, Guide_State.EGS_LvlGuide);
                break;
            case 33:
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_ShouHuNvShen, Guide_State.EGS_LvlGuide);
                break;
            case 35:
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_QiYuan, Guide_State.EGS_LvlGuide);
                break;
            case 36:
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_DanTiao, Guide_State.EGS_LvlGuide);
                break;
            default:
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
                break;
        }
    }

    /// <summary>
    /// Springs a draggable panel so that go, lowered by _y, lines up with the panel's visible
    /// origin. That origin is the panel's local position plus its clip-range centre, with
    /// chatClipping.w taken off on y. mpanel must carry a UIDraggablePanel, or reading its scale
    /// throws.
    /// </summary>
    public void RoleToPosition(Vector4 chatClipping, UIPanel mpanel, GameObject go, float _y, int scrollTime)
    {
        Transform trans = mpanel.cachedTransform;
        Vector4 cr = mpanel.clipRange;
        Vector3 localPos = trans.localPosition;
        localPos.x = localPos.x + cr.x;
        localPos.y = localPos.y + cr.y - chatClipping.w;
        Vector3 localToPos = go.transform.localPosition - new Vector3(0, _y, 0);
        // TransformPoint followed by InverseTransformPoint on the same transform returns the same
        // local point, so localToPos stays in the panel's local space.
        localToPos = trans.TransformPoint(localToPos);
        localToPos = trans.InverseTransformPoint(localToPos);
        Vector3 panelLocalPos = localPos;
        Vector3 offset = localToPos - panelLocalPos;
        UIDraggablePanel uiDragPanel = mpanel.GetComponent<UIDraggablePanel>();
        // An axis whose drag scale is zero cannot scroll, so its offset is dropped and the spring
        // moves only along the draggable axes.
        if (uiDragPanel.scale.x == 0f)
        {
            offset.x = 0f;
        }
        if (uiDragPanel.scale.y == 0f)
        {
            offset.y = 0f;
        }
        if (uiDragPanel.scale.z == 0f)
        {
            offset.z = 0f;
        }
        // The spring runs at strength 8 and the scroll time is tripled, e.g. scrollTime 2 gives
        // ScrollTime 6; OnFinished restores the defaults once it ends.
        m_sp = SpringPanel.Begin(uiDragPanel.gameObject, trans.localPosition - offset, 8f);
        m_sp.ScrollTime = scrollTime * 3;
        m_sp.DefineScroll = true;
        m_sp.onFinished = OnFinished;
    }

    /// <summary>
    /// Holds only the latest spring started by RoleToPosition, so OnFinished always resets that
    /// one.
    /// </summary>
    private SpringPanel m_sp;
    private void OnFinished()
    {
        if (m_sp != null)
        {
            m_sp.ScrollTime = 1;
            m_sp.DefineScroll = false;
        }
    }

    /// <summary>
    /// 抽奖红点提示
    /// </summary>
    /// <returns></returns>
    public bool IsContainChouJiangTip()
    {
        // The first test needs at least 30 of item 20100 in the backpack and a positive
        // GetDoEven(9, 0); failing that, either lottery countdown below 1 also shows the dot.
        int rePackNum = CGameWorld.MainRole().GetBackPack().Count(20100);
        int doneven = CGameWorld.MainRole().GetDoEven(9, 0);
        if (rePackNum >= 30 && doneven > 0)
        {
            return true;
        }

        if (CGameWorld.MainRole().GetPlayerDownTime(EPlayerTime.EPlayerTime_Rand_Jiang) < 1 ||
CGameWorld.MainRole().GetPlayerDownTime(EPlayerTime.EPlayerTime_Rand_Item) < 1)
        {
            return true;
        }
        if (CGameWorld.MainRole().GetPlayerDownTime(EPlayerTime.EPlayerTime_Rand_Jiang) < 1)
        {
            return true;
        }
        return false;
    } 

    /// <summary>
    /// 活动红点提示
    /// </summary>
    /// <returns></returns>
    public bool IsContainActivityTip()
    {
        // Short-circuits left to right, so the later checks run only when the earlier ones are
        // false.
        if (IsContainJinjiTip() || IsContainBuJiTip() || IsContainQiYuanTip())
        {
            return true;
        }
        return false;
    }

   /// <summary>
   /// 补给红点提示
   /// </summary>
   /// <returns></returns>
    public bool IsContainBuJiTip()
    {
        if (IsContainBuChongTiLi() || IsContainCanHeCheng())
        {
            return true;
        }
        return false;

    }

    /// <summary>
    /// 补充体力 红点提示
    /// </summary>
    /// <returns></returns>
    public bool IsContainBuChongTiLi()
    {
        // Times are HHMM integers: the first window (12:00–14:00) checks claim slot 0 and the
        // second (18:00–20:00) checks slot 1. At 13:05, for example, cur is 1305, the first window
        // matches and IsCanTakeTiLi(0) decides; outside both windows the result is false.
        int leftTime = 0;
        if (IsInLimitTime(1200, 1400, out leftTime))
        {
            if (IsCanTakeTiLi(0))
            {
                return true;
            }
        }
        else if (IsInLimitTime(1800, 2000, out leftTime))
        {
            if (IsCanTakeTiLi(1))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 碎片兑换红点提示
    /// </summary>
    /// <returns></returns>
    public bool IsContainCanHeCheng()
    {
        if (IsContainCanLowHeCheng() || IsContainCanMidHeCheng() || IsContainCanHigHeCheng())
        {
            return true;
        }
        return false;
    }


    /// <summary>
    ///  低级符文兑换提示
    /// </summary>
    /// <returns></returns>
    public bool IsContainCanLowHeCheng()
    {
        // On first use it resolves the four items of the low page through the item manager; a
        // failed Search leaves a null slot, which the loop below skips.
        if (m_lowList.Count == 0)
        {
            List<stLueDuoInfo> list = CGameWorld.GetItemManager().GetLueDuoItemListByPage(LOW_FUWEN_INDEX);
            for (int i = 0; i < FUWEN_NUM; i++)
            {
                CIsItem csItem = CGameWorld.GetItemManager().Search(list[i].m_iItemId);
                m_lowList.Add(csItem);
            }
        }
        // Shows the hint when any fragment-type item in the cache has an owned fragment count at
        // least equal to its m_iVNum1, e.g. 10 owned against 10 needed is enough.
        if (m_lowList.Count == FUWEN_NUM)
        {
            for (int i = 0; i < FUWEN_NUM; i++)
            {
                if (m_lowList[i] == null)
                {
                    continue;
                }
                if (m_lowList[i].m_eType == EIsType.EIS_ITEM_DEBRIS)
                {
                    int num = m_lowList[i].m_iVNum1;
                    int hasNum = CGameWorld.GetDebrisManage().GetDebrisCount(m_lowList[i].m_iItemID);
                    if (hasNum >= num)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    ///  中级符文兑换提示
    /// </summary>
    /// <returns></returns>
    public bool IsContainCanMidHeCheng()
    {
       
        // Same build-once cache and fragment test as the low page, on the mid page's four items.
        if (m_midList.Count == 0)
        {
            List<stLueDuoInfo> list = CGameWorld.GetItemManager().GetLueDuoItemListByPage(MID_FUWEN_INDEX);
            for (int i = 0; i < FUWEN_NUM; i++)
            {
                CIsItem csItem = CGameWorld.GetItemManager().Search(list[i].m_iItemId);
                m_midList.Add(csItem);
            }
        }
        if (m_midList.Count == FUWEN_NUM)
        {
            for (int i = 0; i < FUWEN_NUM; i++)
            {
                if (m_midList[i] == null)
                {
                    continue;
                }
                if (m_midList[i].m_eType == EIsType.EIS_ITEM_DEBRIS)
                {
                    int num = m_midList[i].m_iVNum1;
                    int hasNum = CGameWorld.GetDebrisManage().GetDebrisCount(m_midList[i].m_iItemID);
                    if (hasNum >= num)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    ///  高级符文兑换提示
    /// </summary>
    /// <returns></returns>
    public bool IsContainCanHigHeCheng()
    {
       
        // Same build-once cache and fragment test, on the high page's four items.
        if (m_higList.Count == 0)
        {
            List<stLueDuoInfo> list = CGameWorld.GetItemManager().GetLueDuoItemListByPage(HIG_FUWEN_INDEX);
            for (int i = 0; i < FUWEN_NUM; i++)
            {
                CIsItem csItem = CGameWorld.GetItemManager().Search(list[i].m_iItemId);
                m_higList.Add(csItem);
            }
        }
        if (m_higList.Count == FUWEN_NUM)
        {
            for (int i = 0; i < FUWEN_NUM; i++)
            {
                if (m_higList[i] == null)
                {
                    continue;
                }
                if (m_higList[i].m_eType == EIsType.EIS_ITEM_DEBRIS)
                {
                    int num = m_higList[i].m_iVNum1;
                    int hasNum = CGameWorld.GetDebrisManage().GetDebrisCount(m_higList[i].m_iItemID);
                    if (hasNum >= num)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 竞技场挑战次数提示
    /// </summary>
    /// <returns></returns>
    public bool IsContainJingjiChangTip()
    {
        // Below the level required for the arena panel there is never a hint; above it, a positive
        // GetDoEven(9, 7) and an expired PVP countdown are both needed.
        int needLvl = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_JinjiChang);
        if (CGameWorld.MainRole().GetLevel() < needLvl)
        {
            return false;
        }

        int doneven = CGameWorld.MainRole().GetDoEven(9, 7);
        int downTime = CGameWorld.MainRole().GetPlayerDownTime(EPlayerTime.EPlayerTime_Pvp);
        if (downTime <= 0 && doneven > 0)
        {
            return true;
        }
        return false;
    }

   /// <summary>
   /// 奇缘红点提示
   /// </summary>
   /// <returns></returns>
    public bool IsContainQiYuanTip()
    {
        int needLvl = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HeroQiYuan);
        if (CGameWorld.MainRole().GetLevel() < needLvl)
        {
            return false;
        }

        int saveNum = CGameWorld.MainRole().GetSaveAttr(12);

        // Takes the tens digit of saved attribute 12 and subtracts it from 3; e.g. 1214 gives (14
        // - 4) / 10 = 1, so num is 2 and the hint can show, while a tens digit of 3 gives 0 and no
        // hint.
        int num = (3 - (saveNum % 100 - saveNum % 10) / 10);
        int downTime = CGameWorld.MainRole().GetPlayerDownTime(EPlayerTime.EPlayerTime_QiYuan);
        if (num > 0 && downTime <= 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 挑战红点提示
    /// </summary>
    /// <returns></returns>
    public bool IsContainChallengeTip()
    {
        // The hint needs three things in turn: the panel's level requirement, the challenge time
        // window from IcActivityPanelManager, and at least one challenge left.
        int needLvl = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_Challenge);
        if (CGameWorld.MainRole().GetLevel() < needLvl)
        {
            return false;
        }

        if (!IcActivityPanelManager.IsChallengeTime())
        {
            return false;
        }

        if (CGameWorld.MainRole().GetChallengeNum() < 1)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 体力是否能领取 0:12  1:18
    /// </summary>
    /// <param name="iIndex"></param>
    /// <returns></returns>
    public bool IsCanTakeTiLi(sbyte iIndex)
    {
        // Only slots 0 and 1 exist; any other value reports "cannot take".
        if (iIndex < 0 || iIndex >= 2)
        {
            return false;
        }
        // Slot 0 maps to state value 2 and slot 1 to 4 (2 shifted by the slot); the stamina can be
        // taken only while that state is not saved on the role.
        int state = 2 << iIndex;
        if (CGameWorld.MainRole().IsSaveState((ESaveAttrStateType)state))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 进击目标提示
    /// </summary>
    /// <returns></returns>
    public bool IsContainJinjiTip()
    {
        // Checks map 101, then map 100, then the arena; the first true result ends the check.
        if (IsContainTuanZhan(101) || IsContainTuanZhan(100) || IsContainJingjiChangTip())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 团战 判断是否在活动时间内
    /// </summary>
    /// <param name="mapId"></param>
    /// <returns></returns>
    public bool IsContainTuanZhan(int mapId)
    {
        // Map 101 needs level 30 and map 100 needs level 16, and either is skipped while its
        // activity flag is set; other map ids have no gate. All maps then need scene info and a
        // current time inside its window.
        int lefttime = 0;
        if (mapId == 101)
        {
            if (!IsConformOpenLevel(30))
            {
                return false;
            }
            if (CGameWorld.GetUIDataManager().BActivityWorldBoss)
            {
                return false;
            }
        }
        else if (mapId == 100)
        {
            if (!IsConformOpenLevel(16))
            {
                return false;
            }
            if (CGameWorld.GetUIDataManager().BActivityGuoZhan)
            {
                return false;
            }
        }
        stTuanZhanInfo info = CGameWorld.GetSceneManager().FindTuanZhanInfo(mapId);
        if (info != null && IsInLimitTime(info.iBeginTime, info.iEndTime, out lefttime))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 是否符合等级要求
    /// </summary>
    /// <param name="lvl"></param>
    /// <returns></returns>
    public bool IsConformOpenLevel(int lvl)
    {
        int curRolelvl = CGameWorld.MainRole().GetLevel();
        if (curRolelvl < lvl)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 是否在开启时间
    /// </summary>
    /// <param name="startTime"></param>
    /// <param name="endTime"></param>
    /// <param name="leftTime"></param>
    /// <returns></returns>
    public bool IsInLimitTime(int startTime, int endTime, out int leftTime)
    {
        // Current server time is packed as HHMM and compared inclusively, so 12:00–14:00 is
        // 1200–1400. On a miss, leftTime is minutes: before the start it is the gap to the start,
        // e.g. 10:00 to 12:00 gives 200, which becomes 2 * 60 + 0 = 120. After the end it counts
        // to endTime on the following day.
        leftTime = 0;
        DateTime now = CGameWorld.GetApp().GetServerTime();
        int hour = now.Hour;
        int minute = now.Minute;
        int cur = hour * 100 + minute;

        if (cur >= startTime && cur <= endTime)
        {
            return true;
        }
        if (cur <= startTime)
        {
            leftTime = ((startTime - cur) / 100) * 60 + (startTime - cur) % 100;
        }
        else if (cur > endTime)
        {
            leftTime = ((endTime + 2400 - cur) / 100) * 60 + (endTime + 2400 - cur) % 100;
        }
        return false;
    }

    /// <summary>
    /// 是否在开启时间 传记 乱斗用的
    /// </summary>
    /// <param name="startTime"></param>
    /// <param name="endTime"></param>
    /// <param name="leftTime"></param>
    /// <returns></returns>
    public bool IsInActivityLimitTime(int startTime, int endTime, out int leftTime)
    {
        // Like IsInLimitTime but leftTime is in seconds, with the hour and minute parts subtracted
        // separately. For example, 11:50 against a 12:00 start gives (12 - 11) * 3600 + (0 - 50) *
        // 60 = 600. After the end it counts to endTime on the next day, e.g. end 22:00 at 22:30
        // gives 24 * 3600 - 30 * 60 = 84600.
        leftTime = 0;
        DateTime now = CGameWorld.GetApp().GetServerTime();
        int hour = now.Hour;
        int minute = now.Minute;
        int cur = hour * 100 + minute;

        if (cur >= startTime && cur <= endTime)
        {
            return true;
        }
        if (cur < startTime)
        {
            leftTime = (startTime / 100 - cur / 100) * 3600 + (startTime % 100 - cur % 100) * 60;
        }
        else if (cur > endTime)
        {
            leftTime = ((endTime + 2400) / 100 - cur / 100) * 3600 + ((endTime + 2400) % 100 - cur % 100) * 60;
        }
        return false;
    }

    /// <summary>
    /// 保存远征数据ID
    /// </summary>
    /// <param name="pList"></param>
    public void SaveYuanZhengDataId(List<int> pList)
    {
        // Always writes six keys: ids past the sixth are dropped and unused keys get 0. The zero
        // padding is what stops GetSaveYuanZhengDataId. pList must not be null.
        for (int i = 0; i < 6; i++)
        {
            if (i < pList.Count)
            {
                PlayerPrefs.SetInt(string.Format("yuanZhengDataId{0}", i), pList[i]);
            }
            else
            {
                PlayerPrefs.SetInt(string.Format("yuanZhengDataId{0}", i), 0);
            }
        }
    }

    /// <summary>
    /// 获取远征数据ID
    /// </summary>
    /// <returns></returns>
    public List<int> GetSaveYuanZhengDataId()
    {
        // Reads keys in order and stops at the first id that is not positive, so a stored 0 or
        // negative id in the middle cuts off everything after it; missing keys read as 0.
        List<int> pList = new List<int>();
        int id = 0;
        for (int i = 0; i < 6; i++)
        {
            id = PlayerPrefs.GetInt(string.Format("yuanZhengDataId{0}", i));
            if (id > 0)
            {
                pList.Add(id);
            }
            else
            {
                break;
            }
        }
        return pList;
    }

    /// <summary>
    /// 保存勇气海域dataId
    /// </summary>
    /// <param name="pList"></param>
    public void SaveCourageSeaDataId(List<int> pList)
    {
        // Same zero-padded layout as the expedition ids, with five keys.
        for (int i = 0; i < 5; i++)
        {
            if (i < pList.Count)
                PlayerPrefs.SetInt(string.Format("CourageSeaDataId{0}", i), pList[i]);
            else
                PlayerPrefs.SetInt(string.Format("CourageSeaDataId{0}", i), 0);
        }
    }

    /// <summary>
    /// 获取勇气海域dataId
    /// </summary>
    /// <returns></returns>
    public List<int> GetSaveCourageSeaDataId()
    {
        // Stops at the first non-positive id, like GetSaveYuanZhengDataId.
        List<int> pList = new List<int>();
        int id = 0;
        for (int i = 0; i < 5; i++)
        {
            id = PlayerPrefs.GetInt(string.Format("CourageSeaDataId{0}", i));
            if (id > 0)
                pList.Add(id);
            else
                break;
        }
        return pList;
    }

    /// <summary>
    /// 保存试练数据Id
    /// </summary>
    /// <param name="iType"></param>
    /// <param name="pList"></param>
    public void SaveShiLianDataId(int iType, List<int> pList)
    {
        // Four keys per iType, each trial type stored under its own key prefix and padded with 0.
        for (int i = 0; i < 4; i++)
        {
            if (i < pList.Count)
                PlayerPrefs.SetInt(string.Format("ShiLianDataId{0}_{1}", iType, i), pList[i]);
            else
                PlayerPrefs.SetInt(string.Format("ShiLianDataId{0}_{1}", iType, i), 0);
        }
    }

    /// <summary>
    /// 获取试练数据ID
    /// </summary>
    /// <param name="iType"></param>
    /// <returns></returns>
    public List<int> GetSaveShiLianDataId(int iType)
    {
        // Reads only the keys of the given iType and stops at the first non-positive id.
        List<int> pList = new List<int>();
        int id = 0;
        for (int i = 0; i < 4; i++)
        {
            id = PlayerPrefs.GetInt(string.Format("ShiLianDataId{0}_{1}", iType, i));
            if (id > 0)
                pList.Add(id);
            else
                break;
        }
        return pList;
    }

    /// <summary>
    /// 保存竞技场爬塔数据ID
    /// </summary>
    /// <param name="pList"></param>
    public void SaveArenaTowerDataId(List<int> pList)
    {
        // Same layout with ten keys for the arena tower.
        for (int i = 0; i < 10; i++)
        {
            if (i < pList.Count)
                PlayerPrefs.SetInt(string.Format("arenaTowerDataId{0}", i), pList[i]);
            else
                PlayerPrefs.SetInt(string.Format("arenaTowerDataId{0}", i), 0);
        }
    }

    /// <summary>
    /// 获取竞技场爬塔数据ID
    /// </summary>
    /// <returns></returns>
    public List<int> GetSaveArenaTowerDataId()
    {
        // Returns up to ten ids and stops at the first non-positive one.
        List<int> pList = new List<int>();
        int id = 0;
        for (int i = 0; i < 10; i++)
        {
            id = PlayerPrefs.GetInt(string.Format("arenaTowerDataId{0}", i));
            if (id > 0)
                pList.Add(id);
            else
                break;
        }
        return pList;
    }

    public stMiJingData NowMiJingData { get; set; }

    /// <summary>
    /// Holds at most one pending callback per Delegate_Type; registering again under the same type
    /// replaces the earlier one without calling it.
    /// </summary>
    private Dictionary<Delegate_Type, CallBackDelegate> m_callBacks = new Dictionary<Delegate_Type, CallBackDelegate>();
    /// <summary>
    /// Registers under DT_Normal.
    /// </summary>
    public void AddDelegate(Callback hander, params System.Object[] args)
    {
        AddDelegate(hander, Delegate_Type.DT_Normal, args);
    }

    public void AddDelegate(Callback hander, Delegate_Type type, params System.Object[] args)
    {
        CallBackDelegate del = new CallBackDelegate();
        del.mCallback = hander;
        del.mArgs = args;
        m_callBacks[type] = del;
    }

    /// <summary>
    /// Same as AddDelegate under DT_Normal.
    /// </summary>
    public void CallBackUI(Callback callBack, params System.Object[] args)
    {
        AddDelegate(callBack, args);
    }

    /// <summary>
    /// Runs the callback for type once and then forgets it. Arguments stored at registration win;
    /// only when none were stored are the call-time args used. If the callback itself registers a
    /// new handler for the same type, the Remove below deletes that new one too. If it throws, the
    /// entry stays registered.
    /// </summary>
    public void OnCallBack(Delegate_Type type = Delegate_Type.DT_Normal, params System.Object[] args)
    {
        CallBackDelegate del = null;
        if (m_callBacks.TryGetValue(type, out del))
        {
            if (del.mArgs == null || del.mArgs.Length == 0)
            {
                del.mArgs = args;
            }
            del.mCallback(del.mArgs);
            del.mCallback = null;
            m_callBacks.Remove(type);
        }
    }

    /// <summary>
    /// Drops every pending callback without invoking any; each is nulled first so a
    /// CallBackDelegate still referenced elsewhere no longer holds its handler.
    /// </summary>
    public void ClearCallBack()
    {
        Dictionary<Delegate_Type, CallBackDelegate>.Enumerator it = m_callBacks.GetEnumerator();
        while (it.MoveNext())
        {
            it.Current.Value.mCallback = null;
        }
        m_callBacks.Clear();
    }

    private List<int> m_addButtonGuideIds = new List<int>();

    /// <summary>
    /// 是否有添加的界面引导
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool IsContainGuideButtonId(int id)
    {
        // Searches the role manager's horizontal guides first, then the vertical ones, and stops
        // at the first matching id.
        List<IcButtonGuide> guides = CGameWorld.GetRoleManager().HorizontalButtonGuides;
        for (int i = 0; i < guides.Count; i++)
        {
            if (guides[i].m_iGuideId == id)
            {
                return true;
            }
        }
        guides = CGameWorld.GetRoleManager().VerticalButtonGuides;
        for (int i = 0; i < guides.Count; i++)
        {
            if (guides[i].m_iGuideId == id)
            {
                return true;
            }
        }
        return false;
    }

    #region 战斗引导

    /// <summary>
    /// Fight guide targets, one per stepId; lookups are a linear scan.
    /// </summary>
    private List<GuideFightData> allGuideDatas = new List<GuideFightData>();

    /// <summary>
    /// The first registration for a stepId wins; later calls with the same step are ignored.
    /// </summary>
    public void AddGuideData(GameObject go, Vector3 size, int stepId, int fingerId)
    {
        if (GetGuideData(stepId) == null)
        {
            GuideFightData guideData = new GuideFightData();
            guideData.go = go;
            guideData.size = size;
            guideData.stepId = stepId;
            guideData.fingerId = fingerId;
            allGuideDatas.Add(guideData);
        }
    }

    public GuideFightData GetGuideData(int stepId)
    {
        for (int i = 0; i < allGuideDatas.Count; i++)
        {
            if (allGuideDatas[i].stepId == stepId)
            {
                return allGuideDatas[i];
            }
        }
        return null;
    }
    #endregion 战斗引导

    public void GetLineShopData()
    {
        // Sends a fixed request on the map connection: command 1016, an int 0 and the byte 23.
        // Nothing is sent when there is no map connection or BeginWrite gives no packet.
        CNet pNetMap = CGameWorld.GetApp().MapNet;
        if (pNetMap != null)
        {
            CG_CmdPacket packet = pNetMap.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort(1016);
                packet.WriteInt(0);
                packet.WriteByte((sbyte)23);
                pNetMap.Send(packet);
            }
        }
    }

    /// <summary>
    /// 是否在引导期间
    /// </summary>
    public bool IsGradeGuide { get; set; }

    /// <summary>
    /// Grade guides per role level, with at most one entry per Grade_Type within a level.
    /// </summary>
    private Dictionary<int, List<GradeGuideData>> m_allGradeGuides = new Dictionary<int, List<GradeGuideData>>();

    /// <summary>
    /// Files the guide under the role's current level. It does nothing when the role manager has no
    /// guide for that level, when IsContainGradeStep reports the step for that level, or when this
    /// level already holds a guide of the same step type.
    /// </summary>
    public void AddGradeGuide(GameObject go, Vector3 size, Grade_Type stepType, int fingerId)
    {
        int iLvl = CGameWorld.MainRole().GetLevel();
        if (CGameWorld.GetRoleManager().GetGuildByLvl(iLvl) == null)
            return;
        if (CGameWorld.GetRoleManager().IsContainGradeStep(iLvl, stepType))
            return;

        if (!m_allGradeGuides.ContainsKey(iLvl))
        {
            List<GradeGuideData> list = new List<GradeGuideData>();
            m_allGradeGuides.Add(iLvl, list);
        }

        if (m_allGradeGuides.ContainsKey(iLvl))
        {
            GradeGuideData gradeGuide;
            if (GetGradeGuide(iLvl, stepType, out gradeGuide))
            {
                return;
            }

            gradeGuide = new GradeGuideData();
            gradeGuide.go = go;
            gradeGuide.size = size;
            gradeGuide.stepType = stepType;
            gradeGuide.fingerId = fingerId;
            m_allGradeGuides[iLvl].Add(gradeGuide);
        }
    }

    /// <summary>
    /// 获取对应的引导
    /// </summary>
    /// <param name="iLvl"></param>
    /// <param name="type"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    public bool GetGradeGuide(int iLvl, Grade_Type type, out GradeGuideData data)
    {
        // Returns the first guide of the given type at that level; data is null and the result
        // false when none exists.
        data = null;
        if (!m_allGradeGuides.ContainsKey(iLvl))
        {
            return false;
        }

        for (int i = 0; i < m_allGradeGuides[iLvl].Count; i++)
        {
            if (m_allGradeGuides[iLvl][i].stepType == type)
            {
                data = m_allGradeGuides[iLvl][i];
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// EGS_None starts the guide only while "cityui" is showing, and otherwise drops it.
    /// EGS_CityGuide first returns to the map window when the city is not showing, then starts the
    /// guide. Any other state starts it at once. Setting INewFunctionId also rewinds the step
    /// counter to 0 before the guide UI refreshes.
    /// </summary>
    public void SetNewGuide(ENewGuideType type, Guide_State state = Guide_State.EGS_None)
    {
        if (state == Guide_State.EGS_None)
        {
            //检测是否有主城
            if (!CGameWorld.GetUIManager().IsWindowShow("cityui"))
            {
                return;
            }
        }
        else if (state == Guide_State.EGS_CityGuide)
        {
            if (!CGameWorld.GetUIManager().IsWindowShow("cityui"))
            {
                //其他界面某个操作完成 关闭当前界面 回到主城
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
            }
        }
        else
        {
            //立即触发
        }
        CGameWorld.GetUIDataManager().INewFunctionId = (int)type;
        IcNewGuideManagerUI.Instance.SetNewFunctionGuide();
    }

    /// <summary>
    /// Advances the running function guide only when type matches FunctionGuideType. Id 26 with no
    /// guild (m_iGuildId below 1) deletes the guide instead. Id 20 hides the guide before
    /// advancing. Ids 30 and 31 never advance here. Every other id moves one step and refreshes.
    /// </summary>
    public void SetNewGuideKeyId(EFunctionGuideType type)
    {
        if (FunctionGuideType == type)
        {
            if (INewFunctionId == 26)
            {
                if (CGameWorld.MainRole().m_iGuildId < 1)
                {
                    IcNewGuideManagerUI.Instance.DeleteFunctionGuide(true, EFunctionGuideType.EFT_GuildDuiHuan);
                    return;
                }
            }
            else if (INewFunctionId == 20)
            {
                IcNewGuideManagerUI.Instance.HideFunctionGuide();
            }
            else if (INewFunctionId == 30)
            {
                return;
            }
            else if (INewFunctionId == 31)
            {
                return;
            }

            CGameWorld.GetUIDataManager().INewFunctionKeyId++;
            IcNewGuideManagerUI.Instance.SetNewFunctionGuide();
        }
    }

    /// <summary>
    /// One target object per guide type; a later registration replaces the earlier, and lookups of
    /// an unknown type give null.
    /// </summary>
    private Dictionary<EFunctionGuideType, GameObject> m_allFunctionGuides = new Dictionary<EFunctionGuideType, GameObject>();

    public void AddFunctionGuide(EFunctionGuideType type, GameObject go)
    {
        m_allFunctionGuides[type] = go;
    }

    public GameObject GetFunctionGuide(EFunctionGuideType type)
    {
        GameObject go = null;
        m_allFunctionGuides.TryGetValue(type, out go);
        return go;
    }

    /// <summary>
    /// 上次打开的界面 用于异端之治
    /// </summary>
    public string LastOpenUI { get; set; }

    /// <summary>
    /// 材料引导关闭 ugui使用
    /// </summary>
    /// <param name="strPanel"></param>
    public void CloseShowPanel(string strPanel)
    {
        // When the closing panel is the material guide's destination, the code returns to
        // strClosePanel if that window exists. Returning to the world map also reopens the map
        // view; any other window gets the game background. A missing or empty close panel, or a
        // different panel, falls back to the map window. MatStruct is reset in every case.
        stMaterialStruct matStruct = CGameWorld.GetUIDataManager().MatStruct;
        if (matStruct.strDesPanel == strPanel)
        {
            if (string.IsNullOrEmpty(matStruct.strClosePanel))
            {
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
            }
            else if (CGameWorld.GetUIManager().IsHasWindow(matStruct.strClosePanel))
            {
                IcCommonUIManager.Instance.SetWindow(matStruct.strClosePanel, true);
                if ("worldmapui" == matStruct.strClosePanel)
                {
                    IcWorldMap.instance.Open();
                }
                else
                {
                    IcCommonUIManager.Instance.SetGameBackground(1f, true);
                }
            }
            else
            {
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
            }
        }
        else
        {
            IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
        }
        CGameWorld.GetUIDataManager().MatStruct = stMaterialStruct.Default;
    }

    public void DeleteShowPanel(string strPanel)
    {
        stMaterialStruct matStruct = CGameWorld.GetUIDataManager().MatStruct;
        IcCommonUIManager.Instance.DeleteWindow(strPanel);
        CGameWorld.GetUIDataManager().MatStruct = stMaterialStruct.Default;
    }


    /// <summary>
    /// Deletes the tip panel, then shows the window recorded in closeType; the default returns to
    /// the map window and, when the tip was "equippanel" and the guide UI exists, lets the guide UI
    /// continue. closeType is always reset afterwards.
    /// </summary>
    public void CloseGuideTipPanel(string strPanel)
    {
        IcCommonUIManager.Instance.DeleteWindow(strPanel);
        ECloseType type = CGameWorld.GetUIDataManager().closeType;
        switch (type)
        {
            case ECloseType.ECT_ActivityPanel:
                IcCommonUIManager.Instance.SetWindow("activitypanel", true);
                IcCommonUIManager.Instance.SetGameBackground(1f, true);
                break;
            case ECloseType.ECT_WorldMapPanel:
                IcCommonUIManager.Instance.SetWindow("worldmapui", true);
                break;
            case ECloseType.ECT_ChatPanel:
                IcCommonUIManager.Instance.SetWindow("citychat", true);
                break;
            case ECloseType.ECT_LibaoPanel:
                IcCommonUIManager.Instance.SetWindow("libaopanel", true);
                IcCommonUIManager.Instance.SetGameBackground(1f, true);
                break;
            case ECloseType.ECT_ShopPanel:
                IcCommonUIManager.Instance.SetWindow("shoppanel", true);
                break;
            case ECloseType.ECT_FightSuccenssPanel:
                IcCommonUIManager.Instance.SetWindow("fightSuccessPanel", true);
                break;
            case ECloseType.ECT_MailPanel:
                IcCommonUIManager.Instance.SetWindow("mailpanel", true);
                break;
            case ECloseType.ECT_AchievementPanel:
                IcCommonUIManager.Instance.SetWindow("achievementpanel", true);
                break;
            case ECloseType.ECT_GuildPanel:
                IcCommonUIManager.Instance.SetWindow("myguildpanel", true);
                break;
            case ECloseType.ECT_ChargePanel:
                IcCommonUIManager.Instance.SetWindow("chargepanel", true);
                break;
            case ECloseType.ECT_OpActivity:
                IcCommonUIManager.Instance.SetWindow("opActivity", true);
                break;
            default:
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
                if (strPanel == "equippanel" && IcNewGuideManagerUI.Instance != null)
                {
                    IcNewGuideManagerUI.Instance.HandleGuild();
                }
                break;
        }
        CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_None;
    }

    /// <summary>
    /// For the first eight close types the recorded return window is deleted, and the world map
    /// also closes its map view. Guild, charge and op-activity are shown with SetWindow(..., true),
    /// as in CloseGuideTipPanel. closeType is reset either way.
    /// </summary>
    public void DeleteGuideTipPanel()
    {
        ECloseType type = CGameWorld.GetUIDataManager().closeType;
        switch (type)
        {
            case ECloseType.ECT_ActivityPanel:
                IcCommonUIManager.Instance.DeleteWindow("activitypanel");
                break;
            case ECloseType.ECT_WorldMapPanel:
                IcCommonUIManager.Instance.DeleteWindow("worldmapui");
                IcWorldMap.instance.Close();
                break;
            case ECloseType.ECT_ChatPanel:
                IcCommonUIManager.Instance.DeleteWindow("citychat");
                break;
            case ECloseType.ECT_LibaoPanel:
                IcCommonUIManager.Instance.DeleteWindow("libaopanel");
                break;
            case ECloseType.ECT_ShopPanel:
                IcCommonUIManager.Instance.DeleteWindow("shoppanel");
                break;
            case ECloseType.ECT_FightSuccenssPanel:
                IcCommonUIManager.Instance.DeleteWindow("fightSuccessPanel");
                break;
            case ECloseType.ECT_MailPanel:
                IcCommonUIManager.Instance.DeleteWindow("mailpanel");
                break;
            case ECloseType.ECT_AchievementPanel:
                IcCommonUIManager.Instance.DeleteWindow("achievementpanel");
                break;
            case ECloseType.ECT_GuildPanel:
                IcCommonUIManager.Instance.SetWindow("myguildpanel", true);
                break;
            case ECloseType.ECT_ChargePanel:
                IcCommonUIManager.Instance.SetWindow("chargepanel", true);
                break;
            case ECloseType.ECT_OpActivity:
                IcCommonUIManager.Instance.SetWindow("opActivity", true);
                break;
            default:
                break;
        }
        CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_None;
    }

    /// <summary>
    /// At most one gem effect exists at a time: any previous instance is destroyed first. If the
    /// prefab fails to load, that old effect is still gone and nothing replaces it.
    /// </summary>
    public static GameObject GemEffect;
    public static void CreateInstance()
    {
        if (GemEffect != null)
        {
            CUtil.Destroy(GemEffect);
        }

        UnityEngine.Object obj = Resources.Load("ui/control/zuanshi");

        if (obj == null)
        {
            return;
        }

        GemEffect = CUtil.AddChild(IcCommonUIManager.Instance.gameObject, obj);
        if (GemEffect == null)
        {
            return;
        }

        // The new effect is placed at (0, 320, -700) under the UI manager and scheduled for
        // removal after 4 seconds. Because each scheduled removal destroys whatever GemEffect
        // holds at that moment, a second CreateInstance within 4 seconds is cut short by the first
        // call's timer.
        GemEffect.transform.localPosition = new Vector3(0, 320, -700);
        GemEffect.name = "GemCheckInst";
        CGameWorld.GetCoroutineManager().StartCoroutine(CGameWorld.GetUIDataManager().DeleteGemEffect());
        IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("zuanshi"), 1.0f, false, eAudioType.SoundUI);
    }

    /// <summary>
    /// Waits 4 seconds, then destroys the current static effect if any.
    /// </summary>
    public IEnumerator DeleteGemEffect()
    {
        yield return new WaitForSeconds(4);
        if (GemEffect != null)
        {
            CUtil.Destroy(GemEffect);
        }
    }

    /// <summary>
    ///  获取屏幕宽高
    /// </summary>
    /// <returns>The screen vector.</returns>
    public Vector2 GetScreenVector()
    {
        // Starts from the UI camera's pixel rect. When NGUI's pixelSizeAdjustment is not 1, it
        // rescales to UIRoot.activeHeight, then multiplies both sides by the camera's orthographic
        // size. For example, 1920×1080 with activeHeight 720 scales by 720 / 1080 to 1280×720, and
        // an orthographic size of 1 leaves that unchanged.
        Rect mRect = CGameWorld.GetCameraManager().uiCamera.pixelRect;
        float pixelSizeAdjustment = CGameWorld.GetUIManager().GetComponent<UIRoot>().pixelSizeAdjustment;

        float w = mRect.width;
        float h = mRect.height;
        if (pixelSizeAdjustment != 1.0f && h > 1f)
        {
            float scale = CGameWorld.GetUIManager().GetComponent<UIRoot>().activeHeight / h;
            w *= scale;
            h *= scale;
        }
        w *= CGameWorld.GetCameraManager().uiCamera.orthographicSize;
        h *= CGameWorld.GetCameraManager().uiCamera.orthographicSize;
        return new Vector2(w, h);
    }

    /// <summary>
    /// Shows the localized "not enough" message with OK and Cancel, handing GoToChongZhi to the
    /// message box as its callback.
    /// </summary>
    public void SetGemNoEnoughTip()
    {
        IcMessageBox.ShowMessage(Language.Get("NoEnoughVipMoneyChongZhi"), Language.Get("OK"),
            Language.Get("Cancel"), GoToChongZhi);
    }

    /// <summary>
    /// Stops with a "please wait" notice while the recharge UI is not open. Otherwise it removes
    /// the lottery panel if present and opens the charge panel targeting EMD_FuLi.
    /// </summary>
    private void GoToChongZhi(object[] arg)
    {
        if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EOpenChongZhi))
        {
            IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
            return;
        }
        if (CGameWorld.GetUIManager().IsHasWindow("lotterypanel"))
        {
            IcCommonUIManager.Instance.DeleteWindow("lotterypanel");
        }

        IcCommonUIManager.Instance.ShowWindow("chargepanel", EWindowOpenType.EWT_None, false);
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_FuLi;
    }


    /// <summary>
    /// 是否为黑名单
    /// </summary>
    /// <param name="strName"></param>
    /// <returns></returns>
    public bool IsHistoryBlack(string strName)
    {
        // True only for a known friend entry whose state is 2; unknown names give false.
        IcFriendData data = CGameWorld.GetSocialityData().FindFriendByName(strName);
        if (data != null && data.m_iState == 2)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 战功会战
    /// </summary>
    /// <returns></returns>
    public bool IsWuGongTime()
    {
        // DayOfWeek counts Sunday as 0, so this is true on Tuesday, Thursday and Saturday (2, 4,
        // 6) by server time.
        DateTime now = CGameWorld.GetApp().GetServerTime();
        int value = Convert.ToInt32(now.DayOfWeek);
        if (value != 0 && value != 1 && value != 3 && value != 5)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 	魔功会战
    /// </summary>
    /// <returns></returns>
    public bool IsMoGongTime()
    {
        // True on Monday, Wednesday and Friday (1, 3, 5); Sunday belongs to neither this nor
        // IsWuGongTime.
        DateTime now = CGameWorld.GetApp().GetServerTime();
        int value = Convert.ToInt32(now.DayOfWeek);
        if (value != 0 && value != 2 && value != 4 && value != 6)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 截取字符串到指定范围
    /// </summary>
    /// <returns>The string.</returns>
    /// <param name="inputString">Input string.</param>
    /// <param name="len">Length.</param>
    public string CutString(string inputString, int len)
    {
        // ASCIIEncoding turns every non-ASCII character into '?' (63), so those characters, and a
        // literal '?', count as width 2 and others as 1. Characters are copied until the running
        // width passes len. The character that crosses the limit is kept, e.g. "abcdef" with len 3
        // keeps "abcd".
        System.Text.ASCIIEncoding ascii = new System.Text.ASCIIEncoding();
        int tempLen = 0;
        string tempString = "";
        byte[] s = ascii.GetBytes(inputString);
        for (int i = 0; i < s.Length; i++)
        {
            if (s[i] == 63)
            {
                tempLen += 2;
            }
            else
            {
                tempLen += 1;
            }
            try
            {
                tempString += inputString.Substring(i, 1);
            }
            catch
            {
                break;
            }
            if (tempLen > len)
                break;
        }
        //如果截过则加上半个省略号  
        byte[] mybyte = System.Text.Encoding.Default.GetBytes(inputString);
        if (mybyte.Length > len)
            tempString += "···";
        return tempString;
    }
    #region 战斗胜利失败是否继续闪烁
    /// <summary>
    /// 初始化
    /// </summary>
    public void InitMapAccount()
    {
        // Clears the current map's bAccount flag so the next IsMapAccount call on a settlement
        // window starts fresh; nothing happens without a map.
        CBaseMap map = CGameWorld.GetMap();
        if (map != null)
        {
            map.m_setting.bAccount = false;
        }
    }

    /// <summary>
    /// 删除地图账号
    /// </summary>
    /// <param name="strWindow"></param>
    public void DeleteMapAccount(string strWindow)
    {
        // Clears the flag only when one of the eight settlement or resurrection windows is being
        // deleted.
        if (strWindow == "combatsettlement" || strWindow == "resurrectpanel" ||
            strWindow == "worldBossResurrectPanel" || strWindow == "worldBossSuccessPanel" ||
            strWindow == "pvpLostPanel" || strWindow == "pvpSuccessPanel" || strWindow == "singlesettlePanel" || strWindow == "fightSuccessPanel")
        {
            CBaseMap map = CGameWorld.GetMap();
            if (map != null)
            {
                map.m_setting.bAccount = false;
            }
        }
    }

    /// <summary>
    /// 是否能闪烁
    /// </summary>
    /// <param name="strWindow"></param>
    /// <returns></returns>
    public bool IsMapAccount(string strWindow)
    {
        // For the eight settlement windows this acts as a toggle. The first call after the flag is
        // cleared sets it and returns false, and later calls return true until InitMapAccount or
        // DeleteMapAccount clears it. Other windows, or no map, always give false.
        if (strWindow == "combatsettlement" || strWindow == "resurrectpanel" ||
            strWindow == "worldBossResurrectPanel" || strWindow == "worldBossSuccessPanel" ||
            strWindow == "pvpLostPanel" || strWindow == "pvpSuccessPanel" || strWindow == "singlesettlePanel" || strWindow == "fightSuccessPanel")
        {
            CBaseMap map = CGameWorld.GetMap();
            if (map != null)
            {
                if (map.m_setting.bAccount == true)
                {
                   
                    return true;
                }
                else
                {
                    map.m_setting.bAccount = true;
                }

            }
        }

        return false;
    }

    #endregion End
    /// <summary>
    /// 挑战魂场 是否在挑战时间内
    /// </summary>
    /// <param name="iMapId"></param>
    /// <returns></returns>
    public bool IsInTiaoZhanTime(int iMapId)
    {
       
        // Uses the same inclusive HHMM window as IsInLimitTime, but the scene info must exist:
        // there is no null check before iBeginTime is read.
        stTuanZhanInfo info = CGameWorld.GetSceneManager().FindTuanZhanInfo(iMapId);
        DateTime now = CGameWorld.GetApp().GetServerTime();
        int cur = now.Hour * 100 + now.Minute;
        if (cur < info.iBeginTime || cur > info.iEndTime)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 获取红包类型
    /// </summary>
    /// <returns></returns>
    public HongBao_Type GetHongBaoType()
    {
        // Activity states 0 to 2 are cast straight to HongBao_Type; anything outside that range
        // becomes HB_None.
        HongBao_Type type = HongBao_Type.HB_None;
        int curState = IcOpActivityManager.GetActivityUIState(EActivityUIType.ERedEnvelope_Type);
        if (curState < 0 || curState > 2)
        {
            type = HongBao_Type.HB_None;
        }
        else
        {
            type = (HongBao_Type)curState;
        }
        return type;
    }

    
    /// <summary>
    /// 获取魂场的最小等级
    /// </summary>
    /// <param name="imapId"></param>
    /// <returns></returns>
    public int GetTuanZhanLvl(int imapId)
    {
        // Returns the smallest of the first three minimum levels, e.g. {20, 15, 30} gives 15. It
        // gives 0 when the map has no info, and iMinLvl must hold at least three entries.
        int iLvl = 0;
        stTuanZhanInfo info = CGameWorld.GetSceneManager().FindTuanZhanInfo(imapId);
        if (info != null)
        {
            for (int i = 0; i < 3; i++)
            {
                if (i == 0)
                {
                    iLvl = info.iMinLvl[i];
                }
                if (info.iMinLvl[i] < iLvl)
                {
                    iLvl = info.iMinLvl[i];
                }
            }
        }
        return iLvl;
    }

    /// <summary>
    /// 是否有水晶的BUFF
    /// </summary>
    /// <returns></returns>
    public bool IsHasCrystalBuffer()
    {
        // Looks at the first four buff ids in SKILL_CRYSTAL_BUFFERS on the fight role, which must
        // not be null; any one present is enough.
        int iNum = 4;
        for (int i = 0; i < iNum; i++)
        {
            CBaseSkill skill = CGameWorld.FightRole().FindBufByTypeId(CSkillDefine.SKILL_CRYSTAL_BUFFERS[i]);
            if (skill != null)
            {
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// 获取跨服战buffIndex 水晶 水晶 水晶 精炼水晶
    /// </summary>
    /// <returns></returns>
    public int GetGuildTuanZhanBuffIndex()
    {
        // Returns the index of the first of those four buffs the fight role carries, in table
        // order, or -1 when it has none.
        for (int i = 0; i < 4; i++)
        {
            CBaseSkill skill = CGameWorld.FightRole().FindBufByTypeId(CSkillDefine.SKILL_CRYSTAL_BUFFERS[i]);
            if (skill != null)
            {
                return i;
            }
        }
        return -1;
    }
}
