/*
 * Moves a stored sprite under a new parent while keeping its original local position and scale,
 * then tints the first label under that parent orange.
 */
using UnityEngine;

using stVector3 = UnityEngine.Vector3;

public class IcSwitchEffect : MonoBehaviour
{
    private Vector3 buttonDownPosition;
    private Vector3 buttonDownScale;

    private UISprite _buttonDownSprite;
    

    /// <summary>
    /// Must run before SetSpriteParent, which does nothing until a sprite is stored.
    /// </summary>
    public void InitializeTransform(UISprite buttonDown)
    {
        _buttonDownSprite = buttonDown;

        buttonDownPosition = _buttonDownSprite.transform.localPosition;
        buttonDownScale = _buttonDownSprite.transform.localScale;
    }

    public void SetSpriteParent(Transform tr)
    {
        if (_buttonDownSprite == null)
        {
            return;
        }

        // Restoring the saved local values keeps the sprite at the same offset inside its new
        // parent.
        _buttonDownSprite.transform.parent = tr;
        _buttonDownSprite.transform.localPosition = buttonDownPosition;
        _buttonDownSprite.transform.localScale = buttonDownScale;

        UILabel label = tr.GetComponentInChildren<UILabel>();

        if (label != null)
        {
            label.color = new Color(251f / 255f, 163f / 255f, 0);
        }
    }
}
