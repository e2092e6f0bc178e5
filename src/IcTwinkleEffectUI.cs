/*
 * Blinks a sprite by tweening its alpha from souAlpha to desAlpha and back, for ever. Each iTween
 * value tween starts the opposite one when it completes. If no sprite is assigned, the sprite on
 * the same object is used. Example: with time 0.2 a full blink takes 0.4 s, and desAlpha defaults
 * to 0.
 */
using UnityEngine;

public class IcTwinkleEffectUI : MonoBehaviour {
    public UISprite twinkle;
    public float desAlpha;
    public float souAlpha = 1;
    public float time = 0.2f;

    private void Start() {
        if(null == twinkle) {
            twinkle = gameObject.GetComponent<UISprite>();
        }

        // Without a sprite no tween starts and the component stays idle.
        if (null != twinkle) {
            twinkle.alpha = souAlpha;
            AlphaToDes();
        }
    }

    private void AlphaToDes() {
        iTween.ValueTo(twinkle.gameObject,iTween.Hash("time",time,
                        "from",souAlpha,
                        "to",desAlpha,
                        "onupdate","OnToDesUpdate",
                        "onupdatetarget",gameObject,
                        "oncomplete","OnToDesComplete",
                        "oncompletetarget",gameObject,
                        "easetype",iTween.EaseType.linear));
    }

    private void OnToDesUpdate(float val) {
        twinkle.alpha = val;
    }

    private void OnToDesComplete() {
        AlphaToSou();
    }

    private void AlphaToSou() {
        iTween.ValueTo(twinkle.gameObject,iTween.Hash("time",time,
                        "from",desAlpha,
                        "to",souAlpha,
                        "onupdate","OnToSouUpdate",
                        "onupdatetarget",gameObject,
                        "oncomplete","OnToSouComplete",
                        "oncompletetarget",gameObject,
                        "easetype",iTween.EaseType.linear));
    }

    private void OnToSouUpdate(float val) {
        twinkle.alpha = val;
    }

    private void OnToSouComplete() {
        AlphaToDes();
    }
}
