/*
 * Mouse-following tooltip kept as one static instance: the static ShowText and OnTarget calls go
 * to whichever component last ran Awake, until it is destroyed. Plain strings go through SetText,
 * which sizes the background to the label and sets a fade target. Update eases toward that target,
 * fading and scaling the widgets. Slot objects are instead laid out under tipRoot with IcGUILayout
 * and framed by a background sprite sized to the laid-out rect. They are then placed by the same
 * CalculatePosition that the text path uses. Start loads the atlases for item icons and for that
 * frame into static fields.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Tooltip that follows the mouse.
/// </summary>

public class IcToolTip : MonoBehaviour
{

    /// <summary>
    /// When this is left unassigned, Start takes the camera manager's UI camera. Without any
    /// camera, CalculatePosition only adjusts mPos and never moves the transform.
    /// </summary>
    public Camera uiCamera;
    public UILabel text;
    public UISprite background;
    /// <summary>
    /// These are static, so every instance shares the atlases loaded by the latest Start. Item
    /// icons come from mItemAtlas and the frame sprite from mBackAtlas.
    /// </summary>
    static UIAtlas mItemAtlas = null;
    static UIAtlas mBackAtlas = null;

    /// <summary>
    /// Multiplies Time.deltaTime to form the per-frame easing factor in Update.
    /// </summary>
    public float appearSpeed = 10f;
    public bool scalingTransitions = true;

    Transform mTrans;
    /// <summary>
    /// mTarget is 1 while text is shown and 0 when hidden; mCurrent eases toward it and drives
    /// alpha and scale.
    /// </summary>
    float mTarget = 0f;
    float mCurrent = 0f;
    /// <summary>
    /// mPos is the resting local position where the scaling transition ends. mSize is the tooltip
    /// size, used both for that transition's offset and for keeping the tooltip on screen.
    /// </summary>
    Vector3 mPos;
    Vector3 mSize;

    public GameObject tipRoot;
    IcSlotObject mLastTipSlotObject = null;

    static IcToolTip mInstance = null;

    /// <summary>
    /// A later Awake replaces the registered instance. OnDestroy clears it only if it is still this
    /// one, so destroying an older copy does not unregister the newer one.
    /// </summary>
    void Awake() { mInstance = this; }

    void OnDestroy() { if (mInstance == this) mInstance = null; }

    void Start()
    {
        mTrans = transform;
        // Widgets must be gathered before the SetAlpha(0) call below, which iterates them. Only
        // widgets present at this point are faded, not ones created later.
        mWidgets = GetComponentsInChildren<UIWidget>();

        mPos = mTrans.localPosition;
        mSize = mTrans.localScale;

        if (uiCamera == null)
        {
            uiCamera = CGameWorld.GetCameraManager().uiCamera;
        }

        SetAlpha(0f);
        Object tempItemAtlas = CGameWorld.GetResources().GetUIPrefab("Item Atlas");
        // Each atlas is instantiated from its prefab and assigned only when the copy carries a
        // UIAtlas; otherwise the static keeps its previous value.
        if (tempItemAtlas != null)
        {
            GameObject go = Object.Instantiate(tempItemAtlas) as GameObject;
            if (go != null)
            {
                mItemAtlas = go.GetComponent<UIAtlas>();
            }
        }
        Object tempBackAtlas = Resources.Load("ui/control/SciFi Atlas",typeof(GameObject));
        if(tempBackAtlas != null)
        {
            GameObject go = Object.Instantiate(tempBackAtlas) as GameObject;
            if (go != null)
            {
                mBackAtlas = go.GetComponent<UIAtlas>();
            }
        }
    }

    void Update()
    {
        // Work happens only while the fade is in progress.
        if (mCurrent != mTarget)
        {
            // This is exponential easing: with appearSpeed 10 at 60 fps the factor is about 0.17,
            // so going from 0 toward 1 the value runs 0.17, 0.31, 0.42 and so on.
            mCurrent = Mathf.Lerp(mCurrent, mTarget, Time.deltaTime * appearSpeed);
            // Without this snap the lerp would only approach the target and never equal it, so
            // this branch would keep running every frame.
            if (Mathf.Abs(mCurrent - mTarget) < 0.001f) mCurrent = mTarget;
            // Squaring makes the fade start slowly: mCurrent 0.5 gives alpha 0.25.
            SetAlpha(mCurrent * mCurrent);

            if (scalingTransitions)
            {
                // Scale shrinks from 1.5 at mCurrent 0 to 1 at mCurrent 1. Position slides from
                // mPos minus a quarter of mSize (with y flipped) to mPos. With mSize 200 by 100,
                // the start point is 50 left of and 25 above the resting point.
                Vector3 offset = mSize * 0.25f;
                offset.y = -offset.y;

                Vector3 scale = Vector3.one * (1.5f - mCurrent * 0.5f);
                Vector3 toPos = Vector3.Lerp(mPos - offset, mPos, mCurrent);
                mTrans.localPosition = toPos;
                mTrans.localScale = scale;
            }
        }
    }


    UIWidget[] mWidgets;

    /// <summary>
    /// Only alpha is overwritten; each widget keeps its own RGB.
    /// </summary>
    void SetAlpha(float val)
    {
        for (int i = 0, imax = mWidgets.Length; i < imax; ++i)
        {
            UIWidget w = mWidgets[i];
            Color c = w.color;
            c.a = val;
            w.color = c;
        }
    }

    void SetText(string tooltipText)
    {
        // A missing label or an empty string only fades the tooltip out; the old text stays in the
        // label.
        if (text != null && !string.IsNullOrEmpty(tooltipText))
        {
            mTarget = 1f;

            if (text != null) text.text = tooltipText;

            if (background != null)
            {
                Transform backTrans = background.transform;
                Transform textTrans = text.transform;
                Vector3 pos = textTrans.localPosition;
                Vector3 scale = textTrans.localScale;

                // Background size is the label's scaled size, plus both borders on that axis, plus
                // twice the label's inset beyond the border. For example, text 100 by 20 at scale
                // 1, local position (12, -8) and borders of 8 give 100 + 16 + 8 = 124 by 20 + 16 +
                // 0 = 36.
                mSize = text.relativeSize;
                mSize.x *= scale.x;
                mSize.y *= scale.y;

                mSize.x += background.border.x + background.border.z + (pos.x - background.border.x) * 2;
                mSize.y += background.border.y + background.border.w + (-pos.y - background.border.y) * 2;
                mSize.z = 1f;
                backTrans.localScale = mSize;
            }

            // Positioning runs after mSize is updated so the screen clamp uses the new size.
            CalculatePosition();
        }
        else
        {
            mTarget = 0f;
        }
    }

    void CalculatePosition()
    {
        if (uiCamera != null)
        {
            // Screen position
            mPos = Input.mousePosition;

            // The mouse position is turned into viewport coordinates from 0 to 1.
            mPos.x = Mathf.Clamp01(mPos.x / Screen.width);
            mPos.y = Mathf.Clamp01(mPos.y / Screen.height);

            // size is the camera's half-height in the parent's local units, and pixelSize is
            // screen pixels per such unit. minPix is therefore the tooltip's width and height as
            // viewport fractions.
            float size = uiCamera.orthographicSize / mTrans.parent.lossyScale.y;
            float pixelSize = Screen.height * 0.5f / size;

            Vector2 minPix = new Vector2(pixelSize * mSize.x / Screen.width, pixelSize * mSize.y / Screen.height);
            // x is capped so the right edge stays on screen, and y is raised so the bottom edge
            // stays on screen. For example, on 1280 by 720 with pixelSize 1 and mSize 200 by 100,
            // a mouse at (1250, 50) gives (0.977, 0.069), clamped to (0.844, 0.139).
            mPos.x = Mathf.Min(mPos.x, 1f - minPix.x);
            mPos.y = Mathf.Max(mPos.y, minPix.y);

            // Since they are toolips, they should be under the mouse
            Vector3 worldPos = uiCamera.ViewportToWorldPoint(mPos);
            // Only x and y come from the camera; the transform keeps its own depth.
            mTrans.position = new Vector3(worldPos.x, worldPos.y, mTrans.position.z);
            // The result is rounded to whole local units and stored in mPos, which Update then
            // uses as the resting point of the scaling transition.
            mPos = mTrans.localPosition;
            mPos.x = Mathf.Round(mPos.x);
            mPos.y = Mathf.Round(mPos.y);
            mTrans.localPosition = mPos;
        }
        else
        {
            // Without a camera the clamp works in screen pixels and recentres mPos on the screen
            // middle, but the transform stays where it is.
            if (mPos.x + mSize.x > Screen.width)
                mPos.x = Screen.width - mSize.x;

            if (mPos.y - mSize.y < 0f)
                mPos.y = mSize.y;

            mPos.x -= Screen.width * 0.5f;
            mPos.y -= Screen.height * 0.5f;
        }
    }

    /// <summary>
    /// Show the tooltip.
    /// </summary>

    static public void ShowText(string tooltipText)
    {
        // Does nothing when no instance is registered.
        if (mInstance != null) mInstance.SetText(tooltipText);
    }

    static public void OnTarget(object obj)
    {
        // null hides both paths: the text fades out and tipRoot is deactivated.
        if (obj == null)
        {
            ShowText(null);
            ActiveTipSlotObject(false);
            return;
        }

        // Slot objects are checked first, then strings are shown as text; any other type is
        // ignored. The slot path does not touch mTarget, so the text fade state stays as it was.
        IcSlotObject slotObj = obj as IcSlotObject;
        if (slotObj != null)
        {
            TipSlotObject(slotObj);
        }
        else
        {
            string str = obj as string;
            if (str != null)
            {
                ShowText(str);
            }
        }
    }

    static public void ActiveTipSlotObject(bool bActive)
    {
        if (mInstance != null && mInstance.tipRoot != null)
            mInstance.tipRoot.SetActive(bActive);
    }

    void ClearTipSlotObject()
    {
        CUtil.DeleteAllChildren(tipRoot);
    }

    static void TipSlotObject(IcSlotObject obj)
    {
        // Requires an object, a registered instance and a tipRoot. Unity's implicit bool on the
        // component and the GameObject also treats destroyed ones as missing.
        if (obj == null || !mInstance || !mInstance.tipRoot)
            return;

        ActiveTipSlotObject(true);

        // Earlier tip content is deleted before the new layout is drawn into the same root.
        mInstance.ClearTipSlotObject();
        mInstance.mLastTipSlotObject = obj;

        // Content starts 10 right of and 10 below the root, matching the 20-unit margin added to
        // the frame below.
        IcGUILayout.BeginLayout(mInstance.tipRoot, 10, -10);
        // Wrapped objects go straight to ItemTip inside the layout.
        if (obj is IcWrappedObject)
        {
            ItemTip(obj);
        }
        else switch (obj.Type)
        {
            case eSlotType.Hero:
                HeroTip(obj);
                break;

            case eSlotType.Item:
            case eSlotType.IsObject:
                ItemTip(obj);
                break;

            case eSlotType.Skill:
            case eSlotType.Buf:
                SkillTip(obj, false);
                break;

            case eSlotType.Soldier:
                SoldierTip(obj);
                break;

            default:
                break;
        }

        Rect r = IcGUILayout.EndLayout();
        // The frame is drawn only when its atlas loaded and something was laid out. For example,
        // content of 150 by 90 yields a 170 by 110 sprite and mSize, which positioning then uses.
        if (mBackAtlas != null && r.width > 0 && r.height > 0)
        {
            IcGUILayout.BeginLayout(mInstance.tipRoot, 0, 0);
            int width = (int)r.width + 20;
            int height = (int)r.height + 20;
            mInstance.mSize = new Vector3(width, height, 1f);
            UISprite tooltip = IcGUILayout.DrawSprite(mBackAtlas, "Dark", width, height);
            if (tooltip != null)
            {
                Transform trans = tooltip.transform;
                Vector3 pos = trans.localPosition;
                // The frame sprite is moved to local z 10, apart from the content.
                pos.z = 10f;
                trans.localPosition = pos;
            }
            IcGUILayout.EndLayout();
        }

        // This also runs when no frame was drawn, in which case mSize keeps its previous value.
        mInstance.CalculatePosition();
    }

    static void ItemTip(IcSlotObject item)
    {
        // Nothing is drawn unless the object, after unwrapping, is a CIsObject with both item and
        // data records. The layout runs: a title line; an icon beside a column of type, level and
        // trade notices; the wrapper's extra block or the attribute sections; the description; and
        // the price.
        IcSlotObject CmpItem = item;
        IcWrappedObject wrapped = item as IcWrappedObject;
        if (wrapped != null)
            CmpItem = wrapped.inner;

        CIsObject isobj = CmpItem as CIsObject;

        if (isobj == null)
            return;

        CIsItem isItem = isobj.QueryItem();
        if (isItem == null)
            return;

        CIsData isData = isobj.QueryData();
        if (isData == null)
            return;

        string str = null;
        EIsQuality qua = isItem.m_eQLvl;
        // The quality enum's integer value is passed as the colour index for the name.
        int type = (int)qua;
        string qualityItem = IcRichTextUtil.ColorString(type, isItem.Name);

        // The strength attribute prefixes the coloured name; for example, strength 3 gives "+3 "
        // followed by the name.
        qualityItem = string.Format("+{0} {1}", isData.GetAttr((int)ENumAttrType.ENAT_Streng), qualityItem);
        if (!string.IsNullOrEmpty(qualityItem))
        {
            IcGUILayout.DrawRichText(qualityItem, 120, 0, 18);
        }
        IcGUILayout.BeginHorizontal();
        IcGUILayout.DrawSprite(mItemAtlas, isobj.IconSprite);
        IcGUILayout.Spacing(6);
        IcGUILayout.BeginVertical();
        IcGUILayout.Spacing(2);
        // Relies on enum order: every type at or before EIS_ZuoJi is labelled with the EquipType
        // text, and later ones with ItemType.
        string itemType = isItem.m_eType <= EIsType.EIS_ZuoJi ? Language.Get("EquipType") : Language.Get("ItemType");
        str = IcRichTextUtil.ColorFormat(IcColorDB.WHITE, "{0}:{1}", itemType, CItemDefine.GetEISInfo(isItem.m_eType));
        IcGUILayout.DrawRichText(str, 120, 0);
        IcGUILayout.Spacing(2);
        int currColor = 1;
        CBaseCreature currObj = CGameWorld.GetApp().CurrentHero;
        // The level line turns red only when a current hero exists and its level is below the
        // item's use level; otherwise it keeps colour index 1.
        if (currObj != null && isItem.m_iUseLvl > currObj.GetValidAttr((int)ENumAttrType.ENAT_Level))
        {
            currColor = IcColorDB.RED;
        }
        str = IcRichTextUtil.ColorFormat(currColor, Language.Get("NeedLevel"), isItem.m_iUseLvl);
        IcGUILayout.DrawRichText(str, 120, 0);

        // Red notices are added when the item cannot be exchanged and when IsJiaoYi is false.
        if (!isItem.IsExchange())
        {
            IcGUILayout.Spacing(2);
            str = IcRichTextUtil.ColorString(IcColorDB.RED, Language.Get("Unchangeable"));
            IcGUILayout.DrawRichText(str, 120, 0);
        }

        if (!isData.IsJiaoYi())
        {
            IcGUILayout.Spacing(2);
            str = IcRichTextUtil.ColorString(IcColorDB.RED, Language.Get("BindingStatus"));
            IcGUILayout.DrawRichText(str, 120, 0);
        }

        IcGUILayout.EndVertical();
        IcGUILayout.EndHorizontal();
        if (wrapped != null)
        {
            // Wrapped objects replace the attribute sections with one block: remaining time
            // formatted from Value seconds for CountDown, or a count and a prompt for BubbleCount.
            // Other keys add nothing.
            if (wrapped.Key == IcWrappedObject.ExtraKey.CountDown)
            {
                IcGUILayout.Spacing(48);
                str = IcRichTextUtil.ColorFormat(4, Language.Get("EffectTime"), 
                    CUtil.StringFromSecond(wrapped.Value));
                IcGUILayout.DrawRichText(str, 120, 0);
                IcGUILayout.Spacing(12);
            }
            else if (wrapped.Key == IcWrappedObject.ExtraKey.BubbleCount)
            {
                IcGUILayout.Spacing(48);
                str = IcRichTextUtil.ColorFormat(IcColorDB.GOLDEN, Language.Get("CountFormat"), wrapped.Value);
                IcGUILayout.DrawRichText(str, 120, 0);
                str = IcRichTextUtil.ColorFormat(IcColorDB.GOLDEN, Language.Get("ClickToAdmit"));
                IcGUILayout.DrawRichText(str, 120, 0);
                IcGUILayout.Spacing(12);
            }
        }
        else
        {
            str = string.Empty;
            int baseAttr = isData.GetAttr((int)ENumAttrType.ENAT_BaseAST);
            // The base attribute line appears only for a positive value.
            if (baseAttr > 0)
            {
                IcGUILayout.Spacing(12);
                str = CRoleDefine.GetRoleAttrString(baseAttr) + "+" + baseAttr;
                str = IcRichTextUtil.ColorString(IcColorDB.WHITE, str);
                IcGUILayout.DrawRichText(str, 120, 0);
                IcGUILayout.Spacing(12);
            }

            if (isData.m_iCountEndAttr > 0)
            {
                IcGUILayout.Spacing(12);
                // Only the first m_iCountEndAttr entries of m_endAttr are read, each drawn as
                // name+value.
                for (int i = 0; i < isData.m_iCountEndAttr; i++)
                {
                    CIsAttrData ad = isData.m_endAttr[i];
                    str = IcRichTextUtil.ColorFormat(3, "{0}+{1}",
                                                    CRoleDefine.GetRoleAttrString(ad.m_pAttr.m_iIndex),
                                                    ad.m_iValid);
                    IcGUILayout.DrawRichText(str, 120, 0);
                    IcGUILayout.Spacing(2);
                }
            }

            //display not open
            if (CItemDefine.IsStrengthType(isItem.m_eType))
            {
                // For strength types, the manager lists attributes not yet opened at the item's
                // current strength, and each is drawn grey with the level that opens it. Entries
                // without a matching attribute record are skipped.
                CItemManager manager = CGameWorld.GetItemManager();
                List<stOtherAttr> lstInfo = manager.GetNotOpenOtherAttr(isItem.m_iItemID, isData.GetAttr((int)ENumAttrType.ENAT_Streng));
                if (null != lstInfo && lstInfo.Count > 0)
                {
                    CIsObjectAttr pObjAttr = null;
                    stOtherAttr pInner = null;
                    for (int i = 0; i < lstInfo.Count; i++)
                    {
                        pInner = lstInfo[i];
                        if (pInner != null)
                        {
                            pObjAttr = manager.FindObjectAttr(pInner.m_iAttrId);
                            if (pObjAttr != null)
                            {
                                str = IcColorDB.GetColorFormatStr(IcColorDB.gray,
                                                    string.Format("{0}:{1}({2})",
                                                    CRoleDefine.GetRoleAttrString(pObjAttr.m_iIndex),
                                                    pInner.m_iAttrNum,
                                                    string.Format(Language.Get("StrengthOpenLvl"), pInner.m_iOpenLvl)));
                                IcGUILayout.DrawRichText(str, 120, 0);
                                IcGUILayout.Spacing(2);
                            }
                        }
                    }
                }
            }

            //镶嵌孔
            if (isItem.m_eType < EIsType.EIS_YaoPin)
            {
                // Relies on enum order: only types before EIS_YaoPin get this header line.
                str = IcRichTextUtil.ColorFormat(3, Language.Get("XiangQianBaoshi"), 4);
                IcGUILayout.DrawRichText(str, 120, 0);
            }

            // Each of the first m_iCountInlayAttr inlay entries gives one line: EAI_Block entries
            // show the KeyiXiangQian text, and others show the attribute name and value.
            for (int i = 0; i < isData.m_iCountInlayAttr; i++)
            {
                CIsAttrData ad = isData.m_inlayAttr[i];
                //空孔
                if (ad.m_pAttr.m_eAttrInfo == EAttrInfo.EAI_Block)
                {
                    str = Language.Get("KeyiXiangQian");
                }
                else
                {
                    str = CRoleDefine.GetRoleAttrString(ad.m_pAttr.m_iIndex)+ "+" +  ad.m_iValid;
                }
                str = IcRichTextUtil.ColorString(3, str);
                IcGUILayout.DrawRichText(str, 120, 0);
            }
            stTaoZhuang pTaoZhuang = isItem.m_pTaoZhuang;
            if (pTaoZhuang != null)
            {
                IcGUILayout.Spacing(12);
                str = string.Format("  {0}", pTaoZhuang.m_strName);
                int nHaveCount = 0;
                nHaveCount -= 3;
                // Each non-null entry among the first three m_pInfo items is drawn, with i + 4,
                // the attribute name and the value passed to the Taozhuang format.
                for (int i = 0; i < 3; i++)
                {
                    CIsAttrData pAttrData = pTaoZhuang.m_pInfo[i];
                    if (pAttrData != null)
                    {
                        str = string.Format(Language.Get("Taozhuang"),
                                            (i + 4),
                                            CRoleDefine.GetRoleAttrString(pAttrData.m_pAttr.m_iIndex),
                                            pAttrData.m_iValid);
                        if (i < nHaveCount)
                        {
                            str = IcRichTextUtil.ColorString(5, str);
                        }
                        else
                        {
                            str = IcRichTextUtil.ColorString(1, str);
                        }

                        IcGUILayout.DrawRichText(str, 120, 0);
                    }
                }
            }
        }

        str = isItem.Description;
        if (!string.IsNullOrEmpty(str))
        {
            IcGUILayout.Spacing(12);
            // A description containing '#' is split into one line per segment, each given back its
            // '#' and drawn without an extra colour wrap. For example, "#a#b" splits into "", "a"
            // and "b" and draws "#", "#a" and "#b".
            if (!str.Contains("#"))
            {
                str = IcRichTextUtil.ColorString(1, str);
                IcGUILayout.DrawRichText(str, 120, 0);
            }
            else
            {
                string[] infos = str.Split(new char[] { '#' });
                for (int i = 0, imax = infos.Length; i < imax; ++i)
                {
                    IcGUILayout.Spacing(2);
                    string info = string.Format("#{0}", infos[i]);
                    IcGUILayout.DrawRichText(info, 120, 0);
                }
            }
        }

        IcGUILayout.Spacing(12);
        // The price line is pushed 70 units right inside its own row and followed by bottom
        // spacing.
        IcGUILayout.BeginHorizontal();
        IcGUILayout.Spacing(70);
        str = IcRichTextUtil.ColorFormat(IcColorDB.YELLOW, Language.Get("SailPrice"), isItem.m_iPrice);
        IcGUILayout.DrawRichText(str, 120, 0);
        IcGUILayout.EndHorizontal();
        IcGUILayout.Spacing(24);
    }

    static void SkillTip(IcSlotObject skill, bool item)
    {
        CBaseSkill skillSlot = skill as CBaseSkill;
        if (skillSlot != null)
        {
            CSkillInfo skillInfo = skillSlot.m_pAttrInfo;
            if (skillInfo != null)
            {
            }
        }
    }

    static void SoldierTip(IcSlotObject soldier)
    {
    }

    static void HeroTip(IcSlotObject hero)
    {
    }
}
