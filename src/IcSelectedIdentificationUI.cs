/*
 * Places a pointing finger sprite beside a rectangular highlight area and sizes two area effect
 * sprites to match it. SetEffect is the entry point: it stores the area size in Width and Height,
 * then SetFingerPosDir reads them to place, rotate and animate the finger. After that it scales
 * both area sprites to the same size. The area is centred on the local origin, so every offset is
 * measured from zero. Nothing is updated unless the finger sprite is assigned. The position
 * setters for the area sprites have no callers in this class.
 */
using UnityEngine;

public class IcSelectedIdentificationUI : MonoBehaviour {

    /// <summary>
    /// Half the finger sprite's size. Only the height half is used, as the gap between the area
    /// edge and the finger centre on either axis.
    /// </summary>
    private const int FINGER_WIDTH_HALF = 20;
    private const int FINGER_HEIGHT_HALF = 40;

    private const int DIR_UP = 0;
    private const int DIR_DOWN = 1;
    private const int DIR_LEFT = 2;
    private const int DIR_RIGHT = 3;
    
    [SerializeField]
    private UISprite m_finger;
    [SerializeField]
    private UISprite m_areaEffect;
    [SerializeField]
    private UISprite m_areaOutEffect;

    /// <summary>
    /// Duration in seconds of one leg of the finger's ping-pong tween.
    /// </summary>
    private float m_fingerTime = 0.5f;
    /// <summary>
    /// Distance in local units that the finger bobs away from its start point.
    /// </summary>
    private float m_fingerPos = 5.0f;

    public int Width {
        get;
        set;
    }

    public int Height {
        get;
        set;
    }

    /// <summary>
    /// Width and Height must be set before SetFingerPosDir runs, because it reads them from the
    /// properties.
    /// </summary>
    public void SetEffect(int w,int h,int fingerDir) {
        Width = w;
        Height = h;
        SetFingerPosDir(fingerDir);
    }

    /// <summary>
    /// Example: Width 100, Height 60 and DIR_UP give areaH 30. The finger sits at y = -30 - 40 =
    /// -70 and bobs between -70 and -75. Any other direction value leaves the finger as it was but
    /// still resizes the area sprites.
    /// </summary>
    private void SetFingerPosDir(int finderDir) {
        // Always zero, so the area is taken to be centred on the local origin.
        Vector3 v = Vector3.zero;
        if(null!= m_finger) {
            int areaW = Width / 2;
            int areaH = Height /2;
            switch (finderDir) {
                case DIR_UP:
                    m_finger.cachedTransform.rotation = Quaternion.identity;
                    // z of -10 draws the finger in front of the area sprites.
                    m_finger.cachedTransform.localPosition = new Vector3(v.x, v.y-areaH - FINGER_HEIGHT_HALF, -10 );
                    Vector3 f = m_finger.cachedTransform.localPosition;
                    TweenPosition tp = TweenPosition.Begin(m_finger.gameObject, m_fingerTime, new Vector3(f.x, f.y - m_fingerPos, f.z));
                    tp.style = UITweener.Style.PingPong;
                    break;
                case DIR_DOWN:
                    m_finger.cachedTransform.rotation = Quaternion.Euler(0,0,180);
                    m_finger.cachedTransform.localPosition = new Vector3(v.x, v.y + areaH + FINGER_HEIGHT_HALF, -10);
                    f = m_finger.cachedTransform.localPosition;
                    tp = TweenPosition.Begin(m_finger.gameObject, m_fingerTime, new Vector3(f.x, f.y + m_fingerPos, f.z));
                    tp.style = UITweener.Style.PingPong;
                    break;
                case DIR_LEFT:
                    m_finger.cachedTransform.rotation = Quaternion.Euler(0, 0, 90); 
                    // Rotated 90 degrees and placed on the positive-x side of the area, bobbing
                    // further along +x.
                    m_finger.cachedTransform.localPosition = new Vector3(v.x + areaW + FINGER_HEIGHT_HALF, v.y, -10);
                    f = m_finger.cachedTransform.localPosition;
                    tp = TweenPosition.Begin(m_finger.gameObject, m_fingerTime, new Vector3(f.x + m_fingerPos, f.y, f.z));
                    tp.style = UITweener.Style.PingPong;
                    break;
                case DIR_RIGHT:
                    m_finger.cachedTransform.rotation = Quaternion.Euler(0, 0, -90); 
                    m_finger.cachedTransform.localPosition = new Vector3(v.x - areaW - FINGER_HEIGHT_HALF, v.y, -10);
                    f = m_finger.cachedTransform.localPosition;
                    tp = TweenPosition.Begin(m_finger.gameObject, m_fingerTime, new Vector3(f.x - m_fingerPos, f.y, f.z));
                    tp.style = UITweener.Style.PingPong;
                    break;
                default:
                    break;
            }
            // Sprites are scaled rather than resized, so the area sprite's size is its localScale
            // in pixels.
            AreaEffectSize = new Vector3(Width, Height, 1);
            AreaOutEffectSize = new Vector3(Width, Height, 1);
        }
    }

    private Vector3 AreaEffectPos {
        set {
            if(null!= m_areaEffect) {
                m_areaEffect.cachedTransform.localPosition = value;
            }
        }
    }

    private Vector3 AreaEffectSize {
        set {
            if (null != m_areaEffect) {
                m_areaEffect.cachedTransform.localScale = value;
            }
        }
    }

    private Vector3 AreaOutEffectPos {
        set {
            if (null != m_areaOutEffect) {
                m_areaOutEffect.cachedTransform.localPosition = value;
            }
        }
    }

    private Vector3 AreaOutEffectSize {
        set {
            if (null != m_areaOutEffect) {
                m_areaOutEffect.cachedTransform.localScale = value;

				// Updates the twinkle component's base scale too, so its pulsing follows the new
				// area size.
				IcTwinkleScaleEffectUI twinkle = m_areaOutEffect.GetComponent<IcTwinkleScaleEffectUI>();
				if(null!= twinkle) {
					twinkle.TwinkleScale = value;
				}
            }
        }
    }
}
