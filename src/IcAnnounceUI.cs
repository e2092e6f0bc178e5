/*
 * Shows the announcement panel: downloads a menu, parses it into URL and name pairs, makes one
 * button per entry and shows the chosen page in a web view fitted between two anchor objects.
 * Start builds the address and starts the download; onComplete parses, builds the buttons, then
 * one frame later measures the margins, creates the web view and loads entry 0. In the Windows
 * editor no web view is created and ShowWebView returns at once, so only the buttons appear.
 * m_oWebFig and m_MainBtn share indexes, which is how a click finds its page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IcAnnounceUI : MonoBehaviour
{
    string Url;

    WebViewObject webViewObject;
    #region UI控件

    [SerializeField]
    UiClickButton m_CloseBtn;
  
    [SerializeField]
    GameObject m_anchorTopLeft;
    [SerializeField]
    GameObject m_anchorDownRight;

    [SerializeField]
    UILabel m_txtTitle;

    [SerializeField]
    UnityEngine.Transform m_SelectImg;


    CConfig m_pCurConfig;
    #endregion

    [SerializeField]
    GameObject m_SrcBase;
    /// <summary>
    /// Default margins in pixels, kept only when InitMargin returns before overwriting them.
    /// </summary>
    int m_margin_left = 205;
    int m_margin_top = 140;
    int m_margin_right = 214;
    int m_margin_bottom = 65;
    /// <summary>
    /// Filled in the same order as m_oWebFig; a slot is null when its object has no UiClickButton.
    /// </summary>
    List<UiClickButton> m_MainBtn = new List<UiClickButton>(8);
    private Vector3 mStartPos;
    private Transform mSrcParent;
    List<stWebFig> m_oWebFig = new List<stWebFig>();

    void Awake()
    {
        m_CloseBtn.AddOnClick(ClickCloseBtn);
    }

    // Use this for initialization
    void Start()
    {
        m_txtTitle.text = Language.Get("Text_HuoDongTitle");

        m_pCurConfig = CGameWorld.GetGameConfig().GetCurConfig();
        // Without a config nothing is fetched, so the panel shows only its title and close button.
        if (m_pCurConfig == null)
        {
            return;
        }
        string strUrl = string.Format(m_pCurConfig.m_strUrlHead, string.Format("activity/portal/notice_menu.aspx?/fgame=fmzlm_yinni&typeid=0",
            m_pCurConfig.m_strUrlArea, m_pCurConfig.m_iNoticeId));
        StartCoroutine(WWWWebFig(strUrl));
    }

    IEnumerator WWWWebFig(string strUrl)
    {
        WWW www = new WWW(strUrl);
        yield return www;

        // On error only a warning is logged and no buttons are made.
        if (www.error != null)
        {
            IcLog.LogWarning("WWWWebFig error is :" + www.error);
            yield break;
        }
        else
        {
            onComplete(www.text);
        }
    }

    //获取WWW返回结果后进入
    void onComplete(string result)
    {
        ParseWebFig(result);       
        //中部按钮
        Transform trans = m_SrcBase.transform;
        // Recorded before any button is added, because the template itself becomes the first
        // button.
        mStartPos = trans.localPosition;
        mSrcParent = trans.parent;
        for (int i = 0; i < m_oWebFig.Count; i++) 
        {
            AddMainBtn(m_oWebFig[i], i);
        }
        if (Application.platform != RuntimePlatform.WindowsEditor)
            StartCoroutine(ShowWebFirst());
    }

    IEnumerator ShowWebFirst()
    {
        yield return null;
        InitMargin();
        InitWebView();
        ShowWebView(0);
    }

    bool ParseWebFig(string result)
    {
        m_oWebFig.Clear();
        // Removes a space after each newline so every line begins with its first field.
        result = result.Replace("\n ", "\n");
        IcCSVFile oCsv = new IcCSVFile(result);
        if (oCsv == null)
        {
            return false;
        }
        // Entries follow a marker keyword, and the next value is the entry count.
        if (!oCsv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iMainNum = 0;
        if (!oCsv.TextGetInt(out iMainNum, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int i = 0;
        stWebFig oTemp = null;
        // Each line holds a URL then a name; a missing field returns false but keeps earlier
        // entries, and onComplete builds buttons for them anyway. Example: count 3 with the second
        // line lacking a name leaves one entry.
        for (i = 0; i < iMainNum; ++i)
        { 
            oTemp = new stWebFig();
            if (!oCsv.TextGetString(out oTemp.strUrl, IcCSVFile.NEXTWORD)){			return false;}
            if (!oCsv.TextGetString(out oTemp.szName, IcCSVFile.NEXTWORD)){			return false;}
            m_oWebFig.Add(oTemp);
            oCsv.NextLine();
        }

        return (i == iMainNum) ? true : false;
    }

    void AddMainBtn(stWebFig webFig, int iIdx)
    {
        GameObject oNewObject = null;
        // The first entry reuses the template; the others are clones of it.
        if (iIdx == 0)
        {
            oNewObject = m_SrcBase;
        }
        else
        {
            oNewObject = Instantiate(m_SrcBase) as GameObject;
        }
        CUtil.AddChild(mSrcParent, oNewObject.transform, mStartPos, iIdx, 85, true);
        // Example: index 0 with name "News" gives "Web01-News".
        oNewObject.name = string.Format("Web{0:D2}-{1}", iIdx + 1, webFig.szName);
        UiClickButton uiButton = oNewObject.GetComponent<UiClickButton>();
        if (null != uiButton)
        {
            uiButton.SetBtnLbl(webFig.szName);
            uiButton.AddOnClick(ClickMainBtn, iIdx);
        }
        m_MainBtn.Add(uiButton);
    }

    void InitWebView()
    {
        webViewObject = gameObject.AddComponent<WebViewObject>();
        webViewObject.Init();
        webViewObject.SetMargins(m_margin_left, m_margin_top, m_margin_right, m_margin_bottom);
        webViewObject.SetVisibility(true);
        webViewObject.MakeTransparentWebViewBackground();

        Vector3 scale = webViewObject.transform.localPosition;
        webViewObject.transform.localPosition = new Vector3(scale.x, scale.y, -10);
    }

    void ShowWebView(int iWAIdx)
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
            return;
        if (iWAIdx < 0 || iWAIdx >= m_oWebFig.Count)
        {
            return;
        }

        UiClickButton uiClick = m_MainBtn[iWAIdx];
        if (null != uiClick)
        {
            m_txtTitle.text = uiClick.GetBtnLbl();
            // Moves the selection image onto the button and puts its label in the title.
            m_SelectImg.position = uiClick.cachedTransform.position;
        }
        LoadWebView(m_oWebFig[iWAIdx]);
    }

    void LoadWebView(stWebFig webFig)
    {
        if (null == webViewObject)
        {
            return;
        }
        Url = webFig.strUrl;
        // Only the listed platforms load the URL; others keep the current page.
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
                webViewObject.LoadURL(Url);
                break;
            case RuntimePlatform.OSXWebPlayer:
            case RuntimePlatform.WindowsWebPlayer:
                webViewObject.LoadURL(Url);
                break;
        }
    }

    void ClickMainBtn(int iBtnIdx)
    {
        ShowWebView(iBtnIdx);
    }

    void ClickCloseBtn(int iBtnIdx)
    {
        IcCommonUIManager.Instance.DeleteWindow("announcepanel");
        // The map window is restored only if the UI manager still holds it.
        if (CGameWorld.GetUIManager().IsHasWindow(IcCommonUIManager.Instance.GetMapType()))
        {
            IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
        }
    }


    void InitMargin()
    {
        Camera uiCamera = CGameWorld.GetCameraManager().uiCamera;


        if (m_anchorTopLeft == null || m_anchorDownRight == null || uiCamera == null)
        {
            return;
        }

        Vector3 topLeft = uiCamera.WorldToScreenPoint(m_anchorTopLeft.transform.position);
        Vector3 downRight = uiCamera.WorldToScreenPoint(m_anchorDownRight.transform.position);

        // Screen y grows upward, so top is height minus y and right is width minus x. Example: a
        // 1280x720 screen with top-left at (200, 600) gives left 200 and top 120.
        m_margin_left = (int)topLeft.x;
        m_margin_top = Screen.height - (int)topLeft.y;
        m_margin_right = Screen.width - (int)downRight.x;
        m_margin_bottom = (int)downRight.y;
    }

}
