/*
 * Shows a two-sided speech panel for dialog lines, where each line names a speaker by role or type
 * id and picks a side. A line from the same speaker type as the last one only refreshes the
 * content. A new speaker type hides and parks off-screen any side whose slide-in tween has
 * finished, then activates the chosen side and slides it to the centre. Both sides always receive
 * the same icon, name and text, and each text label gets a fresh typewriter whose finish sets
 * typeFinish. IsTheSameRoleByType updates m_roleType, and UpdateDialogInfo does nothing while
 * m_roleType is 0, so the check must run first.
 */
using UnityEngine;

public class IcDemoPanel : MonoBehaviour {

    /// <summary>
    /// Resources path prefix joined directly with a model id, so model id 12 loads the Texture2D at
    /// "ui/pic/12".
    /// </summary>
    private const string PICPATH = "ui/pic/";
    /// <summary>
    /// Set only when a side's slide-in tween finishes. A speaker change resets a side only when its
    /// flag is set, then clears the flag.
    /// </summary>
    private bool m_leftTween = false;
    private bool m_rightTween = false;

    /// <summary>
    /// Set by the typewriter's finish callback and reset when a new line starts typing, so it tells
    /// whether the line now shown has finished.
    /// </summary>
    public bool typeFinish {
        get;
        private set;
    }

    [SerializeField]
    GameObject m_leftDialogObj;

    [SerializeField]
    GameObject m_rightDialogObj;

    [SerializeField]
    UITexture m_leftDialogIcon;
    [SerializeField]
    UITexture m_rightDialogIcon;

    [SerializeField]
    UILabel m_leftDialogName;
    [SerializeField]
    UILabel m_rightDialogName;

    [SerializeField]
    UILabel m_lefDialogText;
    [SerializeField]
    UILabel m_rightDialogText;

    /// <summary>
    /// Role handed in by ShowDialogByRole. UpdateDialogInfo uses it once and then nulls it, so
    /// later lines fall back to the type lookup.
    /// </summary>
    private IcRole m_currentRole;
    /// <summary>
    /// Recorded only on a speaker change. When true, the right icon is mirrored.
    /// </summary>
    private bool m_isFromRight;
    /// <summary>
    /// Type id of the last resolved speaker. It is 0 until a lookup first succeeds, and
    /// UpdateDialogInfo shows nothing while it is 0.
    /// </summary>
    private int m_roleType;

    private void SetTypeFinished()
    {
        typeFinish = true;
    }

    /// <summary>
    /// The stored role supplies the icon and name, but whether the speaker changed is still decided
    /// by the role's type id.
    /// </summary>
    public void ShowDialogByRole(IcRole role, string text, EDemoDir dir)
    {
        m_currentRole = role;
        ShowDialogByType(m_currentRole.GetTypeId(), text, dir);
    }

    public void ShowDialogByType(int typeId, string text, EDemoDir dir)
    {
        if (IsDialogObjNull())
        {
            return;
        }

        // IsTheSameRoleByType stores the new type as a side effect. With 5 stored and 7 passed, it
        // saves 7 and returns false. An id the role manager cannot find returns false every time
        // and leaves the stored type unchanged.
        if (IsTheSameRoleByType(typeId))
        {
            UpdateDialogInfo(text, dir, false);
        }
        else
        {
            if (m_leftTween)
            {
                m_leftTween = false;
                m_leftDialogObj.SetActive(false);
                // Parks the left panel at x = -1200 so the next slide-in starts off-screen. The
                // right panel uses x = 1200.
                m_leftDialogObj.transform.localPosition = new Vector3(-1200f, 0f, 0f);
            }
            if (m_rightTween)
            {
                m_rightTween = false;
                m_rightDialogObj.SetActive(false);
                m_rightDialogObj.transform.localPosition = new Vector3(1200, 0f, 0f);
            }

            // Only EDIR_RIGHT counts as right. Any other value leaves the flag false, and the
            // switch below then activates no panel for EDIR_NONE.
            if (dir == EDemoDir.EDIR_RIGHT)
            {
                m_isFromRight = true;
            }
            else
            {
                m_isFromRight = false;
            }

            UpdateDialogInfo(text, dir, true);
            switch (dir)
            {
                case EDemoDir.EDIR_LEFT:
                    m_leftDialogObj.SetActive(true);
                    // The tween starts from the panel's current local position. A panel that was
                    // just parked slides in from x = -1200 over 0.1 s, while one that was not
                    // reset starts wherever it already is.
                    TweenPosition tpL = TweenPosition.Begin(m_leftDialogObj, 0.1f, Vector3.zero);
                    tpL.onFinished = OnLeftTweenPosFinished;
                    break;
                case EDemoDir.EDIR_RIGHT:
                    m_rightDialogObj.SetActive(true);
                    TweenPosition tpR = TweenPosition.Begin(m_rightDialogObj, 0.1f, Vector3.zero);
                    tpR.onFinished = OnRightTweenPosFinished;
                    break;
            }
        }
    }

