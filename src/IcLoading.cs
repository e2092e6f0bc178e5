/*
 * Runs the loading screen. It spins a wait indicator, fills a progress bar with a moving
 * highlight, and shows a background with a random tip. Awake stores the component in a static
 * field, and OnDestroy clears that field only while it still points to this object. Start fills
 * the shared tip array from Language. Each OnEnable picks a random background, sets the static tip
 * and calls SetDownTip. Callers push progress through SetProgress.
 */
using UnityEngine;

/// <summary>
/// 场景等待界面
/// </summary>
public class IcLoading : MonoBehaviour
{
    /// <summary>
    /// 静态帮助文字数量
    /// </summary>
    private const int MAX_TEXT_NUM = 6;
    /// <summary>
    /// 静态帮助文字前缀名
    /// </summary>
    private const string STATIC_TIP = "TextLoading_Tip";

    /// <summary>
    /// Holds the component set in Awake. OnDestroy clears it only while it still refers to this
    /// component, so destroying an older copy does not erase a newer one.
    /// </summary>
    private static IcLoading mInstance = null;
    public static IcLoading Instance
    {
        get { return mInstance; }
    }
    /// <summary>
    /// 等待转动圈
    /// </summary>
    public UISprite m_quan = null;
    [SerializeField]
    UISlider m_progress;
    [SerializeField]
    UISprite m_highlight;

    public string[] m_bgNames;

    [SerializeField]
    UITexture m_bg;

    [SerializeField]
    UILabel m_text;

    /// <summary>
    /// 静态提示
    /// </summary>
    [SerializeField]
    UILabel m_staticTip = null;
    [SerializeField]
    UITexture m_loadingBg;

    /// <summary>
    /// 转动的速度
    /// </summary>
    public float m_speed = 5f;

    /// <summary>
    /// OnEnable loads one of these paths at random with Resources.Load and puts it on m_loadingBg.
    /// </summary>
    private string[] m_texs = new string[] 
    {
        "ui/loading/loading_001",
        "ui/loading/loading_002",
        "ui/loading/loading_003",
        "ui/loading/loading_004",
    };
    /// <summary>
    /// Shared by every instance and sized by MAX_TEXT_NUM. Start fills it from the keys
    /// TextLoading_0 to TextLoading_5, and SetDownTip picks entries from it.
    /// </summary>
    static string[] m_tips = new string[MAX_TEXT_NUM];

    /// <summary>
    /// 设置提示文字
    /// </summary>
    string TextTip
    {
        set
        {
            if (null != m_text)
            {
                m_text.text = value;
            }
        }
    }

    string StaticTip
    {
        set
        {
            if (m_staticTip != null)
            {
                m_staticTip.text = value;
            }
        }
    }

    void Awake()
    {
        mInstance = this;
    }

    void Start()
    {
        for (int i = 0; i < MAX_TEXT_NUM; i++)
        {
            m_tips[i] = Language.Get(string.Format("TextLoading_{0}", i)); // 同步加载所有显示文字配置
        }
    }

    void OnDestroy()
    {
        if (mInstance == this)
        {
            mInstance = null;
        }
    }

    /// <summary>
    /// Runs each time the screen is shown, so the background and tips change on every show. The
    /// background block needs both textures to be assigned.
    /// </summary>
    void OnEnable()
    {
        if (m_loadingBg != null && m_bg != null)
        {
            IcResources resource = CGameWorld.GetResources();
            if (resource == null)
            {
                // Returning here also skips the static tip and SetDownTip, so those labels keep
                // their old text when no resource object exists.
                return;
            }

            Texture2D tex = Resources.Load("ui/loading/loading_bg") as Texture2D;
            m_bg.mainTexture = tex;
            m_bg.color = Color.black;
            // The integer Random.Range excludes its upper bound, so the index is 0 to 3 for the
            // four paths.
            tex = Resources.Load(m_texs[UnityEngine.Random.Range(0, m_texs.Length)]) as Texture2D;
            m_loadingBg.mainTexture = tex;
            // The screen vector from the UI data manager becomes the x and y scale of the loading
            // picture, which stretches it to the screen proportions.
            Vector2 containerVec = CGameWorld.GetUIDataManager().GetScreenVector();
            //按比例进行图片的缩放
            m_loadingBg.cachedTransform.localScale = new Vector3(containerVec.x, containerVec.y, 1);
        }

        if (m_staticTip != null)
        {
            string tip = Language.Get(STATIC_TIP);
            UIFont font = m_staticTip.font;
            // Asks the dynamic font to put the tip's glyphs into its texture before the label
            // shows the string.
            font.dynamicFont.RequestCharactersInTexture(tip);
            m_staticTip.text = tip;
        }

        SetDownTip();
    }

    /// <summary>
    /// Does nothing without a main player. It first shows a random generic tip, then replaces it
    /// with a random level-based line when the rule config has loading contents for the player's
    /// level. The index runs from 0 to iCount minus 1.
    /// </summary>
    private void SetDownTip()
    {
        IcPlayer mainPlayer = CGameWorld.MainRole();
        if (mainPlayer == null)
        {
            return;
        }
        TextTip = m_tips[UnityEngine.Random.Range(0, m_tips.Length)];
        int palyerLvl = CGameWorld.MainRole().GetLevel();
        stLogingData logingData = null;
        if (CGameWorld.GetRuleConfig().GetLoadingContents(palyerLvl, out logingData))
        {
            TextTip = logingData.contents[UnityEngine.Random.Range(0, logingData.iCount)];
        }
    }

    void Update()
    {
        if (null != m_quan)
        {
            // Turns by m_speed degrees about the back axis on every frame. The turn is not scaled
            // by frame time, so the spin speed follows the frame rate.
            m_quan.cachedTransform.Rotate(Vector3.back * m_speed, Space.Self);
        }
    }
    /// <summary>
    /// 设置进度条
    /// </summary>
    /// <param name="fillAmount"></param>
    public void SetProgress(float fillAmount)
    {
        if (m_progress != null)
        {
            // Clamps the value to 0 to 1 before it reaches the slider and the highlight math.
            fillAmount = Mathf.Clamp01(fillAmount);
            m_progress.sliderValue = fillAmount;
            if (m_highlight == null)
            {
                return;
            }

            if (fillAmount > 0)
            {
                // Puts the highlight at the filled end of the bar. With a foreground x scale of
                // 400 and a fill of 0.5, it sits at x = 200.
                float hightLightX = m_progress.foreground.localScale.x * fillAmount;
                Vector3 pos = new Vector3(hightLightX, 0, 0);
                m_highlight.cachedTransform.localPosition = pos;
                if (fillAmount > 0.95f)
                {
                    // Fades the highlight over the last 5 percent. A fill of 0.975 gives t = 0.5
                    // and alpha 0.5, and a fill of 1 gives alpha 0.
                    m_highlight.alpha = Mathf.Lerp(1, 0, (fillAmount - 0.95f) / 0.05f);
                }
                else
                {
                    m_highlight.alpha = 1;
                }
            }
            else
            {
                // At zero progress the highlight is hidden.
                m_highlight.alpha = 0;
            }
        }
    }
}
