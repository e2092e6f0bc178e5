/*
 * Label that, after the base fill, recolours its glyph quads with a two-colour vertical gradient
 * built from colorUp and colorDown.
 */
using UnityEngine;

public class SZUIGridientLabel : UILabel
{
    public Color colorUp = Color.white;
    public Color colorDown = Color.white;

    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        int start = verts.size;

        base.OnFill(verts, uvs, cols);

        // Final vertices
        int end = verts.size;

        // The amount of vertices added by the text
        int vertexCount = end - start;

        // Only the final part of the added vertices is recoloured: a fifth with an outline, a half
        // with a shadow, and all of them with no effect. The rest keep the effect colour.
        switch (effectStyle)
        {
            case Effect.Outline:
                vertexCount /= 5;
                break;
            case Effect.Shadow:
                vertexCount /= 2;
                break;
        }

        Color32 col0 = CalculateColor(colorUp);
        Color32 col1 = CalculateColor(colorDown);

        int n = 0;

        for (int i = end - vertexCount; i < end; ++i)
        {
            // Within each 4-vertex quad, vertices 0 and 1 get colorDown and vertices 2 and 3 get
            // colorUp.
            cols.buffer[i] = n > 1 ? col0 : col1;

            if (++n == 4) n = 0;
        }
    }

    Color32 CalculateColor(Color co)
    {
        Color c = co;
        // Alpha is scaled by the label and panel alpha, and the colour is premultiplied when the
        // font uses premultiplied alpha.
        c.a *= alpha * mPanel.alpha;
        return (font != null && font.premultipliedAlpha) ? NGUITools.ApplyPMA(c) : c;
    }
}