    /// <summary>
    /// Returns true when either panel root or either text label is unassigned. Icons and name
    /// labels are not checked because their setters guard themselves.
    /// </summary>
    private bool IsDialogObjNull()
    {
        if (m_leftDialogObj == null || m_rightDialogObj == null || m_lefDialogText == null || m_rightDialogText == null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns true only when the found type equals the stored one. Otherwise it overwrites
    /// m_roleType, which is the value UpdateDialogInfo later reads.
    /// </summary>
    private bool IsTheSameRoleByType(int typeId)
    {
        IcRoleInfo typeRole = CGameWorld.GetRoleManager().FindCreatureTP(typeId);
        if (typeRole == null)
        {
            return false;
        }
        if (m_roleType == typeRole.GetTypeId())
        {
            return true;
        }
        else
        {
            m_roleType = typeRole.GetTypeId();
        }
        return false;
    }

    private void OnLeftTweenPosFinished(UITweener tween)
    {
        m_leftTween = true;
    }

    private void OnRightTweenPosFinished(UITweener tween)
    {
        m_rightTween = true;
    }

    /// <summary>
    /// Skips silently when the widget is unassigned. MakePixelPerfect then sizes the widget to the
    /// assigned texture, which is null when Resources.Load found nothing.
    /// </summary>
    private Texture2D LeftDialogIcon
    {
        set
        {
            if (m_leftDialogIcon != null)
            {
                m_leftDialogIcon.mainTexture = value;
                m_leftDialogIcon.MakePixelPerfect();
            }
        }
    }

    private Texture2D RightDialogIcon
    {
        set
        {
            if (m_rightDialogIcon != null)
            {
                m_rightDialogIcon.mainTexture = value;
                m_rightDialogIcon.MakePixelPerfect();
            }
        }
    }

    /// <summary>
    /// Appends a colon to the name, so "Guard" is shown as "Guard:".
    /// </summary>
    private string LeftDialogName
    {
        set
        {
            if (m_leftDialogName != null)
            {
                m_leftDialogName.text = string.Format("{0}:", value);
            }
        }
    }

    private string RightDialogName
    {
        set
        {
            if (m_rightDialogName != null)
            {
                m_rightDialogName.text = string.Format("{0}:", value);
            }
        }
    }

    private string LeftDialogText
    {
        set
        {
            if (m_lefDialogText != null)
            {
                m_lefDialogText.text = value;
            }
        }
    }

    private string RightDialogText
    {
        set
        {
            if (m_rightDialogText != null)
            {
                m_rightDialogText.text = value;
            }
        }
    }

    /// <summary>
    /// Takes the icon and name from the stored role if there is one, otherwise from the type table,
    /// and fills both sides. It then mirrors the right icon for right-side speakers and restarts
    /// both typewriters.
    /// </summary>
    private void UpdateDialogInfo(string text, EDemoDir dir, bool changed)
    {
        // Until some speaker type has resolved, the text, icons and typeFinish are all left
        // untouched.
        if (m_roleType == 0)
        {
            return;
        }

        if (m_currentRole != null)
        {
            Texture2D roleTexture = Resources.Load(string.Format("{0}{1}", PICPATH, m_currentRole.GetRoleShowData().model.id), typeof(Texture2D)) as Texture2D;
            LeftDialogIcon = roleTexture;
            RightDialogIcon = roleTexture;
            LeftDialogName = m_currentRole.GetName();
            RightDialogName = m_currentRole.GetName();
        }
        else
        {
            IcRoleInfo typeRole = CGameWorld.GetRoleManager().FindCreatureTP(m_roleType);
            if (typeRole != null)
            {
                Texture2D roleTexture = Resources.Load(string.Format("{0}{1}", PICPATH, typeRole.GetRoleShowData().model.id), typeof(Texture2D)) as Texture2D;
                LeftDialogIcon = roleTexture;
                RightDialogIcon = roleTexture;
                LeftDialogName = typeRole.GetName();
                RightDialogName = typeRole.GetName();
            }
        }
        // Clearing here limits the stored role to one call. The next same-speaker line looks the
        // speaker up by m_roleType.
        m_currentRole = null;

        if (m_isFromRight && m_rightDialogIcon != null && m_leftDialogIcon != null)
        {
            m_rightDialogIcon.pivot = UIWidget.Pivot.Bottom;
            Vector3 tScale = m_rightDialogIcon.cachedTransform.localScale;
            // Mirrored to negative x, so repeated right-side lines keep the same facing.
            m_rightDialogIcon.cachedTransform.localScale = new Vector3(-Mathf.Abs(tScale.x), tScale.y, tScale.z);
        }

        // Cleared before the typewriters are attached. Both typewriters call the same callback, so
        // the flag turns true as soon as the first of them finishes.
        typeFinish = false;
        if (m_lefDialogText != null)
        {
            LeftDialogText = text;
            // The last line's typewriter goes first, so each line has one typing component and
            // finish callback.
            TypewriterEffect tr = m_lefDialogText.GetComponent<TypewriterEffect>();
            if (tr != null)
            {
                // DestroyImmediate removes the old component at once, whereas Destroy would keep
                // it alive until the end of the frame alongside the new one.
                DestroyImmediate(tr);
            }
            tr = m_lefDialogText.gameObject.AddComponent<TypewriterEffect>();
            tr.onWriteFinish = SetTypeFinished;
        }

        if (m_rightDialogText != null)
        {
            RightDialogText = text;
            // The right side repeats the left-side steps with the same text and callback.
            TypewriterEffect tr = m_rightDialogText.GetComponent<TypewriterEffect>();
            if (tr != null)
            {
                DestroyImmediate(tr);
            }
            tr = m_rightDialogText.gameObject.AddComponent<TypewriterEffect>();
            tr.onWriteFinish = SetTypeFinished;
        }
    }

}
