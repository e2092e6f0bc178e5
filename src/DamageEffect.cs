/*
 * Holds text display settings: a format string, a text effect, up and down colors, and a label
 * effect that defaults to none.
 */
using UnityEngine;

public struct DamageEffect
{
    public string _format;
    public UITextEffect _effect;
    public Color _colorUp, _colorDown;
    public UILabel.Effect _labelEffect;

    public DamageEffect(string format, UITextEffect effect, Color up, Color down, UILabel.Effect labelEffect = UILabel.Effect.None)
    {
        _format = format;
        _effect = effect;
        _colorUp = up;
        _colorDown = down;
        _labelEffect = labelEffect;
    }
}
